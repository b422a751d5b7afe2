// Stand-in for the EZ Camera Shake package's shaker: the camera component (CameraShaker.Instance is the
// last one woken) that holds the running shake instances and ticks their fades each frame, dropping
// those that have faded out and are set to be deleted. Nothing is drawn, so the camera is not moved.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake {
    public class CameraShaker : MonoBehaviour {
        public static CameraShaker Instance { get; private set; }

        static CameraShaker() {
            UnityStandIn.Engine.Resetting += () => Instance = null;
        }

        readonly List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();

        /// <summary>The shakes this shaker runs.</summary>

        void Awake() {
            Instance = this;
        }

        void OnDestroy() {
            if (Instance == this) Instance = null;
        }

        /// <summary>Starts a shake that fades in over fadeInTime seconds and lasts until it is faded out.</summary>
        public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime, Vector3 posInfluence, Vector3 rotInfluence) {
            var shake = new CameraShakeInstance(magnitude, roughness, posInfluence, rotInfluence, 0);
            shake.StartFadeIn(fadeInTime);
            shakes.Add(shake);
            return shake;
        }

        public CameraShakeInstance Shake(CameraShakeInstance shake) {
            shakes.Add(shake);
            return shake;
        }

        void Update() {
            foreach (CameraShakeInstance shake in shakes.ToArray()) {
                shake.Tick(Time.deltaTime);
                if (shake.IsInactive && shake.DeleteOnInactive) shakes.Remove(shake);
            }
        }
    }
}
