/*
 * Runs the corridor scene where a crawler climbs out of a mirror on the first visit and, once it
 * is killed, the door frame to the hall turns upside down. Saved scene state (LoadState) and
 * persistent player memory feed ApplyStateAfterLoadedItems, which picks one of several setups: the
 * scripted spawn, the crawler walking back to the balcony, the mirrored crawler with a broken
 * chain, or no crawler at all. The crawler's death starts the door-frame rotation and an
 * achievement. The flags for the portal, the chain and the mirrored crawler are saved again in
 * SaveStateToMemory. Demo builds block both exits and end the demo after the spawn sequence.
 */
using UnityEngine;
using System.Collections;
using JacobGames.SuperInvoke;

public class CorridorOfHorror : SceneBase
{
    public Crawler crawler;
    public Chain chain;
    public GameObject inactiveChain;
    public GameObject crawlerSpawnEffectOnMirror;
    public CameraViewTriggerMultipleCollider crawlerSpawingCamView1;
    public CameraViewTriggerMultipleCollider crawlerSpawingCamView2;
    public CameraViewTriggerMultipleCollider crawlerSpawingCamView3;
    public GameObject crusaderGuidePrefab;
    public GameObject[] sceneChangersToLock;
    public Transform[] crusaderWaypoints;
    public GameObject demoOverCanvas;
    public GameObject portalLimboPrison;
    public UsableObject portalToLimboPrisonUsable;
    public UsableObject upsideDownDoorUsable;
    public GameObject doorFrameRotator;
    public SceneChanger sceneChangerToCorridorOfCorridors;
    public SceneChanger sceneChangerToHall;
    public Door[] doorsToHall;
    public GameObject closedDoorsHall;
    public GameObject openedDoorsHall;

    /// <summary>
    /// Set by arriving from the limbo prison scene in Start or read from saved state; it decides
    /// whether using the portal changes scene or only plays a phrase.
    /// </summary>
    bool isPortalLimboPrisonActive;
    /// <summary>
    /// True only when LoadState found no saved state, which selects the scripted crawler spawn in
    /// ApplyStateAfterLoadedItems.
    /// </summary>
    bool firstVisitOnScene;
    bool isCrawlerMirrored;
    bool isDoorframeUpsideDown;
    CrusaderGuide crusaderGuide;
    AudioSource activationEffect;
    /// <summary>
    /// Holds the result of Player.DoCrawlerMirrorAttack; once it is true, neither item change nor
    /// leaving inventory tries the attack again.
    /// </summary>
    bool isMirroringCrawler;

    /// <summary>
    /// Same height (-4.33) that the spawn sequence moves the crawler to, so a returning crawler
    /// stands where the first visit left it.
    /// </summary>
    Vector3 crawlerWaitingPosition = new Vector3(-19.29f, -4.33f, 2.978f);

    public override void Awake()
    {
        base.Awake();
        // Kept hidden until DisableChain swaps it in for the animated chain.
        inactiveChain.SetActive(false);
    }

    public override void Start()
    {
        base.Start();

        // Coming back from the limbo prison means the portal was used, so it stays open; otherwise
        // the flag keeps whatever LoadState gave it.
        if (PersistentStateHelper.PreviousSceneName == "Map_MirrorWorldLimboPrison")
        {
            isPortalLimboPrisonActive = true;
        }

        if (isPortalLimboPrisonActive)
        {
            portalLimboPrison.SetActive(true);
        }

        // Pushed to persistent memory at the start of RotateDoorFrame, so it is true from the
        // moment the rotation begins.
        isDoorframeUpsideDown = Player.Instance.GetFromPersistentMemory("CorridorOfHorrorDoorFrameIsUpsideDown", false);
        // With the crawler mirrored, the two hall Door objects are always replaced by a static
        // prop, closed if the frame has been flipped and open if not.
        if (crawler.IsMirrored)
        {
            if (isDoorframeUpsideDown)
            {
                SetClosedHallDoors();
            }
            else
            {
                SetOpenHallDoors();
            }
        }

        if (Settings.IS_DEMO)
        {
            sceneChangerToHall.gameObject.SetActive(false);
            sceneChangerToCorridorOfCorridors.IsBlockedToActivate = true;
        }

        // The corridor exit stays blocked until the crawler is mirrored; RotateDoorFrame or a
        // mirrored load unblocks it.
        if (!crawler.IsMirrored)
        {
            sceneChangerToCorridorOfCorridors.IsBlockedToActivate = true;
        }
    }

    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Expects at least two entries in doorsToHall; both working doors are hidden and the static
    /// open-door prop shown.
    /// </summary>
    void SetOpenHallDoors()
    {
        doorsToHall[0].gameObject.SetActive(false);
        doorsToHall[1].gameObject.SetActive(false);
        openedDoorsHall.SetActive(true);
        closedDoorsHall.SetActive(false);
    }

