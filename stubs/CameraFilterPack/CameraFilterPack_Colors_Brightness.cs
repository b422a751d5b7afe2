// Stand-in for the Camera Filter Pack's brightness filter: a camera effect that keeps its brightness.
using UnityEngine;

public class CameraFilterPack_Colors_Brightness : MonoBehaviour {
    public float _Brightness = 1f;
}
