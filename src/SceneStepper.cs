/*
 * Loads the scene named by nextScene once the first frame has finished rendering, using a
 * coroutine started in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneStepper : MonoBehaviour 
{
	public string nextScene;
	
	void Start ()
	{
		StartCoroutine(LoadNext());
	}
	
	IEnumerator LoadNext()
	{
		yield return new WaitForEndOfFrame();
		SceneManager.LoadScene(nextScene);
	}
}
