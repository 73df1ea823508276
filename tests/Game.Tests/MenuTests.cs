/*
 * Checks the pause menu and the screens it leads to (credits, stage and mission choice, home,
 * music and sound), and what the back key does on each screen. Play seeds a save and gets past
 * home as the other suites do. Throw taps a number of times with a fixed wait: short waits make
 * knives hit each other, and longer ones let them stick. Show strips the object's name from show's
 * output so that asserts compare just the active= and text= part. In state, stage is order + 1
 * while highest is the order itself, and mission reads mission/stage, 0/1 outside any mission.
 */
namespace Game.Tests;

public class MenuTests {
    // The menu button shows from the third stage on.
    const string Stage3 = "\"nowStageOrder\":2,\"highestStageOrderStay\":2";

    static GameRun Play(string save) {
        var run = new GameRun(GameRun.Save(save));
        run.Do("wait 3", "tap", "wait 3");
        return run;
    }

    /// <summary>
    /// For example, 16 taps 0.15 s apart clear a mission stage, and 10 taps 0.05 s apart collide.
    /// </summary>
    static void Throw(GameRun run, int knives, string wait) {
        for (int i = 0; i < knives; i++) {
            run.Do("tap", "wait " + wait);
        }
    }

    // What `show` prints after the name, or its error.
    static string Show(GameRun run, string name) {
        string line = run.Do("show " + name).Trim();
        // A missing name gives an error line that does not start with the name, so it comes back
        // whole and the tests check it with StartsWith("error").
        return line.StartsWith(name + " ") ? line.Substring(name.Length + 1) : line;
    }

    // Stage 62 has a 14 s clock; its gift bar and store tutorials are done.
    [Fact]
    public void MenuPausesTheGameAndOpensCredits() {
        // Order 61 is stage 62; with both tutorials marked done, neither of them opens over the
        // menu.
        using var run = Play("\"nowStageOrder\":61,\"highestStageOrderStay\":61,\"haveNotShowGiftBar\":false,\"canShowStoreTutorial\":false");
        // Read before pausing so it can be compared after 20 s in the menu.
        string clock = Show(run, "GameView.timerText");
        run.Do("click GameView.menuGroup.self", "tap", "wait 20");
        // The tap made inside the menu threw nothing, since 7 knives remain, and the clock text
        // has not moved.
        Assert.Equal(("Menu", "7"), (run.State()["screen"], run.State()["knives"]));
        Assert.Equal(clock, Show(run, "GameView.timerText"));
        Assert.Equal("active=true", Show(run, "Menu.panel"));
        run.Do("click Menu.creditsBtn");
        Assert.Equal("Credits", run.State()["screen"]);
        run.Do("click GameView.creditsPanel");
        Assert.Equal("Menu", run.State()["screen"]);
        Assert.Equal("active=false", Show(run, "GameView.creditsPanel"));
        run.Do("click Menu.closeBtn", "wait 1");
        Assert.Equal("Game", run.State()["screen"]);
        Assert.Equal("active=false", Show(run, "Menu.panel"));
        // Once the menu is closed the clock runs again; 20 s outlasts its 14 s, and the stage
        // fails.
        run.Do("wait 20");
        Assert.Equal("Fail", run.State()["screen"]);
    }

    [Fact]
    public void ReplayingAReachedStageKeepsTheHighestAndEndsAMission() {
        // Order 5 is stage 6, the furthest, so the menu lists stages up to 6 and no stage 7.
        using var run = Play("\"nowStageOrder\":5,\"highestStageOrderStay\":5");
        run.Do("click GameView.menuGroup.self");
        Assert.Contains("active=true", Show(run, "Stage 6"));
        Assert.StartsWith("error", Show(run, "Stage 7"));
        run.Do("click Stage 1", "wait 3");
        // Replaying stage 1 leaves highest at order 5; clearing it moves on to stage 2, still with
        // highest 5.
        Assert.Equal(("1", "5"), (run.State()["stage"], run.State()["highest"]));
        Throw(run, 5, "0.5");
        run.Do("wait 4");
        Assert.Equal(("2", "5"), (run.State()["stage"], run.State()["highest"]));
        // A stage chosen inside a mission hands it back to the main run.
        run.Do("click GameView.menuGroup.self", "click Mission 1", "wait 3");
        // Inside a mission the store button is hidden.
        Assert.Equal("active=false", Show(run, "StoreView.enterBtn"));
        run.Do("click GameView.menuGroup.self", "click Stage 4", "wait 3");
        var state = run.State();
        // Choosing a stage ends the mission (0/1): stage 4, highest still 5, and the store button
        // back.
        Assert.Equal(("0/1", "4", "5"), (state["mission"], state["stage"], state["highest"]));
        Assert.Equal("active=true", Show(run, "StoreView.enterBtn"));
    }

