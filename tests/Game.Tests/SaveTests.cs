namespace Game.Tests;

// Save and reload, the developer backdoor, banner ads.
public class SaveTests {
    static GameRun Start(string dir) {
        var run = new GameRun(dir);
        run.Do("wait 3", "tap", "wait 3");
        return run;
    }

    // Throws the stage's knives, then lets the stage change run.
    static void Throw(GameRun run, int knives) {
        for (int i = 0; i < knives; i++) {
            run.Do("tap", "wait 0.5");
        }
        run.Do("wait 5");
    }

    static string SaveFile(GameRun run) {
        return Path.Combine(run.dataDir, "GameDb.json");
    }

    [Fact]
    public void NewStartResumesStageCoinsAndChosenItemWrittenWhenTheAppCloses() {
        string dir = GameRun.Save("\"coinHoldCount\":150");
        using (var run = Start(dir)) {
            Throw(run, 5);
            // With an item affordable, the store tutorial waits for the store to be opened once.
            run.Do("click StoreView.enterBtn", "wait 2", "click StoreView.exitBtn", "wait 2");
            Throw(run, 6);
            Assert.Equal(("3", "151"), (run.State()["stage"], run.State()["coins"]));
            // Stage 3's clear is no save point: the app's close writes it.
            run.Do("quit");
        }
        using (var run = Start(dir)) {
            var state = run.State();
            Assert.Equal(("3", "151", "2"), (state["stage"], state["coins"], state["highest"]));
            // A knife bought, then selected: the selection is left to the close.
            run.Do("click StoreView.enterBtn", "wait 2", "click StoreView.storeTab[1].tabObj", "wait 1",
                "click Frame 2", "wait 1", "click Frame 2", "wait 1", "click Frame 2", "wait 2", "quit");
        }
        using (var run = Start(dir)) {
            Assert.Contains("active=true", run.Do("show GameView.knifeSetList[0].color[1]"));
            run.Do("quit");
        }
        // The fourth open of the app starts the game by itself.
        using var again = new GameRun(dir);
        again.Do("wait 4");
        Assert.Equal("Game", again.State()["screen"]);
    }

    // No save, or one that can't be read, is a first start.
    [Theory]
    [InlineData("")]
    [InlineData("{\"nowStageOrder\":")]
    public void FirstStartBeginsAtStageOneWithFirstRunValues(string save) {
        string dir = Directory.CreateTempSubdirectory("game-").FullName;
        if (save.Length > 0) {
            File.WriteAllText(Path.Combine(dir, "GameDb.json"), save);
        }
        using var run = Start(dir);
        var state = run.State();
        Assert.Equal(("1", "0", "0"), (state["stage"], state["coins"], state["highest"]));
        Assert.Contains("text=\"Music: On\"", run.Do("show Menu.musicText"));
        Assert.Contains("text=\"Sound: On\"", run.Do("show Menu.soundText"));
        Throw(run, 5);
        string saved = File.ReadAllText(SaveFile(run));
        foreach (string value in new[] { "\"appOpenCount\":1", "\"enableAds\":true", "\"enableBgm\":true", "\"enableSfx\":true",
                "\"selectedFruitFrame\":1", "\"selectedKnifeFrame\":1", "\"selectedWallFrame\":1", "\"highestStageOrderStay\":1" }) {
            Assert.Contains(value, saved);
        }
    }

    [Fact]
    public void BackdoorButtonsAddCoinsUnlockRemoveAdsAndReset() {
        string dir = GameRun.Save("\"nowStageOrder\":2,\"highestStageOrderStay\":2");
        using (var run = Start(dir)) {
            Assert.Contains("backdoor: Reset all Data & Reload | Add 500 Coins | Unlock All Stage | Unlock All Item | remove_ads",
                run.Do("backdoor"));
            run.Do("backdoor Add 500 Coins", "backdoor Unlock All Stage", "backdoor Unlock All Item");
            Assert.Contains("text=\"500\"", run.Do("show GameView.coinText"));
            Assert.Equal(("500", "999"), (run.State()["coins"], run.State()["highest"]));
            Throw(run, 5);
            Assert.Equal("true", run.State()["banner"]);
            run.Do("backdoor remove_ads");
            Assert.Equal("false", run.State()["banner"]);
            Assert.Contains("No Ads Mark active=false", run.Do("show No Ads Mark"));
        }
        // The unlocked items show as owned at the next start: a locked one would cost coins.
        using var again = Start(dir);
        Assert.DoesNotContain("ALERT", again.Do("click StoreView.enterBtn", "wait 2", "click Frame 2", "click Frame 2", "wait 3"));
        Assert.Equal(("4", "500", "999"), (again.State()["stage"], again.State()["coins"], again.State()["highest"]));
        Assert.Contains("text=\"Kiwi\"", again.Do("show StoreView.itemNameText"));

        // Reset with the menu open inside a mission: the new scene plays the main run, menu closed.
        again.Do("click GameView.menuGroup.self", "click Mission 8", "wait 3", "click GameView.menuGroup.self");
        again.Do("backdoor", "backdoor Reset all Data & Reload", "wait 4");
        Assert.False(File.Exists(SaveFile(again)));
        var state = again.State();
        Assert.Equal(("Home", "1", "0", "0"), (state["screen"], state["stage"], state["coins"], state["highest"]));
        again.Do("tap", "wait 4");
        Throw(again, 5);
        again.Do("click StoreView.enterBtn", "wait 2");
        Assert.Equal(("Store", "0/1", "2"), (again.State()["screen"], again.State()["mission"], again.State()["stage"]));
    }

    // Stage 3 is the first that allows the banner (AdBannerShowFromStageNum); ads go off mid-run
    // as by a remove_ads purchase.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BannerShowsFromItsStageOnlyWithAdsOn(bool ads) {
        using var run = Start(null);
        if (!ads) {
            run.Do("backdoor", "backdoor remove_ads");
        }
        Throw(run, 5);
        Assert.Equal(("2", "false"), (run.State()["stage"], run.State()["banner"]));
        Throw(run, 6);
        Assert.Equal(("3", ads ? "true" : "false"), (run.State()["stage"], run.State()["banner"]));
    }
}
