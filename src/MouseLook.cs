using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour {

    public enum RotationAxes
    {
        MouseXAndY,
        MouseX,
        MouseY,
    }

    public RotationAxes axes = RotationAxes.MouseXAndY;
    private float rotationY = 0F;
    public float sensitivityX = 15F;
    public float sensitivityY = 15F;
    public float minimumX = -360F;
    public float maximumX = 360F;
    public float minimumY = -60F;
    public float maximumY = 60F;

    // Update is called once per frame
    void Update () {
        if (axes == RotationAxes.MouseXAndY)
        {
            // Yaw is read back from the transform each frame, so it accumulates without limits;
            // minimumX and maximumX are never applied here.
            float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
		
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            // Pitch is kept in its own field and clamped, e.g. with the defaults it stays within
            // -60 to 60 degrees however far the mouse moves.
            rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
		
            // Pitch is negated so that moving the mouse up tilts the view up.
            transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
        }
        else if (axes == RotationAxes.MouseX)
        {
            transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
        }
        else
        {
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);

            // In this single-axis mode the value is written to the x angle, negated as above.
            transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
        }
    }

    // Use this for initialization
    void Start () {
        // Make the rigid body not change rotation
        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;
    }
}
