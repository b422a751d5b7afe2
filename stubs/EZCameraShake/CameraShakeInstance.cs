// Stand-in for the EZ Camera Shake package's shake instance: keeps the shake's settings and its fade
// (0: silent, 1: full strength), which moves toward 0 or 1 over the time given to StartFadeOut or
// StartFadeIn as the CameraShaker ticks it each frame.
using UnityEngine;

namespace EZCameraShake {
    public class CameraShakeInstance {
        public float Magnitude { get; }
        public float Roughness { get; }
        public Vector3 PositionInfluence { get; }
        public Vector3 RotationInfluence { get; }
        /// <summary>Multiplies the shake's strength.</summary>
        public float ScaleMagnitude = 1f;
        /// <summary>Whether the shaker drops the shake once it has faded out.</summary>
        public bool DeleteOnInactive = true;

        /// <summary>Current strength factor of the fade, 0 to 1.</summary>
        public float CurrentFade { get; private set; }

        float fadeTarget, fadeSpeed;

        internal CameraShakeInstance(float magnitude, float roughness, Vector3 positionInfluence, Vector3 rotationInfluence, float fade) {
            Magnitude = magnitude;
            Roughness = roughness;
            PositionInfluence = positionInfluence;
            RotationInfluence = rotationInfluence;
            CurrentFade = fade;
            fadeTarget = fade;
        }

        public void StartFadeIn(float fadeInTime) => StartFade(1, fadeInTime);

        public void StartFadeOut(float fadeOutTime) => StartFade(0, fadeOutTime);

        void StartFade(float target, float time) {
            fadeTarget = target;
            if (time <= 0) {
                CurrentFade = target;
                fadeSpeed = 0;
            } else {
                fadeSpeed = 1 / time;
            }
        }

        /// <summary>Faded out and not fading in.</summary>
        internal bool IsInactive => CurrentFade <= 0 && fadeTarget <= 0;

        internal void Tick(float deltaTime) {
            if (CurrentFade != fadeTarget) CurrentFade = Mathf.MoveTowards(CurrentFade, fadeTarget, fadeSpeed * deltaTime);
        }
    }
}
