// Replacement for the LeanTween tween library: the tweens, delayed calls, eases and ping-pong loops the scripts use, run on the engine's frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType {
    linear, easeInSine, easeOutSine, easeInOutSine, easeInQuad, easeOutQuad, easeInOutQuad,
    easeInCubic, easeOutCubic, easeInOutCubic, easeInQuint, easeInExpo, easeOutBack
}

// One running tween or delayed call. A leg runs from the start value to the target; a
// ping-pong adds the legs back and forth.
public class LTDescr {
    internal GameObject obj;
    internal bool hasObj;          // false for a delayedCall tied to no object
    internal float time, passed;
    internal Action<float> apply;  // takes the eased ratio; null for a delayedCall
    internal Action onComplete;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal int legsLeft = 1;     // -1: forever
    internal bool back, paused, done;

    public LTDescr setEase(LeanTweenType type) {
        ease = type;
        return this;
    }

    public LTDescr setLoopPingPong() {
        return setLoopPingPong(-1);
    }

    // n > 0: there and back n times, then complete; n < 0: forever, never completes.
    public LTDescr setLoopPingPong(int n) {
        legsLeft = n < 0 ? -1 : Math.Max(1, 2 * n);
        return this;
    }

    public LTDescr setOnComplete(Action action) {
        onComplete = action;
        return this;
    }

    // Advances by dt; false once the tween is over (completed, or its object destroyed).
    internal bool Step(float dt) {
        if (hasObj && obj == null) return false;
        passed += dt;
        bool legEnd = passed >= time;
        float r = legEnd || time <= 0f ? 1f : passed / time;
        if (apply != null) apply(Ease(ease, back ? 1f - r : r));
        if (!legEnd) return true;
        // The time past the leg's end carries into the next leg, at most one leg a frame.
        passed = Math.Min(passed - time, time);
        if (legsLeft > 0 && --legsLeft == 0) {
            Run(onComplete);
            return false;
        }
        back = !back;
        // A delayedCall that loops forever calls again every `time`.
        if (apply == null && legsLeft < 0) Run(onComplete);
        return true;
    }

    static void Run(Action action) {
        if (action == null) return;
        try {
            action();
        } catch (Exception e) {
            Debug.LogException(e);
        }
    }

    // Exactly 0 and 1 at the ends, so a tween lands on its target.
    internal static float Ease(LeanTweenType type, float t) {
        if (t <= 0f) return 0f;
        if (t >= 1f) return 1f;
        double x = t, y = 1 - t;
        switch (type) {
            case LeanTweenType.easeInSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
            case LeanTweenType.easeOutSine: return (float)Math.Sin(x * Math.PI / 2);
            case LeanTweenType.easeInOutSine: return (float)((1 - Math.Cos(x * Math.PI)) / 2);
            case LeanTweenType.easeInQuad: return (float)(x * x);
            case LeanTweenType.easeOutQuad: return (float)(1 - y * y);
            case LeanTweenType.easeInOutQuad: return (float)(x < 0.5 ? 2 * x * x : 1 - 2 * y * y);
            case LeanTweenType.easeInCubic: return (float)(x * x * x);
            case LeanTweenType.easeOutCubic: return (float)(1 - y * y * y);
            case LeanTweenType.easeInOutCubic: return (float)(x < 0.5 ? 4 * x * x * x : 1 - 4 * y * y * y);
            case LeanTweenType.easeInQuint: return (float)(x * x * x * x * x);
            case LeanTweenType.easeInExpo: return (float)Math.Pow(2, 10 * x - 10);
            case LeanTweenType.easeOutBack: return (float)(1 + 2.70158 * (x - 1) * (x - 1) * (x - 1) + 1.70158 * (x - 1) * (x - 1));
            default: return t;
        }
    }
}

public static class LeanTween {
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween() {
        Player.onUpdate += Update;
    }

    // Once a frame. Works on a copy, so callbacks may add or cancel tweens; tweens made
    // by a callback start on the next frame.
    static void Update() {
        float dt = Time.deltaTime;
        foreach (LTDescr d in tweens.ToArray()) {
            if (d.done || d.paused) continue;
            try {
                if (!d.Step(dt)) d.done = true;
            } catch (Exception e) {
                d.done = true;
                Debug.LogException(e);
            }
        }
        tweens.RemoveAll(d => d.done);
    }

    // The start value is read here, when the tween is made.
    static LTDescr Add(GameObject obj, float time, Action<float> apply) {
        LTDescr d = new LTDescr { obj = obj, hasObj = !ReferenceEquals(obj, null), time = time, apply = apply };
        tweens.Add(d);
        return d;
    }

    static LTDescr Vec(GameObject obj, Vector3 to, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set, bool angle = false) {
        Transform t = obj.transform;
        Vector3 from = get(t);
        if (angle) from = new Vector3(Signed(from.x), Signed(from.y), Signed(from.z));
        return Add(obj, time, e => set(t, Lerp(from, to, e)));
    }

    // One axis only, so that tweens of the other axes can run at the same time.
    static LTDescr Axis(GameObject obj, int axis, float to, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set, bool angle = false) {
        Transform t = obj.transform;
        float from = Get(get(t), axis);
        if (angle) from = Signed(from);
        return Add(obj, time, e => set(t, With(get(t), axis, Lerp(from, to, e))));
    }

