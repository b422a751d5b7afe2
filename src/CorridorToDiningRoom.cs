/*
 * Runs a corridor scene with four parts: a kitchen door whose frame lights up when the player is
 * near, a mirror that becomes a passage to Map_MirrorWorld10, a pickup of rifle bullets, and a
 * spider that throws a coin when it dies. The mirror becomes a passage when the player uses it
 * with the empowered mirror selected or in demon mode. Picking up the coin starts a coroutine that
 * blends in a second camera and plays a memory video with timed sounds and subtitles. It then
 * gives back control and restarts the music. Portal and coin state are written to currentState in
 * SaveStateToMemory, read back in LoadState and applied to the scene objects in
 * ApplyStateAfterLoadedItems.
 */
using UnityEngine;
using UnityEngine.Video;
using System.Collections;
using JacobGames.SuperInvoke;
using TMPro;

public class CorridorToDiningRoom : SceneBase
{
    public GameObject spider;

    public UsableObject doorToKitchenUsable;
    public UsableObject mirrorPortalToMw10Usable;

    public Door doorToKitchen;
    public ActiveDoorFrame doorToKitchenFrame;

    SceneChanger[] sceneChangers;

    public MeshRenderer mirrorGlass;
    public MeshRenderer mirrorRenderingGlass;
    public GameObject mirroredWall;
    public UsableObject rifleBulletUsable;
    public GameObject rifleBulletItem;

    public CameraFilterPack_Blend2Camera_Blend camBlend;
    public VideoPlayer videoPlayer;
    public AudioSource videoAudio;
    public AudioReverbFilter videoAudioReverb;
    public AudioSource videoAudioScream;
    public AudioSource videoAudioBG;
    public AudioSource memoryVideoCoinDrop;
    public AudioSource memoryMarioPull;
    public AudioSource memoryDoorOpen;

    public GameObject videoCamera;
    public TextMeshProUGUI videoSubtitleText;

    public GameObject coinItem;
    public UsableObject coinUsable;
    public Transform forceTargetHelper;

    /// <summary>
    /// Becomes true only one second after ActivatePortal starts, so using the mirror during that
    /// second runs the activation branch again instead of changing scene.
    /// </summary>
    bool isPortalActive;
    /// <summary>
    /// Set only from saved state; ApplyStateAfterLoadedItems uses it to show a coin that was thrown
    /// but not yet picked up.
    /// </summary>
    bool isCoinActive;

    /// <summary>
    /// True from the start of the video audio until the end of the fade-out, so Paused and UnPaused
    /// touch the video player only while the memory is playing.
    /// </summary>
    bool isVideoMemoryPlaying;

    


    public override void Awake()
    {
        base.Awake();

        sceneChangers = FindObjectsOfType<SceneChanger>();


        mirroredWall.SetActive(true);

        // The music is stopped and restarted as background music only when no spider is
        // referenced; with a spider the current music is left alone.
        if(spider == null)
        {
            MusicManager.Instance.ForcedStopMusic();
            MusicManager.Instance.PlayInGameBgMusic();
        }

    }

    public override void Start()
    {
        base.Start();
    }

    override protected void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        if (isPortalActive)
        {
            ActivatePortal();
        }

        // The usable's Deactivated flag marks bullets already collected, so their model stays
        // hidden after a reload.
        if (rifleBulletUsable.Deactivated)
        {
            rifleBulletItem.SetActive(false);
        }

        if (isCoinActive)
        {
            coinItem.SetActive(true);
        }

