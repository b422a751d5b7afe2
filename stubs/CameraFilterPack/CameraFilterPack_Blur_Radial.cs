// Stand-in for the Camera Filter Pack's radial blur: a camera effect that keeps its intensity.
using UnityEngine;

public class CameraFilterPack_Blur_Radial : MonoBehaviour {
    public float Intensity = 0f;
}
