// The stand-in's own frame driver; not part of Unity. The host and the tests call it to register
// scenes by name, build objects as a loaded scene would hold them, make prefabs (and put them under
// Resources paths), and run frames.
// Everything the engine does in a frame is here: Start, FixedUpdate, Update, Invoke timers,
// coroutines, LateUpdate, end-of-frame coroutines, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandIn {
    public static class Engine {
        /// <summary>Seconds of game time that one frame lasts.</summary>
        public static float FrameTime = 1f / 60f;
        public static int FramesRun { get; private set; }
        public static bool HasQuit { get; private set; }
        /// <summary>Errors logged since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Exceptions thrown by scripts and caught by the engine since the last Reset.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Raised by Reset, so that the other stand-ins clear their state.</summary>
        public static event Action Resetting;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> buildOrder = new List<string>();
        static readonly List<Behaviour> pendingAwake = new List<Behaviour>();
        static readonly List<UnityEngine.Object> destroyQueue = new List<UnityEngine.Object>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Scene DontDestroyScene = new Scene("DontDestroyOnLoad", -1);
        static int suspended;
        static bool quitRequested;
        static string pendingScene;
        static LoadSceneMode pendingMode;
        static AsyncOperation pendingOperation;

        class Timer {
            public float due, repeat;
            public MonoBehaviour owner;
            public string method;
            public Action action;
        }

        // ---- scenes ----

        /// <summary>Registers what a scene holds: the builder makes its objects; they wake after it returns.</summary>
        public static void RegisterScene(string name, Action build) {
            scenes[name] = build;
            if (!buildOrder.Contains(name)) buildOrder.Add(name);
        }
        internal static int BuildIndex(string name) => buildOrder.IndexOf(name);
        internal static string SceneAt(int index) => index >= 0 && index < buildOrder.Count ? buildOrder[index] : null;

        internal static void RequestLoad(string name, LoadSceneMode mode, AsyncOperation operation) {
            pendingScene = name;
            pendingMode = mode;
            pendingOperation = operation;
        }

        /// <summary>Loads a registered scene now, as the engine does at the start of a frame.</summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) {
            if (!scenes.TryGetValue(name, out Action build)) {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single) {
                foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null && !g.persistent).ToList()) DestroyNow(go);
                SceneManager.activeScene = new Scene(name, BuildIndex(name));
                Time.timeSinceLevelLoad = 0;
            }
            Build(build);
            SceneManager.RaiseSceneLoaded(new Scene(name, BuildIndex(name)), mode);
        }

        /// <summary>Runs a builder as a scene load does: Awake and OnEnable of what it makes run after it returns.</summary>
        public static void Build(Action build) {
            Suspend();
            try { build(); } finally { Resume(); }
        }

        /// <summary>A prefab: an object outside every scene whose scripts never run; Instantiate makes live copies.</summary>
        public static GameObject Prefab(string name) {
            Suspend();
            try {
                var go = new GameObject(name);
                go.asset = true;
                return go;
            } finally { Resume(); }
        }

        // ---- frames ----

        public static void Run(int frames) {
            for (int i = 0; i < frames && !HasQuit; i++) Step();
        }

        /// <summary>Runs frames until the condition holds; false if it never did within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 6000) {
            for (int i = 0; i < maxFrames && !HasQuit; i++) {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void RunSeconds(float seconds) => Run(Mathf.CeilToInt(seconds / FrameTime));

        public static void Step() {
            if (HasQuit) return;
            // Each frame is given the same FrameTime of game time, whereas the length of a Unity
            // frame follows real elapsed time.
            FramesRun++;
            Time.Advance(FrameTime);
            ApplyPendingLoad();
            RunStarts();
            // FixedUpdate runs once per frame here; Unity runs it once for each fixed timestep
            // that has elapsed, which can be zero or several times a frame.
            if (Time.timeScale > 0) Broadcast("FixedUpdate", true);
            Broadcast("Update", true);
            RunTimers();
            RunCoroutines(false);
            Broadcast("LateUpdate", true);
            RunCoroutines(true);
            FlushDestroys();
            PlayerPrefs.FlushIfChanged();
            if (quitRequested) Quit();
        }

        static void ApplyPendingLoad() {
            if (pendingScene == null) return;
            AsyncOperation op = pendingOperation;
            if (op != null) {
                // An async load reports 0.9 after one frame and, if activation is allowed, loads
                // on the next; Unity's progress rises as the real load proceeds.
                if (op.progress < 0.9f) { op.progress = 0.9f; return; }
                if (!op.allowSceneActivation) return;
            }
            string name = pendingScene;
            pendingScene = null;
            pendingOperation = null;
            LoadScene(name, pendingMode);
            op?.Finish();
        }

        static void RunStarts() {
            foreach (Behaviour b in Behaviours().ToList()) {
                if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
                b.started = true;
                object r = Call(b, "Start", null);
                if (r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
            }
        }

        static void Broadcast(string message, bool startedOnly) {
            foreach (Behaviour b in Behaviours().ToList())
                if ((!startedOnly || b.started) && b.isActiveAndEnabled) Call(b, message, null);
        }

        static IEnumerable<Behaviour> Behaviours() {
            foreach (GameObject go in LiveObjects().ToList())
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && !b.destroyed) yield return b;
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && !g.IsAsset);

        /// <summary>Calls a message method by name, as the engine does; an exception is logged, not thrown.</summary>
        public static object Call(Behaviour b, string name, object arg) {
            MethodInfo m = FindMethod(b.GetType(), name, arg != null);
            if (m == null) return null;
            try {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name, bool withArg) {
            if (methods.TryGetValue((type, name + withArg), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (m.Name != name || m.IsGenericMethod) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 || (withArg && n == 1)) { found = m; if (n == (withArg ? 1 : 0)) break; }
                }
            }
            methods[(type, name + withArg)] = found;
            return found;
        }

        // ---- lifecycle ----

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Suspend() => suspended++;
        internal static void Resume() {
            if (--suspended > 0) return;
            List<Behaviour> waking = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (Behaviour b in waking)
                if (!b.destroyed && !b.owner.IsAsset && b.owner.activeInHierarchy) Wake(b);
        }

        internal static void ComponentAdded(Component c) {
            if (!(c is Behaviour b) || c.owner.IsAsset) return;
            if (suspended > 0) pendingAwake.Add(b);
            else if (c.owner.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b) {
            if (!b.awoken) {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.destroyed || !b.owner.activeInHierarchy) return;
            if (b.enabledFlag && !b.onEnabled) {
                b.onEnabled = true;
                Call(b, "OnEnable", null);
            }
        }

        static void Sleep(Behaviour b) {
            if (!b.onEnabled) return;
            b.onEnabled = false;
            Call(b, "OnDisable", null);
        }

        internal static List<(GameObject, bool)> Snapshot(GameObject go) {
            var list = new List<(GameObject, bool)>();
            void Add(GameObject g) {
                list.Add((g, g.activeInHierarchy && !g.IsAsset));
                foreach (Transform child in g.transform.children) Add(child.gameObject);
            }
            Add(go);
            return list;
        }

        internal static void ActivationChanged(List<(GameObject, bool)> before) {
            foreach (var (go, wasActive) in before) {
                bool active = go.activeInHierarchy && !go.IsAsset;
                if (active == wasActive || go.destroyed) continue;
                foreach (Component c in go.components.ToArray()) {
                    if (!(c is Behaviour b) || b.destroyed) continue;
                    if (active) {
                        if (suspended > 0 && pendingAwake.Contains(b)) continue;
                        Wake(b);
                    } else {
                        Sleep(b);
                        if (b is MonoBehaviour mb) StopAllCoroutines(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b) {
            if (b.owner == null || b.owner.IsAsset || !b.owner.activeInHierarchy || b.destroyed) return;
            if (b.enabledFlag) {
                if (suspended > 0 && pendingAwake.Contains(b)) return;
                Wake(b);
            } else Sleep(b);
        }

        // ---- destroying ----

        internal static void QueueDestroy(UnityEngine.Object obj) {
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void FlushDestroys() {
            while (destroyQueue.Count > 0) {
                UnityEngine.Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(UnityEngine.Object obj) {
            if (!obj) return;
            if (obj is GameObject go) {
                var all = Snapshot(go).Select(p => p.Item1).ToList();
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray()) if (c is Behaviour b) Sleep(b);
                foreach (GameObject g in all) {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            } else if (obj is Transform) {
                Debug.LogError("Destroying the transform component is not permitted.");
            } else if (obj is Component c) {
                if (c is Behaviour b) Sleep(b);
                DestroyComponent(c);
                c.owner.components.Remove(c);
            } else obj.destroyed = true;
        }

        static void DestroyComponent(Component c) {
            if (c.destroyed) return;
            if (c is Behaviour b && b.awoken) Call(b, "OnDestroy", null);
            if (c is MonoBehaviour mb) { StopAllCoroutines(mb); CancelInvoke(mb, null); }
            c.destroyed = true;
        }

        // ---- timers and Invoke ----

        /// <summary>Runs an action after the given seconds of scaled game time.</summary>
        public static void Later(float seconds, Action action) => timers.Add(new Timer { due = Time.time + seconds, repeat = -1, action = action });

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat) =>
            timers.Add(new Timer { due = Time.time + time, repeat = repeat, owner = owner, method = method });
        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            timers.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            timers.Any(t => t.owner == (object)owner && (method == null || t.method == method));

        static void RunTimers() {
            foreach (Timer t in timers.Where(t => Time.time >= t.due).ToList()) {
                if (!timers.Contains(t)) continue;
                if (t.repeat > 0) t.due += t.repeat; else timers.Remove(t);
                if (t.owner is object) {
                    if (t.owner.destroyed) { timers.Remove(t); continue; }
                    Call(t.owner, t.method, null);
                } else {
                    try { t.action(); } catch (Exception e) { Debug.LogException(e); }
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            if (routine == null) return null;
            if (!owner.owner.activeInHierarchy || owner.destroyed) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, object routine) {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner &&
                (c == routine || c.root == routine || (routine is string s && c.root.GetType().Name.Contains("<" + s + ">")))).ToList())
                co.Stop();
        }

        internal static void StopAllCoroutines(MonoBehaviour owner) {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner).ToList()) co.Stop();
        }

        static void RunCoroutines(bool endOfFrame) {
            foreach (Coroutine co in coroutines.ToList()) {
                if (co.done) continue;
                if (co.owner.destroyed) { co.Stop(); continue; }
                if (co.ReadyToResume(endOfFrame)) co.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- quitting and resetting ----

        internal static void RequestQuit() => quitRequested = true;

        static void Quit() {
            // Only OnApplicationQuit runs here; Unity then also disables and destroys the objects,
            // so OnDisable and OnDestroy follow it.
            foreach (Behaviour b in Behaviours().ToList()) Call(b, "OnApplicationQuit", null);
            PlayerPrefs.Save();
            HasQuit = true;
        }

        /// <summary>Forgets every object, scene, timer and coroutine, and reloads PlayerPrefs from its file: a new program start.</summary>
        public static void Reset() {
            foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear();
            scenes.Clear();
            buildOrder.Clear();
            pendingAwake.Clear();
            destroyQueue.Clear();
            timers.Clear();
            coroutines.Clear();
            Errors.Clear();
            Exceptions.Clear();
            suspended = 0;
            quitRequested = false;
            HasQuit = false;
            pendingScene = null;
            pendingOperation = null;
            FramesRun = 0;
            Time.Reset();
            SceneManager.Reset();
            Input.Reset();
            Screen.Reset();
            Cursor.Reset();
            QualitySettings.Reset();
            UnityEngine.EventSystems.EventSystem.current = null;
            UnityEngine.EventSystems.EventSystem.PointerOverUI = false;
            AudioListener.pause = false;
            AudioListener.volume = 1;
            PlayerPrefs.Reload();
            Resetting?.Invoke();
        }
    }
}