    // Mission 8: stage 1 has no knife limit (next fruit), the last stage takes the rest of 32.
    [Fact]
    public void MissionGoesStageByStageFailsBackAndEndsInTheMainRun() {
        using var run = Play(Stage3);
        run.Do("click GameView.menuGroup.self");
        // From stage 3 the menu lists missions up to 15.
        Assert.Contains("active=true", Show(run, "Mission 15"));
        Assert.StartsWith("error", Show(run, "Mission 16"));
        run.Do("click Mission 8", "wait 3");
        Assert.Equal("8/1", run.State()["mission"]);
        Assert.Equal("active=true text=\"Mission 8\"", Show(run, "GameView.stageNumber"));
        Assert.Equal("active=true text=\"1st Attempt\"", Show(run, "GameView.stageTextObj"));
        Assert.Equal("active=true text=\"1 of 2\"", Show(run, "GameView.leftCount"));
        // 32 knives cover both stages of the mission; the image at index 9 of the knife list is
        // shown.
        Assert.Equal("active=true text=\"32\"", Show(run, "GameView.totalLeftKnifeText"));
        Assert.Equal("active=true", Show(run, "GameView.totalLeftKnifeImageList[9]"));
        Assert.Equal("active=false", Show(run, "StoreView.enterBtn"));
        // Each pass clears stage 1 with 16 throws and next fruit. The first pass then fails stage
        // 2 and starts over; after the second pass, stage 2 is cleared below the loop.
        for (int attempt = 1; attempt <= 2; attempt++) {
            Throw(run, 16, "0.15");
            run.Do("wait 1", "click GameView.nextFruitBtn", "wait 3");
            Assert.Equal("8/2", run.State()["mission"]);
            Assert.Equal("active=true text=\"2 of 2\"", Show(run, "GameView.leftCount"));
            // 32 − 16 = 16 left for the second stage.
            Assert.Equal("active=true text=\"16\"", Show(run, "GameView.totalLeftKnifeText"));
            if (attempt == 1) {
                // Knives thrown close together hit each other; a tap starts the mission again.
                Throw(run, 10, "0.05");
                run.Do("wait 2");
                Assert.Equal("Fail", run.State()["screen"]);
                // After the fail a tap restarts the mission from stage 1 with all 32 knives.
                run.Do("tap", "wait 3");
                Assert.Equal("8/1", run.State()["mission"]);
                Assert.Equal("active=true text=\"2nd Attempts\"", Show(run, "GameView.stageTextObj"));
                Assert.Equal("active=true text=\"32\"", Show(run, "GameView.totalLeftKnifeText"));
                Assert.Equal("active=true", Show(run, "GameView.menuGroup.self"));
            }
        }
        Throw(run, 16, "0.15");
        run.Do("wait 4");
        var state = run.State();
        // Back in the main run at stage 3 with highest order 2, the stage the mission was entered
        // from.
        Assert.Equal(("Game", "0/1", "3", "2"), (state["screen"], state["mission"], state["stage"], state["highest"]));
        Assert.Equal("active=true text=\"3\"", Show(run, "GameView.stageNumber"));
        Assert.Equal("active=false", Show(run, "GameView.totalLeftKnifeImageGroup"));
        run.Do("click StoreView.enterBtn", "wait 2");
        Assert.Equal("Store", run.State()["screen"]);
    }

