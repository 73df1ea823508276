using System.Text.Json;

namespace Game.Tests;

/// <summary>
/// Drives the store screen through GameRun: opening it, switching tabs, selecting owned items,
/// buying locked ones, the store-button tutorial, the new-knife reminder and the worm's free coins.
/// Most tests start from a save on stage 3 with chosen extra fields, then check the state map,
/// shown objects, alert text and the saved JSON. Items are clicked by their "Frame n" name, and a
/// tab is chosen by its index in storeTab: 0 fruit, 1 knife, 2 wall.
/// </summary>
public class StoreTests {
    // Started on stage 3 (no static knives), where the store shows, with these save fields.
    static GameRun Start(string fields = "") {
        // The comma is added here only when there are fields, so callers pass bare fields or
        // nothing at all.
        var run = new GameRun(GameRun.Save("\"nowStageOrder\":2,\"highestStageOrderStay\":2" + (fields == "" ? "" : "," + fields)));
        run.Do("wait 3", "tap", "wait 3");
        return run;
    }

    // Sold flags of a store tab with n slots: slot 1 owned from the start, slot 2 owned too.
    static string Sold(int n) {
        // Needs n of at least 3, since Enumerable.Repeat throws on a negative count. For example,
        // Sold(16) gives 16 flags: indexes 1 and 2 are true and the 13 others are false.
        return "[false,true,true" + string.Concat(Enumerable.Repeat(",false", n - 3)) + "]";
    }