    static LTDescr Fade(GameObject obj, float to, float time, Func<Color> get, Action<Color> set) {
        float from = get().a;
        return Add(obj, time, e => {
            Color c = get();
            c.a = Lerp(from, to, e);
            set(c);
        });
    }

    public static LTDescr move(GameObject obj, Vector3 to, float time) {
        return Vec(obj, to, time, t => t.position, (t, v) => t.position = v);
    }

    public static LTDescr moveX(GameObject obj, float to, float time) {
        return Axis(obj, 0, to, time, t => t.position, (t, v) => t.position = v);
    }

    public static LTDescr moveY(GameObject obj, float to, float time) {
        return Axis(obj, 1, to, time, t => t.position, (t, v) => t.position = v);
    }

    public static LTDescr moveLocal(GameObject obj, Vector3 to, float time) {
        return Vec(obj, to, time, t => t.localPosition, (t, v) => t.localPosition = v);
    }

    public static LTDescr moveLocalX(GameObject obj, float to, float time) {
        return Axis(obj, 0, to, time, t => t.localPosition, (t, v) => t.localPosition = v);
    }

    public static LTDescr moveLocalY(GameObject obj, float to, float time) {
        return Axis(obj, 1, to, time, t => t.localPosition, (t, v) => t.localPosition = v);
    }

    public static LTDescr scale(GameObject obj, Vector3 to, float time) {
        return Vec(obj, to, time, t => t.localScale, (t, v) => t.localScale = v);
    }

    public static LTDescr scale(RectTransform rt, Vector3 to, float time) {
        return scale(rt.gameObject, to, time);
    }

    public static LTDescr scaleY(GameObject obj, float to, float time) {
        return Axis(obj, 1, to, time, t => t.localScale, (t, v) => t.localScale = v);
    }

    // Rotations start from the current angle taken in (-180, 180] and turn by the
    // difference, so a target of 1000 spins the object round several times.
    public static LTDescr rotate(GameObject obj, Vector3 to, float time) {
        return Vec(obj, to, time, t => t.eulerAngles, (t, v) => t.eulerAngles = v, true);
    }

    public static LTDescr rotateLocal(GameObject obj, Vector3 to, float time) {
        return Vec(obj, to, time, t => t.localEulerAngles, (t, v) => t.localEulerAngles = v, true);
    }

    public static LTDescr rotateZ(GameObject obj, float to, float time) {
        return Axis(obj, 2, to, time, t => t.localEulerAngles, (t, v) => t.localEulerAngles = v, true);
    }

    // Fades the object's SpriteRenderer (an object without one just waits out the time).
    public static LTDescr alpha(GameObject obj, float to, float time) {
        SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
        if (sr == null) return Add(obj, time, e => { });
        return Fade(obj, to, time, () => sr.color, c => sr.color = c);
    }

    // Fades the UI object's Image.
    public static LTDescr alpha(RectTransform rt, float to, float time) {
        Image img = rt.GetComponent<Image>();
        if (img == null) return Add(rt.gameObject, time, e => { });
        return Fade(rt.gameObject, to, time, () => img.color, c => img.color = c);
    }

    public static LTDescr textAlpha(RectTransform rt, float to, float time) {
        Text text = rt.GetComponent<Text>();
        if (text == null) return Add(rt.gameObject, time, e => { });
        return Fade(rt.gameObject, to, time, () => text.color, c => text.color = c);
    }

    public static LTDescr textColor(RectTransform rt, Color to, float time) {
        Text text = rt.GetComponent<Text>();
        if (text == null) return Add(rt.gameObject, time, e => { });
        Color from = text.color;
        return Add(rt.gameObject, time, e => text.color = new Color(Lerp(from.r, to.r, e), Lerp(from.g, to.g, e), Lerp(from.b, to.b, e), Lerp(from.a, to.a, e)));
    }

    public static LTDescr value(GameObject obj, Action<float> callback, float from, float to, float time) {
        return Add(obj, time, e => callback(Lerp(from, to, e)));
    }

    public static LTDescr delayedCall(float time, Action action) {
        return delayedCall(null, time, action);
    }

    public static LTDescr delayedCall(GameObject obj, float time, Action action) {
        LTDescr d = Add(obj, time, null);
        d.onComplete = action;
        return d;
    }

    // Stops every tween and delayed call of the object, without their onComplete. By
    // reference, so an object already destroyed is still found.
    public static void cancel(GameObject obj) {
        if (ReferenceEquals(obj, null)) return;
        foreach (LTDescr d in tweens) {
            if (ReferenceEquals(d.obj, obj)) d.done = true;
        }
        tweens.RemoveAll(d => d.done);
    }

    public static void pauseAll() {
        foreach (LTDescr d in tweens) d.paused = true;
    }

    public static void resumeAll() {
        foreach (LTDescr d in tweens) d.paused = false;
    }

    static float Lerp(float a, float b, float e) {
        return e == 1f ? b : a + (b - a) * e;
    }

    static Vector3 Lerp(Vector3 a, Vector3 b, float e) {
        return new Vector3(Lerp(a.x, b.x, e), Lerp(a.y, b.y, e), Lerp(a.z, b.z, e));
    }

    static float Get(Vector3 v, int axis) {
        return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }

    static Vector3 With(Vector3 v, int axis, float value) {
        if (axis == 0) v.x = value;
        else if (axis == 1) v.y = value;
        else v.z = value;
        return v;
    }

    static float Signed(float angle) {
        angle %= 360f;
        return angle > 180f ? angle - 360f : angle <= -180f ? angle + 360f : angle;
    }
}
