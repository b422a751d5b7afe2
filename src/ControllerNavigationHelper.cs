/*
 * Drives up/down menu navigation from Rewired player 0 each frame. While an active UI object is
 * selected, it moves the selection to the Selectable found below or above it; otherwise it selects
 * the first active entry of defaultSelectedItems. It also exposes a pressed-this-frame button
 * query that answers only under controller input.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ControllerNavigationHelper : MonoBehaviour {

    private Rewired.Player controllerInput;

    public Selectable[] defaultSelectedItems;


    // Start is called before the first frame update
    void Start() {
        // Rewired may not be ready yet at Start, so Update keeps retrying the player lookup every
        // frame until it succeeds.
        if(controllerInput == null && ReInput.isReady) {
            controllerInput = ReInput.players.GetPlayer(0);
        }
    }

    // Update is called once per frame
    void Update() {
        if(EventSystem.current != null && ReInput.isReady) {
            if(controllerInput == null) {
                controllerInput = ReInput.players.GetPlayer(0);
            }

            if(controllerInput != null) {
                var selected = EventSystem.current.currentSelectedGameObject;
                if(selected != null && selected.activeInHierarchy) {
                    var selectedComponent = selected.GetComponent<Selectable>();
                    Selectable nextSelector = null;

                    if(controllerInput.GetButtonDown("Move Down")) {
                        nextSelector = selectedComponent.GetComponent<Selectable>().FindSelectableOnDown();
                    }

                    // Checked after Move Down, so if both buttons fire in the same frame, the
                    // upward target wins.
                    if(controllerInput.GetButtonDown("Move Up")) {
                        nextSelector = selectedComponent.GetComponent<Selectable>().FindSelectableOnUp();
                    }

                    if(nextSelector != null) {
                        nextSelector.Select();
                    }

                } else {
                    SelectDefaultButton();
                }
            }
        }
    }


    void SelectDefaultButton() {
        // The first active item in array order wins; if none is active, nothing is selected and
        // the search repeats next frame.
        foreach (var i in defaultSelectedItems) {

            if(i.gameObject.activeInHierarchy) {
                i.Select();
                break;
            }
        }        
    }


    /// <summary>
    /// True only on the frame the action goes down, and false whenever controller input is off or
    /// player 0 has not been fetched yet.
    /// </summary>
    public bool GetInputAction(string actionId) {
        if(Settings.IsControllerInput && controllerInput != null) {
            return controllerInput.GetButtonDown(actionId);
        }
        return false;
    }

}