    /// <summary>
    /// Same as SetOpenHallDoors but shows the closed-door prop instead.
    /// </summary>
    void SetClosedHallDoors()
    {
        doorsToHall[0].gameObject.SetActive(false);
        doorsToHall[1].gameObject.SetActive(false);
        openedDoorsHall.SetActive(false);
        closedDoorsHall.SetActive(true);
    }

    /// <summary>
    /// Started one second after the crawler dies: saves the flipped state at once, closes the hall
    /// doors after 2 s, slides the frame 2 units left over 1 s, flips it, then slides it back.
    /// Quaternion.Lerp clamps t, so with t = elapsed / 2 the frame reaches 180 degrees at 2 s and
    /// the loop holds it there until 3 s.
    /// </summary>
    IEnumerator RotateDoorFrame()
    {
        float elapsed = 0f;
        Quaternion currentRot = doorFrameRotator.transform.rotation;
        Player.Instance.PushToPersistentMemory("CorridorOfHorrorDoorFrameIsUpsideDown", true);

        yield return new WaitForSeconds(2.0f);

        doorsToHall[0].Close();
        doorsToHall[1].Close();

        yield return new WaitForSeconds(2.0f);

        LeanTween.moveX(doorFrameRotator, doorFrameRotator.transform.position.x - 2f, 1f);

        yield return new WaitForSeconds(1.0f);

        PlayRotateDoorSoundEffect();
        while (elapsed < 3f)
        {
            doorFrameRotator.transform.rotation = Quaternion.Lerp(currentRot, Quaternion.Euler(180f, 0f, 0f), elapsed / 2f);
            elapsed += Time.deltaTime;
            yield return null;
        }


        LeanTween.moveX(doorFrameRotator, doorFrameRotator.transform.position.x + 2f, 1f);
        // Also re-enables the upside-down door so it can be inspected again.
        sceneChangerToCorridorOfCorridors.IsBlockedToActivate = false; // after rotating one time you can activate it
        upsideDownDoorUsable.CanBeUsed = true;
    }

    /// <summary>
    /// Plays the same slide-and-turn as RotateDoorFrame back to the identity rotation, without
    /// closing doors, saving state or changing any exits.
    /// </summary>
    IEnumerator RotateDoorFrameBack()
    {
        float elapsed = 0f;
        Quaternion currentRot = doorFrameRotator.transform.rotation;

        yield return new WaitForSeconds(2.0f);

        LeanTween.moveX(doorFrameRotator, doorFrameRotator.transform.position.x - 2f, 1f);

        yield return new WaitForSeconds(1.0f);

        PlayRotateDoorSoundEffect();
        while (elapsed < 3f)
        {
            doorFrameRotator.transform.rotation = Quaternion.Lerp(currentRot, Quaternion.Euler(0f, 0f, 0f), elapsed / 2f);
            elapsed += Time.deltaTime;
            yield return null;
        }

        LeanTween.moveX(doorFrameRotator, doorFrameRotator.transform.position.x + 2f, 1f);
    }

