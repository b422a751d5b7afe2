/*
 * Runs an attic room: every inspect or use request is matched against the room's usable objects
 * and turned into narration, an inventory item, a prop animation or a coroutine. Taking the letter
 * starts a floor-door shaking loop that lasts until the door is forced open with the crowbar.
 * While the chest sits on the door, the loop only waits, and Update swaps the active push handle
 * and blocks the door. The piano chains two coroutines: one walks the player to a standing point,
 * the other holds control until the music ends. Four flags are saved and restored, and props whose
 * usables are already deactivated are re-posed on load.
 */
using System.Collections;
using JacobGames.SuperInvoke;
using UnityEngine;

public class Attic : SceneBase
{
    public GameObject lampObject;
    public GameObject chestTop;
    public GameObject wardrobeRightDoor;
    public GameObject wardrobeLeftDoor;
    public GameObject letter;
    public UsableObject lampUsableObject;
    public UsableObject chestUsableObject;    
    public UsableObject wardrobeUsableObject;
    public UsableObject pianoUsableObject;
    public UsableObject letterUsableObject;
    public UsableObject floorDoorUsableObject;
    public UsableObject horseUsableObject;
    public UsableObject backDoorUsableObject;
    public UsableObject booksUsableObject;
    public UsableObject barrelUsableObject;
    public GameObject chest;
    public GameObject pushableFront;
    public GameObject pushableBack;

    public GameObject floorDoor;
    public GameObject floorDoorNavMeshObstacle;
    public PlayerDetectorCollider floorDoorDetector;
    public MeshRenderer glassRenderer;
    public ParticleSystem floorDoorBreakEffect;
    public Transform pianoStandingPos;

    /// <summary>
    /// Set when the letter is taken while the floor door is still active, or restored from saved
    /// state; ShakeFloorDoor loops while it is true and OpenFloorDoor clears it.
    /// </summary>
    private bool isDoorShakeing = false;
    /// <summary>
    /// Kept by the floor-door detector callbacks registered in Start; InspectOrUseObject refuses to
    /// force the door while it is true.
    /// </summary>
    private bool isPlayerOnDoor = false;
    /// <summary>
    /// Once true, Update stops toggling the push handles and door usability, and
    /// ApplyStateAfterLoadedItems snaps the door to its open angle.
    /// </summary>
    private bool isDoorOpened = false;
   

    private ChestAttic chestAttic;
    private Door doorFloor;
    public AudioSource floorDoorSound;
    public AudioSource chestOpeningSoundEffect;
    public AudioSource horseSound;
    public AudioSource pianoMusicSound;
    public AudioSource wardrobeOpeningSoundEffect;

    public AudioClip floorDoorBreak;
    /// <summary>
    /// Guards the one-time "ThatsBetter" narration in ShakeFloorDoor; saved so a reload does not
    /// repeat it.
    /// </summary>
    private bool firstTimeToPushChestOntoDoor = false;

    /// <summary>
    /// Guards the one-time "WhatShouldIPlay" narration in PianoPlay; saved with the other flags.
    /// </summary>
    private bool isPianoPhrasePlayed = false;

    /// <summary>
    /// LoadState clears this whenever saved state exists, so the intro in Update runs only when the
    /// scene has no saved state.
    /// </summary>
    private bool firstPlay = true;
    

    public override void Awake()
    {
        base.Awake();  
         
        // Cached so that Update and ShakeFloorDoor can poll isChestOnFloorDoor on every frame or
        // cycle.
        chestAttic = chest.GetComponentInChildren<ChestAttic>();
        doorFloor = floorDoor.GetComponent<Door>();
    }

    public override void Start()
    {
        base.Start();

        // Restarts the shaking loop when the flag is already set at this point, for example by
        // LoadState from saved state.
        if (isDoorShakeing)
            StartCoroutine(ShakeFloorDoor());

        // The detector callbacks track whether the player stands on the floor door, which
        // InspectOrUseObject checks before forcing it.
        floorDoorDetector.AddActionForPlayerEntersOrStays(() =>
       {
           floorDoorUsableObject.CanBeUsed = false;
           isPlayerOnDoor = true;
       });

        floorDoorDetector.AddActionForPlayerExit(()=>
       {
            floorDoorUsableObject.CanBeUsed = true;
            isPlayerOnDoor = false;
        });
    }

