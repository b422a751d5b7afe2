// Stand-in for the Camera Filter Pack's rain filter: a camera effect that keeps its settings.
using UnityEngine;

public class CameraFilterPack_Atmosphere_Rain : MonoBehaviour {
    public float Fade = 1f;
    public float Intensity = 0.5f;
    public int StormFlashOnOff = 1;
}
