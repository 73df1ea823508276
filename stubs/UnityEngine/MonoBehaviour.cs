// Stand-in for the Unity engine: MonoBehaviour, its messages (found by reflection), the lifecycle and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        internal bool awoken, started, enableSent;
        internal Lifecycle.Messages messages;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        // Private methods too; the argument is passed when the method takes one.
        public Coroutine StartCoroutine(string methodName, object value) {
            MethodInfo m = Lifecycle.FindCoroutine(GetType(), methodName);
            if (m == null) {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!gameObject.activeInHierarchy) return Coroutine.Start(this, null, methodName);
            IEnumerator e;
            try {
                e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            } catch (TargetInvocationException ex) {
                Debug.LogException(ex.InnerException);
                return null;
            }
            return Coroutine.Start(this, e, methodName);
        }

        // Only the coroutines started by that name, every one of them.
        public void StopCoroutine(string methodName) {
            for (int i = routines.Count - 1; i >= 0; i--)
                if (i < routines.Count && routines[i].name == methodName) routines[i].Stop();
        }

        public void StopAllCoroutines() {
            while (routines.Count > 0) routines[routines.Count - 1].Stop();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Unity's CustomYieldInstruction implements IEnumerator, so it can also be passed to
    /// StartCoroutine or stepped by hand. This class has only keepWaiting.
    /// </summary>
    public abstract class CustomYieldInstruction {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction {
        enum Wait { Frame, Seconds, EndOfFrame, Custom, Child }

        internal static readonly List<Coroutine> active = new List<Coroutine>();
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done;
        Wait wait;
        int readyFrame;
        double readyTime;
        CustomYieldInstruction custom;
        Coroutine child, waiter;

        Coroutine() { }

        // The first part runs at once, up to its first yield, as in Unity.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name) {
            if (routine == null || owner.destroyed || !owner.gameObject.activeInHierarchy) {
                if (routine != null || name != null)
                    Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            owner.routines.Add(c);
            active.Add(c);
            c.Advance();
            return c;
        }

        internal void Stop() {
            if (done) return;
            done = true;
            owner.routines.Remove(this);
        }

        void Advance() {
            while (!done) {
                bool more;
                try {
                    more = routine.MoveNext();
                } catch (Exception e) {
                    Debug.LogException(e);
                    more = false;
                }
                if (done) return;
                if (!more) {
                    Stop();
                    // The coroutine that waits on this one goes on at once.
                    if (!(waiter is null) && !waiter.done && waiter.child == this) waiter.Advance();
                    return;
                }
                if (SetWait(routine.Current)) return;
            }
        }

        // False when there is nothing to wait for (a finished inner coroutine).
        bool SetWait(object y) {
            child = null;
            custom = null;
            readyFrame = Time.frameCount + 1;
            switch (y) {
                case WaitForSeconds s:
                    wait = Wait.Seconds;
                    readyTime = Time.clock + s.seconds;
                    return true;
                case WaitForEndOfFrame _:
                    wait = Wait.EndOfFrame;
                    readyFrame = Player.inFrame && !Player.endOfFrame ? Time.frameCount : Time.frameCount + 1;
                    return true;
                case CustomYieldInstruction ci:
                    wait = Wait.Custom;
                    custom = ci;
                    return true;
                case Coroutine c:
                    return WaitOn(c);
                // Any other value waits one frame here. That includes a yielded IEnumerator, which
                // Unity runs as a nested coroutine, and an AsyncOperation, which Unity waits on
                // until it is done.
                default:
                    wait = Wait.Frame;
                    return true;
            }
        }

        bool WaitOn(Coroutine c) {
            if (c is null || c.done) return false;
            wait = Wait.Child;
            child = c;
            c.waiter = this;
            return true;
        }

        bool Ready(bool endOfFrame) {
            if (wait == Wait.EndOfFrame) return endOfFrame && Time.frameCount >= readyFrame;
            if (endOfFrame || wait == Wait.Child || Time.frameCount < readyFrame) return false;
            if (wait == Wait.Seconds) return Time.clock >= readyTime - 1e-6;
            if (wait == Wait.Custom) {
                try {
                    return !custom.keepWaiting;
                } catch (Exception e) {
                    Debug.LogException(e);
                    Stop();
                    return false;
                }
            }
            return true;
        }

        // Resumes the coroutines whose wait is over; those started during the step wait for the next one.
        internal static void Step(bool endOfFrame) {
            int n = active.Count;
            for (int i = 0; i < n && i < active.Count; i++) {
                Coroutine c = active[i];
                if (!c.done && c.Ready(endOfFrame)) c.Advance();
            }
        }

        internal static void Compact() { active.RemoveAll(c => c.done); }
    }

    // Messages are found once per type: public or private, on the type or a base.
    static class Lifecycle {
        internal sealed class Messages {
            public MethodInfo awake, start, update, lateUpdate, onEnable, onDisable, onDestroy, trigger;
        }

        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string), MethodInfo> coroutineCache = new Dictionary<(Type, string), MethodInfo>();
        static readonly Type[] none = Type.EmptyTypes;

        internal static Messages Of(MonoBehaviour b) {
            if (b.messages != null) return b.messages;
            Type t = b.GetType();
            if (!cache.TryGetValue(t, out Messages m)) {
                // Only these eight messages are looked up here. Others that Unity sends, such as
                // FixedUpdate, OnCollisionEnter2D or OnTriggerExit2D, have no entry in Messages. A
                // message must also match the exact parameter types given.
                m = new Messages {
                    awake = Find(t, "Awake", none), start = Find(t, "Start", none), update = Find(t, "Update", none),
                    lateUpdate = Find(t, "LateUpdate", none), onEnable = Find(t, "OnEnable", none),
                    onDisable = Find(t, "OnDisable", none), onDestroy = Find(t, "OnDestroy", none),
                    trigger = Find(t, "OnTriggerEnter2D", new[] { typeof(Collider2D) })
                };
                cache[t] = m;
            }
            return b.messages = m;
        }

        static MethodInfo Find(Type t, string name, Type[] args) {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (m != null) return m;
            }
            return null;
        }

        internal static MethodInfo FindCoroutine(Type type, string name) {
            if (coroutineCache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.ReturnType == typeof(IEnumerator) && m.GetParameters().Length <= 1) { found = m; break; }
            }
            return coroutineCache[(type, name)] = found;
        }

        // Exceptions are logged and the frame goes on, as in Unity.
        internal static void Call(MonoBehaviour b, MethodInfo m, object[] args = null) {
            if (m == null) return;
            try {
                // The return value is dropped. A message declared to return IEnumerator, as Unity
                // allows for Start, only builds its iterator here, and none of its body runs.
                // Unity starts such a Start as a coroutine.
                m.Invoke(b, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Activate(MonoBehaviour b) {
            if (!b.awoken) {
                b.awoken = true;
                Call(b, Of(b).awake);
            }
            if (b.enabled && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy) {
                b.enableSent = true;
                Call(b, Of(b).onEnable);
            }
        }

        // A deactivated object's coroutines end; a disabled behaviour keeps them.
        internal static void Deactivate(MonoBehaviour b) {
            if (b.enableSent) {
                b.enableSent = false;
                Call(b, Of(b).onDisable);
            }
            b.StopAllCoroutines();
        }

        internal static void EnabledChanged(MonoBehaviour b) {
            if (!b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !b.enableSent) {
                b.enableSent = true;
                Call(b, Of(b).onEnable);
            } else if (!b.enabled && b.enableSent) {
                b.enableSent = false;
                Call(b, Of(b).onDisable);
            }
        }

        // Awake/OnEnable or OnDisable down the tree; a callback may change the tree meanwhile.
        internal static void SetHierarchyActive(GameObject g, bool value) {
            if (g.hierActive == value || g.destroyed) return;
            g.hierActive = value;
            if (g.isAsset) return;
            List<Component> comps = g.components;
            for (int i = 0; i < comps.Count; i++) {
                if (g.hierActive != value) return;
                if (comps[i] is MonoBehaviour mb && !mb.destroyed) {
                    if (value) Activate(mb);
                    else Deactivate(mb);
                }
            }
            List<Transform> children = g.transform.children;
            for (int i = 0; i < children.Count; i++) {
                if (g.hierActive != value) return;
                GameObject c = children[i].gameObject;
                SetHierarchyActive(c, value && c.selfActive);
            }
        }

        internal static void DestroyNow(Object o) {
            if (o.destroyed) return;
            if (o is GameObject g) {
                SetHierarchyActive(g, false);
                DestroyTree(g);
                g.transform.parentT?.children.Remove(g.transform);
            } else if (o is Transform) {
                Debug.LogError("Can't destroy a Transform: destroy its GameObject instead.");
            } else if (o is Component c) {
                if (c is MonoBehaviour mb) {
                    Deactivate(mb);
                    if (mb.awoken) Call(mb, Of(mb).onDestroy);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            Player.dirty = true;
        }

        static void DestroyTree(GameObject g) {
            foreach (Component c in g.components.ToArray()) {
                if (c is MonoBehaviour mb && !mb.destroyed) {
                    if (mb.awoken) Call(mb, Of(mb).onDestroy);
                    mb.StopAllCoroutines();
                }
                c.destroyed = true;
            }
            g.destroyed = true;
            foreach (Transform t in g.transform.children.ToArray()) DestroyTree(t.gameObject);
        }
    }
}
