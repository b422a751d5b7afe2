using UnityEngine;

/// <summary>
/// This runs once on scene start so Settings is ready before later scenes read it.
/// </summary>
public class SettingsInitScene : MonoBehaviour
{
	// Use this for initialization
	void Start () 
    {
		Settings.Init();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
