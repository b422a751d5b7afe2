// Stand-in for the RFX4 effects package's light curve: while enabled, it drives the intensity of the
// Light on its object along Curve over Duration seconds (restarting each time it is enabled), scaled by
// the intensity the light had when the component first started.
using UnityEngine;

public class RFX4_LightCurves : MonoBehaviour {
    /// <summary>Intensity factor over the run, the run's time going from 0 to 1.</summary>
    public AnimationCurve Curve = AnimationCurve.Linear(0, 0, 1, 1);
    public float Duration = 1f;
    /// <summary>Starts the curve again at its end instead of holding its last value.</summary>
    public bool Loop = false;

    Light lightSource;
    float startIntensity;
    float elapsed;
    bool finished;

    void Start() {
        lightSource = GetComponent<Light>();
        if (lightSource != null) startIntensity = lightSource.intensity;
        Apply();
    }

    void OnEnable() {
        elapsed = 0;
        finished = false;
        if (lightSource != null) Apply();
    }

    void Update() {
        if (finished) return;
        elapsed += Time.deltaTime;
        if (elapsed >= Duration) {
            if (Loop && Duration > 0) elapsed %= Duration;
            else { elapsed = Duration; finished = true; }
        }
        Apply();
    }

    void Apply() {
        if (lightSource == null) return;
        float t = Duration > 0 ? elapsed / Duration : 1;
        lightSource.intensity = startIntensity * Curve.Evaluate(t);
    }
}
