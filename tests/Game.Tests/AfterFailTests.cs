namespace Game.Tests;

// After a fail: revive by video, share after many fails, rate us, interstitial. Stage 57 turns at a
// steady speed with 7 knives and no static ones; the gift bar's and the store's tutorials are done.
public class AfterFailTests {
    const string Stage57 = "\"nowStageOrder\":56,\"highestStageOrderStay\":56,\"haveNotShowGiftBar\":false,\"canShowStoreTutorial\":false";

    static GameRun Start(string fields = "") {
        var run = new GameRun(GameRun.Save(Stage57 + fields));
        run.Do("wait 3", "tap", "wait 3");
        return run;
    }

    // Knives 0.35 s apart stick side by side; 7 clear the stage.
    static void Throw(GameRun run, int knives) {
        for (int i = 0; i < knives; i++) {
            run.Do("tap", "wait 0.35");
        }
    }

    // The last knife follows the one before at once and hits it.
    static void FailOnLastKnife(GameRun run) {
        Throw(run, 5);
        run.Do("tap", "wait 0.12", "tap", "wait 2");
    }

    // The second knife hits the first: a fail with knives left, which offers no revive.
    static string FailEarly(GameRun run) {
        return run.Do("tap", "wait 0.1", "tap", "wait 3");
    }

    static string Json(GameRun run) {
        return File.ReadAllText(Path.Combine(run.dataDir, "GameDb.json"));
    }

    [Fact]
    public void ReviveByVideoGoesOnWithOneKnife() {
        using var run = Start();
        FailOnLastKnife(run);
        Assert.Equal("Revive", run.State()["screen"]);
        Assert.Contains("active=true", run.Do("show GameView.revivePanel.self"));
        run.Do("click GameView.revivePanel.yesBtnObj", "wait 1.5");
        var state = run.State();
        Assert.Equal("Game", state["screen"]);
        Assert.Equal("1", state["knives"]);
        Assert.Contains("active=false", run.Do("show GameView.revivePanel.self"));
        // The failed knife is gone: the one knife left clears the stage.
        run.Do("tap", "wait 3");
        Assert.Equal("58", run.State()["stage"]);
    }

    [Fact]
    public void ReviveNoOrTheClockRunningOutLeavesTheFailScreen() {
        using var run = Start();
        FailOnLastKnife(run);
        Assert.Contains("active=false", run.Do("show GameView.revivePanel.noBtnObj"));
        // Each tap on the panel moves the animation on; "no" shows from its fourth step.
        run.Do("click GameView.revivePanel.self", "click GameView.revivePanel.self", "click GameView.revivePanel.self", "click GameView.revivePanel.self");
        run.Do("click GameView.revivePanel.noBtnObj", "wait 2");
        Assert.Equal("Fail", run.State()["screen"]);
        Assert.Contains("active=false", run.Do("show GameView.revivePanel.self"));
        run.Do("tap", "wait 3");
        Assert.Equal("7", run.State()["knives"]);
        // A retried stage offers the revive again; left alone, the clock runs out.
        FailOnLastKnife(run);
        Assert.Equal("Revive", run.State()["screen"]);
        run.Do("wait 10");
        Assert.Equal("Fail", run.State()["screen"]);
        Assert.Contains("active=false", run.Do("show GameView.revivePanel.self"));
    }

    [Fact]
    public void ReviveIsOfferedOnceAStageAndWithinTheDailyVideoLimit() {
        using (var run = Start()) {
            FailOnLastKnife(run);
            run.Do("click GameView.revivePanel.yesBtnObj", "wait 3");
            // The last knife lands on a stuck one again.
            run.Do("tap", "wait 3");
            Assert.Equal("Fail", run.State()["screen"]);
        }
        // Today's videos are used up (a day key later than any real one keeps the count).
        using (var run = Start(",\"todayVideoShowCount\":10,\"videoLimitDateTimeDay\":99999999")) {
            FailOnLastKnife(run);
            Assert.Equal("Fail", run.State()["screen"]);
            Assert.Contains("active=false", run.Do("show GameView.revivePanel.self"));
        }
    }

