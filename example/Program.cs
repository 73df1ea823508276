// Example host: stands in for Unity's player and the game's scene: starts the game with its arguments and reads commands from standard input.
using System;
using System.IO;

public static class Program {
    public static int Main(string[] args) {
        string data = Path.Combine(Path.GetTempPath(), "knife-game-example");
        int seed = 1;
        for (int i = 0; i < args.Length; i++) {
            if (args[i] == "--data" && i + 1 < args.Length) {
                data = args[++i];
            } else if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out int s)) {
                seed = s;
                i++;
            } else {
                Console.Error.WriteLine("usage: Example [--data DIR] [--seed N]  (commands on standard input)");
                return 2;
            }
        }
        new Host(data, seed, Console.Out).Run(Console.In);
        return 0;
    }
}
