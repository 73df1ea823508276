/*
 * Checks the gift bar that the stuck knives of a cleared stage fill. ClearStage3 plays a save at
 * order 2 (stage 3) with enough app opens that home starts it by itself, throws its five knives
 * and waits for the bar. In the fields, highestStageOrderStay decides whether the bar comes at all
 * (25 yes, 24 no), and giftKnifePoke preloads the count. getGiftRewardOnStageNumList holds past
 * claims, which raise the goal from 25 to 50 throws and the pay from 5 to 7 coins. Whether the bar
 * shows is read from a GameStatus static, because state does not print it.
 */
namespace Game.Tests;

// The gift bar (GiftMgr): stuck knives fill it once past GiftShowFromStageNum (24); a full bar gives coins.
public class GiftTests {
    // Replays stage 3 (five knives, a steady turn) and clears it; the game starts by itself after
    // more than 3 app opens.
    static GameRun ClearStage3(string fields) {
        var run = new GameRun(GameRun.Save("\"nowStageOrder\":2,\"appOpenCount\":5," + fields));
        // Covers home starting the stage by itself, with no tap.
        run.Do("wait 6");
        for (int i = 0; i < 5; i++) {
            run.Do("tap", "wait 0.5");
        }
        // Lets the last knife land, the stage clear and the bar come up.
        run.Do("wait 6");
        return run;
    }

    static bool BarShowing(GameRun run) {
        return (bool)run.GetStatic("GameStatus", "isGiftBarShowing");
    }

    [Fact]
    public void ClearingAStageFillsTheBarByItsKnivesThenHidesIt() {
        using var run = ClearStage3("\"highestStageOrderStay\":25");
        // The first time, the tutorial holds the bar until it is tapped.
        Assert.Contains("active=true", run.Do("show GiftMgr.tutorialGroup"));
        // Before the tutorial is tapped, the label still shows the old count.
        Assert.Contains("text=\"0/25 shots\"", run.Do("show GiftMgr.fillLineHeadTextOBj"));
        run.Do("click GiftMgr.tutorialGroup", "wait 0.6");
        Assert.Contains("active=false", run.Do("show GiftMgr.tutorialGroup"));
        // Once it is tapped, stage 3's five knives are added: 0 + 5 = 5/25.
        Assert.Contains("text=\"5/25 shots\"", run.Do("show GiftMgr.fillLineHeadTextOBj"));
        Assert.True(BarShowing(run));
        run.Do("wait 2");
        Assert.False(BarShowing(run));
        Assert.Equal("Game", run.State()["screen"]);
    }

    [Fact]
    public void NoBarBelowTheThresholdAndTheFillStopsAtTheGoal() {
        using (var below = ClearStage3("\"highestStageOrderStay\":24")) {
            Assert.Equal("4", below.State()["stage"]);
            Assert.Contains("active=false", below.Do("show GiftMgr.self"));
        }
        // 23 + 5 would be 28, yet the label stops at 25/25.
        using var run = ClearStage3("\"highestStageOrderStay\":25,\"haveNotShowGiftBar\":false,\"giftKnifePoke\":23");
        Assert.Contains("text=\"25/25 shots\"", run.Do("show GiftMgr.fillLineHeadTextOBj"));
    }

    [Fact]
    public void FullBarOpensTheGiftWhoseClaimPaysAndCloseResumes() {
        using var run = ClearStage3("\"highestStageOrderStay\":25,\"haveNotShowGiftBar\":false,\"giftKnifePoke\":25");
        run.Do("wait 6");
        Assert.Contains("make 25 throws", run.Do("show GiftMgr.bgText"));
        Assert.Contains("text=\"CLIAM\"", run.Do("show GiftMgr.btnText"));
        run.Do("click GiftMgr.btnObj", "wait 3");
        // No coins are set in the save, so the claim alone brings the count to 5.
        Assert.Equal(5, run.Int("coins"));
        run.Do("click GiftMgr.closeBtnObj", "wait 1", "tap", "wait 0.3");
        var state = run.State();
        Assert.Equal("Game", state["screen"]);
        // Close resumes on stage 4, which starts with 7 knives; the one tap leaves 6.
        Assert.Equal("6", state["knives"]);
        // The menu's music switch is a save point: the claim is recorded and the bar restarts.
        run.Do("click GameView.menuGroup.self", "wait 1", "click Menu.musicBtn");
        string save = File.ReadAllText(Path.Combine(run.dataDir, "GameDb.json"));
        // The claim is listed under stage 4, and the poke count is back at 0.
        Assert.Contains("\"getGiftRewardOnStageNumList\":[4]", save);
        Assert.Matches("\"giftKnifePoke\":0[,.]", save);
    }

    [Fact]
    public void AfterOneClaimTheGiftNeedsFiftyPaysSevenAndGoToShopOpensTheStore() {
        using var run = ClearStage3("\"highestStageOrderStay\":25,\"haveNotShowGiftBar\":false,\"giftKnifePoke\":50,\"getGiftRewardOnStageNumList\":[4]");
        run.Do("wait 6");
        Assert.Contains("make 50 throws", run.Do("show GiftMgr.bgText"));
        run.Do("click GiftMgr.btnObj", "wait 3");
        // The second claim pays 7, and the button then turns into a way to the store.
        Assert.Equal(7, run.Int("coins"));
        Assert.Contains("text=\"GO to SHOP\"", run.Do("show GiftMgr.btnText"));
        run.Do("click GiftMgr.btnObj", "wait 1");
        Assert.Equal("Store", run.State()["screen"]);
    }
}
