using System.Reflection;
using System.Runtime.Loader;

namespace Game.Tests;

// Starts the example as the player would, in a load context of its own so that every run starts with
// the game's statics fresh, and sends it the example's commands.
public sealed class GameRun : IDisposable {
    class RunContext : AssemblyLoadContext {
        public RunContext() : base(true) { }

        protected override Assembly Load(AssemblyName name) {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return name.Name is "Game" or "Example" or "LitJson" ? LoadFromAssemblyPath(path) : null;
        }
    }

    readonly RunContext context = new RunContext();
    readonly StringWriter output = new StringWriter();
    readonly object host;
    readonly MethodInfo execute;
    int read;
    public readonly string dataDir;

    public GameRun(string dataDir = null, int seed = 1) {
        this.dataDir = dataDir ?? Directory.CreateTempSubdirectory("game-").FullName;
        Type hostType = context.LoadFromAssemblyName(new AssemblyName("Example")).GetType("Host");
        host = Activator.CreateInstance(hostType, this.dataDir, seed, output);
        execute = hostType.GetMethod("Execute");
        // The tuner's alert opens at every start; the player dismisses it.
        Do("alert 0");
    }

    // A data folder holding a save with these fields (JSON members of GameDb); the rest keep their
    // first-run values.
    public static string Save(string fields) {
        string dir = Directory.CreateTempSubdirectory("game-").FullName;
        File.WriteAllText(Path.Combine(dir, "GameDb.json"), "{" + fields + "}");
        return dir;
    }

    // Runs the commands and returns what they printed.
    public string Do(params string[] lines) {
        foreach (string line in lines) {
            execute.Invoke(host, new object[] { line });
        }
        return Printed();
    }

    public string Printed() {
        string all = output.ToString();
        string fresh = all.Substring(read);
        read = all.Length;
        return fresh;
    }

    // The `state` line as key=value pairs.
    public Dictionary<string, string> State() {
        string line = Do("state").Split('\n').Last(l => l.StartsWith("screen="));
        return line.Trim().Split(' ').Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
    }

    public int Int(string key) {
        return int.Parse(State()[key].Split('/')[0]);
    }

    // A static of the game's own code in this run, for what only a test's own call may set.
    public void SetStatic(string type, string member, object value) {
        Type t = context.LoadFromAssemblyName(new AssemblyName("Game")).GetType(type);
        FieldInfo field = t.GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
        if (field != null) {
            field.SetValue(null, value);
        }
        else {
            t.GetProperty(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }
    }

    // A static field of the game's code in this run, for what the screen shows but `state` does not
    // print (the banner, the gift bar's slide).
    public object GetStatic(string type, string member) {
        Type t = context.LoadFromAssemblyName(new AssemblyName("Game")).GetType(type);
        return t.GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    public void Dispose() {
        context.Unload();
    }
}