    /// <summary>
    /// Chooses the scene setup from the flags set in LoadState and Start, and always ends by
    /// letting the upside-down door be used only when the frame is flipped.
    /// </summary>
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
        // No saved state: play the scripted spawn and keep the hall exit hidden for its length.
        if (firstVisitOnScene)
        {
            StartCoroutine(SpawnCrawler());
            sceneChangerToHall.gameObject.SetActive(false);
        }
        else
        {
            if (isDoorframeUpsideDown)
            {
                // A flipped frame is snapped straight to 180 degrees instead of being animated
                // again.
                doorFrameRotator.transform.rotation = Quaternion.Euler(180f, 0f, 0f);
                sceneChangerToHall.gameObject.SetActive(false);
            }
            else
            {
                sceneChangerToHall.gameObject.SetActive(true);
            }

            if (crawler != null && crawler.IsAlive)
            {
                // A living crawler that is not mirrored is put back at its waiting spot facing +90
                // degrees and walks for 3.5 s, while both exits stay closed.
                if (!isCrawlerMirrored)
                {
                    crawler.transform.position = crawlerWaitingPosition;
                    crawler.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
                    StartCoroutine(MoveCrawlerTowardsBalcony());
                    MusicManager.Instance.PlayCrawlerMusic(true);
                    sceneChangerToHall.gameObject.SetActive(false);
                    sceneChangerToCorridorOfCorridors.IsBlockedToActivate = true;
                }
                else
                {
                    sceneChangerToCorridorOfCorridors.IsBlockedToActivate = false;
                    crawler.gameObject.SetActive(false);
                    chain.enabled = true;
                    // A mirrored crawler is hidden and only its broken chain is left; demo builds
                    // keep the corridor exit blocked even here.
                    chain.BreakChain(9, false);
                    MusicManager.Instance.PlayCrawlerMusic(false);
                    if (Settings.IS_DEMO)
                    {
                        sceneChangerToCorridorOfCorridors.IsBlockedToActivate = true;
                    }
                }
            }
            else
            {
                // Reached when the crawler field is empty or the crawler is dead, so the static
                // chain replaces the animated one.
                DisableChain();
            }
        }

        // The guide appears only after the corridor-to-corridors step, and only before this
        // scene's step and the balcony step are done; SpawnCrusaderGuide marks this step done, so
        // it shows once.
        if (!Player.Instance.IsExistsInPersistentMemory("CrusaderDoneCorridorOfHorror") && Player.Instance.IsExistsInPersistentMemory("CrusaderDoneCorridorToCorridors") && !Player.Instance.IsExistsInPersistentMemory("CrusaderDoneBalcony"))
        {
            SpawnCrusaderGuide();
            LockSceneChangers();
            DisablePlayerFlashbacking = true;
        }

