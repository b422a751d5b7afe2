// Stand-in for the Beautiful Dissolves package's Dissolve: TriggerDissolve moves the dissolve amount
// of the object's materials (its renderers and its children's) from startAmount to endAmount over
// duration seconds, one step per frame.
using UnityEngine;

namespace BeautifulDissolves {
    public class Dissolve : MonoBehaviour {
        public float startAmount = 0f;
        public float endAmount = 1f;
        public float duration = 1f;

        readonly DissolveRun run = new DissolveRun();

        public void TriggerDissolve() {
            run.Start(gameObject, startAmount, endAmount, duration);
        }

        void Update() {
            run.Step(Time.deltaTime);
        }
    }
}
