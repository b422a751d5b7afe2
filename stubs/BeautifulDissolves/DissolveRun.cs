// Stand-in for the Beautiful Dissolves package: one run of a dissolve, moving the dissolve amount of
// every material of the renderers under an object from a start to an end amount over a duration.
using UnityEngine;

namespace BeautifulDissolves {
    internal class DissolveRun {
        GameObject root;
        float from, to, duration, elapsed;
        bool running;

        public void Start(GameObject root, float from, float to, float duration) {
            this.root = root;
            this.from = from;
            this.to = to;
            this.duration = duration;
            elapsed = 0;
            running = duration > 0;
            Apply(running ? from : to);
        }

        /// <summary>Advances the run by one frame's time.</summary>
        public void Step(float deltaTime) {
            if (!running) return;
            elapsed += deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);
            Apply(Mathf.Lerp(from, to, t));
            if (t >= 1) running = false;
        }

        void Apply(float amount) {
            foreach (Renderer r in root.GetComponentsInChildren<Renderer>(true))
                foreach (Material m in r.materials)
                    if (m != null) m.SetDissolveAmount(amount);
        }
    }
}