    private IEnumerator OpenFloorDoor()
    {
        // Clearing the shake flag ends the ShakeFloorDoor loop at its next check, and isDoorOpened
        // stops Update from re-enabling the push handles.
        isDoorShakeing = false;        
        isDoorOpened = true;

        // Two quick wobbles, out to 30 degrees and back, then out to 20 degrees and back, come
        // before the break.
        LeanTween.rotateX(floorDoor, 30, 0.2f);
        yield return new WaitForSeconds(0.1f);
        LeanTween.rotateX(floorDoor, 0, 0.1f);
        yield return new WaitForSeconds(0.1f);
        LeanTween.rotateX(floorDoor, 20, 0.2f);
        yield return new WaitForSeconds(0.1f);
        LeanTween.rotateX(floorDoor, 0, 0.1f);

        yield return new WaitForSeconds(0.2f);
        floorDoorBreakEffect.Play();

        floorDoorSound.clip = floorDoorBreak;
        floorDoorSound.Play();
        // Both push handles are hidden; Update leaves them hidden from now on because isDoorOpened
        // is set.
        pushableBack.SetActive(false);
        pushableFront.SetActive(false);
        // 92 degrees is the open angle that ApplyStateAfterLoadedItems also restores on load.
        LeanTween.rotateX(floorDoor, 92, 0.2f);

        yield return null;
    }

    private IEnumerator ShakeFloorDoor()
    {
        // The first shake comes 2 seconds after the loop starts.
        yield return new WaitForSeconds(2);

        while (isDoorShakeing)
        {
            // With the door free, each cycle plays the sound and three shakes, each with optional
            // controller vibration, then pauses for a random 2 to 10 seconds.
            if (!chestAttic.isChestOnFloorDoor)
            {

                floorDoor.GetComponent<AudioSource>().Play();
                LeanTween.rotateX(floorDoor, 5, 0.3f).setEaseShake();
                if (Player.Instance.GetControllerVibration.enabled)
                    Player.Instance.GetControllerVibration.DoVibration(true, false, 0.2f, 0.3f);

                yield return new WaitForSeconds(0.4f);

                LeanTween.rotateX(floorDoor, 4, 0.3f).setEaseShake();
                if (Player.Instance.GetControllerVibration.enabled)
                    Player.Instance.GetControllerVibration.DoVibration(true, false, 0.2f, 0.3f);
                    yield return new WaitForSeconds(0.3f);

                LeanTween.rotateX(floorDoor, 4, 0.3f).setEaseShake();
                if (Player.Instance.GetControllerVibration.enabled)
                    Player.Instance.GetControllerVibration.DoVibration(true, false, 0.2f, 0.3f);

                yield return new WaitForSeconds(Random.Range(2f, 10f));
            }
            else
            {
                // With the chest on the door, the "ThatsBetter" line plays only the first time,
                // and the chest is checked again every 5 seconds.
                if (!firstTimeToPushChestOntoDoor)
                {
                    firstTimeToPushChestOntoDoor = true;
                    PlayNarration("ThatsBetter", 3);
                }

                yield return new WaitForSeconds(5);
            }
        }
    }

