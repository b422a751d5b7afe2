// Stand-in for the RFX4 effects package's camera shake: setting IsEnabled starts a shake that lasts
// Duration seconds of frame time, after which IsEnabled goes back to false. Nothing is drawn, so the
// camera itself is not moved.
using UnityEngine;

public class RFX4_CameraShake : MonoBehaviour {
    public bool IsEnabled = false;
    public float Duration = 1f;

    float elapsed;

    void Update() {
        if (!IsEnabled) {
            elapsed = 0;
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed >= Duration) {
            IsEnabled = false;
            elapsed = 0;
        }
    }
}