        // False until the frame is flipped; using the door sets it false again and RotateDoorFrame
        // sets it true.
        upsideDownDoorUsable.CanBeUsed = isDoorframeUpsideDown;
    }

    /// <summary>
    /// Swaps the animated chain for its static copy.
    /// </summary>
    void DisableChain()
    {
        chain.gameObject.SetActive(false);
        inactiveChain.SetActive(true);
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        // The portal changes scene only while it is active; an empowered mirror in hand is put
        // away first so it is not held on arrival.
        if (selectedObject == portalToLimboPrisonUsable.gameObject)
        {
            if (isPortalLimboPrisonActive)
            {
                SuperInvoke.Run(() =>
                {
                    if (Player.Instance.ItemInHand == ItemCode.EmpoweredMirror)
                    {
                        Player.Instance.UseNoneInHand();
                        Player.Instance.SetHandObjects();
                    }

                    SceneChange(new Vector3(4.5f, 8.02f, 15.74f), 180f, "Map_MirrorWorldLimboPrison", 1f);
                }, portalToLimboPrisonUsable.UseDelay());
            }
            else
            {
                PlayRandomMirrorPortalPhrase(0.2f);
            }
        }
        else if (selectedObject == upsideDownDoorUsable.gameObject)
        {
            upsideDownDoorUsable.CanBeUsed = false;

            // Random.Range with ints excludes the upper bound, so index is 0 or 1 and each
            // narration has an even chance.
            int index = UnityEngine.Random.Range(0, 2);

            if (index == 0)
            {
                PlayNarration("DevilsTrickery", upsideDownDoorUsable.UseDelay());
            }
            else
            {
                PlayNarration("LookingOnThisDoor", upsideDownDoorUsable.UseDelay());
            }
        }
    }

    /// <summary>
    /// CrawlerMirrored is read from the crawler itself, so crawler must be set when saving.
    /// </summary>
    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        currentState.Add("CrawlerMirrored", crawler.IsMirrored);
        currentState.Add("ChainEnabled", chain.enabled);
        currentState.Add("HorrorPortalLimboPrison", isPortalLimboPrisonActive);
        GameState.SaveState(ObjectID, currentState);
    }

    /// <summary>
    /// ChainEnabled and HorrorPortalLimboPrison are read by direct cast, while a missing
    /// CrawlerMirrored key counts as false.
    /// </summary>
    public override void LoadState()
    {
        base.LoadState();
        if (savedState != null)
        {
            chain.enabled = (bool)savedState["ChainEnabled"];
            isCrawlerMirrored = savedState.ContainsKey("CrawlerMirrored") && (bool)savedState["CrawlerMirrored"];
            firstVisitOnScene = false;
            isPortalLimboPrisonActive = (bool)savedState["HorrorPortalLimboPrison"];

            // Copies the saved mirror state onto the crawler so that Start and other readers of
            // crawler.IsMirrored see it.
            if (isCrawlerMirrored && crawler != null)
            {
                crawler.IsMirrored = true;
            }
        }
        else
        {
            firstVisitOnScene = true;
        }
    }

    /// <summary>
    /// Selecting the empowered mirror while the crawler and player live starts the mirror attack
    /// once.
    /// </summary>
    public override void PlayerSelectedItemChanged()
    {
        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror) && crawler != null && crawler.IsAlive)
        {
            if (Player.Instance.IsAlive && !isMirroringCrawler)
            {
                isMirroringCrawler = Player.Instance.DoCrawlerMirrorAttack();
            }
        }
    }

    /// <summary>
    /// Leaving inventory with the empowered mirror selected tries the same attack, here without
    /// checking that the player is alive.
    /// </summary>
    public override void InventoryModeOff()
    {
        base.InventoryModeOff();
        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror) && crawler != null && crawler.IsAlive)
        {
            if (!isMirroringCrawler)
            {
                isMirroringCrawler = Player.Instance.DoCrawlerMirrorAttack();
            }
        }
    }

    public override void InventoryModeOn()
    {
        base.InventoryModeOn();
    }

    /// <summary>
    /// Only the crawler's death counts here: the frame turns after 1 s and the achievement waits 3
    /// s and then for any narration.
    /// </summary>
    public override void EnemyDied(EnemyBase enemy)
    {
        if (enemy == crawler)
        {
            SuperInvoke.Run(() => { StartCoroutine(RotateDoorFrame()); }, 1.0f);

            AchievementUnlock("ACH_REFLECTION", 3f);
        }
    }

    #region CRUSADER_GUIDE

    /// <summary>
    /// The guide starts at the first waypoint and walks the whole list; while it exists,
    /// ShouldSpawnRandomEnemy returns false, and once the object is destroyed Unity's equality
    /// makes the field compare to null. Running is disabled for the walk.
    /// </summary>
    void SpawnCrusaderGuide()
    {
        GameObject go = Instantiate(crusaderGuidePrefab, crusaderWaypoints[0].transform.position, crusaderGuidePrefab.transform.rotation);
        if (go != null)
        {
            crusaderGuide = go.GetComponent<CrusaderGuide>();
            crusaderGuide.point = crusaderWaypoints;
            crusaderGuide.destroyAfterLastPoint = true;
            crusaderGuide.StartToMove();
            Player.Instance.PushToPersistentMemory("CrusaderDoneCorridorOfHorror", true);
            Player.Instance.IsRunningDisabled = true;
        }
    }

    #endregion

    /// <summary>
    /// Hides each listed scene changer so the player must follow the guide.
    /// </summary>
    void LockSceneChangers()
    {
        foreach (GameObject g in sceneChangersToLock)
        {
            g.SetActive(false);
        }
    }

    /// <summary>
    /// Scripted first-visit spawn, about 15.5 s of waits in all, with user control off until near
    /// the end. The player turns to -90 degrees over 3 s inside a 4 s wait, so the crawler only
    /// moves once the turn has finished. The crawler then grows to 7.7, drops to -4.33, walks
    /// forward for 5.5 s across the camera cuts, stops, attacks and screams.
    /// </summary>
    IEnumerator SpawnCrawler()
    {
        MusicManager.Instance.PlayCrawlerMusic(true);

        DisableCamViewColliders();

        GameManager.Instance.DisableUserControl();

        Player.Instance.SetStand();
        crawlerSpawingCamView1.gameObject.SetActive(true);
        crawlerSpawingCamView2.gameObject.SetActive(true);
        crawlerSpawingCamView1.ForcedActivation();
        crawlerSpawnEffectOnMirror.SetActive(true);

        crawler.SetAnimationTrigger("FromSmallMirror");
        crawler.PlayFromMirrorAudioEffect();

        yield return new WaitForSeconds(1);

        // Vibrate so that player can hear the sound if she/he doesn't turn around.
        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(true, true, 0.35f, 2f);
        }
        
        yield return new WaitForSeconds(1);

        chain.enabled = true;

        // This is to prevent unexpected animation if the player has Oil Lamp in hand
        if (!Player.Instance.oilLampObject.activeSelf)
        {
            Player.Instance.FireAnimatorTrigger("NerviousLookOver");
        }

        LeanTween.rotateY(Player.Instance.gameObject, -90f, 3f);

        yield return new WaitForSeconds(4);

        LeanTween.rotateY(crawler.gameObject, 88f, 2f);
        LeanTween.moveY(crawler.gameObject, -4.33f, 1f);
        LeanTween.scale(crawler.gameObject, new Vector3(7.7f, 7.7f, 7.7f), 2f);

        yield return new WaitForSeconds(1);

        crawler.SetToForward();
        crawler.SetSpeed(1f);

        yield return new WaitForSeconds(1.5f);

        // Cleared before each of the second and third forced camera activations.
        camChangeHappenedOnce = false;
        crawlerSpawingCamView2.ForcedActivation();

        yield return new WaitForSeconds(4f);

        camChangeHappenedOnce = false;
        crawlerSpawingCamView3.ForcedActivation();

        crawler.SetSpeed(0);
        crawler.SetAnimationTrigger("Attack");
        crawler.PlayCrawlerScreamAudioEffect();

        yield return new WaitForSeconds(1);

        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(true, true, 0.35f, 1f);
        }

        yield return new WaitForSeconds(2);

        GameManager.Instance.EnableUserControl();

        crawlerSpawingCamView1.gameObject.SetActive(false);
        crawlerSpawnEffectOnMirror.SetActive(false);

        EnableCamViewColliders();

        PlayNarration("TheReflectionOfEvil");

        // In a demo build outside dev mode, control is taken away again and the demo-over canvas
        // appears 3.5 s later.
        if (Settings.IS_DEMO)
        {
            if (!Player.Instance.IsInDEVMode)
            {
                GameManager.Instance.DisableUserControl();
                SuperInvoke.Run(() => { demoOverCanvas.SetActive(true); }, 3.5f);
            }
        }
    }

    /// <summary>
    /// Walks the crawler forward for 3.5 s and then stops it.
    /// </summary>
    IEnumerator MoveCrawlerTowardsBalcony()
    {
        crawler.SetToForward();
        crawler.SetSpeed(1f);

        yield return new WaitForSeconds(3.5f);

        crawler.SetSpeed(0f);
    }

    #region DEMO

    /// <summary>
    /// Button handler for the demo-over canvas: gives control back, which the spawn sequence took,
    /// and returns to the main menu.
    /// </summary>
    public void CloseDemoOverCanvas()
    {
        MusicManager.Instance.PlayButtonClickEffect();
        GameManager.Instance.EnableUserControl();
        GameManager.Instance.GetInGameCanvas().LoadMainMenu();
    }

    #endregion

    /// <summary>
    /// Adds a new AudioSource to the rotator on every call and plays the scene-changer confirm clip
    /// through the SFX group.
    /// </summary>
    void PlayRotateDoorSoundEffect()
    {
        activationEffect = doorFrameRotator.gameObject.AddComponent<AudioSource>();
        activationEffect.clip = MusicManager.Instance.sceneChangerConfirm;
        activationEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        activationEffect.Play();
    }

    /// <summary>
    /// Random enemies appear only after the crawler is mirrored and while no guide exists;
    /// Random.Range(0, 10) gives 0 to 9, and only 6, 7, 8 and 9 pass, so 4 in 10 checks spawn one.
    /// </summary>
    protected override bool ShouldSpawnRandomEnemy()
    {
        if (isCrawlerMirrored && crusaderGuide == null)
        {
            return Random.Range(0, 10) > 5 ? true : false;
        }
        return false;
    }

    void AchievementUnlock(string achievementID, float delay = 0f)
    {
        StartCoroutine(DoAchievemenUnlock(delay, achievementID));
    }

    /// <summary>
    /// User control is off for the delay and for any narration still playing; the achievement is
    /// unlocked only if not already unlocked, and control is then given back.
    /// </summary>
    IEnumerator DoAchievemenUnlock(float delay, string achievementID)
    {
        GameManager.Instance.DisableUserControl();
        yield return new WaitForSeconds(delay);

        while (IsNarrationPlaying())
        {
            yield return null;
        }

        if (!AchievementsManager.IsAchievementUnlocked(achievementID))
        {
            AchievementsManager.AchievementUnlocked(achievementID);
        }

        GameManager.Instance.EnableUserControl();

        yield return null;
    }

    public override void LeavingScene()
    {
        base.LeavingScene();
    }
}
