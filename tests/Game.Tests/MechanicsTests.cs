namespace Game.Tests;

// The stage mechanics, each driven by its stage's parameters (src/OGTuner.cs); a prepared save
// opens the stage, and a tap on the home screen starts it.
public class MechanicsTests {
    static GameRun Play(int order) {
        var run = new GameRun(GameRun.Save($"\"nowStageOrder\":{order},\"highestStageOrderStay\":{order}"));
        run.Do("wait 3", "tap", "wait 3");
        return run;
    }

    static bool Shown(GameRun run, string name) {
        return run.Do("show " + name).Contains("active=true");
    }

    // The fruit's turn, rounded (degrees a second = speed * 0.48; positive is anticlockwise).
    static string Speed(GameRun run) {
        return Math.Round((float)run.GetStatic("GameStatus", "nowRotateSpeed")).ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    // The knives on the fruit, static or stuck (what turns with it, tagged "Player"), by their alpha.
    static List<float> Knives(GameRun run) {
        var alphas = new List<float>();
        dynamic view = run.GetStatic("GameScene", "view");
        foreach (dynamic t in view.targetGroup.rotateTransform) {
            if (t.tag == "Player") {
                Type sprite = ((object)t).GetType().Assembly.GetType("UnityEngine.SpriteRenderer");
                alphas.Add((float)t.gameObject.GetComponent(sprite).color.a);
            }
        }
        return alphas;
    }

    // Reverse and speed-switch clocks: which clocks show, and what the labels say with the speed over 8 s.
    [Theory]
    [InlineData(4, "rotateObj", "fast right -190|left 80")] // equal times: one clock does both
    [InlineData(5, "rotateObj rotateTextObj speedObj2", "fast right -190|right -80|left 80|fast left 190")]
    [InlineData(9, "speedObj", "fast 195|85")] // speed switch only
    public void ClocksShowTheReverseAndSpeedSwitchTimes(int order, string clocks, string seen) {
        using var run = Play(order);
        string[] all = { "rotateObj", "rotateTextObj", "speedObj", "speedObj2" };
        Assert.Equal(clocks, string.Join(" ", all.Where(n => Shown(run, "GameView.clockGroup." + n))));
        var labels = new List<string>();
        for (int i = 0; i < 16; i++) {
            run.Do("wait 0.5");
            var shown = new[] { "fast", "left", "right" }.Where(n => Shown(run, "GameView.clockGroup." + n + "TextObj"));
            labels.Add(string.Join(" ", shown.Append(Speed(run))));
        }
        Assert.Equal(seen, string.Join("|", labels.Distinct()));
    }

    // The speed before a throw, right after it and once the knife is in: a throw or a hit reverses
    // it or swaps it between the stage's min and max.
    [Theory]
    [InlineData(22, "160 -160 -160")] // shotReverse 1
    [InlineData(64, "180 180 -180")]  // shotReverse 2
    [InlineData(10, "85 195 195")]    // shotSpeedChange 1
    [InlineData(17, "90 90 200")]     // shotSpeedChange 2
    public void ThrowsAndHitsReverseOrSwitchTheSpeed(int order, string speeds) {
        using var run = Play(order);
        string before = Speed(run);
        run.Do("tap");
        string thrown = Speed(run);
        run.Do("wait 0.5");
        Assert.Equal(speeds, $"{before} {thrown} {Speed(run)}");
    }

    // Stage 13 (order 12) sets no switch and min -80 != max -195: the speed ramps down to max and back up.
    [Fact]
    public void WithNoSwitchTheSpeedRampsToMaxAndBack() {
        using var run = Play(12);
        var speeds = new List<float>();
        for (int i = 0; i < 200; i++) {
            speeds.Add((float)run.GetStatic("GameStatus", "nowRotateSpeed"));
            run.Do("wait 0.1");
        }
        // 0.01 * (80 + 195) / 8 a frame: about 2 in 0.1 s.
        int low = speeds.IndexOf(speeds.Min());
        Assert.InRange(speeds[low], -195.4f, -193f);
        Assert.True(speeds.Take(low).Zip(speeds.Skip(1)).All(p => p.First > p.Second));
        Assert.True(speeds.Skip(low).Zip(speeds.Skip(low + 1)).All(p => p.First < p.Second));
        // Five fails on the stage slow it by 2%: the ramp's max and min are scaled too.
        string fails = string.Join(",", Enumerable.Range(0, 1000).Select(i => i == 12 ? "{\"failCount\":5}" : "{}"));
        using var failed = new GameRun(GameRun.Save($"\"nowStageOrder\":12,\"highestStageOrderStay\":12,\"stageDataList\":[{fails}]"));
        failed.Do("wait 3", "tap", "wait 1");
        Assert.Equal(-191.1f, (float)failed.GetStatic("GameStatus", "nowRotateMaxSpeed"), 0.01f);
        Assert.Equal(-78.4f, (float)failed.GetStatic("GameStatus", "nowRotateMinSpeed"), 0.01f);
    }

    // Hiding: stuck knives fade out after showingTime and back after hidingTime; with a negative
    // hidingTime they stay hidden until a hit lights them for showingTime (shotLight 2).
    [Fact]
    public void HiddenKnivesFadeAndAHitLightsThem() {
        using (var run = Play(78)) {
            run.Do("tap", "wait 2.8");
            Assert.Equal(new[] { 0f }, Knives(run));
            run.Do("wait 2");
            Assert.Equal(new[] { 1f }, Knives(run));
        }
        using (var run = Play(133)) {
            run.Do("tap", "wait 2");
            Assert.Equal(new[] { 0f }, Knives(run));
            run.Do("wait 2");
            Assert.Equal(new[] { 0f }, Knives(run));
            run.Do("tap", "wait 0.5");
            Assert.Equal(new[] { 1f, 1f }, Knives(run));
            run.Do("wait 1.5");
            Assert.Equal(new[] { 0f, 0f }, Knives(run));
        }
    }

    // Static knives are on the fruit from the start; extra knives drop from the top every
    // extraKnifeTime until extraKnife are in; a top knife comes with every throw; none of them
    // takes from the player's knives.
    [Fact]
    public void StaticExtraAndTopKnivesJoinTheFruit() {
        using (var run = Play(71)) {
            Assert.Equal(5, Knives(run).Count);
        }
        using (var run = Play(72)) {
            var counts = new List<int>();
            for (int i = 0; i < 4; i++) {
                counts.Add(Knives(run).Count);
                run.Do("wait 2.5");
            }
            Assert.Equal(new[] { 1, 2, 3, 3 }, counts);
            Assert.Equal(8, run.Int("knives"));
        }
        using (var run = Play(87)) {
            run.Do("tap", "wait 0.5");
            Assert.Equal(2, Knives(run).Count);
            Assert.Equal(4, run.Int("knives"));
        }
    }

    // Space mode (missions only): mission 1's fruit (size 0.62) holds floor(18 * 0.62) = 11 knives,
    // all but its 2 spaces already in.
    [Fact]
    public void ASpaceMissionFillsTheFruitButItsSpaces() {
        using var run = Play(2);
        run.Do("click GameView.menuGroup.self", "click Mission 1", "wait 3");
        Assert.Equal("1", run.State()["mission"].Split('/')[0]);
        Assert.Equal(9, Knives(run).Count);
    }
}
