/*
 * Shows the controls help panel that matches the current language and input mode. On Awake it
 * reads Settings.Lang and Settings.IsControllerInput and activates one of the fourteen assigned
 * panels, which are a mouse and a controller variant for each language. Panels are only switched
 * on here, never off, so they need to start inactive. A language code that matches no case
 * activates nothing.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class ControlsMenu : MonoBehaviour {

	public GameObject ENG_Mouse;
	public GameObject IT_Mouse;
	public GameObject FR_Mouse;
	public GameObject DE_Mouse;
	public GameObject SP_Mouse;
	public GameObject RU_Mouse;
	public GameObject PT_Mouse;
	public GameObject ENG_Controller;
	public GameObject IT_Controller;
	public GameObject FR_Controller;
	public GameObject DE_Controller;
	public GameObject SP_Controller;
	public GameObject RU_Controller;
	public GameObject PT_Controller;



	static Dictionary<string,int> aim;
	// Use this for initialization
	void Awake () {
		// Each case pairs a language code with its two panels; for example "FR" with controller
		// input enables FR_Controller and leaves FR_Mouse untouched.
		switch(Settings.Lang)
		{
			case "ENG":
				if(Settings.IsControllerInput)
				{
					ENG_Controller.SetActive(true);
				}
				else
				{
					ENG_Mouse.SetActive(true);
				}
				break;
			case "IT":
				if(Settings.IsControllerInput)
				{
					IT_Controller.SetActive(true);
				}
				else
				{
					IT_Mouse.SetActive(true);
				}
				break;
			case "FR":
				if(Settings.IsControllerInput)
				{
					FR_Controller.SetActive(true);
				}
				else
				{
					FR_Mouse.SetActive(true);
				}
				break;
			case "DE":
				if(Settings.IsControllerInput)
				{
					DE_Controller.SetActive(true);
				}
				else
				{
					DE_Mouse.SetActive(true);
				}
				break;
			case "SP":
				if(Settings.IsControllerInput)
				{
					SP_Controller.SetActive(true);
				}
				else
				{
					SP_Mouse.SetActive(true);
				}
				break;
			case "RU":
				if(Settings.IsControllerInput)
				{
					RU_Controller.SetActive(true);
				}
				else
				{
					RU_Mouse.SetActive(true);
				}
				break;
			case "PT":
				if(Settings.IsControllerInput)
				{
					PT_Controller.SetActive(true);
				}
				else
				{
					PT_Mouse.SetActive(true);
				}
				break;
		}
	}
}
