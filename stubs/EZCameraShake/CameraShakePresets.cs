// Stand-in for the EZ Camera Shake package's presets: each call makes a new sustained shake at full
// strength, which lasts until it is faded out.
using UnityEngine;

namespace EZCameraShake {
    public static class CameraShakePresets {
        /// <summary>A steady, fairly rough shake, as of a car on a bad road.</summary>
        public static CameraShakeInstance RoughDriving => new CameraShakeInstance(1f, 1f, Vector3.one, Vector3.one, 1f);
    }
}
