// Stand-in for the Beautiful Dissolves package's DissolveOnSpawn: each time the component is enabled
// (on spawn, or when switched on) it moves the dissolve amount of the object's materials from
// startAmount to endAmount over duration seconds, one step per frame.
using UnityEngine;

namespace BeautifulDissolves {
    public class DissolveOnSpawn : MonoBehaviour {
        public float startAmount = 0f;
        public float endAmount = 1f;
        public float duration = 1f;

        readonly DissolveRun run = new DissolveRun();

        void OnEnable() {
            run.Start(gameObject, startAmount, endAmount, duration);
        }

        void Update() {
            run.Step(Time.deltaTime);
        }
    }
}
