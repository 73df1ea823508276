// Example host: stands in for Unity's player and the game's scene: starts the scene, runs frames and takes typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs the game headlessly. The constructor prepares the platform, the save and the first scene.
/// Frame advances Player in fixed steps and Execute turns one text command into input. Every
/// response goes through Print as a single line.
/// </summary>
public class Host {
    /// <summary>
    /// One step is a sixtieth of a second, so "wait 1.5" runs Math.Round(1.5 * 60) = 90 frames of
    /// this length.
    /// </summary>
    const float frameTime = 1f / 60f;

    /// <summary>
    /// Every line goes here and is flushed at once, so a program reading the stream sees each
    /// response as soon as the command that caused it has run.
    /// </summary>
    readonly TextWriter output;
    /// <summary>
    /// This is replaced each time Start runs, so Tap, Click and Drag always read the current
    /// scene's tapZone, tapPanel and events.
    /// </summary>
    Scene scene;
    /// <summary>
    /// reloadPending is set by the save-reset handler and consumed at the top of the next frame;
    /// quitShown makes the QUIT line and Player.Close happen once.
    /// </summary>
    bool reloadPending, quitShown;

    /// <summary>
    /// The order of steps matters: the data folder, the seed and the screen size are set before the
    /// save is loaded and before Start builds the scene that reads them.
    /// </summary>
    public Host(string dataDir, int seed, TextWriter output) {
        this.output = output;
        // A wipe of the save reloads the scene, as the SDK would reload Unity's.
        TechMgr.Datastore.onDataReset += () => reloadPending = true;
        // Creating an existing folder does nothing, so a second run with the same --data keeps its
        // save.
        Directory.CreateDirectory(dataDir);
        Application.persistentDataPath = dataDir;
        // Seeding here comes before anything is built, so every UnityEngine.Random draw the scene
        // makes follows from this seed.
        UnityEngine.Random.InitState(seed);
        // The screen takes the canvas reference size of 1125 x 2436, so the screen centre used by
        // ScreenPoint and Drag is (562.5, 1218).
        Screen.width = (int)Scene.reference.x;
        Screen.height = (int)Scene.reference.y;
        Screen.dpi = 458;
        // The platform flags are set before Start, so the game's code sees iOS from its first
        // Awake.
        OGPlatform.IsIOS = true;
        OGPlatform.IsAndroid = false;
        OGPlatform.IsEditor = false;
        // The SDK's prints and Player's log both end up in Print; Player's lines are marked "LOG
        // ".
        TechMgr.NativeHelper.print = Print;
        Player.log = s => Print("LOG " + s);
        Print("platform: iOS");
        // The save is loaded before the first scene starts. Tuner.Load follows Start, and since
        // Start already ran one frame, the constructor returns two frames in.
        TechMgr.Datastore.Load();
        Start();
        TechMgr.Tuner.Load();
        Frame();
    }

    void Print(string line) {
        output.WriteLine(line);
        output.Flush();
    }

    /// <summary>
    /// Builds a fresh scene. It is used once from the constructor and again each time a save wipe
    /// sets reloadPending.
    /// </summary>
    void Start() {
        // Reset comes before the handler sweep, so the sweep sees what remains after the reset.
        Player.Reset();
        DropHandlersOfDestroyed();
        // GameScene.Start appends to the tuned stages: each start loads the tuning anew.
        OGTuner.Load();
        // Build fills and wires every object while the roots are still inactive; Activate then
        // switches them on in a set order.
        scene = new Scene();
        scene.Build();
        scene.Activate();
        // One frame runs at once, so the new scene has run once before any command arrives.
        Player.Frame(frameTime);
    }

