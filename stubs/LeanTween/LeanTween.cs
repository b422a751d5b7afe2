// Stand-in for the LeanTween package: tweens that move, rotate and scale objects over scaled game
// time, on the frame loop, from a hidden runner object kept across scenes. A tween reads its start
// value when its delay ends, eases towards its end value, may loop, and calls its OnComplete action.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { easeInOutQuad, easeOutSine, easeOutExpo, easeInOutBounce }

/// <summary>A path of cubic Bezier curves: each group of four points is start, control, control, end.</summary>
public class LTBezierPath {
    readonly Vector3[] pts;

    public LTBezierPath(Vector3[] pts) {
        if (pts == null || pts.Length < 4 || pts.Length % 4 != 0)
            throw new ArgumentException("LTBezierPath needs groups of four points (start, control, control, end).");
        this.pts = (Vector3[])pts.Clone();
    }

    /// <summary>The point at ratio t (0 to 1) of the whole path; each curve takes an equal share.</summary>
    internal Vector3 Point(float t) {
        int curves = pts.Length / 4;
        float along = Mathf.Clamp01(t) * curves;
        int i = Mathf.Min((int)along, curves - 1);
        float u = along - i, v = 1 - u;
        Vector3 a = pts[i * 4], b = pts[i * 4 + 1], c = pts[i * 4 + 2], d = pts[i * 4 + 3];
        return a * (v * v * v) + b * (3 * v * v * u) + c * (3 * v * u * u) + d * (u * u * u);
    }
}

/// <summary>One tween, as the LeanTween calls return it; its setters return it again for chaining.</summary>
public class LTDescr {
    static int lastId;

    /// <summary>Seconds of game time before the tween starts.</summary>
    public float delay;
    /// <summary>The tween's number, never given to another tween; cancel(int) and isTweening(int) take it.</summary>
    public int uniqueId { get; }
    public int id => uniqueId;

    internal readonly GameObject target;
    internal readonly float time;
    internal readonly int frameMade;
    internal float elapsed;
    internal bool started, removed, orientToPath;
    internal int loops, played;
    internal Func<float, float> ease = Linear;
    internal Action onComplete;
    internal Action begin;
    internal Action<float> apply;
    internal Action restart;

    internal LTDescr(GameObject target, float time) {
        uniqueId = ++lastId;
        this.target = target;
        this.time = time;
        frameMade = Time.frameCount;
    }

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    /// <summary>Turns the object to face the way it moves along a Bezier path.</summary>
    public LTDescr setOrientToPath(bool doesOrient) { orientToPath = doesOrient; return this; }
    /// <summary>Plays the tween this many times in all; -1 repeats it until cancelled.</summary>
    public LTDescr setRepeat(int repeat) { loops = repeat; return this; }
    /// <summary>Each loop starts again from the start value (the only kind of loop here).</summary>
    public LTDescr setLoopClamp() => this;

    public LTDescr setEase(LeanTweenType easeType) {
        switch (easeType) {
            case LeanTweenType.easeInOutQuad: return setEaseInOutQuad();
            case LeanTweenType.easeOutSine: ease = t => Mathf.Sin(t * Mathf.PI / 2); return this;
            case LeanTweenType.easeOutExpo: return setEaseOutExpo();
            case LeanTweenType.easeInOutBounce:
                ease = t => t < 0.5f ? (1 - BounceOut(1 - 2 * t)) / 2 : (1 + BounceOut(2 * t - 1)) / 2;
                return this;
        }
        return this;
    }

    public LTDescr setEaseInOutQuad() { ease = t => t < 0.5f ? 2 * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) / 2; return this; }
    public LTDescr setEaseOutQuad() { ease = t => 1 - (1 - t) * (1 - t); return this; }
    public LTDescr setEaseInCubic() { ease = t => t * t * t; return this; }
    public LTDescr setEaseOutCubic() { ease = t => 1 - (1 - t) * (1 - t) * (1 - t); return this; }
    public LTDescr setEaseInQuart() { ease = t => t * t * t * t; return this; }
    public LTDescr setEaseOutQuart() { ease = t => 1 - (1 - t) * (1 - t) * (1 - t) * (1 - t); return this; }
    public LTDescr setEaseOutExpo() { ease = t => t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t); return this; }
    /// <summary>Swings past the end value and settles on it.</summary>
    public LTDescr setEaseSpring() { ease = t => 1 - Mathf.Cos(4.5f * Mathf.PI * t) * (1 - t) * (1 - t); return this; }
    /// <summary>Shakes towards the end value and back, fading, and comes to rest on the start value.</summary>
    public LTDescr setEaseShake() { ease = t => Mathf.Sin(5 * Mathf.PI * t) * (1 - t); return this; }

    static float Linear(float t) => t;

    static float BounceOut(float t) {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1 / d) return n * t * t;
        if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}

