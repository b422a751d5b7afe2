/*
 * Hides this object's Image whenever controller input is set, checking at Start and on every
 * enable, and never turns it back on.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class BtnImageHideForControllerInput : MonoBehaviour{

    private void Start() {
        if(Settings.IsControllerInput) {
            GetComponent<Image>().enabled = false;
        }
    }

    private void OnEnable() {
        if(Settings.IsControllerInput) {
            GetComponent<Image>().enabled = false;
        }
    }

}
