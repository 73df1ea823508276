/*
 * Drives the shop panel of a running game through GameRun. Each test starts from a prepared save,
 * clicks panel buttons by their index in itemBtnList, then checks the state map, the shown
 * objects, the alert text and the JSON save file. Index 0 is the free-coin video, 1 a coin pack, 4
 * remove ads and 5 restore. Purchases and restore end in a Fail alert unless a test first sets
 * TechMgr.Billing.answerPaid.
 */
using System.Text.RegularExpressions;

namespace Game.Tests;

// The shop panel (IapManager): free-coin video, coin packs, remove ads and restore.
public class ShopTests {
    // Stage 3 (five knives, no static knife), started from home; the shop button shows from the
    // second stage on.
    static GameRun AtStage3(string fields = "") {
        // The extra fields are appended directly after the stage fields, so a caller must start
        // them with its own comma, as the daily-limit test does.
        var run = new GameRun(GameRun.Save("\"nowStageOrder\":2,\"highestStageOrderStay\":2" + fields));
        run.Do("wait 3", "tap", "wait 3");
        return run;
    }

    static string SaveFile(GameRun run) {
        return File.ReadAllText(Path.Combine(run.dataDir, "GameDb.json"));
    }

    [Fact]
    public void OpeningPausesTheGameClosingResumesItAndEachOpeningIsRecorded() {
        using var run = AtStage3();
        // The tap is made while the panel is open, so it must not throw a knife: the checks below
        // expect 5 knives still in hand.
        run.Do("click IapManager.btn", "wait 1", "tap", "wait 0.5");
        var state = run.State();
        Assert.Equal("Iap", state["screen"]);
        Assert.Equal("5", state["knives"]);
        // Closing, reopening and closing again makes two openings on the same stage. The save
        // check at the end counts both.
        run.Do("click IapManager.closeBtn", "wait 1", "click IapManager.btn", "wait 1", "click IapManager.closeBtn", "wait 1");
        Assert.Contains("active=false", run.Do("show IapManager.group"));
        // Once the panel is closed the tap throws again, so the count drops from 5 to 4.
        run.Do("tap", "wait 0.5");
        Assert.Equal("Game", run.State()["screen"]);
        Assert.Equal(4, run.Int("knives"));
        // The menu's music switch is a save point: both openings are in the save.
        run.Do("click GameView.menuGroup.self", "wait 1", "click Menu.musicBtn");
        // Two matches means each opening left its own entry in the save, not one entry that was
        // overwritten.
        Assert.Equal(2, Regex.Matches(SaveFile(run), "\"openOnStageNum\":2").Count);
    }

    [Fact]
    public void FreeCoinVideoPaysItsCoinsUntilTheDailyLimit() {
        // One video left of today's 10 (AdVideoWatchLimitPerDay); the day key is GameModel.Init's.
        DateTime now = DateTime.UtcNow;
        // The day key is built from today's UTC year, month and day. This lets the saved count of
        // 9 carry over as today's count instead of being reset as a new day.
        using var run = AtStage3(",\"todayVideoShowCount\":9,\"videoLimitDateTimeDay\":" + (now.Year * 372 + now.Month * 31 + now.Day));
        // The wait covers the video. Its reward takes the coins from 0 to 25.
        run.Do("click IapManager.btn", "wait 1", "click IapManager.itemBtnList[0]", "wait 5");
        Assert.Equal(25, run.Int("coins"));
        // This is the eleventh video of the day, so the limit refuses it and the coin count stays
        // at 25.
        string said = run.Do("click IapManager.itemBtnList[0]", "wait 1");
        Assert.Contains("ALERT Video Unavailable | No video is available for today", said);
        Assert.Equal(25, run.Int("coins"));
    }

    [Fact]
    public void UnpaidCoinPackAndRemoveAdsFailAndGiveNothing() {
        using var run = AtStage3();
        run.Do("click IapManager.btn", "wait 1");
        // alert 0 dismisses the failure alert, so the next purchase can be tried.
        Assert.Contains("ALERT Fail to Purchase", run.Do("click IapManager.itemBtnList[1]", "wait 1", "alert 0"));
        Assert.Contains("ALERT Fail to Purchase", run.Do("click IapManager.itemBtnList[4]", "wait 1", "alert 0"));
        run.Do("wait 3");
        Assert.Equal(0, run.Int("coins"));
        // The No Ads Mark stays on because the failed remove-ads purchase left ads enabled.
        Assert.Contains("active=true", run.Do("show No Ads Mark"));
        // A third try still reaches the billing call and fails again, so a failure does not
        // disable the button.
        Assert.Contains("ALERT Fail to Purchase", run.Do("click IapManager.itemBtnList[4]", "wait 1"));
    }

    [Fact]
    public void UnpaidRestoreFails() {
        using var run = AtStage3();
        run.Do("click IapManager.btn", "wait 1");
        Assert.Contains("ALERT Fail to Restore", run.Do("click IapManager.itemBtnList[5]", "wait 1"));
    }

    [Fact]
    public void PaidCoinPackAndRemoveAdsAreGrantedAndSaved() {
        // Clearing stage 3 lets stage 4 load the banner (ads on, from AdBannerShowFromStageNum).
        using var run = new GameRun(GameRun.Save("\"nowStageOrder\":2,\"highestStageOrderStay\":2"));
        // The five knives clear stage 3. The wait lets stage 4 load, which is where the banner
        // starts.
        run.Do("wait 3", "tap", "wait 3");
        for (int i = 0; i < 5; i++) {
            run.Do("tap", "wait 0.5");
        }
        run.Do("wait 5");
        Assert.Equal("4", run.State()["stage"]);
        Assert.True((bool)run.GetStatic("TechMgr.Ad", "isBannerShown"));

        // From here on, billing answers as paid for every purchase in this run.
        run.SetStatic("TechMgr.Billing", "answerPaid", true);
        run.Do("click IapManager.btn", "wait 1", "click IapManager.itemBtnList[1]", "wait 5");
        // The pack at index 1 takes the coins from 0 to 400.
        Assert.Equal(400, run.Int("coins"));
        Assert.DoesNotContain("ALERT", run.Do("click IapManager.itemBtnList[4]", "wait 1"));
        Assert.False((bool)run.GetStatic("TechMgr.Ad", "isBannerShown"));
        Assert.Contains("active=false", run.Do("show No Ads Mark"));
        string save = SaveFile(run);
        Assert.Contains("\"enableAds\":false", save);
        Assert.Contains("\"coinHoldCount\":400", save);
        // Exactly two entries are set, one for each purchase that went through.
        Assert.Contains("\"itemPurchaseList\":[true,false,false,true]", save);
        // Ads off: remove ads and restore are greyed and do nothing.
        Assert.DoesNotContain("ALERT", run.Do("click IapManager.itemBtnList[4]", "wait 1", "click IapManager.itemBtnList[5]", "wait 1"));

        // The next start keeps them: the open panel shows no mark.
        using var again = new GameRun(run.dataDir);
        // A fresh GameRun on the same data directory reads the save written above.
        again.Do("wait 3", "tap", "wait 3", "click IapManager.btn", "wait 1");
        Assert.Contains("active=true", again.Do("show IapManager.itemBtnList[4]"));
        Assert.Contains("active=false", again.Do("show No Ads Mark"));
        Assert.Equal(400, again.Int("coins"));
    }
}