public static class LeanTween {
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    // The Euler angles last written to each rotated transform, so that angles past 90 on X and
    // tweens on two axes at once keep the values they were given rather than a re-read of them.
    static readonly Dictionary<Transform, (Quaternion rotation, Vector3 euler)> eulers = new Dictionary<Transform, (Quaternion, Vector3)>();
    static Runner runner;

    static LeanTween() {
        UnityStandIn.Engine.Resetting += () => {
            tweens.Clear();
            eulers.Clear();
            runner = null;
        };
    }

    // ---- moving ----

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) {
        Transform t = gameObject.transform;
        Vector3 from = default;
        return Add(gameObject, time, () => from = t.position, f => t.position = Vector3.LerpUnclamped(from, to, f));
    }

    /// <summary>Moves towards wherever the target transform is on each frame.</summary>
    public static LTDescr move(GameObject gameObject, Transform to, float time) {
        Transform t = gameObject.transform;
        Vector3 from = default, end = to.position;
        return Add(gameObject, time, () => from = t.position, f => {
            if (to) end = to.position;
            t.position = Vector3.LerpUnclamped(from, end, f);
        });
    }

    /// <summary>Moves along the path from its first point to its last.</summary>
    public static LTDescr move(GameObject gameObject, LTBezierPath to, float time) {
        Transform t = gameObject.transform;
        LTDescr d = null;
        d = Add(gameObject, time, null, f => {
            t.position = to.Point(f);
            if (!d.orientToPath) return;
            float a = Mathf.Min(Mathf.Clamp01(f), 0.999f);
            Vector3 dir = to.Point(a + 0.001f) - to.Point(a);
            if (dir != Vector3.zero) t.rotation = Quaternion.LookRotation(dir);
        });
        return d;
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time) => MoveAxis(gameObject, 0, to, time, false);
    public static LTDescr moveY(GameObject gameObject, float to, float time) => MoveAxis(gameObject, 1, to, time, false);
    public static LTDescr moveZ(GameObject gameObject, float to, float time) => MoveAxis(gameObject, 2, to, time, false);
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) => MoveAxis(gameObject, 1, to, time, true);
    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time) => MoveAxis(gameObject, 2, to, time, true);

    static LTDescr MoveAxis(GameObject gameObject, int axis, float to, float time, bool local) {
        Transform t = gameObject.transform;
        float from = 0;
        return Add(gameObject, time, () => from = (local ? t.localPosition : t.position)[axis], f => {
            Vector3 p = local ? t.localPosition : t.position;
            p[axis] = Mathf.LerpUnclamped(from, to, f);
            if (local) t.localPosition = p; else t.position = p;
        });
    }

    // ---- rotating (local Euler angles) ----

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time) {
        Transform t = gameObject.transform;
        Vector3 from = default;
        return Add(gameObject, time, () => from = ReadEuler(t), f => WriteEuler(t, Vector3.LerpUnclamped(from, to, f)));
    }

    public static LTDescr rotateX(GameObject gameObject, float to, float time) => RotateAxis(gameObject, 0, to, time);
    public static LTDescr rotateY(GameObject gameObject, float to, float time) => RotateAxis(gameObject, 1, to, time);
    public static LTDescr rotateZ(GameObject gameObject, float to, float time) => RotateAxis(gameObject, 2, to, time);

    static LTDescr RotateAxis(GameObject gameObject, int axis, float to, float time) {
        Transform t = gameObject.transform;
        float from = 0;
        return Add(gameObject, time, () => from = ReadEuler(t)[axis], f => {
            Vector3 e = ReadEuler(t);
            e[axis] = Mathf.LerpUnclamped(from, to, f);
            WriteEuler(t, e);
        });
    }

    /// <summary>Turns the object by the angle, in degrees, about the axis in its own space.</summary>
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time) {
        Transform t = gameObject.transform;
        float done = 0;
        LTDescr d = Add(gameObject, time, () => done = 0, f => {
            float angle = add * f;
            t.Rotate(axis, angle - done, Space.Self);
            done = angle;
        });
        d.restart = () => done = 0;
        return d;
    }

    static Vector3 ReadEuler(Transform t) {
        if (eulers.TryGetValue(t, out var e) && Quaternion.Angle(e.rotation, t.localRotation) == 0) return e.euler;
        return t.localEulerAngles;
    }

    static void WriteEuler(Transform t, Vector3 euler) {
        t.localEulerAngles = euler;
        eulers[t] = (t.localRotation, euler);
    }

    // ---- scaling (local scale) ----

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) {
        Transform t = gameObject.transform;
        Vector3 from = default;
        return Add(gameObject, time, () => from = t.localScale, f => t.localScale = Vector3.LerpUnclamped(from, to, f));
    }

    public static LTDescr scaleX(GameObject gameObject, float to, float time) {
        Transform t = gameObject.transform;
        float from = 0;
        return Add(gameObject, time, () => from = t.localScale.x, f => {
            Vector3 s = t.localScale;
            s.x = Mathf.LerpUnclamped(from, to, f);
            t.localScale = s;
        });
    }

    // ---- stopping and asking ----

    /// <summary>Stops every tween on the object, without calling their OnComplete actions.</summary>
    public static void cancel(GameObject gameObject) {
        foreach (LTDescr d in tweens.ToArray()) if (d.target == (object)gameObject) Remove(d);
    }

    public static void cancel(int uniqueId) {
        foreach (LTDescr d in tweens.ToArray()) if (d.uniqueId == uniqueId) Remove(d);
    }

    public static void cancelAll() {
        foreach (LTDescr d in tweens.ToArray()) Remove(d);
    }

    /// <summary>Drops every tween and forgets all it kept.</summary>
    public static void reset() {
        cancelAll();
        eulers.Clear();
    }

    /// <summary>True while a tween on the object runs or waits for its delay.</summary>
    public static bool isTweening(GameObject gameObject) => tweens.Exists(d => d.target == (object)gameObject && d.target);

    public static bool isTweening(int uniqueId) => tweens.Exists(d => d.uniqueId == uniqueId && d.target);

    // ---- the frame loop ----

    static LTDescr Add(GameObject gameObject, float time, Action begin, Action<float> apply) {
        if (gameObject == null) throw new ArgumentNullException(nameof(gameObject));
        var d = new LTDescr(gameObject, time) { begin = begin, apply = apply };
        tweens.Add(d);
        if (runner == null) {
            var go = new GameObject("LeanTween");
            go.hideFlags = HideFlags.HideInHierarchy;
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        return d;
    }

    static void Remove(LTDescr d) {
        d.removed = true;
        tweens.Remove(d);
    }

    static void Tick() {
        foreach (LTDescr d in tweens.ToArray()) {
            if (d.removed) continue;
            if (!d.target) { Remove(d); continue; }
            // A tween made during this frame starts from this frame's values without moving on.
            if (d.frameMade != Time.frameCount) d.elapsed += Time.deltaTime;
            if (d.elapsed < d.delay) continue;
            if (!d.started) {
                d.started = true;
                d.begin?.Invoke();
            }
            float run = d.elapsed - d.delay;
            if (d.time > 0 && run < d.time) {
                d.apply(d.ease(run / d.time));
                continue;
            }
            d.apply(d.ease(1));
            d.played++;
            if (d.loops < 0 || d.played < d.loops) {
                d.elapsed = d.time > 0 ? d.elapsed - d.time : d.delay;
                d.restart?.Invoke();
                continue;
            }
            Remove(d);
            if (d.onComplete == null) continue;
            try {
                d.onComplete();
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }
        if (eulers.Count > 0) {
            var gone = new List<Transform>();
            foreach (Transform t in eulers.Keys) if (!t) gone.Add(t);
            foreach (Transform t in gone) eulers.Remove(t);
        }
    }

    sealed class Runner : MonoBehaviour {
        void Update() => Tick();
    }
}