    // Past 3 app opens home starts the game by itself, but not when the menu calls it.
    [Fact]
    public void HomeOpensOverTheGameAndStartsItAgainOutsideTheMission() {
        // appOpenCount 5 is past 3, so home would normally start the game by itself.
        using var run = Play(Stage3 + ",\"appOpenCount\":5");
        // In mission 8, one knife is thrown before home is called.
        run.Do("click GameView.menuGroup.self", "click Mission 8", "wait 3", "tap", "wait 0.5");
        run.Do("click GameView.menuGroup.self", "click Menu.homeBtn", "wait 3");
        Assert.Equal("Home", run.State()["screen"]);
        Assert.Equal("active=true", Show(run, "HomeScene.tapPanel"));
        run.Do("tap", "wait 4");
        var state = run.State();
        // Home from the menu waits for a tap, and leaving it drops the mission: stage 3 again with
        // its 5 knives.
        Assert.Equal(("Game", "0/1", "3", "5"), (state["screen"], state["mission"], state["stage"], state["knives"]));
        Assert.Equal("active=false", Show(run, "HomeScene.tapPanel"));
        Assert.Equal("active=true", Show(run, "StoreView.enterBtn"));
        run.Do("tap", "wait 0.5");
        Assert.Equal(4, run.Int("knives"));
        // In the main run too the screen stays locked until home waits for its tap.
        run.Do("click GameView.menuGroup.self", "click Menu.homeBtn", "wait 0.3");
        // At 0.3 s home has not taken over yet, and the tap is refused.
        Assert.Contains("tap: screen locked", run.Do("tap"));
        run.Do("wait 2");
        Assert.Equal("Home", run.State()["screen"]);
    }

    [Fact]
    public void MusicAndSoundToggleTheAudioSourcesAndAreSaved() {
        string dir;
        using (var run = Play(Stage3)) {
            dir = run.dataDir;
            // The music source comes first at 0.6, the sound sources after it.
            Assert.StartsWith("active=true audio=\"0.6+ 1 ", Show(run, "Audio Sources"));
            run.Do("click GameView.menuGroup.self", "click Menu.musicBtn");
            Assert.Equal("active=true text=\"Music: Off\"", Show(run, "Menu.musicText"));
            Assert.StartsWith("active=true audio=\"0 1", Show(run, "Audio Sources"));
            run.Do("click Menu.soundBtn");
            Assert.Equal("active=true text=\"Sound: Off\"", Show(run, "Menu.soundText"));
            // With both switches off, all 16 sources read 0.
            Assert.Equal("active=true audio=\"" + string.Join(" ", Enumerable.Repeat("0", 16)) + "\"", Show(run, "Audio Sources"));
            string save = File.ReadAllText(Path.Combine(dir, "GameDb.json"));
            // Each switch writes the save at once, so the file already holds both flags.
            Assert.Contains("\"enableBgm\":false", save);
            Assert.Contains("\"enableSfx\":false", save);
        }
        // A new start reads them back: both channels stay silent until switched on.
        using var again = new GameRun(dir);
        again.Do("wait 3", "tap", "wait 3", "click GameView.menuGroup.self");
        Assert.Equal("active=true text=\"Music: Off\"", Show(again, "Menu.musicText"));
        Assert.Equal("active=true text=\"Sound: Off\"", Show(again, "Menu.soundText"));
        // After the restart every source reads 0; the pattern lets each one carry a '+' or not.
        Assert.Matches("audio=\"0\\+( 0\\+?){15}\"", Show(again, "Audio Sources"));
        again.Do("click Menu.musicBtn");
        // Music comes back at 0.6 while sound stays at 0.
        Assert.StartsWith("active=true audio=\"0.6+ 0", Show(again, "Audio Sources"));
        Assert.Contains("\"enableBgm\":true", File.ReadAllText(Path.Combine(dir, "GameDb.json")));
    }

