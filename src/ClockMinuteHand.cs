/*
 * Tells the current CorridorOfTime scene whether the minute hand touches the midnight detector. It
 * sets IsMinuteHandOnTwelve when the hand enters that trigger and clears it when the hand leaves.
 */
using UnityEngine;

public class ClockMinuteHand : MonoBehaviour
{
    public GameObject midnightDetector;
	// Start is called before the first frame update
	void Start()
    {
        CorridorOfTime COT = (Player.Instance.GetCurrentScene as CorridorOfTime);
	}

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject == midnightDetector) {
            // The current scene must be a CorridorOfTime; otherwise the cast yields null and the
            // assignment throws.
            CorridorOfTime COT = (Player.Instance.GetCurrentScene as CorridorOfTime);
            COT.IsMinuteHandOnTwelve = true;
            Debug.Log("Minute hand is on 12");
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject == midnightDetector) {
            CorridorOfTime COT = (Player.Instance.GetCurrentScene as CorridorOfTime);
            COT.IsMinuteHandOnTwelve = false;
            Debug.Log("Minute hand is Not on 12");
        }
    }
}
