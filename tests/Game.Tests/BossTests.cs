/*
 * Checks boss stages, the mechanics intro cards, the first-play hand tutorial and the skip button,
 * each by driving a fresh GameRun with text commands. A test seeds a save through GameRun.Save,
 * where nowStageOrder n plays as stage n + 1, and gets past home with Start. It then reads screen,
 * stage and coins from the state line, whether an object is active from show, and what was kept
 * from GameDb.json in the run's folder. A skip moves on one stage, so a save at order 7 that is
 * skipped lands on stage 9, the first boss.
 */
using System.Text.Json;

namespace Game.Tests;

// Boss stages, intro cards, the first-play tutorial and skip level.
public class BossTests {
    // Starts from a prepared save and taps the home screen away.
    static GameRun Start(string fields) {
        // Save writes the fields into a new folder; the first wait lets home come up, and the last
        // lets the stage load after the tap.
        var run = new GameRun(GameRun.Save(fields));
        run.Do("wait 3", "tap", "wait 3");
        return run;
    }

    static bool Shown(GameRun run, string name) {
        // An unknown name prints an error line without active=true, so this also returns false for
        // objects that do not exist.
        return run.Do("show " + name).Contains("active=true");
    }

    static JsonElement Saved(GameRun run) {
        // Reads the file from disk, so it holds only what the game has written by the time of the
        // call.
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(run.dataDir, "GameDb.json"))).RootElement;
    }

    // Seed 1, stage 9 entered by skip level: a knife between each wait sticks, the last one slowly.
    static readonly string[] firstBossTaps = { "0.1", "0.9", "1.2", "0.3", "0.3", "0.3", "0.2", "0.2", "0.5" };

    /// <summary>
    /// Both rows clear the same boss and differ only in the button that closes the reward, along
    /// with the frame expected in hand afterwards.
    /// </summary>
    [Theory]
    [InlineData("GameView.bossRewardUseBtn", 3)]
    [InlineData("GameView.bossRewardGroup", 1)]
    public void FirstBossWaitsForItsRibbonAndGivesItsKnifeForGood(string button, int selectedKnife) {
        // Order 7 is stage 8 and also the furthest stage reached, so skip is offered; the coins
        // pay for it.
        using var run = Start("\"nowStageOrder\":7,\"highestStageOrderStay\":7,\"coinHoldCount\":500");
        run.Do("click GameView.skipGroup.self", "wait 6");
        Assert.Equal("9", run.State()["stage"]);
        Assert.True(Shown(run, "GameView.bossBg"));
        Assert.Contains("text=\"BOSS 1\"", run.Do("show GameView.bossRibbon.titleText"));
        Assert.True(Shown(run, "GameView.bossRibbon.btn"));
        // While the first boss's ribbon waits for its button, state reports the screen as Null,
        // not Game.
        Assert.Equal("Null", run.State()["screen"]);
        run.Do("click GameView.bossRibbon.btn", "wait 4");
        Assert.Equal("Game", run.State()["screen"]);
        Assert.False(Shown(run, "GameView.bossRibbon.group"));

        // Each wait counts from the previous tap, so the knives land at fixed points of the boss's
        // turn; all nine must stick for the clear.
        foreach (string wait in firstBossTaps) {
            run.Do("wait " + wait, "tap");
        }
        run.Do("wait 5");
        Assert.Equal("BossReward", run.State()["screen"]);
        Assert.Contains("text=\"BOSS 1 CLEARED\"", run.Do("show GameView.bossRewardText"));
        // Either button closes the reward and goes on to stage 10.
        run.Do("click " + button, "wait 4");
        Assert.False(Shown(run, "GameView.bossRewardGroup"));
        Assert.Equal("Game", run.State()["screen"]);
        Assert.Equal("10", run.State()["stage"]);
        // Boss 1's knife is frame 3 (set 0, colour 2); "use" puts it in hand, exit keeps the first.
        Assert.Equal(selectedKnife == 3, Shown(run, "GameView.knifeSetList[0].color[2]"));
        Assert.Equal(selectedKnife == 1, Shown(run, "GameView.knifeSetList[0].color[0]"));
        // Read after the reward closes: slot 0 of the unlock list and frame 3 are recorded
        // whichever button was used.
        JsonElement db = Saved(run);
        Assert.True(db.GetProperty("bossRewardUnlockList")[0].GetBoolean());
        Assert.True(db.GetProperty("isSoldKnifeFrame")[3].GetBoolean());
        Assert.Equal(selectedKnife, db.GetProperty("selectedKnifeFrame").GetInt32());
    }

    [Fact]
    public void OtherBossEntriesDoNotWaitForTheRibbon() {
        // A later boss: the ribbon goes by itself.
        using (var run = Start("\"nowStageOrder\":12,\"highestStageOrderStay\":12,\"coinHoldCount\":500")) {
            // Skipping from order 12 reaches a later boss: its ribbon reads BOSS 2, has no button,
            // and is gone within the next 3 s.
            run.Do("click GameView.skipGroup.self", "wait 4");
            Assert.Contains("text=\"BOSS 2\"", run.Do("show GameView.bossRibbon.titleText"));
            Assert.False(Shown(run, "GameView.bossRibbon.btn"));
            run.Do("wait 3");
            Assert.Equal("Game", run.State()["screen"]);
            Assert.False(Shown(run, "GameView.bossRibbon.group"));
        }
        // Resumed on a boss stage: its background at once, no ribbon.
        using (var run = Start("\"nowStageOrder\":8,\"highestStageOrderStay\":8")) {
            // Order 8 is stage 9, the first boss; once Start is done the game is already playing.
            Assert.Equal("Game", run.State()["screen"]);
            Assert.True(Shown(run, "GameView.bossBg"));
            Assert.False(Shown(run, "GameView.bossRibbon.group"));
        }
    }

    // The stage order entered and the index of its card in introStrList.
    [Theory]
    [InlineData(4, 0)]
    [InlineData(10, 1)]
    [InlineData(22, 2)]
    [InlineData(61, 3)]
    [InlineData(72, 4)]
    [InlineData(78, 5)]
    [InlineData(87, 6)]
    public void EnteringAMechanicsStageShowsItsCardUntilOk(int order, int card) {
        string[] texts = {
            "rotation direction or speed periodically", "rotation speed everytime you shoot",
            "rotation direction everytime you shoot", "within the time given", "drop from the top periodically",
            "hidden periodically", "drop from top whenever you tap"
        };
        // The save sits one order back so that the skip lands on order, shown as stage order + 1.
        // Row (4, 0): save at order 3 (stage 4), skip to stage 5, card 0.
        using var run = Start($"\"nowStageOrder\":{order - 1},\"highestStageOrderStay\":{order - 1},\"coinHoldCount\":500");
        run.Do("click GameView.skipGroup.self", "wait 5");
        Assert.Equal((order + 1).ToString(), run.State()["stage"]);
        Assert.Equal("Intro", run.State()["screen"]);
        Assert.Contains(texts[card], run.Do("show GameView.introGroup.titleObj"));
        run.Do("click GameView.introGroup.okButton", "wait 1");
        Assert.False(Shown(run, "GameView.introGroup.self"));
        // After OK, a tap must throw: the count before the '/' drops by one.
        int knives = run.Int("knives");
        run.Do("tap");
        Assert.Equal(knives - 1, run.Int("knives"));
    }

    [Fact]
    public void FirstPlayHandShowsUntilStageOneIsPassed() {
        string data;
        // Empty fields give a save of just {}, so every field keeps its first-run value and stage
        // 1 (five knives) opens.
        using (var run = Start("")) {
            data = run.dataDir;
            for (int i = 0; i < 4; i++) {
                run.Do("tap", "wait 0.5");
            }
            Assert.True(Shown(run, "GameView.tutorialGroup.handObj"));
            run.Do("tap", "wait 4");
            Assert.Equal("2", run.State()["stage"]);
            // After the clear the tutorial object is gone altogether, so show prints an error
            // rather than active=false.
            Assert.Contains("error: no object named", run.Do("show GameView.tutorialGroup.self"));
        }
        // Reopens the same folder without Start, which would write a new save, and repeats its
        // waits and tap by hand.
        using var again = new GameRun(data);
        again.Do("wait 3", "tap", "wait 3");
        Assert.False(Shown(again, "GameView.tutorialGroup.self"));
    }

    // Stage 3 is the furthest; the price is 50 coins.
    const string atStage3 = "\"nowStageOrder\":2,\"highestStageOrderStay\":2,\"ShareShowFailCount\":3,\"SkipPriceCoins\":50,";

    /// <summary>
    /// Row 60: the skip takes 50, leaving 10 on stage 4, and the next price shows x47. Row 49: one
    /// coin short, so nothing changes and the price stays x50.
    /// </summary>
    [Theory]
    [InlineData(60, "4", 10, "x47")]
    [InlineData(49, "3", 49, "x50")]
    public void SkipLevelSpendsItsPriceOnlyWhenTheCoinsAreThere(int coins, string stage, int coinsAfter, string price) {
        using var run = Start(atStage3 + "\"coinHoldCount\":" + coins);
        Assert.Contains("text=\"x50\"", run.Do("show GameView.skipGroup.coinText"));
        run.Do("click GameView.skipGroup.self", "wait 3");
        var state = run.State();
        Assert.Equal(stage, state["stage"]);
        Assert.Equal(coinsAfter.ToString(), state["coins"]);
        Assert.Equal("Game", state["screen"]);
        // A new furthest stage lowers the price.
        Assert.Contains("text=\"" + price + "\"", run.Do("show GameView.skipGroup.coinText"));
    }

    [Fact]
    public void SkipWorksAfterAFailAndOnlyOnTheFurthestStage() {
        using (var run = Start(atStage3 + "\"coinHoldCount\":60")) {
            // Two quick throws: the second hits the first.
            run.Do("tap", "wait 0.1", "tap", "wait 1");
            Assert.Equal("Fail", run.State()["screen"]);
            run.Do("click GameView.skipGroup.self", "wait 3");
            Assert.Equal("4", run.State()["stage"]);
            Assert.Equal("Game", run.State()["screen"]);
            Assert.Equal(10, run.Int("coins"));
        }
        // Stage 1 of a first run: the skip builds the store, as the stage's clear would.
        using (var first = Start("")) {
            // The backdoor adds 500 coins; the skip here costs 20, so 500 − 20 = 480 remain on
            // stage 2.
            first.Do("backdoor", "backdoor Add 500 Coins", "click GameView.skipGroup.self", "wait 3");
            Assert.Equal(("Game", "2", "480"), (first.State()["screen"], first.State()["stage"], first.State()["coins"]));
            first.Do("click StoreView.enterBtn", "wait 2");
            Assert.Equal("Store", first.State()["screen"]);
        }
        // Current order 1 is behind highest order 4, so this is a replay of stage 2 and skip is
        // hidden.
        using (var replay = Start("\"nowStageOrder\":1,\"highestStageOrderStay\":4,\"coinHoldCount\":500")) {
            Assert.False(Shown(replay, "GameView.skipGroup.self"));
        }
    }
}
