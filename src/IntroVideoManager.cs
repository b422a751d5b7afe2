using System.Collections;
using System.Collections.Generic;
using KetosGames.SceneTransition;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Plays the intro video with timed subtitles, then starts a new game in Map_Attic; Escape or the
/// controller OK button skips straight to the same transition.
/// </summary>
public class IntroVideoManager : MonoBehaviour
{

    public VideoPlayer videoPlayer;

    public GameObject subtitleCanvas;

    private TextMeshProUGUI subtitleText;

    private AudioSource videoAudio;

    private bool loadingNextScene = false;

    void Awake()
    {
        // Any persistent player from an earlier session is removed so the new game builds a fresh
        // one.
        if (Player.Instance != null)
        {
            Destroy(Player.Instance.gameObject);
        }

        videoAudio = videoPlayer.gameObject.GetComponent<AudioSource>();

        Cursor.visible = false;

        subtitleText = subtitleCanvas.GetComponentInChildren<TextMeshProUGUI>();
    }

    void Start()
    {
        if (MusicManager.Instance != null)
        {
            MusicManager.Instance.ForcedStopMusic();
            MusicManager.Instance.IsVideoPlaying = true;
        }

        videoPlayer.loopPointReached += VideoEnded;

        StartCoroutine(DoSubtitles());
    }
    
    void VideoEnded(VideoPlayer videoPlayer) 
    {
        StartCoroutine(NavigateToNextScene());
    }

    IEnumerator NavigateToNextScene()
    {
        loadingNextScene = true;
        // Waiting one frame keeps the scene change out of the loopPointReached callback and the
        // Update call that started it.
        yield return null;
     
        GameState.StartNewGame();
        // Spawn point and facing for the first level; they must be set before LoadScene reads
        // them.
        PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(-5.330753f, 1.400002f, -8.861508f);
        PersistentStateHelper.TargetScenePlayerStartYRotation = -30;

        yield return new WaitForSeconds(0.5f);

        if (!Settings.IsControllerInput)
        {
            Cursor.visible = true;
        }

        if (MusicManager.Instance != null)
        {
            MusicManager.Instance.IsVideoPlaying = false;
        }

        SceneLoader.LoadScene("Map_Attic");

        yield return null;
    }

    void Update()
    {
        // GetButton is true every frame the button is held; the flag keeps a held skip from
        // starting this coroutine more than once.
        if (!loadingNextScene && (Input.GetKeyDown(KeyCode.Escape) || 
            (Rewired.ReInput.isReady && Rewired.ReInput.players.playerCount > 0 && Rewired.ReInput.players.GetPlayer(0).GetButton("OK"))))
        {
            videoPlayer.Stop();
            videoAudio.Stop();
            StartCoroutine(NavigateToNextScene());
        }
    }

    IEnumerator DoSubtitles()
    {
        // Each wait is measured from the previous subtitle, so INTRO_1 shows at 16.5 s, INTRO_2 at
        // 20.5 s and INTRO_7 at 57.3 s; changing one delay shifts every later line.
        yield return new WaitForSeconds(16.5f);
        DisplayTextOnBottom("INTRO_1", 3.5f);

        yield return new WaitForSeconds(4);
        DisplayTextOnBottom("INTRO_2", 5.5f);

        yield return new WaitForSeconds(6);
        DisplayTextOnCenter("INTRO_3", 2.2f);

        yield return new WaitForSeconds(10);
        DisplayTextOnBottom("INTRO_4", 4f);

        yield return new WaitForSeconds(6.3f);
        DisplayTextOnBottom("INTRO_5", 6.5f);

        yield return new WaitForSeconds(9f);
        DisplayTextOnBottom("INTRO_6", 1f);

        yield return new WaitForSeconds(4.5f);
        DisplayTextOnBottom("INTRO_7", 4f);

        yield return null;
    }

    private void DisplayTextOnBottom(string id, float duration)
    {
        if (Settings.IsSubtitlesOn)
        {
            subtitleText.alignment = TextAlignmentOptions.Bottom;
            subtitleText.fontSize = 30;
            subtitleText.text = TextAssetsManager.GetText(id);
            Invoke("ClearSubtitleText", duration);
        }
    }

    /// <summary>
    /// Unlike the bottom variant, this always shows text, even when subtitles are off.
    /// </summary>
    private void DisplayTextOnCenter(string id, float duration)
    {
        subtitleText.alignment = TextAlignmentOptions.Center;
        subtitleText.fontSize = 40;
        subtitleText.text = TextAssetsManager.GetText(id);
        Invoke("ClearSubtitleText", duration);
    }

    void ClearSubtitleText()
    {
        subtitleText.text = string.Empty;
    }
}