    // Home on a first start and on stage 2, whose coins fly in while home waits; the boss and
    // revive by the recipes of BossTests and AfterFailTests.
    [Fact]
    public void BackKeyQuitsHomeLeavesTheBossRewardAndMovesTheReviveOn() {
        // Both an empty save and order 1 stop on home, where escape prints QUIT.
        foreach (string save in new[] { "", "\"nowStageOrder\":1" }) {
            using var home = new GameRun(GameRun.Save(save));
            home.Do("wait 3");
            Assert.Equal("Home", home.State()["screen"]);
            Assert.Contains("QUIT", home.Do("key escape"));
        }
        using (var boss = Play("\"nowStageOrder\":7,\"highestStageOrderStay\":7,\"coinHoldCount\":500")) {
            // The same first-boss route, taps and timings as BossTests, on GameRun's default seed.
            boss.Do("click GameView.skipGroup.self", "wait 6", "click GameView.bossRibbon.btn", "wait 4");
            foreach (string wait in new[] { "0.1", "0.9", "1.2", "0.3", "0.3", "0.3", "0.2", "0.2", "0.5" }) {
                boss.Do("wait " + wait, "tap");
            }
            boss.Do("wait 5");
            Assert.Equal("BossReward", boss.State()["screen"]);
            // Escape on the reward acts like closing it: play goes on at stage 10.
            boss.Do("key escape", "wait 4");
            Assert.Equal(("Game", "10"), (boss.State()["screen"], boss.State()["stage"]));
            Assert.Equal("active=false", Show(boss, "GameView.bossRewardGroup"));
        }
        using var revive = Play("\"nowStageOrder\":56,\"highestStageOrderStay\":56,\"haveNotShowGiftBar\":false,\"canShowStoreTutorial\":false");
        Throw(revive, 5, "0.35");
        // Two taps 0.12 s apart collide, and stage 57 offers a revive instead of failing.
        revive.Do("tap", "wait 0.12", "tap", "wait 2");
        Assert.Equal("Revive", revive.State()["screen"]);
        // "No" shows from the animation's fourth step, which four presses reach at once.
        revive.Do("key escape", "key escape", "key escape");
        Assert.Equal("active=false", Show(revive, "GameView.revivePanel.noBtnObj"));
        revive.Do("key escape");
        Assert.Equal("active=true", Show(revive, "GameView.revivePanel.noBtnObj"));
    }

    // On stage 4 knives 0.1 s apart collide; skipping it (the furthest) shows stage 5's intro card.
    [Fact]
    public void BackKeyClosesEachScreen() {
        // Order 3 is stage 4, the furthest; the 1000 coins pay for the skip at the end.
        using var run = Play("\"nowStageOrder\":3,\"highestStageOrderStay\":3,\"coinHoldCount\":1000");
        Throw(run, 7, "0.1");
        run.Do("wait 2");
        Assert.Equal("Fail", run.State()["screen"]);
        // Escape on Fail restarts stage 4 with its 7 knives and counts one fail.
        run.Do("key escape", "wait 3");
        var state = run.State();
        Assert.Equal(("Game", "7", "1"), (state["screen"], state["knives"], state["fails"]));
        (string, string)[] steps = {
            ("key escape", "Menu"), ("click Menu.creditsBtn", "Credits"), ("key escape", "Menu"), ("key escape", "Game"),
            ("click IapManager.btn", "Iap"), ("key escape", "Game"),
        };
        // Each step waits 1 s, then checks the screen that the command should lead to.
        foreach (var (cmd, screen) in steps) {
            run.Do(cmd, "wait 1");
            Assert.Equal(screen, run.State()["screen"]);
        }
        Assert.Equal("active=false", Show(run, "GameView.creditsPanel"));
        Assert.Equal("active=false", Show(run, "IapManager.group"));
        // The worm shows on the third store visit.
        for (int visit = 1; visit <= 3; visit++) {
            run.Do("click StoreView.enterBtn", "wait 2");
            Assert.Equal("Store", run.State()["screen"]);
            if (visit == 3) {
                run.Do("click StoreView.wormFreeCoinBtn", "wait 2");
                Assert.Equal("Worm", run.State()["screen"]);
                run.Do("key escape", "wait 1");
                Assert.Equal("Store", run.State()["screen"]);
                Assert.Equal("active=false", Show(run, "GameView.wormDialogPanel.self"));
            }
            run.Do("key escape", "wait 2");
            Assert.Equal("Game", run.State()["screen"]);
        }
        // Stage 4 is still the furthest, so skip is offered, and it stops on stage 5's intro card.
        run.Do("click GameView.skipGroup.self", "wait 3");
        Assert.Equal(("Intro", "5"), (run.State()["screen"], run.State()["stage"]));
        run.Do("key escape", "wait 1");
        Assert.Equal("Game", run.State()["screen"]);
        Assert.Equal("active=false", Show(run, "GameView.introGroup.self"));
    }
}
