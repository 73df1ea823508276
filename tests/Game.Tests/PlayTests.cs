namespace Game.Tests;

public class PlayTests {
    [Fact]
    public void ThrowingAllKnivesClearsStageOneAndSaves() {
        using var run = new GameRun();
        run.Do("wait 3", "tap", "wait 3");
        Assert.Equal("Game", run.State()["screen"]);
        for (int i = 0; i < 5; i++) {
            run.Do("tap", "wait 0.5");
        }
        run.Do("wait 4");
        var state = run.State();
        Assert.Equal("2", state["stage"]);
        Assert.Equal("1", state["highest"]);
        Assert.Contains("\"highestStageOrderStay\":1", File.ReadAllText(Path.Combine(run.dataDir, "GameDb.json")));
    }

    static bool Shown(GameRun run, string name) {
        return run.Do("show " + name).Contains("active=true");
    }

    static float Speed(GameRun run) {
        return (float)run.GetStatic("GameStatus", "nowRotateSpeed");
    }

    static System.Text.Json.JsonElement Saved(GameRun run) {
        return System.Text.Json.JsonDocument.Parse(File.ReadAllText(Path.Combine(run.dataDir, "GameDb.json"))).RootElement;
    }

    [Fact]
    public void HomeWaitsForATapOrDragAndStartsByItselfAfterThreeOpens() {
        using (var run = new GameRun()) {
            // The title animates in, then the hint shows and the home waits.
            Assert.False(Shown(run, "HomeScene.tapHint"));
            run.Do("wait 8");
            Assert.True(Shown(run, "HomeScene.tapHint"));
            Assert.Equal("Home", run.State()["screen"]);
            // A drag below the centre spins the fruit clockwise (a negative speed); a tap, anticlockwise.
            run.Do("drag 540 300", "wait 3");
            Assert.Equal("Game", run.State()["screen"]);
            Assert.False(Shown(run, "HomeScene.tapHint"));
            Assert.True(Speed(run) < 0);
        }
        // The app open count is kept in the save; the fourth open plays at once.
        using (var run = new GameRun(GameRun.Save("\"appOpenCount\":3"))) {
            run.Do("wait 2");
            Assert.False(Shown(run, "HomeScene.tapHint"));
            run.Do("wait 3");
            Assert.Equal("Game", run.State()["screen"]);
            Assert.True(Speed(run) > 0);
        }
    }

    [Fact]
    public void AKnifeOnAStuckKnifeFailsTheStageAndATapRetriesIt() {
        using var run = new GameRun();
        // Stage 1 turns 150 * 0.48 = 72 degrees a second: after 5 s the stuck knife is back below.
        run.Do("wait 3", "tap", "wait 3", "tap", "wait 5", "tap", "wait 2");
        var state = run.State();
        Assert.Equal(("Fail", "1", "0"), (state["screen"], state["fails"], state["knives"]));
        Assert.True(Shown(run, "GameView.blackBg"));
        Assert.Contains(Enumerable.Range(0, 4), i => Shown(run, $"GameView.stickerArray[{i}].objGroup"));
        run.Do("tap", "wait 3");
        state = run.State();
        Assert.Equal(("Game", "1", "5", "1"), (state["screen"], state["stage"], state["knives"], state["fails"]));
        Assert.False(Shown(run, "GameView.blackBg"));
        Assert.DoesNotContain(Enumerable.Range(0, 4), i => Shown(run, $"GameView.stickerArray[{i}].objGroup"));
        // The retry saves the fail.
        Assert.Equal(1, Saved(run).GetProperty("stageDataList")[0].GetProperty("failCount").GetInt32());
    }

    [Fact]
    public void TheClockRunningOutWithKnivesLeftFailsTheStage() {
        // Stage 62 (order 61) is the first with a timer: 14 s.
        using var run = new GameRun(GameRun.Save("\"nowStageOrder\":61,\"highestStageOrderStay\":61"));
        run.Do("wait 3", "tap", "wait 3");
        Assert.Contains("text=\"Time:14\"", run.Do("show GameView.timerText"));
        run.Do("wait 10");
        Assert.Equal("Game", run.State()["screen"]);
        run.Do("wait 5");
        var state = run.State();
        Assert.Equal(("Fail", "1"), (state["screen"], state["fails"]));
        Assert.Contains("text=\"Time:0\"", run.Do("show GameView.timerText"));
        // Time-up shows no sticker.
        Assert.DoesNotContain(Enumerable.Range(0, 4), i => Shown(run, $"GameView.stickerArray[{i}].objGroup"));
    }

    [Fact]
    public void CoinsBesideAStaticKnifeAreTakenByAKnifePassingThemAndSaved() {
        // Stage 2 holds two static knives with 3 coins each.
        using var run = new GameRun(GameRun.Save("\"nowStageOrder\":1,\"highestStageOrderStay\":1"));
        run.Do("wait 3", "tap", "wait 6.73", "tap", "wait 0.3");
        // This throw passes close by a static knife, through its coins.
        Assert.Contains("text=\"Risky!\"", run.Do("show GameView.closeObj"));
        for (int i = 0; i < 5; i++) {
            run.Do("wait 0.7", "tap");
        }
        run.Do("wait 4");
        var state = run.State();
        Assert.Equal(("3", "3"), (state["stage"], state["coins"]));
        var saved = Saved(run);
        Assert.Equal(3, saved.GetProperty("coinHoldCount").GetInt32());
        Assert.Equal(3, saved.GetProperty("stageDataList")[1].GetProperty("coinLeft").GetInt32());
    }
}
