/*
 * Plays the opening dream while the next map loads in the background. Start begins an async load
 * that is held back from activating. StartDelayed shows the loading canvas until progress reaches
 * 0.3, then starts the padre animation and camera path and hands off to DoSubtitles. DoSubtitles
 * is a timed script of subtitle lines and narration clips that ends by calling IntroEnded. Escape,
 * or the first Rewired player's OK button, jumps straight to NavigateToNextScene, and the
 * loadingNextScene flag keeps the two routes from starting it twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using TMPro;
using Rewired;

public class IntroDream : MonoBehaviour
{
   
    public GameObject loadingCanvas;
    public GameObject subtitleCanvas;
    public GameObject cameraMain;

    public AudioMixerGroup voAudioGroup;
    public AudioClip[] narrationAudios;

    public Animator padreAnimator;

    public CameraPathAnimator camPath;

    private CameraFilterPack_Blur_Radial cameraBlur;
    private TextMeshProUGUI subtitleText;

    private AudioSource narrationAudioSource;
    private AudioReverbFilter audioReverbFilter;
    private AsyncOperation asyncOperation;

    private bool shouldStartBlur = false;
    private float smoothTime = 0.3f;
    private float smoothVelocity = 0f;
    private bool loadingNextScene = false;

    private void Awake()
    {
        // Destroys any Player carried over from an earlier scene, so none exists during the intro.
        if (Player.Instance != null) Destroy(Player.Instance.gameObject);
        Cursor.visible = false;
        subtitleText = subtitleCanvas.GetComponentInChildren<TextMeshProUGUI>();
        cameraBlur = cameraMain.GetComponent<CameraFilterPack_Blur_Radial>();
        // The AudioSource and AudioReverbFilter must already sit on this object, because
        // Create3DAudioSource only looks them up and then sets their properties.
        Create3DAudioSource();
        string s = TextAssetsManager.GetText("INTRO_Dream_1");
    }

    private void Start()
    {
        // The null check lets the scene run when no MusicManager exists.
        if (MusicManager.Instance != null)
        {
            MusicManager.Instance.ForcedStopMusic();
            MusicManager.Instance.SetBgMusicVolume(1f);
            MusicManager.Instance.SetInGameState();
            MusicManager.Instance.IsInMenu = true;
        }

        asyncOperation = SceneManager.LoadSceneAsync("Map_PadresCell", LoadSceneMode.Single);
        // While activation is disallowed, Unity's load progress stops at 0.9. That is why
        // NavigateToNextScene waits for 0.9 rather than 1.
        asyncOperation.allowSceneActivation = false;
        StartCoroutine(StartDelayed());
    }

    IEnumerator StartDelayed()
    {
        while (asyncOperation.progress < 0.3f)
        {
            loadingCanvas.SetActive(true);
            yield return null;
        }

        // From here the padre animator and camera path run while the loading canvas still covers
        // the screen.
        loadingCanvas.SetActive(true);
        padreAnimator.enabled = true;

        camPath.Play();
        // Hiding the canvas only after the end of the frame keeps the frame in which the path
        // starts covered.
        yield return new WaitForEndOfFrame();
        loadingCanvas.SetActive(false);
        StartCoroutine(DoSubtitles());
    }

    private void Create3DAudioSource()
    {
        narrationAudioSource = gameObject.GetComponent<AudioSource>();
        // Full 3D blend: the narration is heard at full volume within 1.75 units and fades out
        // toward 10.
        narrationAudioSource.spatialBlend = 1f;
        narrationAudioSource.minDistance = 1.75f;
        narrationAudioSource.maxDistance = 10f;
        narrationAudioSource.outputAudioMixerGroup = voAudioGroup;
        audioReverbFilter = gameObject.GetComponent<AudioReverbFilter>();
        audioReverbFilter.reverbPreset = AudioReverbPreset.Psychotic;
    }

    void IntroEnded()
    {
        if (!loadingNextScene)
        {
            StartCoroutine(NavigateToNextScene());
        }
    }

    IEnumerator NavigateToNextScene()
    {
        loadingNextScene = true;
        // The start pose is written before activation so the loaded cell scene can read it.
        PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(0f, 0f, -1.73f);
        PersistentStateHelper.TargetScenePlayerStartYRotation = 0f;

        // The null check covers a skip that happens before Start has created the operation.
        while (asyncOperation == null || asyncOperation.progress < 0.9f)
        {
            yield return null;
        }

        StopCoroutine(DoSubtitles());
        asyncOperation.allowSceneActivation = true;
        // Restores the cursor that Awake hid, but not for controller input.
        if (!Settings.IsControllerInput) Cursor.visible = true;
    }

    private void Update()
    {
        // Rewired readiness and player count are checked before GetPlayer(0) is called. GetButton
        // reports a held button, so holding OK also skips, and the flag stops repeat starts.
        if (Input.GetKeyDown(KeyCode.Escape) || (ReInput.isReady && ReInput.players.playerCount > 0 && ReInput.players.GetPlayer(0).GetButton("OK")))
        {
            if (!loadingNextScene)
            {
                Debug.Log("Skipping introdream");
                StartCoroutine(NavigateToNextScene());
            }
        }
        if (shouldStartBlur)
        {
            EnableBlurEffect();
        }
    }

    IEnumerator DoSubtitles()
    {
        if (!loadingNextScene)
        {
            yield return new WaitForSeconds(1f);
            DisplayTextOnTop("INTRO_Dream_1", 3f);
            PlayNarrationAudio(0);

            yield return new WaitForSeconds(3.5f);
            DisplayTextOnTop("INTRO_Dream_2", 11f);
            PlayNarrationAudio(1);

            yield return new WaitForSeconds(12f);
            DisplayTextOnTop("INTRO_Dream_3", 8f);
            PlayNarrationAudio(2);

            yield return new WaitForSeconds(9f);
            DisplayTextOnTop("INTRO_Dream_4", 7f);
            PlayNarrationAudio(3);

            yield return new WaitForSeconds(8f);
            // Once set, the flag makes Update raise the blur a little on every frame for the rest
            // of the scene.
            shouldStartBlur = true;
            DisplayTextOnTop("INTRO_Dream_5", 3f);
            PlayNarrationAudio(4);

            yield return new WaitForSeconds(4f);
            DisplayTextOnTop("INTRO_Dream_6", 3f);
            PlayNarrationAudio(5);

            yield return new WaitForSeconds(2.5f);
            DisplayTextOnTop("INTRO_Dream_7", 3f);
            PlayNarrationAudio(6);

            yield return new WaitForSeconds(2f);
            ClearSubtitleText();
            yield return new WaitForSeconds(.5f);
            IntroEnded();
        }
    }

    void DisplayTextOnTop(string id, float duration)
    {
        // With subtitles off, no text is shown and no clear is scheduled, but the narration still
        // plays.
        if (Settings.IsSubtitlesOn)
        {
            subtitleText.alignment = TextAlignmentOptions.Top;
            subtitleText.fontSize = 20f;
            subtitleText.text = TextAssetsManager.GetText(id);
            // Each line schedules its own clear; an earlier pending clear is cancelled so it
            // cannot blank a newer line.
            CancelInvoke("ClearSubtitleText");
            Invoke("ClearSubtitleText", duration);
        }
    }

    void DisplayTextOnCenter(string id, float duration)
    {
        subtitleText.alignment = TextAlignmentOptions.Center;
        subtitleText.fontSize = 40f;
        subtitleText.text = TextAssetsManager.GetText(id);
        Invoke("ClearSubtitleText", duration);
    }

    void ClearSubtitleText()
    {
        subtitleText.text = string.Empty;
    }

    void PlayNarrationAudio(string audioId, float delay = 0f)
    {
        narrationAudioSource.clip = Resources.Load(string.Format("Narration/Audio/{0}", audioId)) as AudioClip;
        narrationAudioSource.PlayDelayed(delay);
    }

    void PlayNarrationAudio(int idx)
    {
        // DoSubtitles uses indices 0 to 6, so narrationAudios needs at least seven clips.
        narrationAudioSource.clip = narrationAudios[idx];
        narrationAudioSource.Play();
    }

    void EnableBlurEffect()
    {
        // Each frame adds 0.001 until the intensity reaches 0.12; starting from zero that takes
        // about 120 frames, so the ramp runs faster at higher frame rates.
        if (cameraBlur.Intensity < 0.12f)
        {
            cameraBlur.Intensity += 0.001f;
        }
    }

   
}