    static JsonElement Saved(GameRun run) {
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(run.dataDir, "GameDb.json"))).RootElement;
    }

    static bool Active(GameRun run, string name) {
        // The flag must follow a space, as in the output "No Ads Mark active=false".
        return run.Do("show " + name).Contains(" active=true");
    }

    [Fact]
    public void StoreShowsFromStageTwoAndSwitchesTabs() {
        using var run = new GameRun();
        run.Do("wait 3", "tap", "wait 3");
        // On stage 1 the store button is hidden. Clearing the stage's five knives and waiting for
        // stage 2 brings it up.
        Assert.False(Active(run, "StoreView.enterBtn"));
        for (int i = 0; i < 5; i++) {
            run.Do("tap", "wait 0.5");
        }
        run.Do("wait 6", "click StoreView.enterBtn", "wait 2");
        Assert.Equal("Store", run.State()["screen"]);
        Assert.True(Active(run, "StoreView.fruitPanel"));
        run.Do("click StoreView.storeTab[1].tabObj", "wait 1");
        Assert.True(Active(run, "StoreView.knifePanel"));
        Assert.False(Active(run, "StoreView.fruitPanel"));
        // Switching to the knife tab shows the name of its first item.
        Assert.Contains("text=\"Gold Knife\"", run.Do("show StoreView.itemNameText"));
        run.Do("click StoreView.storeTab[2].tabObj", "wait 1");
        Assert.True(Active(run, "StoreView.wallPanel"));
        run.Do("click StoreView.exitBtn", "wait 2");
        Assert.Equal("Game", run.State()["screen"]);
    }

    [Fact]
    public void SelectingOwnedItemsPutsThemInTheGameAndSaves() {
        // The array lengths, 16, 32 and 17, are the slot counts of the fruit, knife and wall tabs.
        // The hold counts of 2 match the two owned slots in each array.
        using var run = Start("\"isSoldFruitFrame\":" + Sold(16) + ",\"isSoldKnifeFrame\":" + Sold(32)
            + ",\"isSoldWallFrame\":" + Sold(17) + ",\"holdFruitCount\":2,\"holdKnifeCount\":2,\"holdWallCount\":2");
        // Knife: tapped twice.
        run.Do("click StoreView.enterBtn", "wait 2", "click StoreView.storeTab[1].tabObj", "wait 1",
            "click Frame 2", "wait 1", "click Frame 2", "wait 2");
        // A second tap on an owned, already highlighted item selects it and closes the store.
        Assert.Equal("Game", run.State()["screen"]);
        Assert.True(Active(run, "GameView.knifeSetList[0].color[1]"));
        // The game goes on after the store.
        run.Do("tap", "wait 1");
        // The game carries on after the store closes: one throw takes the knives from 5 to 4.
        Assert.Equal(4, run.Int("knives"));
        // Wall: tapped, then the select button.
        run.Do("click StoreView.enterBtn", "wait 2", "click StoreView.storeTab[2].tabObj", "wait 1",
            "click Frame 2", "wait 1", "click StoreView.SelectBtnGroupObj", "wait 2");
        // Selecting wall frame 2 shows the object named Cabin in place of Wall 0.
        Assert.True(Active(run, "Cabin"));
        Assert.False(Active(run, "Wall 0"));
        // Fruit: tapped twice; the new fruit rebuilds the stage, which saves.
        run.Do("click StoreView.enterBtn", "wait 2", "click StoreView.storeTab[0].tabObj", "wait 1",
            "click Frame 2", "wait 1", "click Frame 2", "wait 4");
        Assert.Equal("Game", run.State()["screen"]);
        var db = Saved(run);
        // Fruit frame 2 is saved as order 1, while the knife and wall frames are saved as 2.
        Assert.Equal(1, db.GetProperty("nowFruitOrder").GetInt32());
        Assert.Equal(2, db.GetProperty("selectedKnifeFrame").GetInt32());
        Assert.Equal(2, db.GetProperty("selectedWallFrame").GetInt32());
    }

    [Fact]
    public void BuyingALockedItemTakesThePriceUnlocksSelectsAndSaves() {
        // With items at 100 coins each, 250 coins pays for two of them one after the other.
        using var run = Start("\"coinHoldCount\":250");
        // Two items are affordable one after the other (100 each).
        Assert.Contains("text=\"2\"", run.Do("show StoreView.noticeText"));
        run.Do("click StoreView.enterBtn", "wait 2", "click Frame 7", "wait 1", "click StoreView.BuyBtnGroupObj", "wait 1");
        // Buying takes the price: 250 - 100 = 150.
        Assert.Equal(150, run.Int("coins"));
        Assert.Contains("text=\"Lemon\"", run.Do("show StoreView.newItemAnime.bannerText"));
        // The remaining 150 coins cover one more item, so the notice drops from 2 to 1.
        Assert.Contains("text=\"1\"", run.Do("show StoreView.noticeText"));
        var db = Saved(run);
        Assert.Equal(150, db.GetProperty("coinHoldCount").GetInt32());
        // The sold flag is indexed by the frame number, so frame 7 is at index 7.
        Assert.True(db.GetProperty("isSoldFruitFrame")[7].GetBoolean());
        Assert.Equal(7, db.GetProperty("selectedFruitFrame").GetInt32());
        // After the showcase the item is back above the highlight base, at child 1.
        run.Do("wait 5");
        // dynamic lets the test reach the live storeView's fields without their types at compile
        // time.
        dynamic store = run.GetStatic("GameScene", "storeView");
        Assert.Equal(0, (int)store.selectBase.transform.GetSiblingIndex());
    }

    [Fact]
    public void TooFewCoinsShakesAndOffersAVideoThatOpensTheShop() {
        // 50 coins is below the 100 price, so the buy must be refused.
        using var run = Start("\"coinHoldCount\":50");
        run.Do("click StoreView.enterBtn", "wait 2", "click Frame 7", "wait 1", "click StoreView.BuyBtnGroupObj");
        // The shake holds the screen.
        Assert.Equal("true", run.State()["locked"]);
        // The alert appears only after the shake, which is why it is read after the wait.
        string shown = run.Do("wait 0.5");
        Assert.Contains("ALERT No enough coins! |", shown);
        Assert.Contains("| Not Now, Sure!", shown);
        // alert 1 picks the second button, "Sure!", which opens the shop panel. Nothing is paid,
        // so the coins stay at 50.
        run.Do("alert 1", "wait 1");
        Assert.True(Active(run, "IapManager.panel"));
        Assert.Equal(50, run.Int("coins"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NewKnifeReminderAtStage33OpensTheKnifeTabOrIsDismissed(bool open) {
        // Order 32 is stage 33. Its seven knives are thrown below with 0.8 s gaps.
        using var run = new GameRun(GameRun.Save("\"nowStageOrder\":32,\"highestStageOrderStay\":32,\"haveNotShowGiftBar\":false"));
        run.Do("wait 3", "tap", "wait 3");
        for (int i = 0; i < 7; i++) {
            run.Do("tap", "wait 0.8");
        }
        run.Do("wait 5");
        Assert.Equal("Game", run.State()["screen"]);
        Assert.True(Active(run, "StoreView.reminder.groupObj"));
        if (open) {
            run.Do("click StoreView.reminder.bannerObj", "wait 2");
            Assert.Equal("Store", run.State()["screen"]);
            Assert.True(Active(run, "StoreView.knifePanel"));
        } else {
            // Dismissing the reminder must also release the screen lock, or the game could not go
            // on.
            run.Do("click StoreView.reminder.closeBtn", "wait 1");
            Assert.False(Active(run, "StoreView.reminder.groupObj"));
            var state = run.State();
            Assert.Equal("Game", state["screen"]);
            Assert.Equal("false", state["locked"]);
        }
    }

    [Fact]
    public void WormOnTheThirdVisitPaysItsCoinsByVideoOrIsDeclined() {
        // Two earlier store sessions make this opening the third visit, the one where the worm
        // appears.
        using var run = Start("\"storeSessionList\":[{},{}]");
        run.Do("click StoreView.enterBtn", "wait 2");
        Assert.True(Active(run, "StoreView.wormFreeCoinBtn"));
        // Tapping "No" closes the dialog but leaves the worm in place for another try.
        run.Do("click StoreView.wormFreeCoinBtn", "wait 1.5");
        Assert.True(Active(run, "GameView.wormDialogPanel.self"));
        run.Do("click GameView.wormDialogPanel.noBtn", "wait 0.5");
        Assert.False(Active(run, "GameView.wormDialogPanel.self"));
        Assert.True(Active(run, "StoreView.wormFreeCoinBtn"));
        run.Do("click StoreView.wormFreeCoinBtn", "wait 1.5");
        // The split takes the text between the first pair of quotes in text="...", which is the
        // offered coin amount.
        string coins = run.Do("show GameView.wormDialogPanel.coinText").Split('"')[1];
        run.Do("click GameView.wormDialogPanel.yesBtn", "wait 6");
        Assert.False(Active(run, "GameView.wormDialogPanel.self"));
        // The coins start at 0, so after the video the count equals the offered amount.
        Assert.Equal(int.Parse(coins), run.Int("coins"));
    }

    [Fact]
    public void StoreTutorialHighlightsTheButtonUntilTheStoreIsOpened() {
        // 150 coins pays for exactly one 100-coin item, which is the case that shows the tutorial.
        using var run = Start("\"coinHoldCount\":150");
        Assert.True(Active(run, "GameView.storeBtnLight"));
        Assert.True(Active(run, "GameView.storeBtnTutorialMask"));
        run.Do("click StoreView.enterBtn", "wait 2");
        // Opening the store turns off the light. The tutorial mask goes only after the store is
        // closed again.
        Assert.False(Active(run, "GameView.storeBtnLight"));
        run.Do("click StoreView.exitBtn", "wait 2");
        Assert.False(Active(run, "GameView.storeBtnTutorialMask"));
    }

    // Rules: the tutorial only for exactly one affordable item, and only until it was done.
    [Theory]
    [InlineData("\"coinHoldCount\":250")]
    [InlineData("\"coinHoldCount\":150,\"canShowStoreTutorial\":false")]
    public void NoStoreTutorialWithMoreThanOneAffordableItemOrOnceDone(string fields) {
        using var run = Start(fields);
        Assert.False(Active(run, "GameView.storeBtnLight"));
    }

    // Rules: a boss knife is not for sale; a second tap on a locked item buys it.
    [Fact]
    public void BossKnivesOnlyTellHowToUnlockAndASecondTapBuys() {
        using var run = Start("\"coinHoldCount\":500");
        run.Do("click StoreView.enterBtn", "wait 2", "click StoreView.storeTab[1].tabObj", "wait 1");
        // Frame 3 in the knife tab is a boss knife. Its alert tells which level unlocks it.
        Assert.Contains("ALERT Locked | Clear level 9 (Boss 1)", run.Do("click Frame 3", "wait 1"));
        // A second tap on the boss knife only repeats the alert, and the coins stay at 500.
        run.Do("alert 0", "click Frame 3", "wait 1", "alert 0");
        Assert.Equal(500, run.Int("coins"));
        run.Do("click Frame 2", "wait 1", "click Frame 2", "wait 1");
        // Frame 2 is not a boss knife, so its second tap buys it: 500 - 100 = 400.
        Assert.Equal(400, run.Int("coins"));
        Assert.Contains("text=\"Blue Knife\"", run.Do("show StoreView.newItemAnime.bannerText"));
    }

    // Rule: the worm waits while the day's videos are used up.
    [Fact]
    public void NoWormOnceTheDaysVideosAreUsedUp() {
        using var run = Start("\"storeSessionList\":[{},{}],\"todayVideoShowCount\":10,\"videoLimitDateTimeDay\":99999999");
        run.Do("click StoreView.enterBtn", "wait 2");
        Assert.Equal("Store", run.State()["screen"]);
        // Even on the third visit the worm stays hidden, because 10 videos already reach the daily
        // limit.
        Assert.False(Active(run, "StoreView.wormFreeCoinBtn"));
    }

    // The canvases come back on as the store closes; the knives stuck before count once.
    [Fact]
    public void StoreOpenedAndClosedMidStageKeepsTheKnivesLeft() {
        using var run = Start();
        // Two throws, then the store is opened and closed with the escape key, then a third throw.
        // That leaves 5 - 3 = 2 knives, so knives thrown before the store are not counted again.
        run.Do("tap", "wait 0.5", "tap", "wait 0.5", "click StoreView.enterBtn", "wait 2", "key escape", "wait 2", "tap", "wait 1");
        Assert.Equal(("3", 2), (run.State()["stage"], run.Int("knives")));
    }
}
