// Stand-in for the Camera Filter Pack's two-camera blend: a camera effect that keeps its blend amount.
using UnityEngine;

public class CameraFilterPack_Blend2Camera_Blend : MonoBehaviour {
    public float BlendFX = 0.5f;
}
