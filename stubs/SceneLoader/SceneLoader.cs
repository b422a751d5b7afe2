// Stand-in for the KetosGames Scene Transition package: SceneLoader hands scene loads on to the
// engine's SceneManager, and keeps the fade that was last begun (nothing is drawn here).
using UnityEngine;
using UnityEngine.SceneManagement;

namespace KetosGames.SceneTransition {
    public class SceneLoader : MonoBehaviour {
        static SceneLoader instance;
        bool fadedIn;

        /// <summary>The loader kept across scenes; made on first use if no scene holds one.</summary>
        public static SceneLoader Instance {
            get {
                if (instance == null) {
                    instance = new GameObject("SceneLoader").AddComponent<SceneLoader>();
                }
                return instance;
            }
        }

        public static void LoadScene(string sceneName) => SceneManager.LoadScene(sceneName);

        /// <summary>Begins covering the screen.</summary>
        public void BeginFadeIn() => fadedIn = true;

        /// <summary>Begins uncovering the screen.</summary>
        public void BeginFadeOut() => fadedIn = false;

        void Awake() {
            if (instance != null && instance != this) {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
