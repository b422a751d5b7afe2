// Stand-in for the Camera Filter Pack's tilt-shift hole blur: a camera effect that keeps its settings.
using UnityEngine;

public class CameraFilterPack_Blur_Tilt_Shift_Hole : MonoBehaviour {
    public float Amount = 1f;
    public int FastFilter = 2;
    public float Size = 1f;
    public float PositionX = 0.5f;
    public float PositionY = 0.5f;
}
