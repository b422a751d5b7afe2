// Stand-in for the Energy Bar Toolkit's follow-object component: while enabled, it keeps its UI
// element at the screen point of followObject as the main camera sees it.
using UnityEngine;

namespace EnergyBarToolkit {
    public class EnergyBarFollowObject : MonoBehaviour {
        public GameObject followObject;

        void LateUpdate() {
            Camera cam = Camera.main;
            if (followObject == null || cam == null) return;
            Vector3 p = cam.WorldToScreenPoint(followObject.transform.position);
            transform.position = new Vector3(p.x, p.y, transform.position.z);
        }
    }
}
