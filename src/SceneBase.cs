/*
 * Sets up each playable scene and gives derived scenes shared behaviour. It places the player and
 * loads saved state, starts music and camera-filter gamma, and may autosave. It plays subtitled
 * narration, tracks which usable objects the player can interact with, and moves the game camera
 * between trigger zones. It also provides fade, delayed-activation, random-enemy and scene-change
 * helpers. Awake builds the narration tables and caches the camera colliders, Start places the
 * player and loads state, and the first Update applies the state that depends on other objects and
 * may spawn a random enemy. PersistentStateHelper carries the target position between scenes:
 * SceneChange writes it, and Start, EnablePlayerAgent and ApplyStateAfterLoadedItems each read it,
 * with Vector3.zero meaning no target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class SceneBase : ObjectBase
{
    /// <summary>
    /// Footstep sound set chosen in Start; each value maps to one Player.SetWalkSound call, and
    /// there is no default branch.
    /// </summary>
    public enum WalkingSoundType
    {
        Normal,
        Outside,
        Sand
    }

    /// <summary>
    /// Player placement used when the scene is entered without a save being loaded and without a
    /// target position from SceneChange, which the code detects as Vector3.zero; the rotation is a
    /// Y angle in degrees.
    /// </summary>
    public Vector3 playerInitialPosition_DEV;
    public float playerInitialRotation_DEV;
    /// <summary>
    /// Handed to Player.SetBrightness once, from Start.
    /// </summary>
    [Range(0f, .5f)]
    public float playerExtraBrightness;
    /// <summary>
    /// Occluders that Update makes transparent while they are the first thing hit between the
    /// camera and the player.
    /// </summary>
    public TransparencyHelper[] transparencyObjects;
    public WalkingSoundType walkingSound;

    /// <summary>
    /// Resource name under Narration/Scenes of the XML that LoadNarration parses; when empty, only
    /// a warning is logged and just the shared lines are available.
    /// </summary>
    public string narrationFileName;

    /// <summary>
    /// Backed by isMirrorWorldScene, which derived scenes set; Start passes it to MusicManager, and
    /// it also blocks the autosave.
    /// </summary>
    public bool IsMirrorWorldScene
    {
        get { return isMirrorWorldScene; }
    }

    public bool DisablePlayerAutoChangeToNormal { get; protected set; }
    public bool DisablePlayerFlashbacking { get; protected set; }

    /// <summary>
    /// Four interaction slots, filled in arrival order by PlayerNearToUsableObject and emptied by
    /// PlayerNotNearToUsableObject or when SetFocusedUsableObjects finds the object no longer
    /// passes CheckUsableObject; PlayerSelectedItemChanged tries them from first to fourth.
    /// </summary>
    public UsableObject FocusedUsableObject { get; private set; }
    public UsableObject FocusedUsableObject2 { get; private set; }
    public UsableObject FocusedUsableObject3 { get; private set; }
    public UsableObject FocusedUsableObject4 { get; private set; }
    public PushableZone FocusedPushableZone { get; set; }

    /// <summary>
    /// Both flags are written by SaveStateToMemory and restored by LoadState, and every change to
    /// them is followed by AdvisorBible.UpdateState when the player carries that item.
    /// </summary>
    public bool IsAdvisorBibleInfoActive { get; private set; }
    public bool IsAdvisorBibleInfoAlreadyRead { get; private set; }

    public SceneChanger ActiveSceneChanger { get; set; }

    /// <summary>
    /// Guards the one-shot work done in the first Update.
    /// </summary>
    private bool isLoadedStatesApplied = false;

    /// <summary>
    /// Cached once in Awake, so collider objects added later are not touched by the enable, disable
    /// and cam-view methods.
    /// </summary>
    private CameraViewCollider[] camViewColliders;
    private CameraViewTriggerMultipleCollider[] camViewMultiColliders;
    /// <summary>
    /// The multi-view zone the camera currently follows; it stays null until
    /// PlayerEnteredIntoCamView first runs.
    /// </summary>
    private CameraViewTriggerMultipleCollider activeCamViewCollider;

    /// <summary>
    /// True only when LoadState found no saved entry for this scene; DoRandomEnemySpawn refuses to
    /// spawn on such a visit.
    /// </summary>
    protected bool isFirstVisitOnScene;

    /// <summary>
    /// Handle of the running Narration coroutine; IsNarrationPlaying reports true while it is
    /// non-null.
    /// </summary>
    private Coroutine currentNarration;
    protected AudioSource narrationAudio;
    /// <summary>
    /// Clips keyed by narration id; the DemonPadre table holds the variant played in demon mode and
    /// can lack ids the normal table has.
    /// </summary>
    private Dictionary<string, AudioClip> narrationAudios;
    private Dictionary<string, AudioClip> narrationAudiosDemonPadre;
    protected Dictionary<string, string> narrationTexts;

    public GameObject[] randomSpawnableEnemyTypes;
    public GameObject[] dropableItemsByKilledRandomEnemy;

    /// <summary>
    /// -1 means no random enemy is tracked; otherwise it is an index into
    /// randomSpawnableEnemyTypes, saved only while that enemy lives.
    /// </summary>
    private int spawnedRandomEnemyTypeIdx = -1;
    protected EnemyBase spawnedRandomEnemy;

    /// <summary>
    /// Running LeanTween move and rotate of the game camera, kept so the next camera move or
    /// DisableCamViewColliders can cancel them.
    /// </summary>
    private LTDescr cameraMovement;
    private LTDescr cameraRotating;

    /// <summary>
    /// False until the first camera change; that first change snaps instantly and is accepted
    /// whatever the player's destination is.
    /// </summary>
    protected bool camChangeHappenedOnce;
    protected bool isMirrorWorldScene;

    /// <summary>
    /// Usable objects that reported the player near and have not reported leaving or been pruned;
    /// it may hold more entries than the four focus slots.
    /// </summary>
    private List<UsableObject> usableObjectsNearThePlayer;

    protected string currentNarrationId;
    /// <summary>
    /// Camera-filter gamma as it was at Awake; the gamma setting is always added to this base, not
    /// to the current value.
    /// </summary>
    private float defaultCameraGamma;


    public override void Awake()
    {
        Debug.Log("SceneBase.Awake started");

        base.Awake();

        // Cancels every pending SuperInvoke delayed call before this scene schedules its own, so
        // callbacks queued earlier cannot fire into the new scene.
        JacobGames.SuperInvoke.SuperInvoke.KillAll();

        // Makes sure a StorageManager exists; it is hosted on a cube primitive whose renderer and
        // collider are disabled, so it is neither seen nor collided with.
        if (StorageManager.Instance == null)
        {
            GameObject storageManager = GameObject.CreatePrimitive(PrimitiveType.Cube);

            storageManager.GetComponent<MeshRenderer>().enabled = false;
            storageManager.GetComponent<BoxCollider>().enabled = false;
            storageManager.name = "StorageManager";

            storageManager.AddComponent<StorageManager>();
        }

        // Dedicated source for narration clips; Narration moves it to the player's position before
        // each play.
        narrationAudio = gameObject.AddComponent<AudioSource>();
        narrationAudio.playOnAwake = false;

        narrationAudios = new Dictionary<string, AudioClip>();
        narrationAudiosDemonPadre = new Dictionary<string, AudioClip>();
        narrationTexts = new Dictionary<string, string>();

        // Snapshot of the scene's camera trigger colliders; FindObjectsOfType returns only active
        // objects.
        camViewColliders = GameObject.FindObjectsOfType<CameraViewCollider>();
        camViewMultiColliders = GameObject.FindObjectsOfType<CameraViewTriggerMultipleCollider>();

        usableObjectsNearThePlayer = new List<UsableObject>();

        // The clip and text tables must exist before LoadNarration fills them, and the shared
        // lines read VoicePhrases clips, so PreLoad comes first.
        VoicePhrases.PreLoad();
        LoadNarration();

        // Stores the filter's authored gamma once, then offsets it by the player's setting;
        // Settings.Init runs before Settings.Gamma is read.
        var postProcessVolume = Camera.main.gameObject.GetComponent<CameraFilterPack_Film_ColorPerfection>();
        if (postProcessVolume != null)
        {
            defaultCameraGamma = postProcessVolume.Gamma;

            Settings.Init();
            postProcessVolume.Gamma = defaultCameraGamma + Settings.Gamma;
        }

        Debug.Log("SceneBase.Awake finished");
    }

    /// <summary>
    /// Reapplies the gamma setting from the stored base, so repeated calls do not add up: base 1.0
    /// with setting 0.2 always gives 1.2. Does nothing when the camera has no such filter.
    /// </summary>
    public void ApplyCameraGammaSetting()
    {
        var postProcessVolume = Camera.main.gameObject.GetComponent<CameraFilterPack_Film_ColorPerfection>();
        if (postProcessVolume != null)
        {
            postProcessVolume.Gamma = defaultCameraGamma + Settings.Gamma;
        }
    }

    public override void Start()
    {
        Debug.Log("SceneBase.Start started");
        base.Start();

        // Routes narration through the voice-over mixer group.
        narrationAudio.outputAudioMixerGroup = MusicManager.Instance.voiceoverAudioGroup;

        // While a save is being loaded the player is not placed here; otherwise the SceneChange
        // target wins, and Vector3.zero falls back to the inspector values.
        if (!GameState.IsGameLoaded)
        {
            if (PersistentStateHelper.TargetScenePlayerStartPosition == Vector3.zero)
            {
                Player.Instance.transform.position = playerInitialPosition_DEV;
                Player.Instance.transform.rotation = Quaternion.Euler(0f, playerInitialRotation_DEV, 0f);

                Debug.Log("SceneBase.Start: PersStateHelper TargetPos is zero, positioning player to DEV start pos: " + playerInitialPosition_DEV.ToString());
            }
            else
            {
                Player.Instance.transform.position = PersistentStateHelper.TargetScenePlayerStartPosition;
                Player.Instance.transform.rotation = Quaternion.Euler(new Vector3(0f, PersistentStateHelper.TargetScenePlayerStartYRotation, 0f));

                Debug.Log("GameManager.Start: setting player pos and rot based on PersistentStateHelper.TargetScenePlayerStartPosition: " + PersistentStateHelper.TargetScenePlayerStartPosition.ToString());
            }
        }

        Player.Instance.SetScene(this);
        Player.Instance.IsRunningDisabled = false;

        // Restores this scene's saved flags and decides isFirstVisitOnScene before anything below
        // reads it.
        LoadState();

        // Coming from the menu, the menu music is stopped outright before the in-game track
        // starts.
        if (MusicManager.Instance.IsInMenu)
        {
            MusicManager.Instance.IsInMenu = false;
            MusicManager.Instance.ForcedStopMusic();
        }

        MusicManager.Instance.SetMirrorWorld(isMirrorWorldScene);
        MusicManager.Instance.PlayInGameBgMusic();
        MusicManager.Instance.SetBgMusicVolume(1f);

        Player.Instance.RemoveControlOfMaxDistanceOfMovement();

        switch (walkingSound)
        {
            case WalkingSoundType.Normal:
                Player.Instance.SetWalkSoundNormal();
                break;
            case WalkingSoundType.Outside:
                Player.Instance.SetWalkSoundOutside();
                break;
            case WalkingSoundType.Sand:
                Player.Instance.SetWalkSoundSand();
                break;
        }

        // Autosaves only on a fresh, non-mirror, non-training entry with the player in normal
        // form, and never in the scene named Map_PadresCell; player state is written to memory
        // first so the disk save includes it.
        if (!GameManager.Instance.isTrainingMap && !Player.Instance.IsDemonMode && !GameState.IsGameLoaded && !isMirrorWorldScene)
        {
            if(SceneManager.GetActiveScene().name != "Map_PadresCell")
            {
                Debug.Log("SceneBase.Start: autosaving");

                Player.Instance.SaveStateToMemory();
                GameManager.Instance.SaveGameToDisk("Autosave", true);
            }
        }

        // The agent setup waits at least one frame, so it completes after Start and after the
        // first Update's ApplyStateAfterLoadedItems.
        StartCoroutine(EnablePlayerAgent());

        SetPlayerExtraBrightness();

        // With mouse input the cursor is shown; controller input leaves its visibility as it was.
        if (!Settings.IsControllerInput)
        {
            Cursor.visible = true;
        }

        Debug.Log("SceneBase.Start finished");
    }

    private void SetPlayerExtraBrightness()
    {
        Player.Instance.SetBrightness(playerExtraBrightness);
    }

    /// <summary>
    /// Fills the three narration tables, first from the scene XML and then with a fixed set of
    /// lines shared by every scene. Each XML narration element carries an id, an audio resource
    /// name and one child element per language.
    /// </summary>
    private void LoadNarration()
    {
        Debug.Log("Loading narration started");

        if (!string.IsNullOrEmpty(narrationFileName))
        {
            TextAsset narationXmlText = Resources.Load($"Narration/Scenes/{narrationFileName}") as TextAsset;
            if (narationXmlText != null)
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external references in the XML are not fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(narationXmlText.text);

                XmlNodeList narrationNodes = xmlDoc.SelectNodes("//narration");
                foreach (XmlNode xn in narrationNodes)
                {
                    // Both attributes are read for every narration element; only elements with a
                    // non-empty id are stored.
                    string narrationId = xn.Attributes["id"].Value;
                    string narrationAudioId = xn.Attributes["audio"].Value;

                    if (!string.IsNullOrEmpty(narrationId))
                    {
                        // Text comes from the child element named by Settings.Lang, falling back
                        // to ENG when that language is missing.
                        XmlNode narrationText = xn.SelectSingleNode(Settings.Lang);
                        if (narrationText == null)
                        {
                            narrationText = xn.SelectSingleNode("ENG");
                        }

                        // The first occurrence of an id wins; later duplicates are logged and
                        // skipped.
                        if (!narrationTexts.ContainsKey(narrationId))
                            narrationTexts.Add(narrationId, narrationText.InnerText);
                        else
                            Debug.LogError("NarrationId duplication: " + narrationFileName + " - " + narrationId);


                        // Audio is optional. When the normal clip loads, an evil_-prefixed clip of
                        // the same name is tried as the demon-mode variant, and its absence is not
                        // logged.
                        if (!string.IsNullOrEmpty(narrationAudioId))
                        {
                            var narrationAudio = Resources.Load(string.Format("Narration/Audio/{0}", narrationAudioId)) as AudioClip;
                            if (narrationAudio == null)
                            {
                                Debug.LogError(string.Format("Could not load narration audio, narrationId:{0}, audioId:{1}", narrationId, narrationAudioId));
                            }
                            else
                            {
                                if (!narrationAudios.ContainsKey(narrationId))
                                {
                                    narrationAudios.Add(narrationId, narrationAudio);
                                }

                                var narrationAudioPadre = Resources.Load($"Narration/Audio/evil_{narrationAudioId}") as AudioClip;
                                if (narrationAudioPadre != null)
                                {
                                    if (!narrationAudiosDemonPadre.ContainsKey(narrationId))
                                    {
                                        narrationAudiosDemonPadre.Add(narrationId, narrationAudioPadre);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("Could not load narration file: " + narrationFileName);
            }
        }
        else
        {
            Debug.LogWarning($"NO narration file set!");
        }

        // Shared lines: Nothing, Empty and Ahh take their clips from VoicePhrases, the rest load
        // from Narration/Audio with evil_ variants.
        narrationTexts.Add("Nothing", TextAssetsManager.GetText("Nothing"));
        narrationAudios.Add("Nothing", VoicePhrases.GetClipByCode(VoicePhraseCode.Nothing));
        narrationAudiosDemonPadre.Add("Nothing", VoicePhrases.GetClipByCode(VoicePhraseCode.Nothing, true));

        narrationTexts.Add("Empty", TextAssetsManager.GetText("Empty"));
        narrationAudios.Add("Empty", VoicePhrases.GetClipByCode(VoicePhraseCode.Empty));
        narrationAudiosDemonPadre.Add("Empty", VoicePhrases.GetClipByCode(VoicePhraseCode.Empty, true));

        narrationTexts.Add("Ahh", string.Empty);
        narrationAudios.Add("Ahh", VoicePhrases.GetClipByCode(VoicePhraseCode.Ahhh));
        narrationAudiosDemonPadre.Add("Ahh", VoicePhrases.GetClipByCode(VoicePhraseCode.Ahhh, true));

        narrationTexts.Add("ItsLocked", TextAssetsManager.GetText("ItsLocked"));
        narrationAudios.Add("ItsLocked", Resources.Load(string.Format("Narration/Audio/{0}", "ItsLocked")) as AudioClip);
        narrationAudiosDemonPadre.Add("ItsLocked", Resources.Load(string.Format("Narration/Audio/{0}", "evil_ItsLocked")) as AudioClip);

        narrationTexts.Add("EeeCannotOpenIt", TextAssetsManager.GetText("EeeCannotOpenIt"));
        narrationAudios.Add("EeeCannotOpenIt", Resources.Load(string.Format("Narration/Audio/{0}", "EeeCannotOpenIt")) as AudioClip);
        narrationAudiosDemonPadre.Add("EeeCannotOpenIt", Resources.Load(string.Format("Narration/Audio/{0}", "evil_EeeCannotOpenIt")) as AudioClip);

        narrationTexts.Add("GuessWhatItsLocked", TextAssetsManager.GetText("GuessWhatItsLocked"));
        narrationAudios.Add("GuessWhatItsLocked", Resources.Load(string.Format("Narration/Audio/{0}", "GuessWhatItsLocked")) as AudioClip);
        narrationAudiosDemonPadre.Add("GuessWhatItsLocked", Resources.Load(string.Format("Narration/Audio/{0}", "evil_GuessWhatItsLocked")) as AudioClip);

        narrationTexts.Add("ThesePeople", TextAssetsManager.GetText("ThesePeople"));
        narrationAudios.Add("ThesePeople", Resources.Load(string.Format("Narration/Audio/{0}", "ThesePeople")) as AudioClip);
        narrationAudiosDemonPadre.Add("ThesePeople", Resources.Load(string.Format("Narration/Audio/{0}", "evil_ThesePeople")) as AudioClip);

        narrationTexts.Add("ThankYouMyLord", TextAssetsManager.GetText("ThankYouMyLord"));
        narrationAudios.Add("ThankYouMyLord", Resources.Load(string.Format("Narration/Audio/{0}", "ThankYouMyLord")) as AudioClip);
        narrationAudiosDemonPadre.Add("ThankYouMyLord", Resources.Load(string.Format("Narration/Audio/{0}", "evil_ThankYouMyLord")) as AudioClip);

        // Subtitle given inline rather than through TextAssetsManager.
        narrationTexts.Add("AhhPotion", "Ahhhh");
        narrationAudios.Add("AhhPotion", Resources.Load(string.Format("Narration/Audio/{0}", "AhhPotion")) as AudioClip);
        narrationAudiosDemonPadre.Add("AhhPotion", Resources.Load(string.Format("Narration/Audio/{0}", "evil_AhhPotion")) as AudioClip);

        narrationTexts.Add("IFeelBetter", TextAssetsManager.GetText("IFeelBetter"));
        narrationAudios.Add("IFeelBetter", Resources.Load(string.Format("Narration/Audio/{0}", "IFeelBetter")) as AudioClip);
        narrationAudiosDemonPadre.Add("IFeelBetter", Resources.Load(string.Format("Narration/Audio/{0}", "evil_IFeelBetter")) as AudioClip);

        // The key and its audio resource name differ here, and the demon variant reuses
        // evil_AhhPotion.
        narrationTexts.Add("DeathPoitionDrink", TextAssetsManager.GetText("DeathPoitionDrink"));
        narrationAudios.Add("DeathPoitionDrink", Resources.Load(string.Format("Narration/Audio/{0}", "IWouldRatherNotSwallowDefeat")) as AudioClip);
        narrationAudiosDemonPadre.Add("DeathPoitionDrink", Resources.Load(string.Format("Narration/Audio/{0}", "evil_AhhPotion")) as AudioClip);

        // The mirror lines have no demon clip, so Narration plays the normal clip for them even in
        // demon mode.
        narrationTexts.Add("SoManyMirrors", TextAssetsManager.GetText("SoManyMirrors"));
        narrationAudios.Add("SoManyMirrors", Resources.Load(string.Format("Narration/Audio/{0}", "SoManyMirrors")) as AudioClip);

        narrationTexts.Add("ThisGuysReallyLoveMirrors", TextAssetsManager.GetText("ThisGuysReallyLoveMirrors"));
        narrationAudios.Add("ThisGuysReallyLoveMirrors", Resources.Load(string.Format("Narration/Audio/{0}", "ThisGuysReallyLoveMirrors")) as AudioClip);

        narrationTexts.Add("IfILeanClose", TextAssetsManager.GetText("IfILeanClose"));
        narrationAudios.Add("IfILeanClose", Resources.Load(string.Format("Narration/Audio/{0}", "IfILeanClose")) as AudioClip);

        narrationTexts.Add("ThisIsAHoleRather", TextAssetsManager.GetText("ThisIsAHoleRather"));
        narrationAudios.Add("ThisIsAHoleRather", Resources.Load(string.Format("Narration/Audio/{0}", "ThisIsAHoleRather")) as AudioClip);

        narrationTexts.Add("IFeelAStrange", TextAssetsManager.GetText("IFeelAStrange"));
        narrationAudios.Add("IFeelAStrange", Resources.Load(string.Format("Narration/Audio/{0}", "IFeelAStrange")) as AudioClip);

        narrationTexts.Add("SomethingIsMessing", TextAssetsManager.GetText("SomethingIsMessing"));
        narrationAudios.Add("SomethingIsMessing", Resources.Load(string.Format("Narration/Audio/{0}", "SomethingIsMessing")) as AudioClip);

        narrationTexts.Add("ItHasToBeThat", TextAssetsManager.GetText("ItHasToBeThat"));
        narrationAudios.Add("ItHasToBeThat", Resources.Load(string.Format("Narration/Audio/{0}", "ItHasToBeThat")) as AudioClip);

        narrationTexts.Add("NotAgainItHurts", TextAssetsManager.GetText("NotAgainItHurts"));
        narrationAudios.Add("NotAgainItHurts", Resources.Load(string.Format("Narration/Audio/{0}", "NotAgainItHurts")) as AudioClip);

        narrationTexts.Add("ItsNoUse", TextAssetsManager.GetText("ItsNoUse"));
        narrationAudios.Add("ItsNoUse", Resources.Load(string.Format("Narration/Audio/{0}", "ItsNoUse")) as AudioClip);
        narrationAudiosDemonPadre.Add("ItsNoUse", Resources.Load(string.Format("Narration/Audio/{0}", "evil_ItsNoUse")) as AudioClip);

        narrationTexts.Add("YesThisIt", TextAssetsManager.GetText("YesThisIt"));
        narrationAudios.Add("YesThisIt", Resources.Load(string.Format("Narration/Audio/{0}", "YesThisIt")) as AudioClip);
        narrationAudiosDemonPadre.Add("YesThisIt", Resources.Load(string.Format("Narration/Audio/{0}", "evil_YesThisIt")) as AudioClip);

        narrationTexts.Add("AreYouSerious", TextAssetsManager.GetText("AreYouSerious"));
        narrationAudios.Add("AreYouSerious", Resources.Load(string.Format("Narration/Audio/{0}", "AreYouSerious")) as AudioClip);
        narrationAudiosDemonPadre.Add("AreYouSerious", Resources.Load(string.Format("Narration/Audio/{0}", "evil_AreYouSerious")) as AudioClip);

        narrationTexts.Add("ThisIsNotTheCorrectMove", TextAssetsManager.GetText("ThisIsNotTheCorrectMove"));
        narrationAudios.Add("ThisIsNotTheCorrectMove", Resources.Load(string.Format("Narration/Audio/{0}", "ThisIsNotTheCorrectMove")) as AudioClip);
        narrationAudiosDemonPadre.Add("ThisIsNotTheCorrectMove", Resources.Load(string.Format("Narration/Audio/{0}", "evil_ThisIsNotTheCorrectMove")) as AudioClip);

        narrationTexts.Add("DontMakeMeLaugh", TextAssetsManager.GetText("DontMakeMeLaugh"));
        narrationAudios.Add("DontMakeMeLaugh", Resources.Load(string.Format("Narration/Audio/{0}", "DontMakeMeLaugh")) as AudioClip);
        narrationAudiosDemonPadre.Add("DontMakeMeLaugh", Resources.Load(string.Format("Narration/Audio/{0}", "evil_DontMakeMeLaugh")) as AudioClip);

        narrationTexts.Add("ThatWasFruitless", TextAssetsManager.GetText("ThatWasFruitless"));
        narrationAudios.Add("ThatWasFruitless", Resources.Load(string.Format("Narration/Audio/{0}", "ThatWasFruitless")) as AudioClip);
        narrationAudiosDemonPadre.Add("ThatWasFruitless", Resources.Load(string.Format("Narration/Audio/{0}", "evil_ThatWasFruitless")) as AudioClip);

        Debug.Log("Loading narration finished");
    }

    protected void PlayNothingNarration()
    {
        PlayNarration("Nothing");
    }

    public void PlayNarration(string id)
    {
        PlayNarration(id, 0f);
    }

    /// <summary>
    /// Every single-id and sequence overload ends in PlayNarrationSequence, so starting any
    /// narration cuts off the one in progress.
    /// </summary>
    public void PlayNarration(string id, float delayToStart)
    {
        PlayNarrationSequence(delayToStart, id);
    }

    public void PlayNarrationSequence(params string[] ids)
    {
        PlayNarrationSequence(0f, ids);
    }

    public void PlayNarrationSequence(float delayToStart, params string[] ids)
    {
        // Stops the previous sequence, its subtitle and its audio before the new coroutine starts.
        StopCurrentNarrationImmediately();
        currentNarration = StartCoroutine(Narration(delayToStart, ids));
    }

    /// <summary>
    /// Plays the ids in order, each showing its subtitle and playing its clip, then waits before
    /// clearing the subtitle and moving on. An id found in neither table still waits the default 2
    /// seconds.
    /// </summary>
    private IEnumerator Narration(float delayToStart, params string[] ids)
    {
        if (delayToStart > 0)
        {
            yield return new WaitForSeconds(delayToStart);
        }

        foreach (string id in ids)
        {
            // Ids reached while the player is dead are skipped with no wait.
            if (Player.Instance.IsAlive)
            {
                float displayTime = 2f;

                if (narrationTexts.ContainsKey(id))
                {
                    currentNarrationId = id;

                    string text = narrationTexts[id];
                    if (Settings.IsSubtitlesOn)
                        GameManager.Instance.DisplayOneLinerForced(text);

                    // Subtitle time by text length: over 20 characters 3.5 s, over 25 4 s, over 30
                    // 4.5 s, over 35 5 s; a 28-character line passes the first two checks and gets
                    // 4 s.
                    if (text.Length > 20) displayTime = 3.5f;
                    if (text.Length > 25) displayTime = 4f;
                    if (text.Length > 30) displayTime = 4.5f;
                    if (text.Length > 35) displayTime = 5f;
                }

                if (narrationAudios.ContainsKey(id))
                {
                    // Uses the demon-mode clip when one is registered for this id, otherwise the
                    // normal clip.
                    if (Player.Instance != null && Player.Instance.IsDemonMode && narrationAudiosDemonPadre.ContainsKey(id))
                    {
                        narrationAudio.clip = narrationAudiosDemonPadre[id];
                    }
                    else
                    {
                        narrationAudio.clip = narrationAudios[id];
                    }

                    if (Player.Instance != null)
                    {
                        narrationAudio.transform.position = Player.Instance.transform.position;
                    }

                    narrationAudio.Play();

                    // A clip longer than 2 s sets the wait to its own length, replacing the
                    // text-based time: a 6.2 s clip with 28 characters waits 6.2 s, a 1.5 s clip
                    // keeps the 4 s.
                    if (narrationAudio.clip.length > 2f)
                        displayTime = narrationAudio.clip.length;
                }

                yield return new WaitForSeconds(displayTime);
                GameManager.Instance.ClearOneLiner();
            }
        }

        // Reached only when the sequence finishes on its own.
        currentNarration = null;
        currentNarrationId = null;
    }

    public bool IsNarrationPlaying()
    {
        return currentNarration != null;
    }

    public bool NormalWalkSound()
    {
        return true;
    }

    public bool OutsideWalkSound()
    {
        return true;
    }

    /// <summary>
    /// Turns on the player's NavMeshAgent once it exists and sits on the navmesh. It places the
    /// player again on fresh entries, finishes loading player state after a save load, and leaves
    /// the agent off under controller input.
    /// </summary>
    private IEnumerator EnablePlayerAgent()
    {
        Debug.Log("SceneBase.EnablePlayerAgent started");

        NavMeshAgent agent = null;
        // Polls once per frame until the player has a NavMeshAgent.
        while (agent == null)
        {
            agent = Player.Instance.GetComponent<NavMeshAgent>();
            yield return null;
        }
        agent.enabled = true;

        float timer = 0;
        // Switches the agent off and on with 0.1 s pauses until it reports being on the navmesh or
        // the timer reaches 2.
        while (!agent.isOnNavMesh && timer < 2)
        {
            timer += Time.deltaTime;
            agent.enabled = false;
            yield return new WaitForSeconds(0.1f);
            agent.enabled = true;
        }
        // Drops any path the agent holds before the player is placed.
        agent.ResetPath();

        // The agent is off while the transform is set, so it cannot hold the player at its own
        // position, and is switched on again at the new spot.
        if (!GameState.IsGameLoaded)
        {
            agent.enabled = false;

            if (PersistentStateHelper.TargetScenePlayerStartPosition == Vector3.zero)
            {
                Player.Instance.transform.position = playerInitialPosition_DEV;
                Player.Instance.transform.rotation = Quaternion.Euler(0f, playerInitialRotation_DEV, 0f);

                Debug.Log("SceneBase.EnablePlayerAgent: PersStateHelper TargetPos is zero, positioning player to DEV start pos: " + playerInitialPosition_DEV.ToString());
            }
            else
            {
                Player.Instance.transform.position = PersistentStateHelper.TargetScenePlayerStartPosition;
                Player.Instance.transform.rotation = Quaternion.Euler(new Vector3(0f, PersistentStateHelper.TargetScenePlayerStartYRotation, 0f));

                Debug.Log("SceneBase.EnablePlayerAgent: setting player pos and rot based on PersistentStateHelper.TargetScenePlayerStartPosition: " + PersistentStateHelper.TargetScenePlayerStartPosition.ToString());
            }
            agent.enabled = true;
        }

        // The loaded-game flag is cleared here, after Start and the first Update have read it;
        // player state is loaded only if that has not happened yet.
        if (GameState.IsGameLoaded)
        {
            GameState.IsGameLoaded = false;
            if (!Player.Instance.IsStateLoaded)
            {
                Player.Instance.LoadState();
            }
        }

        // Under controller input the agent is turned off again after 0.1 s.
        if (Settings.IsControllerInput)
        {
            yield return new WaitForSeconds(0.1f);
            agent.enabled = false;
        }

        Debug.Log("SceneBase.EnablePlayerAgent finished");
    }

    /// <summary>
    /// Empty here; derived scenes override it.
    /// </summary>
    public virtual void UsableObjectClicked(GameObject selectedObject)
    {

    }

    /// <summary>
    /// Base handling keyed on the object's tag, which derived scenes can extend. Each pickup is
    /// disabled at once so it cannot be taken twice, and 1 s later the item goes to the inventory
    /// and the object is destroyed: medicine 1, pistol bullets 6, rifle bullets 4, crossbow arrows
    /// 6.
    /// </summary>
    public virtual void InspectOrUseObject(GameObject selectedObject)
    {
        if (selectedObject.tag == "PickableMedicineItem")
        {
            selectedObject.GetComponent<UsableObject>().CanBeUsed = false;

            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.Medicine, 1);
                Destroy(selectedObject);
            }, 1f);
        }
        else if (selectedObject.tag == "PickablePistolBullets")
        {
            selectedObject.GetComponent<UsableObject>().CanBeUsed = false;

            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.PistolBullet, 6);
                Destroy(selectedObject);
            }, 1f);
        }
        else if (selectedObject.tag == "PickableRifleBullets")
        {
            selectedObject.GetComponent<UsableObject>().CanBeUsed = false;

            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.RifleBullet, 4);
                Destroy(selectedObject);
            }, 1f);
        }
        else if (selectedObject.tag == "PickableCrossbowArrows")
        {
            selectedObject.GetComponent<UsableObject>().CanBeUsed = false;

            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.CrossbowArrow, 6);
                Destroy(selectedObject);
            }, 1f);
        }
        else if (selectedObject.tag == "RedemptionCross")
        {
            // The cross is marked used before the redemption animation starts.
            RedemptionCross redemptionCross = selectedObject.GetComponent<RedemptionCross>();
            redemptionCross.CanBeUsed = false;

            Player.Instance.DoRedemptionWithPrayingAnim(0.5f, 3);
        }
    }

    /// <summary>
    /// Runs every Update. Empties any of the four slots whose object fails CheckUsableObject and
    /// drops that object from the near list. It only empties slots; they refill when
    /// PlayerNearToUsableObject adds an object not already in the list.
    /// </summary>
    private void SetFocusedUsableObjects()
    {
        if (FocusedUsableObject != null && !CheckUsableObject(FocusedUsableObject))
        {
            if (usableObjectsNearThePlayer.Contains(FocusedUsableObject))
            {
                usableObjectsNearThePlayer.Remove(FocusedUsableObject);
            }

            FocusedUsableObject = null;
        }

        if (FocusedUsableObject2 != null && !CheckUsableObject(FocusedUsableObject2))
        {
            if (usableObjectsNearThePlayer.Contains(FocusedUsableObject2))
            {
                usableObjectsNearThePlayer.Remove(FocusedUsableObject2);
            }

            FocusedUsableObject2 = null;
        }

        if (FocusedUsableObject3 != null && !CheckUsableObject(FocusedUsableObject3))
        {
            if (usableObjectsNearThePlayer.Contains(FocusedUsableObject3))
            {
                usableObjectsNearThePlayer.Remove(FocusedUsableObject3);
            }

            FocusedUsableObject3 = null;
        }

        if (FocusedUsableObject4 != null && !CheckUsableObject(FocusedUsableObject4))
        {
            if (usableObjectsNearThePlayer.Contains(FocusedUsableObject4))
            {
                usableObjectsNearThePlayer.Remove(FocusedUsableObject4);
            }

            FocusedUsableObject4 = null;
        }
    }

    /// <summary>
    /// Two-slot variant that also refills the slots from the near list. With one or two entries it
    /// takes them by position; with more, it prunes failing entries and ranks the rest by distance
    /// from the player's crossInChest.
    /// </summary>
    private void SetFocusedUsableObjects_()
    {
        if (FocusedUsableObject != null && !CheckUsableObject(FocusedUsableObject))
        {
            if (usableObjectsNearThePlayer.Contains(FocusedUsableObject))
            {
                usableObjectsNearThePlayer.Remove(FocusedUsableObject);
            }

            FocusedUsableObject = null;
        }

        if (FocusedUsableObject2 != null && !CheckUsableObject(FocusedUsableObject2))
        {
            if (usableObjectsNearThePlayer.Contains(FocusedUsableObject2))
            {
                usableObjectsNearThePlayer.Remove(FocusedUsableObject2);
            }

            FocusedUsableObject2 = null;
        }

        // With up to two entries, an entry that fails the check leaves its slot as it was.
        if (usableObjectsNearThePlayer.Count > 0)
        {
            if (usableObjectsNearThePlayer.Count <= 2)
            {
                if (CheckUsableObject(usableObjectsNearThePlayer[0]))
                {
                    FocusedUsableObject = usableObjectsNearThePlayer[0];
                }

                if (usableObjectsNearThePlayer.Count > 1)
                {
                    if (CheckUsableObject(usableObjectsNearThePlayer[1]))
                    {
                        FocusedUsableObject2 = usableObjectsNearThePlayer[1];
                    }
                }
            }
            else
            {
                // Walks backward so RemoveAt keeps the remaining indices valid; this loop stops
                // before index 0.
                for (int i = usableObjectsNearThePlayer.Count - 1; i > 0; i--)
                {
                    if (!CheckUsableObject(usableObjectsNearThePlayer[i]))
                    {
                        if (FocusedUsableObject == usableObjectsNearThePlayer[i])
                        {
                            FocusedUsableObject = null;
                        }
                        if (FocusedUsableObject2 == usableObjectsNearThePlayer[i])
                        {
                            FocusedUsableObject2 = null;
                        }
                        usableObjectsNearThePlayer.RemoveAt(i);
                    }
                }

                if (usableObjectsNearThePlayer.Count == 0)
                {
                    FocusedUsableObject = null;
                }
                else if (usableObjectsNearThePlayer.Count == 1)
                {
                    FocusedUsableObject = usableObjectsNearThePlayer[0];
                }
                else if (usableObjectsNearThePlayer.Count == 2)
                {
                    FocusedUsableObject = usableObjectsNearThePlayer[0];
                    FocusedUsableObject2 = usableObjectsNearThePlayer[1];
                }
                else
                {
                    // Two passes pick the nearest entry and then the nearest other one: distances
                    // 1.2, 3.0 and 0.8 put the 0.8 entry in the first slot and the 1.2 entry in
                    // the second.
                    float minDist = 5000f;
                    foreach (var inReach in usableObjectsNearThePlayer)
                    {
                        var dist = Vector3.Distance(Player.Instance.crossInChest.transform.position, inReach.gameObject.transform.position);
                        if (dist < minDist)
                        {
                            minDist = dist;
                            FocusedUsableObject = inReach;
                        }
                    }

                    minDist = 5000f;
                    foreach (var inReach in usableObjectsNearThePlayer)
                    {
                        if (inReach != FocusedUsableObject)
                        {
                            var dist = Vector3.Distance(Player.Instance.crossInChest.transform.position, inReach.gameObject.transform.position);
                            if (dist < minDist)
                            {
                                minDist = dist;
                                FocusedUsableObject2 = inReach;
                            }
                        }
                    }
                }
            }
        }

        // Keeps the two slots distinct, and moves a lone second slot into the first.
        if (FocusedUsableObject2 == FocusedUsableObject)
        {
            FocusedUsableObject2 = null;
        }

        if (FocusedUsableObject == null && FocusedUsableObject2 != null)
        {
            FocusedUsableObject = FocusedUsableObject2;
            FocusedUsableObject2 = null;
        }
    }

    /// <summary>
    /// An object counts as usable only when it allows use, is not deactivated and reports the
    /// player close enough.
    /// </summary>
    private bool CheckUsableObject(UsableObject u)
    {
        return u.CanBeUsed && !u.Deactivated && u.IsPlayerCloseToUse();
    }

    public override void Update()
    {
        base.Update();

        // Runs once, on the first frame, after every object present at load has had its Start. It
        // then may spawn the random enemy and tells the player the scene is loaded.
        if(!isLoadedStatesApplied)
        {
            Debug.Log("ApplyStateAfterLoadedItems started");
            ApplyStateAfterLoadedItems();
            Debug.Log("ApplyStateAfterLoadedItems finished");

            if (ShouldSpawnRandomEnemy())
            {
                DoRandomEnemySpawn();
            }

            Player.Instance.SceneLoaded();

            isLoadedStatesApplied = true;
        }

        SetFocusedUsableObjects();

        // Each frame restores all occluders, then casts from the camera toward the player's
        // crossInChest for up to 100 units. If the first hit is on the transparency layer, that
        // one object is made transparent, and its collider's object must carry a
        // TransparencyHelper.
        if (transparencyObjects != null && transparencyObjects.Length > 0)
        {
            foreach (var transp in transparencyObjects)
            {
                transp.SwitchToNormal();
            }

            RaycastHit hit;
            if (Physics.Raycast(Camera.main.transform.position, Player.Instance.crossInChest.transform.position - Camera.main.transform.position,
                out hit, 100))
            {
                if (hit.collider.gameObject.layer == LayerHelper.TransparencyObjectLayer)
                {
                    TransparencyHelper transparencyHelper = hit.collider.gameObject.GetComponent<TransparencyHelper>();
                    transparencyHelper.SwitchToTransparent();
                }
            }
        }
    }

    /// <summary>
    /// No saved entry means a first visit; otherwise the advisor bible flags are restored when
    /// their keys exist, and missing keys leave them unchanged.
    /// </summary>
    public override void LoadState()
    {
        base.LoadState();

        if (savedState == null)
        {
            isFirstVisitOnScene = true;
        }
        else
        {
            if (savedState.ContainsKey("IsAdvisorBibleInfoActive"))
                IsAdvisorBibleInfoActive = ((bool)savedState["IsAdvisorBibleInfoActive"]);

            if (savedState.ContainsKey("IsAdvisorBibleInfoAlreadyRead"))
                IsAdvisorBibleInfoAlreadyRead = ((bool)savedState["IsAdvisorBibleInfoAlreadyRead"]);
        }
    }

    /// <summary>
    /// Adds to currentState after the base has filled it. The random enemy's type is stored only
    /// while that enemy lives, so a later spawn can reuse it. SceneSaveTime is the UTC time that
    /// IsThisSceneLongTimeVisitedLastTime compares against.
    /// </summary>
    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        if (spawnedRandomEnemyTypeIdx != -1 && spawnedRandomEnemy != null && spawnedRandomEnemy.gameObject != null
            && spawnedRandomEnemy.IsAlive)
        {
            currentState.Add("RandomEnemyTypeIdx", spawnedRandomEnemyTypeIdx);
        }

        currentState.Add("SceneSaveTime", System.DateTime.UtcNow.ToString());

        currentState.Add("IsAdvisorBibleInfoActive", IsAdvisorBibleInfoActive);
        currentState.Add("IsAdvisorBibleInfoAlreadyRead", IsAdvisorBibleInfoAlreadyRead);
    }

    /// <summary>
    /// Empty inventory-mode hooks for derived scenes.
    /// </summary>
    public virtual void InventoryModeOn()
    {

    }

    public virtual void InventoryModeOff()
    {

    }

    /// <summary>
    /// Pausing affects only the audio; the Narration coroutine's wait keeps counting.
    /// </summary>
    public void PauseNarration()
    {
        narrationAudio.Pause();
    }

    public void UnPauseNarration()
    {
        narrationAudio.UnPause();
    }

    /// <summary>
    /// Runs once from the first Update, and derived scenes override it for state that needs other
    /// objects loaded. On fresh entries it reapplies the SceneChange target position, then
    /// refreshes the advisor bible.
    /// </summary>
    protected virtual void ApplyStateAfterLoadedItems()
    {
        if (!GameState.IsGameLoaded 
            && PersistentStateHelper.TargetScenePlayerStartPosition != Vector3.zero)
        {
            Player.Instance.transform.position = PersistentStateHelper.TargetScenePlayerStartPosition;
            Player.Instance.transform.rotation = Quaternion.Euler(new Vector3(0f, PersistentStateHelper.TargetScenePlayerStartYRotation, 0f));
        }

        if (Player.Instance.Inventory.AdvisorBible != null)
        {
            Player.Instance.Inventory.AdvisorBible.UpdateState();
        }

        // With controller input, the weapon panel is enabled only when the player has medicine, a
        // crowbar or a pistol, and defense is enabled only with the crowbar.
        if (Settings.IsControllerInput)
        {
            if (Player.Instance.HasPlayerItem(ItemCode.Medicine) ||
                Player.Instance.HasPlayerItem(ItemCode.Crowbar) ||
                Player.Instance.HasPlayerItem(ItemCode.Pistol))
            {
                GameManager.Instance.GetInGameCanvas().IsControllerWeaponPanelDisabled = false;
            }
            else
            {
                GameManager.Instance.GetInGameCanvas().IsControllerWeaponPanelDisabled = true;
            }

            if (!Player.Instance.HasPlayerItem(ItemCode.Crowbar))
            {
                Player.Instance.IsDefenseDisabled = true;
            }
            else
            {
                Player.Instance.IsDefenseDisabled = false;
            }
        }
    }

    /// <summary>
    /// When the newly selected item may be used automatically, applies it to the first focus slot,
    /// in order one to four, that still passes CheckUsableObject.
    /// </summary>
    public virtual void PlayerSelectedItemChanged()
    {
        if (IsSelectedItemAvailableForAutomaticUse())
        {
            if (FocusedUsableObject != null && CheckUsableObject(FocusedUsableObject))
            {
                InspectOrUseObject(FocusedUsableObject.gameObject);
                return;
            }
            else if (FocusedUsableObject2 != null && CheckUsableObject(FocusedUsableObject2))
            {
                InspectOrUseObject(FocusedUsableObject2.gameObject);
                return;
            }
            else if (FocusedUsableObject3 != null && CheckUsableObject(FocusedUsableObject3))
            {
                InspectOrUseObject(FocusedUsableObject3.gameObject);
                return;
            }
            else if (FocusedUsableObject4 != null && CheckUsableObject(FocusedUsableObject4))
            {
                InspectOrUseObject(FocusedUsableObject4.gameObject);
                return;
            }
        }
    }

    /// <summary>
    /// False when there is no living player or no selected item, for readable items, and for the
    /// listed item codes; any other item qualifies.
    /// </summary>
    private bool IsSelectedItemAvailableForAutomaticUse()
    {
        if (Player.Instance == null || !Player.Instance.IsAlive || Player.Instance.Inventory.SelectedItem == null || Player.Instance.Inventory.SelectedItem.IsReadable)
        {
            return false;
        }

        var currentItemCode = Player.Instance.Inventory.SelectedItem.Code;
        if (currentItemCode == ItemCode.AdvisorBible ||
            currentItemCode == ItemCode.DeathCounter ||
            currentItemCode == ItemCode.OilLamp ||
            currentItemCode == ItemCode.Medicine ||
            currentItemCode == ItemCode.FilledFlask ||
            currentItemCode == ItemCode.RifleBullet ||
            currentItemCode == ItemCode.PistolBullet ||
            currentItemCode == ItemCode.CrossbowArrow ||
            currentItemCode == ItemCode.Coin)
        {
            return false;
        }

        return true;
    }

    public virtual void EnemyDied(EnemyBase enemy)
    {
        // A killed random enemy may drop an item and stops being tracked, so SaveStateToMemory no
        // longer stores its type.
        if (enemy == spawnedRandomEnemy)
        {
            DropItemByKilledRandomEnemy(enemy.transform.position);

            spawnedRandomEnemyTypeIdx = -1;
        }

        // After 2 s, counts enemies that are alive and attacking and fades out the combat theme
        // when there are none; an enemy that starts attacking within those 2 s keeps it playing.
        JacobGames.SuperInvoke.SuperInvoke.Run(() =>
        {
            var enemies = GameObject.FindObjectsOfType<EnemyBase>();
            int aliveCount = 0;
            if (enemies != null)
            {
                foreach (var e in enemies)
                {
                    if (e.IsAlive && e.IsAttacking) aliveCount++;
                }
            }
            if (aliveCount == 0)
            {
                MusicManager.Instance.FadeOutAndStopCombatThemeMusic();
            }
        }, 2f);
    }

    /// <summary>
    /// Mode-change and puzzle hooks, empty here for derived scenes.
    /// </summary>
    public virtual void PlayerChangedToDemonMode()
    {
    }

    public virtual void PlayerChangedToNormalMode()
    {

    }

    public virtual void FullscreenPuzzleEnded()
    {

    }

    /// <summary>
    /// Base scenes never ask for the use cursor.
    /// </summary>
    public virtual bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {
        return false;
    }

    /// <summary>
    /// Any hit cuts off the current narration.
    /// </summary>
    public virtual void PlayerGotHit(GameObject attacker)
    {
        StopCurrentNarrationImmediately();
    }

    public virtual void PlayerDied()
    {

    }

    /// <summary>
    /// Stops the sequence and clears its subtitle if one is running, then stops the clip
    /// separately, so a playing clip stops even when no sequence handle is held.
    /// </summary>
    public void StopCurrentNarrationImmediately()
    {
        if (currentNarration != null)
        {
            StopCoroutine(currentNarration);
            GameManager.Instance.ClearOneLiner();
        }
        if (narrationAudio.isPlaying)
        {
            narrationAudio.Stop();
        }
    }

    /// <summary>
    /// Reactivates the cached single colliders; each multi-view collider decides its own activation
    /// by input type.
    /// </summary>
    public void EnableCamViewColliders()
    {
        foreach (var cc in camViewColliders)
        {
            cc.gameObject.SetActive(true);
        }
        foreach (var cm in camViewMultiColliders)
        {
            cm.SetInputTypeBasedActivation();
        }
    }

    /// <summary>
    /// Scheduled through SuperInvoke, so a scene load's KillAll in Awake drops it if it is still
    /// pending.
    /// </summary>
    public void EnableCamViewCollidersWithDelay(float delay)
    {
        JacobGames.SuperInvoke.SuperInvoke.Run(() =>
        {
            EnableCamViewColliders();
        }, delay);
    }

    /// <summary>
    /// Deactivates all cached camera colliders and cancels any camera tween in progress, leaving
    /// the camera where the tween stopped.
    /// </summary>
    public void DisableCamViewColliders()
    {
        foreach (var cc in camViewColliders)
        {
            cc.gameObject.SetActive(false);
        }
        foreach (var cm in camViewMultiColliders)
        {
            cm.gameObject.SetActive(false);
        }
        if (cameraMovement != null)
        {
            LeanTween.cancel(cameraMovement.uniqueId);
        }
        if (cameraRotating != null)
        {
            LeanTween.cancel(cameraRotating.uniqueId);
        }
    }

    /// <summary>
    /// Each fade helper starts a coroutine on this scene object, so the fade ends early if this
    /// object is disabled or destroyed.
    /// </summary>
    protected void MakeTransparent(MeshRenderer mr, float time, float delay = 0f)
    {
        StartCoroutine(DoTrasparent(mr, time, delay));
    }

    protected void MakeSkinnedTransparent(SkinnedMeshRenderer mr, float time, float delay)
    {
        StartCoroutine(DoSkinnedTrasparent(mr, time, delay));
    }

    protected void MakeMirrorPortalTransparent(MeshRenderer mr, float time, float delay = 0f)
    {
        StartCoroutine(DoMirrorPortalTrasparent(mr, time, delay));
    }

    protected void MakeSemiTransparent(MeshRenderer mr, float targetAlpha, float time, float delay)
    {
        StartCoroutine(DoSemiTransparent(mr, targetAlpha, time, delay));
    }

    protected void MakeOpaque(MeshRenderer mr, float time, float delay = 0f)
    {
        StartCoroutine(DoOpaque(mr, time, delay));
    }

    protected void MakeMirrorPortalOpaque(MeshRenderer mr, float time, float delay = 0f)
    {
        StartCoroutine(DoMirrorPortalOpaque(mr, time, delay));
    }

    protected void RemoveEmission(MeshRenderer mr, float time, float delay = 0f)
    {
        StartCoroutine(DoRemoveEmission(mr, time, delay));
    }

    /// <summary>
    /// Fades alpha from 1 toward targetAlpha over time seconds after the delay; rate is (1 -
    /// target) / time, so target 0.3 over 1.4 s lowers alpha by 0.5 per second. Reading mr.material
    /// gives the renderer its own material instance.
    /// </summary>
    IEnumerator DoSemiTransparent(MeshRenderer mr, float targetAlpha, float time, float delay)
    {
        float counter = 1;
        float rate = (1 - targetAlpha) / time;
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        while (counter > targetAlpha)
        {
            Color c = mr.material.color;
            c.a = counter;
            mr.material.color = c;
            counter = counter - Time.deltaTime * rate;
            yield return null;
        }
    }

    /// <summary>
    /// Alpha falls from 1 to 0 at 1 / time per second; time 2 lowers it by 0.5 per second.
    /// </summary>
    IEnumerator DoTrasparent(MeshRenderer mr, float time, float delay)
    {
        float counter = 1;
        float rate = 1 / time;
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        while (counter > 0)
        {
            Color c = mr.material.color;
            c.a = counter;
            mr.material.color = c;
            counter = counter - Time.deltaTime * rate;
            yield return null;
        }
    }

    /// <summary>
    /// Same fade as DoTrasparent, for a skinned mesh.
    /// </summary>
    IEnumerator DoSkinnedTrasparent(SkinnedMeshRenderer mr, float time, float delay)
    {
        float counter = 1;
        float rate = 1 / time;
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        while (counter > 0)
        {
            Color c = mr.material.color;
            c.a = counter;
            mr.material.color = c;
            counter = counter - Time.deltaTime * rate;
            yield return null;
        }
    }

    /// <summary>
    /// Alpha rises from 0 to 1 at 1 / time per second.
    /// </summary>
    IEnumerator DoOpaque(MeshRenderer mr, float time, float delay)
    {
        float counter = 0;
        float rate = 1 / time;
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        while (counter < 1)
        {
            Color c = mr.material.color;
            c.a = counter;
            mr.material.color = c;
            counter = counter + Time.deltaTime * rate;
            yield return null;
        }
    }

    /// <summary>
    /// Fades the _TintColor alpha rather than the main color.
    /// </summary>
    IEnumerator DoMirrorPortalTrasparent(MeshRenderer mr, float time, float delay)
    {
        float counter = 1;
        float rate = 1 / time;
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        while (counter > 0)
        {
            Color c = mr.material.GetColor("_TintColor");
            c.a = counter;
            mr.material.SetColor("_TintColor", c);
            counter = counter - Time.deltaTime * rate;
            yield return null;
        }
    }

    /// <summary>
    /// Raises the _TintColor alpha from 0 to 1.
    /// </summary>
    IEnumerator DoMirrorPortalOpaque(MeshRenderer mr, float time, float delay)
    {
        float counter = 0;
        float rate = 1 / time;
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        while (counter < 1)
        {
            Color c = mr.material.GetColor("_TintColor");
            c.a = counter;
            mr.material.SetColor("_TintColor", c);
            counter = counter + Time.deltaTime * rate;
            yield return null;
        }
    }

    /// <summary>
    /// Captures the first material's emission before the delay, then scales it by
    /// LinearToGammaSpace(counter) as counter falls from 1 to 0. Counter 0.5 still gives about 0.73
    /// of the start color, so the glow fades slowly at first and quickly near the end.
    /// </summary>
    IEnumerator DoRemoveEmission(MeshRenderer mr, float time, float delay)
    {
        Color emColor = mr.materials[0].GetColor("_EmissionColor");
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        float counter = 1;
        float rate = 1 / time;
        while (counter > 0)
        {
            Color c = emColor * Mathf.LinearToGammaSpace(counter);
            counter = counter - Time.deltaTime * rate;
            mr.materials[0].SetColor("_EmissionColor", c);
            yield return null;
        }
    }

    /// <summary>
    /// The null check in the callback covers objects destroyed during the delay.
    /// </summary>
    protected void EnableSceneObjectWithDelay(GameObject go, float delay)
    {
        JacobGames.SuperInvoke.SuperInvoke.Run(() =>
        {
            if (go != null)
            {
                go.SetActive(true);
            }
        }, delay);
    }

    protected void DisableSceneObjectWithDelay(GameObject go, float delay)
    {
        JacobGames.SuperInvoke.SuperInvoke.Run(() =>
        {
            if (go != null)
            {
                go.SetActive(false);
            }
        }, delay);
    }

    /// <summary>
    /// FindObjectsOfType returns only active changers, and each one is deactivated.
    /// </summary>
    public void DisableAllSceneChanger()
    {
        var changers = FindObjectsOfType<SceneChanger>();
        foreach (var ch in changers)
        {
            ch.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Off by default; a derived scene that returns true gets DoRandomEnemySpawn once, in the first
    /// Update.
    /// </summary>
    protected virtual bool ShouldSpawnRandomEnemy()
    {
        return false;
    }

    /// <summary>
    /// Spawns at most one enemy and never on a first visit. Without a saved enemy it also needs the
    /// last save to be over 60 s old, then proceeds only when Random.Range(0, 100) gives 0 to 50,
    /// which is 51 of the 100 values.
    /// </summary>
    protected virtual void DoRandomEnemySpawn()
    {
        if (!isFirstVisitOnScene && savedState != null)
        {
            if (!savedState.ContainsKey("RandomEnemyTypeIdx") &&
                !IsThisSceneLongTimeVisitedLastTime())
            {
                return;
            }

            if (UnityEngine.Random.Range(0, 100) > 50)
            {
                return;
            }

            var spawnPoints = GameObject.FindObjectsOfType<RandomEnemySpawnPoint>();
            if (spawnPoints != null && spawnPoints.Length > 0)
            {
                // A point within 10 units of the player is re-rolled once; the second pick is kept
                // even if it is also close.
                Vector3 spawnPos = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)].transform.position;

                //try to avoid enemies spawning on player's head
                if (Vector3.Distance(spawnPos, Player.Instance.transform.position) < 10f)
                {
                    spawnPos = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)].transform.position;
                }

                // A saved type index is reused; otherwise one is chosen at random.
                int typeIdx = 0;
                if (savedState.ContainsKey("RandomEnemyTypeIdx"))
                {
                    typeIdx = (int)savedState["RandomEnemyTypeIdx"];
                }
                else
                {
                    typeIdx = UnityEngine.Random.Range(0, randomSpawnableEnemyTypes.Length);
                }

                var enemy = Instantiate(randomSpawnableEnemyTypes[typeIdx], spawnPos, Quaternion.identity).GetComponent<EnemyBase>();

                if (enemy != null)
                {
                    // The enemy's ObjectID is cleared before it attacks, and it is then tracked
                    // for EnemyDied and SaveStateToMemory.
                    enemy.ObjectID = string.Empty;
                    enemy.AttackPlayer();

                    spawnedRandomEnemy = enemy;
                    spawnedRandomEnemyTypeIdx = typeIdx;
                }
            }
        }
    }

    /// <summary>
    /// Random.Range(0, 10) &gt; 0 holds for 9 of the 10 values, so most kills drop one random item
    /// from the list 1 s later at the death position.
    /// </summary>
    protected void DropItemByKilledRandomEnemy(Vector3 position)
    {
        if (UnityEngine.Random.Range(0, 10) > 0 && dropableItemsByKilledRandomEnemy != null && dropableItemsByKilledRandomEnemy.Length > 0)
        {
            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                Instantiate(dropableItemsByKilledRandomEnemy[UnityEngine.Random.Range(0, dropableItemsByKilledRandomEnemy.Length)], position, Quaternion.identity);
            }, 1f);
        }
    }

    /// <summary>
    /// True only when saved state holds a SceneSaveTime more than 60 s before now, both measured in
    /// UTC.
    /// </summary>
    public bool IsThisSceneLongTimeVisitedLastTime()
    {
        if (savedState != null)
        {
            if (savedState.ContainsKey("SceneSaveTime"))
            {
                var lastSaveTime = DateTime.Parse(savedState["SceneSaveTime"].ToString());

                if ((DateTime.UtcNow - lastSaveTime).TotalSeconds > 60)
                {
                    return true;
                }
            }
        }

        return false;
    }



    public void PlayerEnteredIntoCamView(CameraViewTriggerMultipleCollider activated)
    {
        PlayerEnteredIntoCamView(activated, false);
    }

    /// <summary>
    /// Makes the entered zone active and switches the others off. The camera follows it when
    /// forced, on the first change, under direct movement, or when the agent's destination, or a
    /// point 1.5 above it, lies inside. A zone crossed on the way elsewhere yields instead to the
    /// first zone containing the destination, which is force-activated.
    /// </summary>
    public void PlayerEnteredIntoCamView(CameraViewTriggerMultipleCollider activated, bool forced)
    {
        activeCamViewCollider = activated;

        foreach (CameraViewTriggerMultipleCollider cc in camViewMultiColliders)
        {
            if (cc != activeCamViewCollider)
            {
                cc.DeActivateThis();
            }
        }

        if (forced || !camChangeHappenedOnce || Player.Instance.IsDirectCharacterMovement ||
            activeCamViewCollider.IsPointInside(Player.Instance.GetAgent().destination) ||
            activeCamViewCollider.IsPointInside(Player.Instance.GetAgent().destination + new Vector3(0f, 1.5f, 0f)))
        {
            MoveCamToNeededPos(!camChangeHappenedOnce);
            camChangeHappenedOnce = true;
            activeCamViewCollider.Activation();
        }
        else
        {
            activeCamViewCollider.DeActivateThis();

            foreach (CameraViewTriggerMultipleCollider cc in camViewMultiColliders)
            {
                if (cc.IsPointInside(Player.Instance.GetAgent().destination) ||
                 cc.IsPointInside(Player.Instance.GetAgent().destination + new Vector3(0f, 1.5f, 0f)))
                {
                    cc.ForcedActivation();
                    return;
                }
            }
        }
    }

    public CameraViewTriggerMultipleCollider GetActiveCamViewCollider() {
        return activeCamViewCollider;
    }

    /// <summary>
    /// Cancels running tweens, then either snaps the game camera or tweens it over 1.25 s to the
    /// active zone's current camera transform.
    /// </summary>
    protected void MoveCamToNeededPos(bool instant)
    {
        if (cameraMovement != null)
        {
            LeanTween.cancel(cameraMovement.id);
        }
        if (cameraRotating != null)
        {
            LeanTween.cancel(cameraRotating.id);
        }

        if (!instant)
        {
            cameraMovement = LeanTween.move(activeCamViewCollider.gameCamera, activeCamViewCollider.CurrentCamTransform.position, 1.25f)
        .setEaseOutQuart();
            cameraRotating = LeanTween.rotate(activeCamViewCollider.gameCamera, activeCamViewCollider.CurrentCamTransform.rotation.eulerAngles, 1.25f)
                .setEaseOutCubic();
        }
        else
        {
            cameraMovement = null;
            cameraRotating = null;
            activeCamViewCollider.gameCamera.transform.position = activeCamViewCollider.CurrentCamTransform.position;
            activeCamViewCollider.gameCamera.transform.rotation = activeCamViewCollider.CurrentCamTransform.rotation;
        }
    }

    /// <summary>
    /// Needs an active zone; IsCamSwitchAvailable reports whether it has alternate views.
    /// </summary>
    public void SwitchView()
    {
        activeCamViewCollider.SwitchToNextCamView();
        MoveCamToNeededPos(false);
    }

    public bool IsCamSwitchAvailable()
    {
        if (activeCamViewCollider != null)
        {
            return activeCamViewCollider.HasAlternateCamPositions;
        }

        return false;
    }

    /// <summary>
    /// Ignores objects already listed; a new one takes the first empty slot, and when all four
    /// slots are full it is kept only in the list.
    /// </summary>
    public void PlayerNearToUsableObject(UsableObject u)
    {
        if (!usableObjectsNearThePlayer.Contains(u))
        {
            usableObjectsNearThePlayer.Add(u);

            if (FocusedUsableObject == null)
            {
                FocusedUsableObject = u;
            }
            else if (FocusedUsableObject2 == null)
            {
                FocusedUsableObject2 = u;
            }
            else if (FocusedUsableObject3 == null)
            {
                FocusedUsableObject3 = u;
            }
            else if (FocusedUsableObject4 == null)
            {
                FocusedUsableObject4 = u;
            }
        }
    }

    /// <summary>
    /// Removes the object from the list and from whichever slots hold it.
    /// </summary>
    public void PlayerNotNearToUsableObject(UsableObject u)
    {
        if (usableObjectsNearThePlayer.Contains(u))
        {
            usableObjectsNearThePlayer.Remove(u);
        }

        if (FocusedUsableObject == u)
        {
            FocusedUsableObject = null;
        }

        if (FocusedUsableObject2 == u)
        {
            FocusedUsableObject2 = null;
        }

        if (FocusedUsableObject3 == u)
        {
            FocusedUsableObject3 = null;
        }

        if (FocusedUsableObject4 == u)
        {
            FocusedUsableObject4 = null;
        }
    }

    public virtual void LeavingScene()
    {
        Debug.Log(string.Format("Player is leaving scene: {0}", this.ObjectID));
    }

    /// <summary>
    /// Acts only on a change from inactive to active, so the event sound plays once per activation.
    /// </summary>
    protected void ActivateAdvisorBible()
    {
        if (!IsAdvisorBibleInfoActive)
        {
            Debug.Log(string.Format("ACTIVATE Advisor Bible for scene: {0}", this.ObjectID));
            IsAdvisorBibleInfoActive = true;

            if (Player.Instance.Inventory.AdvisorBible != null)
            {
                Player.Instance.Inventory.AdvisorBible.UpdateState();
            }

            Player.Instance.PlayNon3DCustomSoundFX(MusicManager.Instance.advisorBibleEvent);
        }
    }

    protected void ActivateAdvisorBibleWithDelay(float delay)
    {
        JacobGames.SuperInvoke.SuperInvoke.Run(() =>
        {
            ActivateAdvisorBible();
        }, delay);
    }

    protected void CancelAdvisorBible()
    {
        if (IsAdvisorBibleInfoActive)
        {
            Debug.Log(string.Format("CANCEL Advisor Bible for scene: {0}", this.ObjectID));
            IsAdvisorBibleInfoActive = false;

            if (Player.Instance.Inventory.AdvisorBible != null)
            {
                Player.Instance.Inventory.AdvisorBible.UpdateState();
            }
        }
    }

    public virtual void AdvisorBibleHintHasBeenRead()
    {
        Debug.Log(string.Format("Advisor Bible hint has been READ for scene: {0} ", this.ObjectID));
        IsAdvisorBibleInfoAlreadyRead = true;

        if (Player.Instance.Inventory.AdvisorBible != null)
        {
            Player.Instance.Inventory.AdvisorBible.UpdateState();
        }
    }

    /// <summary>
    /// Returns the scene XML's AdvisorBibleHint while active; otherwise one of AdvisorBibleOFF1 to
    /// AdvisorBibleOFF5, since integer Random.Range excludes its upper bound of 6.
    /// </summary>
    public virtual string GetAdvisorBibleContent()
    {
        if (IsAdvisorBibleInfoActive && narrationTexts.ContainsKey("AdvisorBibleHint"))
        {
            return narrationTexts["AdvisorBibleHint"];
        }
        else
        {
            return TextAssetsManager.GetText($"AdvisorBibleOFF{UnityEngine.Random.Range(1, 6)}");
        }
    }

    /// <summary>
    /// Drops an EmpoweredMirror from the hand, clears the Pulled animator flag and switches to
    /// Loading mode. After the delay it stores the target for the next scene and navigates there; a
    /// target of exactly Vector3.zero is read there as none, so that scene's inspector position is
    /// used instead.
    /// </summary>
    protected void SceneChange(Vector3 playerTargetPos, float playerTargetYRot, string sceneName, float delay = 1)
    {
        if (Player.Instance.ItemInHand == ItemCode.EmpoweredMirror)
        {
            Player.Instance.SwitchHandObject(ItemCode.None);
            Player.Instance.SetHandObjects();
        }

        if (Player.Instance != null)
        {
            var anim = Player.Instance.GetComponent<Animator>();

            if (anim.GetBool("Pulled"))
            {
                anim.SetBool("Pulled", false);
            }
        }

        GameManager.Instance.CurrentMode = GamePlayMode.Loading;
        JacobGames.SuperInvoke.SuperInvoke.Run(() =>
        {
            PersistentStateHelper.TargetScenePlayerStartPosition = playerTargetPos;
            PersistentStateHelper.TargetScenePlayerStartYRotation = playerTargetYRot;

            Player.Instance.NavigateToScene(sceneName);
        }, delay);
    }


    /// <summary>
    /// Picks one of five mirror lines with equal chance.
    /// </summary>
    protected void PlayRandomMirrorPortalPhrase(float delay = 0f)
    {
        string[] randomPhrases = new string[]
        {
            "SoManyMirrors",
            "ThisGuysReallyLoveMirrors",
            "IfILeanClose",
            "ThisIsAHoleRather",
            "IFeelAStrange"
        };

        var rnd = UnityEngine.Random.Range(0, randomPhrases.Length);
        PlayNarration(randomPhrases[rnd], delay);
    }

    /// <summary>
    /// Plays only when no inventory item is selected; otherwise it returns silently.
    /// </summary>
    protected void PlayWrongItemUsePhrase(float delay = 0f)
    {
        if (Player.Instance.Inventory.SelectedItem != null)
        {
            return;
        }

        string[] randomPhrases = new string[]
        {
            "ThatWasFruitless",
            "DontMakeMeLaugh",
            "AreYouSerious",
            "YesThisIt",
            "ThisIsNotTheCorrectMove",
            "ItsNoUse"
        };

        var rnd = UnityEngine.Random.Range(0, randomPhrases.Length);
        PlayNarration(randomPhrases[rnd], delay);
    }

    protected void PlayLockedDoorSoundEffect()
    {
        PlayLockedDoorSoundEffect(0f);
    }

    /// <summary>
    /// Plays one of four locked-door lines and the locked-door sound, both after the delay;
    /// controller vibration, when enabled, follows the same delay.
    /// </summary>
    protected void PlayLockedDoorSoundEffect(float delay)
    {
        string[] randomPhrases = new string[]
        {
            "ItsLocked",
            "EeeCannotOpenIt",
            "GuessWhatItsLocked",
            "ThesePeople"
        };

        var rnd = UnityEngine.Random.Range(0, randomPhrases.Length);
        PlayNarration(randomPhrases[rnd], delay);

        Player.Instance.PlayUseSoundFX(MusicManager.Instance.lockedDoor, delay);

        if (Player.Instance.GetControllerVibration.enabled)
        {
            if (delay > 0)
            {
                JacobGames.SuperInvoke.SuperInvoke.Run(() =>
                {
                    Player.Instance.GetControllerVibration.DoLockedDoorVibration();
                }, delay);
            }
            else
            {
                Player.Instance.GetControllerVibration.DoLockedDoorVibration();
            }
        }
    }

    protected void PlayUnlockDoorSoundEffect()
    {
        PlayUnlockDoorSoundEffect(0f);
    }

    protected void PlayUnlockDoorSoundEffect(float delay)
    {
        Player.Instance.PlayUseSoundFX(MusicManager.Instance.doorUnlock, delay);
    }

    /// <summary>
    /// Pause hooks, empty here for derived scenes.
    /// </summary>
    public virtual void Paused()
    {

    }

    public virtual void UnPaused()
    {

    }
}
