using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KetosGames.SceneTransition;

public class GameOverScene : MonoBehaviour
{
	// Start is called before the first frame update
	private void Start()
	{
		StartCoroutine(Cutscene());
	}

	IEnumerator Cutscene()
	{
		// The camera moves for 4 seconds, then holds still until the main menu loads at 10
		// seconds.
		LeanTween.move(Camera.main.gameObject, new Vector3(-1.81F, 6F, -1.59F), 4F);

		yield return new WaitForSeconds(10F);

		SceneLoader.LoadScene("MainMenu");
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