    public override void Update()
    {
        base.Update();

        // Until the door is opened, each frame mirrors the chest position: a chest on the door
        // makes the back handle active and the door unusable, otherwise the front handle is active
        // and the door usable.
        if(!isDoorOpened)
        {
            if (chestAttic.isChestOnFloorDoor)
            {
                pushableBack.SetActive(true);
                pushableFront.SetActive(false);

                floorDoorUsableObject.CanBeUsed = false;
                floorDoorNavMeshObstacle.SetActive(false);
            }
            else
            {
                pushableBack.SetActive(false);
                pushableFront.SetActive(true);

                floorDoorUsableObject.CanBeUsed = true;
                // The obstacle is on only while the floor door's usable is already deactivated.
                floorDoorNavMeshObstacle.SetActive(floorDoorUsableObject.Deactivated);
            }
        }

        // On the first frame with no saved state, the intro narration plays, the advisor bible is
        // scheduled with a delay of 7, defense is disabled, and the shortcut hints matching the
        // current input type are shown.
        if(firstPlay)
        {
            firstPlay = false;
            PlayNarration("SomehowThisLooksFamiliar", 2.5f);
            ActivateAdvisorBibleWithDelay(7);
            Player.Instance.IsDefenseDisabled = true;

            if (Settings.IsControllerInput)
            {
                GameManager.Instance.GetInGameCanvas().inventoryControllerBtnIcon.SetActive(true);
                GameManager.Instance.GetInGameCanvas().camswithControllerBtnIcon.SetActive(true);
            }
            else
            {
                GameManager.Instance.GetInGameCanvas().inventoryKeyShortcutLabel.SetActive(true);
                GameManager.Instance.GetInGameCanvas().camswithKeyShortcutLabel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Re-poses props from the restored Deactivated flags to the same end poses the live
    /// interactions animate to: lamp and letter hidden, wardrobe doors at plus and minus 20
    /// degrees, chest lid at 20 degrees.
    /// </summary>
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        if (lampUsableObject.Deactivated)
            lampObject.SetActive(false);

        if (wardrobeUsableObject.Deactivated)
        {
            wardrobeLeftDoor.transform.rotation = Quaternion.Euler(0, 20, 0);
            wardrobeRightDoor.transform.rotation = Quaternion.Euler(0, -20, 0);
        }

        if (chestUsableObject.Deactivated)
            chestTop.transform.rotation = Quaternion.Euler(0, 0, 20);

        if (letterUsableObject.Deactivated)
            letter.SetActive(false);

        if(isDoorOpened)
        {
            // A zero-duration tween snaps the door straight to its open angle.
            LeanTween.rotateX(floorDoor, 92, 0);
            pushableBack.SetActive(false);
            pushableFront.SetActive(false);
        }
    }

    /// <summary>
    /// The selected object is compared against each usable's GameObject in turn and only the first
    /// match runs; most branches defer their effect by that usable's UseDelay through SuperInvoke.
    /// </summary>
    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        if (selectedObject == floorDoorUsableObject.gameObject)
        {
            // The crowbar must be both owned and active in the hierarchy; otherwise only the
            // "stuck" narration plays.
            if (Player.Instance.HasPlayerItem(ItemCode.Crowbar) && Player.Instance.crowbarObject.activeInHierarchy)
            {
                if (!isPlayerOnDoor)
                    {

                    // Usability is dropped at once, so the door cannot be triggered again while
                    // the coroutine and the delayed callback are pending.
                    floorDoorUsableObject.CanBeUsed = false;
                    StartCoroutine(OpenFloorDoor());
                    // After the use delay, the obstacle is enabled, the door is marked deactivated
                    // and the PoundingBox item is granted.
                    SuperInvoke.Run(() =>
                    {
                        floorDoorNavMeshObstacle.SetActive(true);
                        pushableFront.SetActive(false);
                        floorDoorUsableObject.Deactivated = true;
                        Player.Instance.FoundNewInventoryItem(ItemCode.PoundingBox);
                    }, floorDoorUsableObject.UseDelay());
                }
                else
                {
                    PlayNarration("CantOpenStanding");
                }
            }
            else
            {
                PlayNarration("AtticItIsStucked",1);
            }
        }
        else if (selectedObject == lampUsableObject.gameObject)
        {
            // Deactivated is set immediately, and the lamp is hidden and given to the player only
            // after the use delay.
            lampUsableObject.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                lampObject.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.OilLamp);
            }, lampUsableObject.UseDelay());
        }
        else if (selectedObject == chestUsableObject.gameObject)
        {
            chestUsableObject.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                LeanTween.rotateZ(chestTop, 20, 1f);
                chestOpeningSoundEffect.Play();
                Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.Matches, 1.0f);
            }, chestUsableObject.UseDelay());
        }
        else if (selectedObject == wardrobeUsableObject.gameObject)
        {
            wardrobeUsableObject.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                wardrobeOpeningSoundEffect.Play();
                LeanTween.rotateY(wardrobeLeftDoor, 20, 1f);
                LeanTween.rotateY(wardrobeRightDoor, -20, 1f);
                PlayNarration("Empty", 0.75f);
            }, wardrobeUsableObject.UseDelay());
        }
        else if (selectedObject == pianoUsableObject.gameObject)
        {
            // Use is ignored while the piano music plays; CanBeUsed stays false until WalkToPiano
            // aborts or PianoPlay finishes.
            if (!pianoMusicSound.isPlaying)
            {
                pianoUsableObject.CanBeUsed = false;
                StartCoroutine(WalkToPiano());
            }
        }
        else if (selectedObject == letterUsableObject.gameObject)
        {
            letterUsableObject.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                letter.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.AtticLetter);

                // Shaking starts only if the floor door has not already been forced open.
                if (!floorDoorUsableObject.Deactivated)
                {
                    isDoorShakeing = true;
                    StartCoroutine(ShakeFloorDoor());
                }
            }, letterUsableObject.UseDelay());
        }
        else if(selectedObject == backDoorUsableObject.gameObject)
        {
            // Narration differs depending on whether the oil lamp is the selected item.
            if (!Player.Instance.IsSelectedItemCodeEquals(ItemCode.OilLamp))
            {
                PlayNarration("AloneInTheDark");
            }
            else
            {
                PlayNarration("Nothing");
            }
        }
        else if (selectedObject == barrelUsableObject.gameObject)
        {
            PlayNarration("ItStinks",1);
        }
        else if (selectedObject == booksUsableObject.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                // Random.Range(0, 2) returns 0 or 1, so each narration has an equal chance.
                var rand = Random.Range(0, 2);
                if (rand > 0)   PlayNarration("Nothing");
                else            PlayNarration("ImReadingTheBibleNow");
            }, booksUsableObject.UseDelay());
        }
        else if (selectedObject == horseUsableObject.gameObject)
        {
            // The horse sound is not restarted while it is already playing, but the narration
            // plays on every use.
            if (!horseSound.isPlaying)
                horseSound.Play();

            PlayNarration("WoodenHorse", 1.5f);
        }
    }

    /// <summary>
    /// Sets the spawn pose for the target scene before navigating there.
    /// </summary>
    private void SceneChangeToCorridorToAttic()
    {
        PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(7.57f, 0.6f, -3.52f);
        PersistentStateHelper.TargetScenePlayerStartYRotation = 180;
        Player.Instance.NavigateToScene("Map_CorridorToAttic");
    }

    /// <summary>
    /// User control stays disabled from the start until the music has ended and the hand item is
    /// restored.
    /// </summary>
    private IEnumerator PianoPlay()
    {

        bool wasOilLampInHand = false;
        GameManager.Instance.DisableUserControl();

        if (!isPianoPhrasePlayed)
        {
            PlayNarration("WhatShouldIPlay",1);
            isPianoPhrasePlayed = true;
            yield return new WaitForSeconds(1.5f);
        }

        // Remembered because UseNoneInHand empties the hand; the lamp is put back after playing.
        if(Player.Instance.ItemInHand == ItemCode.OilLamp)
            wasOilLampInHand = true;

        yield return new WaitForSeconds(1f);
        MusicManager.Instance.MuteMusic();
        pianoMusicSound.PlayDelayed(1.0f);
        Player.Instance.UseNoneInHand();
        Player.Instance.FireAnimatorTrigger("PlayJawsPiano");
        // Waits each frame while the music plays or the game is paused, so a pause does not end
        // the playing animation early.
        while (pianoMusicSound.isPlaying || GameManager.Instance.CurrentMode == GamePlayMode.Paused)
            yield return null;

        Player.Instance.FireAnimatorTrigger("EndPlayingOnPiano");
        MusicManager.Instance.UnMuteMusic();

        pianoUsableObject.CanBeUsed = true;

        if (wasOilLampInHand)
        {
            Player.Instance.SwitchHandObject(ItemCode.OilLamp);
            Player.Instance.SetHandObjects();
        }

        GameManager.Instance.EnableUserControl();
    }

    /// <summary>
    /// Walks the player to the piano with a 0.2 stopping distance, waiting first for any running
    /// use animation to finish; the agent is enabled temporarily when the player uses direct
    /// movement.
    /// </summary>
    private IEnumerator WalkToPiano()
    {
        var playerInitStoppingDistance = Player.Instance.GetAgent().stoppingDistance;
        Player.Instance.IsPreparingToAdjustPosition = true;

        if (Player.Instance.IsDirectCharacterMovement)
            Player.Instance.GetAgent().enabled = true;

        Player.Instance.GetAgent().ResetPath();
        while (Player.Instance.IsUsingAnimIsRunning)
            yield return null;

        Player.Instance.GetAgent().stoppingDistance = 0.2f;

        Player.Instance.SetAgentDestinationPos(pianoStandingPos.transform.position);
        // Loops until the player is within 1 unit of the standing point.
        while (Vector3.Distance(Player.Instance.transform.position, pianoStandingPos.transform.position) > 1)
        {
            // If something else set a destination more than 0.3 away from the piano point, every
            // change is undone, the piano is made usable again and playing is abandoned.
            if(Vector3.Distance(Player.Instance.GetAgent().destination, pianoStandingPos.transform.position) > 0.3f)
            {
                Player.Instance.GetAgent().stoppingDistance = playerInitStoppingDistance;
                Player.Instance.IsPreparingToAdjustPosition = false;
                if (Player.Instance.IsDirectCharacterMovement)
                    Player.Instance.GetAgent().enabled = false;
                pianoUsableObject.CanBeUsed = true;
                yield break;
            }

            yield return null;
        }

        Player.Instance.GetAgent().stoppingDistance = playerInitStoppingDistance;

        // Turns the player to face 180 degrees over 1 second before playing starts.
        LeanTween.rotateY(Player.Instance.gameObject, 180, 1f);
        Player.Instance.IsPreparingToAdjustPosition = false;

        if (Player.Instance.IsDirectCharacterMovement)
            Player.Instance.GetAgent().enabled = false;

        StartCoroutine(PianoPlay());
    }

    public override void LoadState()
    {
        base.LoadState();

        // The keys must match those written by SaveStateToMemory.
        if(savedState != null)
        {
            isDoorShakeing = (bool)savedState["FloorDoor"];
            isDoorOpened = (bool)savedState["FloorDoorOpen"];
            isPianoPhrasePlayed = (bool)savedState["PianoPhrase"];
            firstTimeToPushChestOntoDoor = (bool)savedState["ThatsBetterPhrase"];
            // Any saved state means the scene was entered before, so the first-play intro is
            // skipped.
            firstPlay = false;
        }
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        // Writes the four flags that LoadState reads back under the same keys.
        currentState.Add("FloorDoor", isDoorShakeing);
        currentState.Add("FloorDoorOpen", isDoorOpened);
        currentState.Add("PianoPhrase", isPianoPhrasePlayed);
        currentState.Add("ThatsBetterPhrase", firstTimeToPushChestOntoDoor);

        GameState.SaveState(ObjectID, currentState);
    }

    public override void InventoryModeOn() { base.InventoryModeOn(); }

    public override void InventoryModeOff() { base.InventoryModeOff(); }

    public override void PlayerSelectedItemChanged()
    {
        // Selecting the bell here always plays the same narration.
        if(Player.Instance.IsSelectedItemCodeEquals(ItemCode.Bell))
        {
            PlayNarration("ServantDoesntHearRinging", 2);
        }
    }

    protected override bool ShouldSpawnRandomEnemy()
    {
        // Random enemies are possible only after Map_Stairs1 has been visited; Random.Range(0, 10)
        // > 4 passes for 5 of its 10 values, or the spawn is forced by a long absence.
        if (GameState.IsSceneVisitedAlready("Map_Stairs1"))
        {
            if (Random.Range(0, 10) > 4 || IsThisSceneLongTimeVisitedLastTime())
                return true;
        }

        return false;
    }

    public override void AdvisorBibleHintHasBeenRead()
    {
        // Reading the hint plays narration and cancels the advisor bible.
        PlayNarration("INeedToFindOut", 1);
        CancelAdvisorBible();
    }

    public override void LeavingScene()
    {
        base.LeavingScene();
    }
}
