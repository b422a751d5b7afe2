// Stand-in for the Camera Filter Pack's focus blur: a camera effect the game only switches on and off.
using UnityEngine;

public class CameraFilterPack_Blur_Focus : MonoBehaviour {
}
