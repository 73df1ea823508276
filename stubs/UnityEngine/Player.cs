// Stand-in for the Unity engine: the player loop the host drives (Player), Time, Input, Screen, Application, Resources, Random and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public static class Player {
        // LeanTween's stand-in advances its tweens here.
        public static event Action onUpdate;
        public static Action<string> log = Console.Error.WriteLine;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<AudioSource> audioSources = new List<AudioSource>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static bool inFrame, endOfFrame, dirty;

        // A copy of the live scene objects (not the registered prefabs), in creation order.
        public static GameObject[] allObjects {
            get {
                Compact();
                return objects.ToArray();
            }
        }

        internal static void AddObject(GameObject g) { objects.Add(g); }

        internal static void AddComponent(Component c) {
            switch (c) {
                case MonoBehaviour mb: behaviours.Add(mb); break;
                case Collider2D col: colliders.Add(col); break;
                case Camera cam: cameras.Add(cam); break;
                case AudioSource a: audioSources.Add(a); break;
            }
        }

        // One frame, in Unity's order.
        public static void Frame(float dt) {
            Time.Advance(dt);
            inFrame = true;
            endOfFrame = false;
            Input.BeginFrame();
            int n = behaviours.Count;
            for (int i = 0; i < n && i < behaviours.Count; i++) {
                MonoBehaviour b = behaviours[i];
                if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
                b.started = true;
                Lifecycle.Call(b, Lifecycle.Of(b).start);
            }
            CallAll(false);
            Coroutine.Step(false);
            if (onUpdate != null) {
                foreach (Action a in onUpdate.GetInvocationList()) {
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
                }
            }
            // Triggers are found once a frame here, after Update and the coroutines, where Unity
            // runs its physics in the fixed-step loop before Update.
            Physics2D.Step();
            CallAll(true);
            endOfFrame = true;
            Coroutine.Step(true);
            for (int i = 0; i < pendingDestroy.Count; i++) Lifecycle.DestroyNow(pendingDestroy[i]);
            pendingDestroy.Clear();
            foreach (AudioSource a in audioSources) a.Advance(dt);
            Input.EndFrame();
            Coroutine.Compact();
            Compact();
            inFrame = false;
        }

        static void CallAll(bool late) {
            int n = behaviours.Count;
            for (int i = 0; i < n && i < behaviours.Count; i++) {
                MonoBehaviour b = behaviours[i];
                if (!b.started || b.destroyed || !b.isActiveAndEnabled) continue;
                var m = Lifecycle.Of(b);
                Lifecycle.Call(b, late ? m.lateUpdate : m.update);
            }
        }

        internal static void Compact() {
            if (!dirty) return;
            dirty = false;
            objects.RemoveAll(g => g.destroyed || g.isAsset);
            behaviours.RemoveAll(c => c.destroyed || c.gameObject.isAsset);
            colliders.RemoveAll(c => c.destroyed || c.gameObject.isAsset);
            cameras.RemoveAll(c => c.destroyed || c.gameObject.isAsset);
            audioSources.RemoveAll(c => c.destroyed || c.gameObject.isAsset);
        }

        // The app closes (its host ends, or Application.Quit took effect): what Unity raises on quit.
        public static void Close() { Application.RaiseQuitting(); }

        // Drops every scene object (with OnDisable/OnDestroy, as a scene unload) and the frame's state.
        // Registered prefabs stay, as assets do.
        public static void Reset() {
            Compact();
            foreach (GameObject g in objects.ToArray())
                if (g.transform.parentT is null) Lifecycle.DestroyNow(g);
            foreach (Coroutine c in Coroutine.active) c.Stop();
            Coroutine.active.Clear();
            pendingDestroy.Clear();
            Physics2D.touching.Clear();
            Input.EndFrame();
            dirty = true;
            Compact();
        }
    }

    public static class Time {
        internal static double clock;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt) {
            deltaTime = dt * timeScale;
            clock += deltaTime;
            time = (float)clock;
            // realtimeSinceStartup here sums the dt the host passes rather than reading a real
            // clock as Unity does, so a paused or slow host moves it only as far as the frames it
            // plays.
            realtimeSinceStartup += dt;
            frameCount++;
        }
    }

    public enum KeyCode { Escape = 27 }

    // The host presses keys and moves the pointer; a key pressed counts for the next frame only.
    public static class Input {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }

        public static void SetKeyDown(KeyCode key) { pending.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        internal static void BeginFrame() {
            down.Clear();
            down.UnionWith(pending);
            pending.Clear();
        }

        internal static void EndFrame() { down.Clear(); }
    }

    public static class Screen {
        /// <summary>
        /// These are fixed numbers that the host may overwrite, where Unity reports the real
        /// display's size and density.
        /// </summary>
        public static int width = 1080, height = 1920;
        public static float dpi = 420;
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application {
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "persistent-data");
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isQuitRequested;
        public static event Action quitting;

        /// <summary>
        /// This only raises a flag, where Unity closes the player; the quitting event fires only
        /// when the host calls Player.Close.
        /// </summary>
        public static void Quit() { isQuitRequested = true; }

        internal static void RaiseQuitting() { quitting?.Invoke(); }
    }

    // Prefabs the host registers by path; a registered object becomes an asset, out of the scene.
    public static class Resources {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        public static void Register(string path, Object prefab) {
            registry[path] = prefab;
            if (prefab is GameObject g) {
                g.transform.parentT?.children.Remove(g.transform);
                g.transform.parentT = null;
                MarkAsset(g);
                Player.dirty = true;
            }
        }

        static void MarkAsset(GameObject g) {
            g.isAsset = true;
            foreach (Transform t in g.transform.children) MarkAsset(t.gameObject);
        }

        public static Object Load(string path) {
            return registry.TryGetValue(path, out Object o) && o ? o : null;
        }
    }

    // Seedable, so that a run can be repeated.
    public static class Random {
        static System.Random rng = new System.Random();

        /// <summary>
        /// A seed gives other numbers than in Unity, whose generator is not System.Random, so only
        /// runs of this stub repeat each other.
        /// </summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>
        /// Unity's float Range can return max itself; here NextDouble stays below 1, so max never
        /// comes out.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class Debug {
        public static void LogWarning(object message) { Player.log?.Invoke("Warning: " + message); }
        public static void LogError(object message) { Player.log?.Invoke("Error: " + message); }
        public static void LogException(Exception e) { Player.log?.Invoke(e.ToString()); }
    }
}