        // A spider with Health above zero attacks again after a reload; a dead one is left as it
        // is.
        if (spider != null)
        {
            if (spider.GetComponent<Spider>().Health > 0f)
            {
                spider.GetComponent<Spider>().AttackPlayer();
            }
        }
            

    }

    public override void Update()
    {
        base.Update();

        // The IsActive checks mean Activate and Deactivate are called only when the player crosses
        // the use distance, not on every frame.
        if (doorToKitchenUsable.IsPlayerCloseToUse())
        {
            if (!doorToKitchenFrame.IsActive) doorToKitchenFrame.Activate();
        }
        else
        {
            if (doorToKitchenFrame.IsActive) doorToKitchenFrame.Deactivate();
        }
    }



    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);


        if (selectedObject == doorToKitchenUsable.gameObject)
        {
            doorToKitchen.Open();

            // The usable is hidden at once so the door cannot be chosen again while the scene
            // change waits out the use delay.
            selectedObject.SetActive(false);

            SceneChange(new Vector3(5.86f, 0.26f, -6.77f), -90f, "Map_Kitchen", doorToKitchenUsable.UseDelay(0f));

        }


        if (selectedObject == mirrorPortalToMw10Usable.gameObject)
        {
            // There are three outcomes. An active portal takes the player through. If the portal
            // is inactive, holding the empowered mirror or being in demon mode activates it.
            // Otherwise a refusal phrase plays.
            if (isPortalActive)
            {
                // The empowered mirror in hand is put away before travel; the check reads
                // ItemInHand, not the selected item used for activation.
                if (Player.Instance.ItemInHand == ItemCode.EmpoweredMirror)
                {
                    Player.Instance.UseNoneInHand();
                    Player.Instance.SetHandObjects();
                }

                // This blocks repeated uses while the scene change is pending.
                mirrorPortalToMw10Usable.CanBeUsed = false;

                SceneChange(new Vector3(19.9f, -0.46f, -6.81f), -77f, "Map_MirrorWorld10", mirrorPortalToMw10Usable.UseDelay(0f));
            }
            else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror) || Player.Instance.IsDemonMode)
            {
                ActivatePortal();
            }
            else
            {
                PlayRandomMirrorPortalPhrase(1f);
            }

        }
        else if (selectedObject == rifleBulletUsable.gameObject)
        {
            // Deactivated is set at once so the pickup counts as taken. The model is hidden and
            // six bullets are added only after the use delay.
            rifleBulletUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                rifleBulletItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.RifleBullet, 6);
            }, rifleBulletUsable.UseDelay(0f));
        }
        else if (selectedObject == coinUsable.gameObject)
        {
            // The coin is hidden at once and again in the delayed callback. After
            // Settings.UseableActionDelay one coin is added and the memory video starts. Because
            // the coin is inactive from here on, later saves store CoinActive as false.
            Player.Instance.UseNoneInHand();
            Player.Instance.SetHandObjects();
            coinUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                coinItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.Coin, 1);

                StartCoroutine(MemoryVideoPlay());
            }, Settings.UseableActionDelay);
            coinItem.SetActive(false);
        }

    }

    



    /// <summary>
    /// This fades the emission and transparency of both glass renderers. It also runs from
    /// ApplyStateAfterLoadedItems when the saved portal state is active, so the glass is made
    /// transparent again after a reload.
    /// </summary>
    private void ActivatePortal()
    {
        RemoveEmission(mirrorGlass, 0.75f, 0f);
        MakeTransparent(mirrorGlass, 1.5f, 0f);
        MakeTransparent(mirrorRenderingGlass, 1f, 0f);

        SuperInvoke.Run(() =>
        {
            isPortalActive = true;
        }, 1f);
    }



    public override void LoadState()
    {
        base.LoadState();
        if (savedState != null)
        {
            // PortalActive is cast without a key check, so a saved state must contain it;
            // SaveStateToMemory writes it on every save. The coin keys are checked first: a
            // missing CoinActive gives false, and missing CoinPos or CoinRot leave the coin where
            // the scene placed it.
            isPortalActive = (bool)savedState["PortalActive"];
            isCoinActive = savedState.ContainsKey("CoinActive") && (bool)savedState["CoinActive"];
            if (savedState.ContainsKey("CoinPos") && savedState.ContainsKey("CoinRot"))
            {
                coinItem.transform.position = (Vector3)savedState["CoinPos"];
                coinItem.transform.rotation = (Quaternion)savedState["CoinRot"];
            }
        }
    }



    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        currentState.Add("playSpiderIntro", false);
        currentState.Add("PortalActive", isPortalActive);
        // activeSelf is true only between the spider's death and the coin pickup, so a coin lying
        // on the floor is restored with its saved position and rotation.
        currentState.Add("CoinActive", coinItem.activeSelf);
        currentState.Add("CoinPos", coinItem.transform.position);
        currentState.Add("CoinRot", coinItem.transform.rotation);

        GameState.SaveState(ObjectID, currentState);
    }



    /// <summary>
    /// The use cursor appears only for the mirror, under the same condition that activates the
    /// portal in InspectOrUseObject.
    /// </summary>
    public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {
        if (usableObject == mirrorPortalToMw10Usable)
        {
            return Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror) || Player.Instance.IsDemonMode;
        }
        return false;
    }

    /// <summary>
    /// No random enemy spawns while a living spider is in the scene.
    /// </summary>
    override protected bool ShouldSpawnRandomEnemy()
    {
        if (spider != null)
        {
            if (spider.GetComponent<Spider>().Health > 0f)
            {
                return false;
            }
        }
        return true;
    }

    public override void EnemyDied(EnemyBase enemy)
    {
        base.EnemyDied(enemy);

        if (enemy.gameObject == spider)
        {
            StartCoroutine(CoinThrow());
        }
    }

    /// <summary>
    /// Scene changes are blocked for about 2.5 seconds around the throw. The impulse is the
    /// unnormalised vector to forceTargetHelper, so its strength grows with distance: a target 2
    /// units away gives an impulse of magnitude 2. The drop sound plays one second after the throw.
    /// </summary>
    IEnumerator CoinThrow()
    {
        Player.Instance.IsSceneChangeDisabled = true;

        yield return new WaitForSeconds(1.5f);
        coinItem.SetActive(true);
        Rigidbody coinRigidBody = coinItem.GetComponentInChildren<Rigidbody>();
        coinRigidBody.isKinematic = false;

        coinRigidBody.AddForce(forceTargetHelper.position - coinItem.transform.position, ForceMode.Impulse);

        memoryVideoCoinDrop.PlayDelayed(1f);

        yield return new WaitForSeconds(1f);
        Player.Instance.IsSceneChangeDisabled = false;
        yield return null;
    }



    IEnumerator MemoryVideoPlay()
    {
        // The coin can be picked up while the inventory is open, so the video waits until
        // inventory mode ends.
        while (GameManager.Instance.CurrentMode == GamePlayMode.Inventory)
        {
            yield return null;
        }

        GameManager.Instance.DisableUserControl();

        MusicManager.Instance.FadeOutAndStopCombatThemeMusic();
        MusicManager.Instance.FadeOutAndStopMusic();

        videoCamera.SetActive(true);

        camBlend.enabled = true;

        if (!Settings.IsControllerInput)
        {
            Cursor.visible = false;
        }
        

        // BlendFX rises with frame time from 0 to about 1 over roughly one second, fading the
        // video camera in.
        float blendTimer = 0f;
        while (blendTimer < 1f)
        {
            blendTimer += Time.deltaTime;
            camBlend.BlendFX = blendTimer;
            yield return null;
        }

        videoAudioBG.Play();

        isVideoMemoryPlaying = true;

        videoAudio.Play();

        if (Settings.IsSubtitlesOn)
        {
            StartCoroutine(VideoSubtitles());
        }
        
        // The video starts 2 seconds after its audio. The delayed sounds are timed from this
        // point: door at 8.21 s, scream at 8.5 s, coin at 9 s and pull at 10 s.
        yield return new WaitForSeconds(2f);

        videoPlayer.Play();

        memoryDoorOpen.PlayDelayed(8.21f);
        memoryVideoCoinDrop.PlayDelayed(9f);
        memoryMarioPull.PlayDelayed(10f);
        videoAudioScream.PlayDelayed(8.50f);

        // Polls every 0.1 seconds until the video has stopped and the game is not paused, so a
        // pause does not end the memory early.
        while (IsVideoPlaying() || GameManager.Instance.CurrentMode == GamePlayMode.Paused)
        {
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(1.5f);
        videoAudioReverb.reverbLevel = 0f;


        // This checks again after the reverb change, so the fade-out starts only once the video is
        // stopped and the game is not paused.
        while (IsVideoPlaying() || GameManager.Instance.CurrentMode == GamePlayMode.Paused)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // The fade-out runs for about one second. The background volume is capped at the falling
        // blend value, so it never rises. For example, a volume of 0.4 stays until blendTimer
        // drops below 0.4, then follows it down to zero.
        blendTimer = 1f;
        while (blendTimer > 0f)
        {
            blendTimer -= Time.deltaTime;
            camBlend.BlendFX = blendTimer;

            if (videoAudioBG.volume > blendTimer)
            {
                videoAudioBG.volume = blendTimer;
            }
            yield return null;
        }

        camBlend.enabled = false;

        videoCamera.SetActive(false);

        videoAudioBG.Stop();
        videoAudioScream.Stop();

        if (!Settings.IsControllerInput)
        {
            Cursor.visible = true;
        }

        GameManager.Instance.EnableUserControl();

        MusicManager.Instance.PlayInGameBgMusic();

        isVideoMemoryPlaying = false;

        PlayNarration("MarioMyBrother");

    }

    private bool IsVideoPlaying()
    {
        return videoPlayer.isPlaying;
    }

    /// <summary>
    /// Both narration keys must exist in narrationTexts. Timed from the start of the video audio,
    /// the first line shows for 4 seconds and the second for 7, and the text is cleared at 11
    /// seconds.
    /// </summary>
    IEnumerator VideoSubtitles()
    {
        string str1 = narrationTexts["LeaveFearBehind1"];
        string str2 = narrationTexts["LeaveFearBehind2"];

        videoSubtitleText.text = str1;
        yield return new WaitForSeconds(4f);

        videoSubtitleText.text = str2;
        yield return new WaitForSeconds(7f);

        videoSubtitleText.text = string.Empty;


    }

    public override void Paused()
    {
        if (isVideoMemoryPlaying)
        {
            videoPlayer.Pause();
        }
    }

    public override void UnPaused()
    {
        if (isVideoMemoryPlaying)
        {
            videoPlayer.Play();
        }
    }

}
