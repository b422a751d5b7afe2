// Stand-ins for Unity's static services: Time (advanced by UnityStandIn.Engine), Debug (to the
// console), Application, Input, Cursor, Screen and QualitySettings (state that the host or a test
// sets; nothing pressed by default).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class Time {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float frame) {
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
            unscaledTime += frame;
            // This follows the simulated frames, not the wall clock as in Unity.
            realtimeSinceStartup += frame;
            timeSinceLevelLoad += deltaTime;
            frameCount++;
        }

        internal static void Reset() {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) {
            Console.WriteLine("Error: " + message);
            UnityStandIn.Engine.Errors.Add(message?.ToString());
        }
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) {
            Console.WriteLine("Exception: " + exception);
            UnityStandIn.Engine.Exceptions.Add(exception);
        }
        /// <summary>
        /// These draw nothing here; in Unity the lines show only in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { }
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, WindowsEditor, OSXEditor, LinuxEditor, PS4, XboxOne, Switch }

    public static class Application {
        public static string version { get; set; } = "1.0";
        public static bool isPlaying => true;
        /// <summary>
        /// Always LinuxPlayer, whatever the machine, where Unity reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// This is the prefs folder, where Unity gives a per-application folder of its own.
        /// </summary>
        public static string persistentDataPath => PlayerPrefs.Folder;
        public static void Quit() => UnityStandIn.Engine.RequestQuit();
        /// <summary>
        /// Only logs the address, where Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public enum KeyCode {
        None, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>Input state that the host or a test sets; Press/Release mark the down and up frames.</summary>
    public static class Input {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> upFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; set; }
        public static bool mousePresent { get; set; } = true;
        public static List<Touch> touches = new List<Touch>();
        public static int touchCount => touches.Count;
        static int Frame => UnityStandIn.Engine.FramesRun + 1;

        /// <summary>Presses a key or mouse button from the next frame on.</summary>
        public static void Press(KeyCode key) { held.Add(key); downFrame[key] = Frame; }
        /// <summary>Releases it at the next frame.</summary>
        public static void Release(KeyCode key) { held.Remove(key); upFrame[key] = Frame; }
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => downFrame.TryGetValue(key, out int f) && f == UnityStandIn.Engine.FramesRun;
        public static bool GetKeyUp(KeyCode key) => upFrame.TryGetValue(key, out int f) && f == UnityStandIn.Engine.FramesRun;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis never set gives 0 here, where Unity throws an ArgumentException for an axis that
        /// is not set up.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
        public static Touch GetTouch(int index) => touches[index];

        internal static void Reset() {
            held.Clear(); downFrame.Clear(); upFrame.Clear(); axes.Clear(); touches.Clear();
            mousePosition = Vector3.zero;
            mousePresent = true;
        }
    }

    public enum CursorMode { Auto, ForceSoftware }
    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static Texture2D texture { get; private set; }
        /// <summary>
        /// Only the texture is kept; hotspot and mode are ignored, and the texture getter is this
        /// stub's own.
        /// </summary>
        public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode mode) => texture = tex;
        internal static void Reset() { visible = true; lockState = CursorLockMode.None; texture = null; }
    }


    public struct Resolution {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen {
        public static Resolution[] resolutions { get; set; }
        public static Resolution currentResolution { get; set; }
        public static int width => currentResolution.width;
        public static int height => currentResolution.height;
        public static bool fullScreen { get; set; }

        public static void SetResolution(int w, int h, bool full) {
            // The refresh rate is fixed at 60 here, whatever the display supports.
            currentResolution = new Resolution { width = w, height = h, refreshRate = 60 };
            fullScreen = full;
        }

        internal static void Reset() {
            resolutions = new[] {
                new Resolution { width = 640, height = 480, refreshRate = 60 },
                new Resolution { width = 1280, height = 720, refreshRate = 60 },
                new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            };
            currentResolution = resolutions[2];
            fullScreen = true;
        }
        static Screen() => Reset();
    }

    public static class QualitySettings {
        static int level;
        public static string[] names { get; set; }
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
        internal static void Reset() {
            names = new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
            level = names.Length - 1;
        }
        static QualitySettings() => Reset();
    }

}
