// Stand-in for the Standard Assets image effect ColorCorrectionCurves: a camera effect that keeps its saturation.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
    public class ColorCorrectionCurves : MonoBehaviour {
        public float saturation = 1f;
    }
}
