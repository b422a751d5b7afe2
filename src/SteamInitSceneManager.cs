/*
 * On start, waits until the end of the first frame, then loads the "MainMenuLoader" scene through
 * SceneLoader.
 */
using KetosGames.SceneTransition;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SteamInitSceneManager : MonoBehaviour {
    private void Start() {
        StartCoroutine(LoadMenu());
    }


    IEnumerator LoadMenu() {
        yield return new WaitForEndOfFrame();
        SceneLoader.LoadScene("MainMenuLoader");
    }
}