    [Fact]
    public void ShareAfterMoreFailsThanTheThresholdPaysAndShares() {
        using var run = Start(",\"ShareShowFailCount\":0");
        FailEarly(run);
        run.Do("tap", "wait 3");
        Throw(run, 7);
        run.Do("wait 5");
        Assert.Equal("58", run.State()["stage"]);
        Assert.Contains("active=true", run.Do("show GameView.shareGroup.panel"));
        Assert.Contains("text=\"You took 1 attempts to pass.\"", run.Do("show GameView.shareGroup.shareDialogText"));
        string image = Path.Combine(run.dataDir, "Screenshot.png");
        Assert.Contains(" | https://example.com/ios | " + image, run.Do("click GameView.shareGroup.shareBtnObj", "wait 5"));
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, File.ReadAllBytes(image).Take(8).ToArray());
        Assert.Contains("active=false", run.Do("show GameView.shareGroup.panel"));
        Assert.Equal(50, run.Int("coins"));
        // The next save (a retry of stage 58) holds the raised threshold and the reward.
        FailEarly(run);
        run.Do("tap", "wait 3");
        Assert.Contains("\"ShareShowFailCount\":3", Json(run));
        Assert.Contains("\"coinHoldCount\":50", Json(run));
    }

    [Fact]
    public void ShareExitClosesThePanelAndNoPhotoIsTakenAtTheThreshold() {
        using (var run = Start(",\"ShareShowFailCount\":0")) {
            FailEarly(run);
            run.Do("tap", "wait 3");
            Throw(run, 7);
            run.Do("wait 5", "click GameView.shareGroup.cancelBtnImg", "wait 4");
            Assert.Contains("active=false", run.Do("show GameView.shareGroup.panel"));
            Assert.Equal("Game", run.State()["screen"]);
            Assert.DoesNotContain("SHARE", run.Printed());
            Assert.False(File.Exists(Path.Combine(run.dataDir, "Screenshot.png")));
            Assert.Equal(0, run.Int("coins"));
        }
        // One fail is not more than a threshold of 1.
        using (var run = Start(",\"ShareShowFailCount\":1")) {
            FailEarly(run);
            run.Do("tap", "wait 3");
            Throw(run, 7);
            run.Do("wait 5");
            Assert.Equal("58", run.State()["stage"]);
            Assert.Contains("active=false", run.Do("show GameView.shareGroup.panel"));
        }
    }

    [Fact]
    public void RateUsAfterFiveMinutesSavesTheYesAndPaysTheIncentive() {
        using var run = Start();
        run.Do("wait 300");
        Throw(run, 7);
        Assert.Contains("ALERT Rate Us |", run.Do("wait 5"));
        run.Do("alert 0", "wait 6");
        Assert.Equal(100, run.Int("coins"));
        // The save after next (a retry of stage 58 each) holds the answer.
        FailEarly(run);
        run.Do("tap", "wait 3");
        FailEarly(run);
        run.Do("tap", "wait 3");
        Assert.Contains("\"isAlreadyRateUs\":true", Json(run));
    }

    [Fact]
    public void InterstitialAfterAFailOnceTheIntervalHasPassed() {
        using var run = Start();
        run.Do("wait 61");
        Assert.Contains("AD interstitial", FailEarly(run));
        // The interval starts again at each ad.
        run.Do("tap", "wait 3");
        Assert.DoesNotContain("AD interstitial", FailEarly(run));
    }

    [Fact]
    public void NoInterstitialWithinTheIntervalWithAdsOffOrWithARevive() {
        using (var run = Start()) {
            Assert.DoesNotContain("AD interstitial", FailEarly(run));
            run.Do("tap", "wait 61");
            FailOnLastKnife(run);
            Assert.Equal("Revive", run.State()["screen"]);
            Assert.DoesNotContain("AD interstitial", run.Do("wait 10"));
        }
        using (var run = Start(",\"enableAds\":false")) {
            run.Do("wait 61");
            Assert.DoesNotContain("AD interstitial", FailEarly(run));
        }
    }
}
