/*
 * Keeps a garden lamp's on/off state, toggles two light objects, and saves IsOn through GameState
 * under ObjectID. A third light, shadowLight, is switched every frame and is active only while the
 * lamp is on and the player is within 20 units.
 */
using System.Collections.Generic;
using UnityEngine;

public class GardenLamp : UsableObject
{
    public bool IsOn { get; set; }

    public GameObject light;
    public GameObject light2;
    public GameObject shadowLight;

    public override void Awake () {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void LoadState() {
        Debug.Log(string.Format("LoadState started: {0}", ObjectID));
        savedState = GameState.LoadState(ObjectID);

        Debug.Log(string.Format("Loaded state for {0} : {1}", ObjectID, PrintSavedState()));

        if (savedState != null) {
            // SaveStateToMemory writes the "IsOn" key and its bool value. A loaded off state
            // leaves the lights as they are.
            IsOn = (bool)savedState["IsOn"];

            if (IsOn) {
                light.SetActive(true);
                light2.SetActive(true);
            }
        }
    }

    public override void Update()
    {
        base.Update();

        if (IsOn && Vector3.Distance(transform.position, Player.Instance.transform.position) < 20) {
            shadowLight.SetActive(true);
        } else {
            shadowLight.SetActive(false);
        }
    }

    public override void SaveStateToMemory() {
        Debug.Log(string.Format("Save state to memory started: {0}", ObjectID));

        currentState = new Dictionary<string, object>();
        currentState.Add("IsOn", IsOn);

        GameState.SaveState(ObjectID, currentState);
    }

    public void TurnOn() {
        if (!IsOn) {
            light.SetActive(true);
            light2.SetActive(true);
            IsOn = true;
        }
    }

    public void TurnOff() {
        if (IsOn) {
            light.SetActive(false);
            light2.SetActive(false);
            IsOn = false;
        }
    }

    /// <summary>
    /// Unlike TurnOff, this runs even when IsOn is already false, so the light objects are switched
    /// off whatever the flag says.
    /// </summary>
    public void ForcedTurnOff() {
        IsOn = false;

        light.SetActive(false);
        light2.SetActive(false);
        
    }
}
