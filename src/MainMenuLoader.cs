/*
 * Preloads voice phrases, then waits for the end of that frame before loading the MainMenu scene.
 */
using KetosGames.SceneTransition;
using System.Collections;
using UnityEngine;

public class MainMenuLoader : MonoBehaviour
{
    private void Start()
    {
        VoicePhrases.PreLoad();
        StartCoroutine(LoadNext());
    }

    private IEnumerator LoadNext()
    {
        yield return new WaitForEndOfFrame();
        
        SceneLoader.LoadScene("MainMenu");
    }
}
