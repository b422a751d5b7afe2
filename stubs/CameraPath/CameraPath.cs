// Stand-in for the Camera Path package's path: an ordered list of points (transforms) a camera moves through.
using UnityEngine;

public class CameraPath : MonoBehaviour {
    /// <summary>The path's points in order, as set in the inspector.</summary>
    public Transform[] points = new Transform[0];

    public Transform GetPoint(int index) => points[index];
}
