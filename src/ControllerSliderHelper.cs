/*
 * Lets a selected Slider be moved with Rewired player 0's Move Left and Move Right buttons while
 * controller input is on, changing its value at changeSpeed units per second.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class ControllerSliderHelper : MonoBehaviour {
    /// <summary>
    /// Units per second: with 0.5 on a 0 to 1 slider, holding a direction for 2 seconds crosses the
    /// full range.
    /// </summary>
    public float changeSpeed = 0.5f;

    private Rewired.Player controllerInput;

    private Slider slider;

    // Start is called before the first frame update
    void Start() {
        if(Settings.IsControllerInput) {
            if(controllerInput == null && ReInput.isReady) {
                controllerInput = ReInput.players.GetPlayer(0);
            }
        }
        slider = GetComponent<Slider>();
    }

    // Update is called once per frame
    void Update() {
        if(Settings.IsControllerInput && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject && ReInput.isReady) {
            if(controllerInput == null) {
                controllerInput = ReInput.players.GetPlayer(0);
            }

            if(controllerInput != null) {
                if(controllerInput.GetButton("Move Left")) {
                    // Unscaled time keeps the slider moving even when Time.timeScale is 0, and
                    // Clamp keeps the value within the slider's minimum and maximum.
                    slider.value = Mathf.Clamp(slider.value - changeSpeed * Time.unscaledDeltaTime, slider.minValue, slider.maxValue);
                }

                if(controllerInput.GetButton("Move Right")) {
                    slider.value = Mathf.Clamp(slider.value + changeSpeed * Time.unscaledDeltaTime, slider.minValue, slider.maxValue);
                }
            }
        }
    }
}
