using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the controller icon for inputType, or deactivates itself under non-controller input.
/// </summary>
public class ControllerBtnIconOnUI : MonoBehaviour {
    public ControllerIcons.InputIcon inputType;


    // Start is called before the first frame update
    void Start() {

    }

    private void OnEnable() {
        if(!Settings.IsControllerInput) {
            gameObject.SetActive(false);
        } else {
            StartCoroutine(DisplayButtonIcon());
        }
    }

    /// <summary>
    /// Polls every frame because icons can fail to load until Rewired and a joystick are ready.
    /// </summary>
    private IEnumerator DisplayButtonIcon() {
        Sprite btnSprite = null;
        int counter = 0;
        Image img = GetComponent<Image>();
        img.enabled = false;
        // the 3000 is a emergency exit that prevents an infinite while loop
        while(btnSprite == null && counter < 3000) {
            btnSprite = ControllerIcons.Get(inputType);
            counter++;
            yield return null;
        }

        if (btnSprite != null) {
            img.sprite = btnSprite;
            img.enabled = true;
        }
    }

}