    // The SDK's events outlive the scene; handlers of the objects of a closed scene are dropped so
    // that the reloaded scene's own handlers are the ones that answer.
    static void DropHandlersOfDestroyed() {
        // Every type in the assembly that declares TechMgr.Datastore is scanned, but only those
        // whose namespace starts with "TechMgr".
        foreach (Type t in typeof(TechMgr.Datastore).Assembly.GetTypes()) {
            if (t.Namespace == null || !t.Namespace.StartsWith("TechMgr")) continue;
            // Only static fields, both public and private, are looked at; instance fields are left
            // alone.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
                // Fields that are not delegates, or that hold no handler now, are skipped.
                if (!typeof(Delegate).IsAssignableFrom(f.FieldType) || !(f.GetValue(null) is Delegate d)) continue;
                Delegate kept = null;
                // The invocation list is rebuilt. A handler stays unless its target is a
                // UnityEngine.Object that compares equal to null, which is how Unity's == reports
                // a destroyed object. Static lambdas and plain object targets always stay.
                foreach (Delegate h in d.GetInvocationList())
                    if (!(h.Target is UnityEngine.Object o) || o != null) kept = Delegate.Combine(kept, h);
                // When every handler is dropped, kept is still null and the field is cleared.
                f.SetValue(null, kept);
            }
        }
    }

    // Frames at 60 a second; a wipe of the save reloads the scene before the next one.
    void Frame(int count = 1) {
        // The loop stops early once quit is asked for, so a long wait after a quit runs fewer
        // frames. A count of 0 runs no frame at all.
        for (int i = 0; i < count && !Application.isQuitRequested; i++) {
            // The reload happens at the start of a step, so a wipe during frame N rebuilds the
            // scene before frame N+1. With a count of 0 no reload takes place.
            if (reloadPending) {
                reloadPending = false;
                Start();
            }
            Player.Frame(frameTime);
        }
        // This is checked after the loop even for a count of 0, so the frame that follows the quit
        // command reports it.
        if (Application.isQuitRequested && !quitShown) {
            quitShown = true;
            Print("QUIT");
            Player.Close();
        }
    }

    /// <summary>
    /// Commands are read until the input ends or quit is asked for. The quit flag is tested before
    /// each read, so lines after a quit are not read.
    /// </summary>
    public void Run(TextReader input) {
        string line;
        while (!Application.isQuitRequested && (line = input.ReadLine()) != null) {
            Execute(line);
        }
        // The end of input closes the app as well.
        Execute("quit");
    }

    /// <summary>
    /// The line is trimmed, then blank lines and lines starting with "#" are ignored. The first
    /// space splits the command word from its argument, which is trimmed as well: "click  Play "
    /// gives cmd "click" and arg "Play".
    /// </summary>
    public void Execute(string line) {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        int space = line.IndexOf(' ');
        string cmd = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        // Commands that press, quit or answer use break and get one frame afterwards. wait, state,
        // show and every error return without that extra frame.
        switch (cmd) {
            case "tap":
                Tap();
                break;
            case "click":
                Click(arg);
                break;
            case "drag":
                Drag(arg);
                break;
            case "key":
                // Only the escape key is known; anything else prints an error and runs no frame.
                if (arg != "escape") {
                    Print("error: unknown key " + arg);
                    return;
                }
                // The key is only marked as down; the game's code sees it during the frame that
                // follows.
                Input.SetKeyDown(KeyCode.Escape);
                break;
            case "quit":
                // Quit only raises the request. The frame after this prints QUIT and closes
                // Player, and Run's loop stops reading.
                Application.Quit();
                break;
            case "alert":
                // A non-number and an alert that refuses the button both give the same error; both
                // still run the frame after the switch.
                if (!int.TryParse(arg, out int button) || !TechMgr.NativeHelper.AnswerAlert(button))
                    Print("error: no open alert to answer with button " + arg);
                break;
            case "wait":
                // The invariant culture makes "0.5" parse the same whatever the machine's locale
                // is; negative values are refused.
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0) {
                    Print("error: wait needs seconds");
                    return;
                }
                // Seconds become whole frames by rounding: 0.01 s is 0.6, which gives 1 frame, and
                // 0.005 s is 0.3, which gives 0 frames. Frame still reports a pending quit.
                Frame((int)Math.Round(seconds * 60));
                return;
            case "state":
                Print(State());
                return;
            // Like the input commands, a backdoor press is followed by one frame.
            case "backdoor":
                Backdoor(arg);
                break;
            case "show":
                Show(arg);
                return;
            default:
                Print("error: unknown command " + cmd);
                return;
        }
        // One frame lets what was pressed take effect.
        Frame();
    }

    /// <summary>
    /// The screen counts as locked only when Scenes.instance exists and has a lock image that takes
    /// raycasts. A missing instance or a missing image counts as unlocked.
    /// </summary>
    bool Locked {
        get { return Scenes.instance != null && Scenes.instance.screenLockImg != null && Scenes.instance.screenLockImg.raycastTarget; }
    }

    // A locked screen swallows the pointer, as the lock image would.
    bool Swallowed(string what) {
        // The refusal is printed, not reported as an error, and the command still runs its frame.
        if (Locked) Print(what + ": screen locked");
        return Locked;
    }

    // The home screen's tap panel covers the game while it shows; else the game's tap zone.
    void Tap() {
        // The home screen's panel wins whenever it is active in the hierarchy; otherwise the play
        // field's tap zone is used.
        GameObject target = scene.tapPanel != null && scene.tapPanel.activeInHierarchy ? scene.tapPanel : scene.tapZone;
        // The tap zone can be inactive as well, for example while its canvas is off.
        if (target == null || !target.activeInHierarchy) {
            Print("error: nothing to tap");
            return;
        }
        // The lock is checked only after a target was found, so a missing target reports an error
        // even on a locked screen.
        if (Swallowed("tap")) return;
        Press(target);
    }

    void Click(string name) {
        // Only an active object can be clicked; Show, by contrast, also finds hidden ones.
        GameObject go = Find(name, true);
        if (go == null) {
            Print("error: no active object named " + name);
            return;
        }
        if (Swallowed("click " + name)) return;
        // An object with neither a Button nor an EventTrigger is reported instead of being
        // pressed, since Press would have nothing to call.
        if (go.GetComponent<Button>() == null && go.GetComponent<EventTrigger>() == null) {
            Print("click " + name + ": nothing to press there");
            return;
        }
        Press(go);
    }

    // Pointer down, up and click, then the Button, as a tap on the object would give them.
    void Press(GameObject go) {
        // One PointerEventData is shared by the down, up and click events. Its position is the
        // object's point on screen.
        var data = new PointerEventData(scene.events) { position = ScreenPoint(go) };
        Send(go, EventTriggerType.PointerDown, data);
        Send(go, EventTriggerType.PointerUp, data);
        Send(go, EventTriggerType.PointerClick, data);
        // The Button's onClick runs after the trigger events, and only if the button is still
        // interactable and active. A PointerDown handler that hides the object therefore stops the
        // click.
        Button b = go.GetComponent<Button>();
        // UnityEvent.Invoke logs a failing listener and goes on.
        if (b != null && b.interactable && go.activeInHierarchy) b.onClick.Invoke();
    }

    static void Send(GameObject go, EventTriggerType type, BaseEventData data) {
        // A null object or an object without an EventTrigger makes the send do nothing.
        EventTrigger et = go != null ? go.GetComponent<EventTrigger>() : null;
        if (et == null) return;
        // The entries are copied first, so a handler that adds or removes entries does not break
        // the loop. Every entry with the matching event type runs, in list order.
        foreach (EventTrigger.Entry e in et.triggers.ToList())
            if (e.eventID == type) e.callback.Invoke(data);
    }

    /// <summary>
    /// With no camera tagged MainCamera, the point falls back to the screen centre.
    /// </summary>
    static Vector2 ScreenPoint(GameObject go) {
        Camera cam = Camera.main;
        return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : new Vector2(Screen.width / 2f, Screen.height / 2f);
    }

    // A drag on the home screen from its centre to the screen point X Y.
    void Drag(string arg) {
        // Empty pieces are dropped, so "100   200" works, while "100,200" gives a single piece and
        // the error.
        string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length != 2 || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) {
            Print("error: drag needs X Y");
            return;
        }
        // A drag only goes to the home screen's panel, never to the play field's tap zone.
        GameObject panel = scene.tapPanel;
        if (panel == null || !panel.activeInHierarchy) {
            Print("error: the home screen is not showing");
            return;
        }
        if (Swallowed("drag")) return;
        // The drag starts at the screen centre, (562.5, 1218) at the reference size.
        var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        var end = new Vector2(x, y);
        // Input.mousePosition is moved together with each phase, so handlers that read the mouse
        // see the same point as the event data. The single Drag event jumps straight to the end
        // point, and no click is sent.
        Input.mousePosition = start;
        Send(panel, EventTriggerType.PointerDown, new PointerEventData(scene.events) { position = start });
        Send(panel, EventTriggerType.BeginDrag, new PointerEventData(scene.events) { position = start });
        Input.mousePosition = end;
        Send(panel, EventTriggerType.Drag, new PointerEventData(scene.events) { position = end });
        Send(panel, EventTriggerType.EndDrag, new PointerEventData(scene.events) { position = end });
        Send(panel, EventTriggerType.PointerUp, new PointerEventData(scene.events) { position = end });
    }

    /// <summary>
    /// With no name, the backdoor is authorized and its button names are listed, joined by " | ".
    /// With a name, that button is pressed, or an error is printed if there is none.
    /// </summary>
    void Backdoor(string name) {
        if (name.Length == 0) {
            TechMgr.Backdoor.Authorize();
            Print("backdoor: " + string.Join(" | ", TechMgr.Backdoor.buttonNames));
        } else if (!TechMgr.Backdoor.Press(name)) {
            Print("error: no backdoor button " + name);
        }
    }

    /// <summary>
    /// Hidden objects can be shown. Text newlines are printed as \n so the response stays on one
    /// line.
    /// </summary>
    void Show(string name) {
        GameObject go = Find(name, false);
        if (go == null) {
            Print("error: no object named " + name);
            return;
        }
        Text text = go.GetComponent<Text>();
        // Audio sources as the ear would have them: each one's volume, "+" while it plays.
        AudioSource[] sources = go.GetComponents<AudioSource>();
        // Volumes are printed in the invariant culture. Two sources, one at 0.5 playing and one at
        // 1 stopped, print audio="0.5+ 1".
        string audio = sources.Length == 0 ? "" : " audio=\"" + string.Join(" ", sources.Select(s => s.volume.ToString(CultureInfo.InvariantCulture) + (s.isPlaying ? "+" : ""))) + "\"";
        Print(name + " active=" + (go.activeInHierarchy ? "true" : "false") + (text != null ? " text=\"" + (text.text ?? "").Replace("\n", "\\n") + "\"" : "") + audio);
    }

    // The object of that name: an active one first.
    GameObject Find(string name, bool activeOnly) {
        // Objects are searched in Player.allObjects order. The first active match returns at once;
        // otherwise the first inactive match is kept, but it is returned only when activeOnly is
        // false.
        GameObject hidden = null;
        foreach (GameObject go in Player.allObjects) {
            if (go.name != name) continue;
            if (go.activeInHierarchy) return go;
            if (hidden == null) hidden = go;
        }
        return activeOnly ? null : hidden;
    }

    /// <summary>
    /// Prints one line of key=value pairs.
    /// </summary>
    string State() {
        var db = TechMgr.Datastore.GameDb;
        // nowStageOrder is zero-based, so the printed stage is order + 1; the mission's stage
        // order is printed the same way.
        int order = db.nowStageOrder;
        // The fail count is 0 when there is no stage list or the order lies beyond it.
        int fails = db.stageDataList != null && order < db.stageDataList.Count ? db.stageDataList[order].failCount : 0;
        return "screen=" + GameStatus.stayInScene + " stage=" + (order + 1) + " mission=" + GameStatus.nowMission + "/"
            + (GameStatus.missionStageOrder + 1) + " knives=" + GameStatus.nowKnifeLeft + " coins=" + db.coinHoldCount
            + " highest=" + db.highestStageOrderStay + " fails=" + fails + " locked=" + (Locked ? "true" : "false")
            + " banner=" + (TechMgr.Ad.isBannerShown ? "true" : "false");
    }
}
