// Stand-in for UnityEngine.SceneManagement: LoadScene and LoadSceneAsync by name build the scene
// that the host or a test registered (UnityStandIn.Engine.RegisterScene) at the next frame, after
// destroying what is not kept with DontDestroyOnLoad, then raise sceneLoaded.
using System;
using UnityEngine;

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        readonly string sceneName;
        readonly int index;
        internal Scene(string name, int buildIndex) { sceneName = name; index = buildIndex; }
        public string name => sceneName ?? "";
        public int buildIndex => index;
        /// <summary>
        /// Compares names only, so two scenes of one name are equal; Unity compares scene handles.
        /// </summary>
        public static bool operator ==(Scene a, Scene b) => a.sceneName == b.sceneName;
        public static bool operator !=(Scene a, Scene b) => !(a == b);
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => name.GetHashCode();
    }

    public static class SceneManager {
        internal static Scene activeScene = new Scene("", -1);
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => activeScene;
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => UnityStandIn.Engine.RequestLoad(sceneName, mode, null);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(UnityStandIn.Engine.SceneAt(sceneBuildIndex));
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
            var op = new AsyncOperation();
            UnityStandIn.Engine.RequestLoad(sceneName, mode, op);
            return op;
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);
        internal static void Reset() { activeScene = new Scene("", -1); sceneLoaded = null; }
    }
}
