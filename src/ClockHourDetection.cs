/*
 * Turns the hour-marker object that this trigger touches into a number on the shared
 * CorridorOfTime and asks that object to re-check its state; leaving any collider resets the hour
 * to 0 unless it holds 666.
 */
using UnityEngine;

public class ClockHourDetection : MonoBehaviour {

	public GameObject deathHours;
	public GameObject winHour;
	public GameObject midnight;
	public GameObject nine;
	public CorridorOfTime corridorOfTime; 

	void OnTriggerEnter(Collider other) {
		
		if (other.gameObject == deathHours) {
			corridorOfTime.HourHandTime = 666;
		}

		else if (other.gameObject == midnight) {
			corridorOfTime.HourHandTime = 12;
		}

		else if (other.gameObject == nine) {
			corridorOfTime.HourHandTime = 9;
		}
		else if (other.gameObject == winHour) {
			corridorOfTime.HourHandTime = 6;
		}

		// This runs on every enter, so a collider that matches no marker still triggers a check
		// with the previous hour value.
		corridorOfTime.CheckHourState();
	}

	void OnTriggerExit(Collider other) {
		// Once 666 is set, exits leave it alone, so only entering another marker replaces it.
		if (corridorOfTime.HourHandTime != 666) {
			corridorOfTime.HourHandTime = 0;

			Debug.Log ("Hour Hand is not on marked Hours");
		}
	}
}
