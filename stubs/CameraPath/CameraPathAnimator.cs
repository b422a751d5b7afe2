// Stand-in for the Camera Path package's animator: Play moves an object (the main camera by default)
// along a CameraPath over its duration, one step per frame, at an even speed along the path.
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour {
    /// <summary>The path to run; the CameraPath on this object when left empty.</summary>
    public CameraPath cameraPath;
    /// <summary>The object moved along the path; the main camera when left empty.</summary>
    public Transform animationObject;
    /// <summary>Seconds the whole path takes.</summary>
    public float duration = 10f;

    float elapsed;

    public bool isPlaying { get; private set; }

    public void Play() {
        if (cameraPath == null) cameraPath = GetComponent<CameraPath>();
        if (animationObject == null && Camera.main != null) animationObject = Camera.main.transform;
        elapsed = 0;
        isPlaying = true;
        MoveTo(0);
    }

    void Update() {
        if (!isPlaying) return;
        elapsed += Time.deltaTime;
        float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
        MoveTo(t);
        if (t >= 1) isPlaying = false;
    }

    // Places the animated object at the fraction t of the path's length, turning it between the
    // rotations of the two points it is between.
    void MoveTo(float t) {
        if (animationObject == null || cameraPath == null || cameraPath.points.Length == 0) return;
        Transform[] points = cameraPath.points;
        float total = 0;
        for (int i = 1; i < points.Length; i++) total += Vector3.Distance(points[i - 1].position, points[i].position);
        float along = t * total;
        for (int i = 1; i < points.Length; i++) {
            float length = Vector3.Distance(points[i - 1].position, points[i].position);
            if (along <= length || i == points.Length - 1) {
                float f = length > 0 ? Mathf.Clamp01(along / length) : 1;
                animationObject.position = Vector3.Lerp(points[i - 1].position, points[i].position, f);
                animationObject.rotation = Quaternion.Slerp(points[i - 1].rotation, points[i].rotation, f);
                return;
            }
            along -= length;
        }
        animationObject.position = points[0].position;
        animationObject.rotation = points[0].rotation;
    }
}
