namespace Game.Tests;

public class PlayTests {
    [Fact]
    public void ThrowingAllKnivesClearsStageOneAndSaves() {
        using var run = new GameRun();
        run.Do("alert 0", "wait 3", "tap", "wait 3");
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
}
