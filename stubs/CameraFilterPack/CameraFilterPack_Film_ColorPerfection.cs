// Stand-in for the Camera Filter Pack's colour-perfection film filter: a camera effect that keeps its gamma.
using UnityEngine;

public class CameraFilterPack_Film_ColorPerfection : MonoBehaviour {
    public float Gamma = 1f;
}
