/*
 * Runs a room scene where recurring lightning flashes briefly reveal a detective figure, and using
 * that figure replays a murder and brings out clue objects. NormalFlashing loops for the life of
 * the scene. DisplayMurder and CaseSolvedFlashing each stop that loop, play their own timed
 * sequence with camera swaps, and then restart it. Using either puzzle spot opens a full-screen
 * puzzle. Update watches for the knife and the lost diary both being placed during that puzzle,
 * then ends it and runs the case-solved sequence, which opens the corridor doors and unlocks an
 * achievement. Placed items and the solved flag go through the saved state dictionary, and the
 * corridor door only leads on once both items are shown on their spots.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

using JacobGames.SuperInvoke;

public class RoomWithWindows : SceneBase
{
    public GameObject flashingLight;

    public GameObject knife;
    public GameObject lostDiary;

    public GameObject knifeItem;
    public GameObject newspaperItem;

    public UsableObject knifeItemUsable;
    public UsableObject knifePlaceUsable;
    public UsableObject detectiveLostDiaryUsable;
    public UsableObject bloodSpotSofaUsable;
    public UsableObject doorToCorridorUsable;
    public UsableObject detectiveUsable;
    public UsableObject newspaperUsable;
    public UsableObject cabinetUsable1;
    public UsableObject cabinetUsable2;
    public UsableObject picturesUsable;

    public Door[] doorToCorridor;

    public GameObject detective;
    public GameObject murderer;
    public GameObject victim;

    public GameObject pushableFront;
    public GameObject pushableBack;

    public NavMeshObstacle chairNavObstacle;

    public GameObject effectDetektiveVanish;

    public GameObject[] clueObjects;

    public Transform[] murdererPos;
    public Transform[] detectivePos;

    public CameraViewTriggerMultipleCollider knifePlacePuzzleCam;
    public CameraViewTriggerMultipleCollider defaultCamView;
    public CameraViewTriggerMultipleCollider detektiveCamView;
    public CameraViewTriggerMultipleCollider murderCamView;
    public CameraViewTriggerMultipleCollider picturesCamView;

    public AudioClip screamSoundClip;
    public AudioClip thunderSoundClip;

    /// <summary>
    /// Notice distance read from the knife spot after loaded items are applied. When the
    /// full-screen puzzle ends, both puzzle spots are reset to this value, which undoes the 8 set
    /// on entry.
    /// </summary>
    private float initPuzzleTableItemUsableDistance;

    private Animator murdererAnim;
    private Animator detectiveAnim;
    private Animator victimAnim;

    /// <summary>
    /// Handles kept so a running sequence can be stopped before another starts. normalFlashing is
    /// reassigned each time the loop is restarted.
    /// </summary>
    private Coroutine caseSolvedFlashing;
    private Coroutine normalFlashing;

    private AudioSource screamSound;
    private AudioSource thunderSound;

    /// <summary>
    /// isKnifeUsed and isLostDiaryUsed become true when the matching item is placed, or when a load
    /// finds it already shown. Together with isKnifePuzzleActive they form the solve condition
    /// checked in Update.
    /// </summary>
    private bool isKnifeUsed;
    private bool isLostDiaryUsed;
    private bool isKnifePuzzleActive;
    private bool isCaseSolved;
    /// <summary>
    /// Gates the whole body of CaseSolvedFlashing. It is set when the newspaper is taken, live or
    /// on load, and again just before CaseSolved is called from Update.
    /// </summary>
    private bool shouldFlash;

    /// <summary>
    /// Limits the first-visit detective zoom in NormalFlashing to a single time per scene instance.
    /// </summary>
    private bool wasDetektiveZoomed;
    /// <summary>
    /// Never cleared in this class, so the delayed solve in Update is queued at most once per scene
    /// instance.
    /// </summary>
    private bool isCaseSolveQueued;

    public override void Awake()
    {
        base.Awake();

        // Animators are cached here so the sequences can fire the Kill and Dead triggers directly.
        murdererAnim = murderer.GetComponent<Animator>();
        victimAnim = victim.GetComponent<Animator>();
        detectiveAnim = detective.GetComponent<Animator>();
    }

    public override void Start()
    {
        base.Start();

        // Two separate AudioSources are added so a scream and a thunder clap can play at the same
        // time. Both route through the shared SFX mixer group.
        screamSound = gameObject.gameObject.AddComponent<AudioSource>();
        screamSound.clip = screamSoundClip;
        screamSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

        thunderSound = gameObject.AddComponent<AudioSource>();
        thunderSound.clip = thunderSoundClip;
        thunderSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

        // The flashing loop starts with the scene. Its handle is kept so DisplayMurder and
        // CaseSolvedFlashing can stop it.
        normalFlashing = StartCoroutine(NormalFlashing());

        // Only in direct character movement mode is the chair's NavMeshObstacle turned off, so it
        // no longer affects navigation.
        if (Player.Instance.IsDirectCharacterMovement)
        {
            chairNavObstacle.enabled = false;
        }
    }

    public override void Update()
    {
        base.Update();

        // Stays true every frame until the full-screen puzzle ends, so the delayed solve is queued
        // only once in that window.
        if (isKnifePuzzleActive && isLostDiaryUsed && isKnifeUsed && !isCaseSolveQueued)
        {
            // After a 1-second delay, the puzzle is ended first. Then shouldFlash is forced true
            // so CaseSolvedFlashing does not skip its body, and CaseSolved starts that sequence.
            isCaseSolveQueued = true;
            SuperInvoke.Run(() =>
            {
                GameManager.Instance.EndFullScreenPuzzle();
                shouldFlash = true;
                CaseSolved();
            },
            1f);
        }


        // The knife pickup is usable only while the back pushable sits past x = -7. For example,
        // at x = -7.5 it becomes usable and the pushable is deactivated; its last position keeps
        // the check true afterwards.
        knifeItemUsable.CanBeUsed = pushableBack.transform.position.x < -7f;
        if (pushableBack.transform.position.x < -7f)
        {
            pushableBack.gameObject.SetActive(false);
        }
    }

    IEnumerator NormalFlashing()
    {
        // The first flash comes 2 seconds after start. At that point any running case-solved
        // sequence is stopped, so restarting this loop from CaseSolvedFlashing cuts off that
        // sequence's trailing 10-second wait.
        yield return new WaitForSeconds(2f);

        if (caseSolvedFlashing != null)
            StopCoroutine(caseSolvedFlashing);

        while (true)
        {            
            flashingLight.SetActive(true);
            PlayThunderSound();
            // Until the case is solved, each flash shows the detective and makes it usable for 1–2
            // seconds. Once solved, the loop only flashes the light and plays thunder.
            if (!isCaseSolved)
            {
                // On a first visit, the first flash also switches to the detective camera,
                // re-enables the trigger colliders after 3 seconds and queues narration.
                if (isFirstVisitOnScene && !wasDetektiveZoomed)
                {
                    DisableCamViewColliders();

                    detektiveCamView.gameObject.SetActive(true);
                    defaultCamView.ForcedActivation();
                    EnableCamViewCollidersWithDelay(3f);
                    PlayNarration("WhoWasThat", 3.5f);

                    wasDetektiveZoomed = true;
                }
                detective.SetActive(true);
                detectiveUsable.CanBeUsed = true;
            }

            yield return new WaitForSeconds(Random.Range(1f, 2f));
            flashingLight.SetActive(false);
            if (!isCaseSolved)
            {
                detective.SetActive(false);
                detectiveUsable.CanBeUsed = false;
            }
            
            // The dark gap is a random 3–9 seconds, so one full cycle lasts about 4–11 seconds.
            yield return new WaitForSeconds(Random.Range(3f, 9f));
        }
    }

    /// <summary>
    /// User control is off for the whole replay, and the flashing loop is stopped before the kill
    /// so its toggles do not interleave with FlashOn and FlashOff here.
    /// </summary>
    IEnumerator DisplayMurder()
    {
        GameManager.Instance.DisableUserControl();
        MusicManager.Instance.PlayPuzzleMusic(false);
        yield return new WaitForSeconds(1.5f);

        defaultCamView.gameObject.SetActive(false);
        picturesCamView.gameObject.SetActive(false);
        murderCamView.gameObject.SetActive(true);
        murderCamView.ForcedActivation();

        if (normalFlashing != null)
            StopCoroutine(normalFlashing);

        yield return new WaitForSeconds(1.5f);

        // detectiveUsable.Deactivated was set before this coroutine started, so FlashOn also shows
        // the victim and murderer here, and FlashOff hides them 4 seconds later.
        FlashOn();
        EnableClueObjects();
        screamSound.Play();

        // The murderer is moved to murdererPos[2] before the Kill trigger fires, so the array
        // needs at least three entries.
        murderer.transform.position = murdererPos[2].transform.position;
        murdererAnim.SetTrigger("Kill");
        victimAnim.SetTrigger("Dead");

        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(true, true, .6f, 1f);
        }

        yield return new WaitForSeconds(4f);

        FlashOff();

        yield return new WaitForSeconds(2f);

        murderCamView.gameObject.SetActive(false);
        defaultCamView.gameObject.SetActive(true);
        picturesCamView.gameObject.SetActive(true);
        GameManager.Instance.EnableUserControl();

        normalFlashing = StartCoroutine(NormalFlashing());

        PlayNarration("GhostMurder", .5f);

        // Waits frame by frame while narration plays, and only then schedules the advisor bible.
        while(IsNarrationPlaying())
        {
            yield return null;
        }
        ActivateAdvisorBibleWithDelay(0.5f);

        yield return null;
    }

    /// <summary>
    /// If shouldFlash is false, this only stops the flashing loop and ends, leaving the loop
    /// stopped. Otherwise the timeline runs as follows: vanish effect at 0 s, detective fade from 2
    /// s, cameras restored and figures hidden at 5 s, doors open and control returned at 6 s, light
    /// off and loop restarted at 7.2 s.
    /// </summary>
    IEnumerator CaseSolvedFlashing()
    {
        if (normalFlashing != null)
            StopCoroutine(normalFlashing);

        if (shouldFlash)
        { 
            FlashOn();
            detective.SetActive(true);
            murderer.SetActive(true);
            victim.SetActive(true);

            // The scream restarts only if it is not already playing.
            if (!screamSound.isPlaying)
                screamSound.Play();

            murderer.transform.position = murdererPos[2].transform.position;
            murdererAnim.SetTrigger("Kill");
            victimAnim.SetTrigger("Dead");

            defaultCamView.gameObject.SetActive(false);
            detektiveCamView.gameObject.SetActive(true);
            defaultCamView.ForcedActivation();
            effectDetektiveVanish.SetActive(true);

            yield return new WaitForSeconds(2f);

            SkinnedMeshRenderer smr = detective.GetComponentInChildren<SkinnedMeshRenderer>();
            // Fades the first SkinnedMeshRenderer found under the detective.
            MakeSkinnedTransparent(smr, 3f, 2f);

            if (Player.Instance.GetControllerVibration.enabled)
            {
                Player.Instance.GetControllerVibration.DoVibration(true, true, .3f, 1f);
            }
            yield return new WaitForSeconds(3f);

            detektiveCamView.gameObject.SetActive(false);
            defaultCamView.gameObject.SetActive(true);
            defaultCamView.ForcedActivation();
            victim.SetActive(false);
            murderer.SetActive(false);

            yield return new WaitForSeconds(1f);

            PlayUnlockDoorSoundEffect();
            // Opens both door leaves, so doorToCorridor needs at least two entries.
            doorToCorridor[0].Open();
            doorToCorridor[1].Open();

            GameManager.Instance.EnableUserControl();

            yield return new WaitForSeconds(1.2f);

            FlashOff();

            normalFlashing = StartCoroutine(NormalFlashing());

            // The unlock runs in its own coroutine, so stopping caseSolvedFlashing afterwards does
            // not cancel it.
            AchievementUnlock("ACH_MASTER_DETECTIVE");


            yield return new WaitForSeconds(10f);
        }

    }   

    /// <summary>
    /// The victim and murderer follow the flash only after the detective has been used; before
    /// that, only the detective appears.
    /// </summary>
    void FlashOn()
    {
        flashingLight.SetActive(true);
        PlayThunderSound();
        detective.SetActive(true);
        detectiveUsable.CanBeUsed = true;
        if (detectiveUsable.Deactivated)
        {
            victim.SetActive(true);
            murderer.SetActive(true);
        }
    }

    void FlashOff()
    {
        flashingLight.SetActive(false);
        detective.SetActive(false);
        detectiveUsable.CanBeUsed = false;
        if (detectiveUsable.Deactivated)
        {
            victim.SetActive(false);
            murderer.SetActive(false);
        }
    }

    /// <summary>
    /// The case is marked solved first, so NormalFlashing stops showing the detective from its next
    /// flash. Any earlier case-solved sequence is stopped before a new one starts.
    /// </summary>
    void CaseSolved()
    {
        isCaseSolved = true;

        GameManager.Instance.DisableUserControl();

        if (caseSolvedFlashing != null)
            StopCoroutine(caseSolvedFlashing);

        caseSolvedFlashing = StartCoroutine(CaseSolvedFlashing());
        CancelAdvisorBible();
    }

    /// <summary>
    /// Reached by using either puzzle spot while no puzzle is active. Both spots get a notice
    /// distance of 8 for the puzzle, and FlashOff hides the detective before the camera switch.
    /// </summary>
    void KnifePlacePuzzle()
    {
        if (caseSolvedFlashing != null)
            StopCoroutine(caseSolvedFlashing);

        knifePlaceUsable.playerDistanceToNotice = 8f;
        detectiveLostDiaryUsable.playerDistanceToNotice = 8f;

        FlashOff();

        isKnifePuzzleActive = true;

        defaultCamView.gameObject.SetActive(false);
        DisableCamViewColliders();
        knifePlacePuzzleCam.gameObject.SetActive(true);
        knifePlacePuzzleCam.ForcedActivation();
        OnlyPuzzleUsablesActive(true);

        GameManager.Instance.StartFullScreenPuzzle();
    }

    void PlayThunderSound()
    {
        // Each clap gets a random volume of 0.6–1 and a pitch of 0.8–1.6.
        thunderSound.volume = Random.Range(.6f, 1f);
        thunderSound.pitch = Random.Range(.8f, 1.6f);
        thunderSound.Play();

        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(true, true, .3f, .35f);
        }
    }

    void DisableClueObjects()
    {
        foreach(var go in clueObjects)
        {
            go.SetActive(false);
        }
    }

    void EnableClueObjects()
    {
        foreach (var go in clueObjects)
        {
            go.SetActive(true);
        }
    }


    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        // The first use of either spot only opens the puzzle. Once the puzzle is active, the right
        // selected item is shown on its spot, counted for the solve, removed from the inventory,
        // and the spot is deactivated.
        if (selectedObject == knifePlaceUsable.gameObject)
        {
            if (!isKnifePuzzleActive)
            {
                KnifePlacePuzzle();
            }
            else
            {
                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Knife))
                {
                    knife.SetActive(true);
                    isKnifeUsed = true;
                    Player.Instance.Inventory.RemoveSelectedItem();
                    knifePlaceUsable.Deactivated = true;
                }
                else
                {
                    // With no item selected, the Nothing line plays; with any other item, the
                    // generic wrong-item phrase plays.
                    if (Player.Instance.Inventory.SelectedItem == null)
                        PlayNarration("Nothing");
                    else
                        PlayWrongItemUsePhrase();
                }
            }
        }
        else if (selectedObject == detectiveLostDiaryUsable.gameObject)
        {
            if (!isKnifePuzzleActive)
            {
                KnifePlacePuzzle();
            }
            else
            {
                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.DetectiveLostDiary))
                {
                    lostDiary.SetActive(true);
                    isLostDiaryUsed = true;
                    Player.Instance.Inventory.RemoveSelectedItem();
                    detectiveLostDiaryUsable.Deactivated = true;
                }
                else
                {
                    if (Player.Instance.Inventory.SelectedItem == null)
                        PlayNarration("Nothing");
                        else
                        PlayWrongItemUsePhrase();
                }
            }
        }
        else if (selectedObject == newspaperUsable.gameObject)
        {
            // Deactivated at once so the newspaper cannot be used again during the use delay. The
            // pickup sets shouldFlash, which lets the case-solved sequence play.
            newspaperUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.Newspaper);
                newspaperItem.SetActive(false);
                shouldFlash = true;
            },
            newspaperUsable.UseDelay());
        }
        else if (selectedObject == bloodSpotSofaUsable.gameObject)
        {
            PlayNarration("SignsOfABrutalMurder", bloodSpotSofaUsable.UseDelay());
        }
        else if (selectedObject == detectiveUsable.gameObject)
        {
            // Works only while a flash is showing the detective. It is deactivated at once; after
            // 0.5 seconds the notebook is given unless already owned, and the murder replay
            // starts.
            if (detective.activeSelf)
            {
                detectiveUsable.Deactivated = true;
                SuperInvoke.Run(() =>
                {
                    if (!Player.Instance.HasPlayerItem(ItemCode.DetectiveNotebook))
                        Player.Instance.FoundNewInventoryItem(ItemCode.DetectiveNotebook);
                    StartCoroutine(DisplayMurder());
                },
                0.5f);
            }
            else
            {
                PlayNarration("Nothing");
            }
        }
        else if (selectedObject == doorToCorridorUsable.gameObject)
        {
            // Stays locked until both the knife and the lost diary are shown on their spots. These
            // same active states are what SaveStateToMemory records.
            if (!lostDiary.activeSelf || !knife.activeSelf)
            {
                PlayLockedDoorSoundEffect(0.5f);
            }
            else
            {
                Player.Instance.PushToPersistentMemory("DoorRoomWindowsToCorrJoy", false);
                // Moves to the corridor scene with a fixed spawn position and facing.
                SceneChange(new Vector3(-6.54f, 0.66f, -3.25f), -90f, "Map_CorridorOfJoy", 1f);        
            }
        }
        else if (selectedObject == knifeItemUsable.gameObject)
        {
            knifeItemUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.Knife);
                knifeItem.SetActive(false);
            },
            knifeItemUsable.UseDelay());
        }
        else if (selectedObject == cabinetUsable1.gameObject)
        {
            // The two cabinets give 1 Medicine and 6 PistolBullet, each once, since each is
            // deactivated on use.
            cabinetUsable1.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.Medicine, 1);
            },
            cabinetUsable1.UseDelay());
        }
        else if (selectedObject == cabinetUsable2.gameObject)
        {
            cabinetUsable2.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.PistolBullet, 6);
            },
            cabinetUsable2.UseDelay());
        }
        else if (selectedObject == picturesUsable.gameObject)
        {
            // CanBeUsed is off during the delay and back on once the narration is queued, so the
            // portrait can be looked at repeatedly but not retriggered mid-delay.
            picturesUsable.CanBeUsed = false;
            SuperInvoke.Run(() =>
            {
                PlayNarration("FamilyPortrait");   
                picturesUsable.CanBeUsed = true;
            },
            picturesUsable.UseDelay());
        }
    }

    /// <summary>
    /// Undoes the camera and usable changes made by KnifePlacePuzzle and restores both notice
    /// distances.
    /// </summary>
    public override void FullscreenPuzzleEnded()
    {
        isKnifePuzzleActive = false;
        EnableCamViewColliders();
        defaultCamView.gameObject.SetActive(true);
        defaultCamView.ForcedActivation();
        knifePlacePuzzleCam.gameObject.SetActive(false);
        OnlyPuzzleUsablesActive(false);

        knifePlaceUsable.playerDistanceToNotice = initPuzzleTableItemUsableDistance;
        detectiveLostDiaryUsable.playerDistanceToNotice = initPuzzleTableItemUsableDistance;
    }

    void OnlyPuzzleUsablesActive(bool isActive)
    {
        bloodSpotSofaUsable.CanBeUsed = !isActive;
        knifeItemUsable.CanBeUsed = !isActive;
        // During the puzzle the pushable is hidden. Afterwards it reappears only if not yet pushed
        // past -7: for example, x = -5 shows it and x = -8 keeps it hidden.
        pushableBack.gameObject.SetActive(!isActive && pushableBack.transform.position.x > -7f);
    }

    public override void LoadState()
    {
        base.LoadState();

        if (savedState != null)
        {
            // Keys must match those written in SaveStateToMemory, and each value is cast to bool.
            lostDiary.SetActive((bool)savedState["LostDiaryItem"]);
            knife.SetActive((bool)savedState["KnifeTable"]);
            isCaseSolved = (bool)savedState["IsCaseSolved"];

            // Derived from the restored visibility, so items placed on an earlier visit still
            // count toward the solve condition.
            isKnifeUsed = knife.activeSelf;
            isLostDiaryUsed = lostDiary.activeSelf;
        }
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        // Clue objects stay hidden unless the detective was already used. The detective itself
        // stays unusable until a flash shows it.
        DisableClueObjects();
        if (newspaperUsable.Deactivated)
        {
            newspaperItem.SetActive(false);
            shouldFlash = true;
        }
        if (detectiveUsable.Deactivated)
        {
            EnableClueObjects();
        }
        if (knifeItemUsable.Deactivated)
        {
            knifeItem.SetActive(false);
        }
        detectiveUsable.CanBeUsed = false;

        // Captured here, before any puzzle entry can raise the value to 8.
        initPuzzleTableItemUsableDistance = knifePlaceUsable.playerDistanceToNotice;
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        // Placement is stored as the visibility of the placed objects, alongside the solved flag.
        currentState.Add("LostDiaryItem", lostDiary.activeSelf);
        currentState.Add("KnifeTable", knife.activeSelf);
        currentState.Add("IsCaseSolved", isCaseSolved);
        GameState.SaveState(ObjectID, currentState);
    }

    public override void PlayerSelectedItemChanged()
    {
        // During the puzzle, selecting the knife or lost diary while close to its spot uses that
        // spot immediately, instead of running the base behaviour.
        if (isKnifePuzzleActive)
        {
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Knife) && knifePlaceUsable.IsPlayerCloseToUse())
            {
                Player.Instance.UseSceneUsableObject(knifePlaceUsable, true);
            }
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.DetectiveLostDiary) && detectiveLostDiaryUsable.IsPlayerCloseToUse())
            {
                Player.Instance.UseSceneUsableObject(detectiveLostDiaryUsable, true);
            }
        }
        else
        {
            base.PlayerSelectedItemChanged();
        }
    }

    public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {
        // Only the two puzzle spots ask for the use cursor, and only while their matching item is
        // selected; every other usable returns false.
        if(usableObject == detectiveLostDiaryUsable)
        {
            return Player.Instance.IsSelectedItemCodeEquals(ItemCode.DetectiveLostDiary);
        }

        if(usableObject == knifePlaceUsable)
        {
            return Player.Instance.IsSelectedItemCodeEquals(ItemCode.Knife);
        }

        return false;
    }

    public override void InventoryModeOff()
    {
        base.InventoryModeOff();
    }

    public override void InventoryModeOn()
    {
        base.InventoryModeOn();
    }

    public override void EnemyDied(EnemyBase enemy)
    {
        base.EnemyDied(enemy);
    }

    private void AchievementUnlock(string achievementID, float delay = 0f)
    {
        StartCoroutine(DoAchievemenUnlock(delay, achievementID));
    }

    private IEnumerator DoAchievemenUnlock(float delay, string achievementID)
    {
        // Waits out the delay, then waits until no narration is playing, and unlocks the
        // achievement only if it is not already unlocked.
        yield return new WaitForSeconds(delay);

        while(IsNarrationPlaying())
        {
            yield return null;
        }

        if (!AchievementsManager.IsAchievementUnlocked(achievementID))
        {
            AchievementsManager.AchievementUnlocked(achievementID);
        }

        yield return null;
    }
}
