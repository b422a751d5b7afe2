/*
 * Runs the first library scene. It rebuilds pickups, the candle door and the secret lab entry from
 * saved Deactivated flags, and it sets up two one-time zombie ambush triggers. Every player
 * interaction goes through InspectOrUseObject. The secret lab usable is hidden in Awake and shown
 * again only by EnableSecretLabEntry, either once the candle plot is done or when the door was
 * already used. isDoorUsed is the only value this class saves itself, written under the
 * "SecretDoor" key and read back in LoadState. The carpet opens the knot puzzle in full screen;
 * leaving it calls FullscreenPuzzleEnded, and solving it reaches PuzzkeSolved through the callback
 * set in Awake.
 */
using JacobGames.SuperInvoke;
using System;
using System.Collections;
using UnityEngine;

public class Library1 : SceneBase
{
    public UsableObject secretLabUsableObject, medicineUsable, noteForSecretLabUsable, noteDiaryUsable, candleDoorUsable;
    public UsableObject[] shelfsUsable;

    public Door secretLabDoor;
    public GameObject sceneChangerToSecret, noteForSecretLabItem, noteDiary, medicineItem;
    public GameObject candleTripple, candleMissingOne;
    public PlayerDetectorCollider zombieTrigger, zombieTriggerDown;
    public Zombie zombieDown, zombieUp;

    public Transform walkFromDoorPoint;

    //Puzzle
    public Transform walkFromPuzzlePoint;
    public KnotPuzzle knotPuzzle;
    public CameraViewTriggerMultipleCollider knotPuzzleCamView;
    public UsableObject carpetPuzzleUsable;
    public GameObject smokeEffectOnCarpetPuzzle;
    public GameObject candleSnufferItem;

    public UsableObject rifleBulletUsable;
    public GameObject rifleBulletItem;

    public SceneChanger sceneChangerTop, sceneChangerDown;
    private bool isDoorUsed;
    private bool isPlayerNearTheSecretDoor;

    /// <summary>
    /// Registers the solve callback before any puzzle can run. It also hides the secret lab usable
    /// so that it can appear only through EnableSecretLabEntry.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        knotPuzzle.puzzleSolved = () => { PuzzkeSolved(); };

        secretLabUsableObject.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds what is visible from restored state: each usable whose Deactivated flag is set has
    /// its world item hidden, so a taken item does not reappear on reload.
    /// </summary>
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
        #region secret stuffs
        // isDoorUsed here is the "SecretDoor" flag restored in LoadState.
        if (isDoorUsed)
        {
            EnableSecretLabEntry();
        }

        if (noteForSecretLabUsable.Deactivated)
        {
            noteForSecretLabItem.SetActive(false);
        }

        if (noteDiaryUsable.Deactivated)
        {
            noteDiary.SetActive(false);
        }
        else
        {
            // While the diary note is still unclaimed, its usable is moved onto the note object,
            // so clicking works wherever EnemyDied placed the note.
            noteDiaryUsable.transform.position = noteDiary.transform.position;
        }


        if (medicineUsable.Deactivated)
        {
            medicineItem.SetActive(false);
        }

        // A placed candle replays CandlePlotDone, which swaps the candle models and shows the
        // secret lab entry again.
        if (candleDoorUsable.Deactivated)
        {
            CandlePlotDone();
        }

        if (carpetPuzzleUsable.Deactivated)
        {
            candleSnufferItem.SetActive(false);
            smokeEffectOnCarpetPuzzle.SetActive(false);
        }


        if (rifleBulletUsable.Deactivated)
        {
            rifleBulletItem.SetActive(false);
        }

        #endregion
        // Each trigger disables itself on first entry while its zombie lives, so each ambush fires
        // once. The lower zombie goes through ZombieDownAttack so it can stand up first.
        zombieTrigger.AddActionForPlayerEnters(() =>
        {
            if (zombieUp.IsAlive && zombieUp != null)
            {
                zombieTrigger.enabled = false;
                zombieUp.AttackPlayer();
            }
        });

        zombieTriggerDown.AddActionForPlayerEnters(() =>
        {
            if (zombieDown.IsAlive && zombieDown != null)
            {
                zombieTriggerDown.enabled = false;
                StartCoroutine(ZombieDownAttack());
            }
        });
    }

    public override void Start()
    {
        base.Start();
        sceneChangerToSecret.SetActive(false);
        secretLabUsableObject.CanBeUsed = false;


        // Only the scene changer for the player's floor can fire: below y 2 the top one is
        // blocked, above y 2 the lower one is blocked, and at exactly 2 neither is blocked.
        sceneChangerTop.IsBlockedToActivate = Player.Instance.transform.position.y < 2;
        sceneChangerDown.IsBlockedToActivate = Player.Instance.transform.position.y > 2;
    }


    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Gives a sitting zombie two seconds to get up before it attacks. The two-second wait happens
    /// whether or not it was sitting.
    /// </summary>
    IEnumerator ZombieDownAttack()
    {
        if (zombieDown.IsSitting)
        {
            zombieDown.StandUp();
        }
        yield return new WaitForSeconds(2f);
        zombieDown.AttackPlayer();

        yield return null;
    }

    /// <summary>
    /// Gives the lowest-numbered diary note the player lacks, so repeated calls yield DiaryNote1,
    /// then DiaryNote2, then DiaryNote3. Once all three are held, nothing is given.
    /// </summary>
    void CheckForNotes()
    {
        if (!Player.Instance.HasPlayerItem(ItemCode.DiaryNote1))
        {
            Player.Instance.FoundNewInventoryItem(ItemCode.DiaryNote1);
        }
        else if (!Player.Instance.HasPlayerItem(ItemCode.DiaryNote2))
        {
            Player.Instance.FoundNewInventoryItem(ItemCode.DiaryNote2);

        }
        else if (!Player.Instance.HasPlayerItem(ItemCode.DiaryNote3))
        {
            Player.Instance.FoundNewInventoryItem(ItemCode.DiaryNote3);
        }
    }


    /// <summary>
    /// Dispatches on which usable was clicked. Pickups set Deactivated at once, so state saved
    /// during the use delay already counts them as taken, and the item itself is granted after
    /// UseDelay. The candle door, carpet, rifle bullet and shelf checks start new if chains, so
    /// they are tested even after an earlier branch matched.
    /// </summary>
    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        if (selectedObject == secretLabUsableObject.gameObject)
        {
            secretLabUsableObject.CanBeUsed = false;
            // Set before the delayed open so that a save made in between still records the door as
            // used.
            isDoorUsed = true;
            // After 1.5 s the player is walked to walkFromDoorPoint and turned to face the door,
            // while the door opens when the usable's own delay ends.
            StartCoroutine(WalkBack(1.5f, walkFromDoorPoint.transform.position, secretLabUsableObject.gameObject));

            SuperInvoke.Run(() =>
            {
                secretLabDoor.Open();
                sceneChangerToSecret.SetActive(true);

                //Vibration
                if (Player.Instance.GetControllerVibration.enabled)
                {
                    Player.Instance.GetControllerVibration.DoVibration(true, false, 0.2f, 1f);
                }
            }, secretLabUsableObject.UseDelay(1.5f));
        }
        else if (selectedObject == medicineUsable.gameObject)
        {
            medicineUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.Medicine, 1);
                medicineItem.SetActive(false);
            }, medicineUsable.UseDelay(0f));
        }
        else if (selectedObject == noteForSecretLabUsable.gameObject)
        {
            noteForSecretLabUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                noteForSecretLabItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.NoteFromSecretLab);
                // This flag goes through the player's persistent memory rather than this scene's
                // saved state.
                Player.Instance.PushToPersistentMemory("SecretLabIsVisible", true);
            }, noteForSecretLabUsable.UseDelay(0f));
        }
        else if (selectedObject == noteDiaryUsable.gameObject)
        {
            noteDiaryUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                noteDiary.SetActive(false);
                CheckForNotes();
            }, noteDiaryUsable.UseDelay(0f));

            AchievementsManager.ProgressAchievement("ACH_LORE_MASTER", 2f);
        }
        if (selectedObject == candleDoorUsable.gameObject)
        {
            // Only the CandleSecretDoor item completes the door. The candle is removed at once,
            // and Invoke calls CandlePlotDone by its name string after the delay, so renaming that
            // method breaks this call.
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.CandleSecretDoor))
            {
                Player.Instance.Inventory.RemoveSelectedItem();
                Invoke("CandlePlotDone", candleDoorUsable.UseDelay(0f));
                candleDoorUsable.Deactivated = true;
            }
            else
            {
                PlayNarration("OneOfThemIsMissing", candleDoorUsable.UseDelay(0f));

            }
        }

        //Puzzle
        if (selectedObject == carpetPuzzleUsable.gameObject)
        {
            smokeEffectOnCarpetPuzzle.SetActive(false);
            // The smoke hides immediately. After the use delay plus 0.5 s, the code switches to
            // full-screen puzzle mode with its own camera, hides the carpet usable so it cannot be
            // clicked again, and resets the knots to their start positions.
            SuperInvoke.Run(() =>
            {
                DisableCamViewColliders();

                GameManager.Instance.StartFullScreenPuzzle();
                knotPuzzleCamView.gameObject.SetActive(true);
                knotPuzzleCamView.ForcedActivation();
                carpetPuzzleUsable.CanBeUsed = false;
                carpetPuzzleUsable.gameObject.SetActive(false);
                knotPuzzle.InitFields();
                knotPuzzle.SetKnotObjectsToInitPos();
                knotPuzzle.IsActive = true;

            }, carpetPuzzleUsable.UseDelay() + .5f);

        }
        else if (selectedObject == rifleBulletUsable.gameObject)
        {
            rifleBulletUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                rifleBulletItem.SetActive(false);
                // The rifle bullet pickup grants six rounds.
                Player.Instance.FoundNewInventoryItem(ItemCode.RifleBullet, 6);

            }, rifleBulletUsable.UseDelay());
        }

        // Needs shelfsUsable to hold at least four entries; a shorter array throws when indexed
        // here.
        if (selectedObject == shelfsUsable[0].gameObject ||
            selectedObject == shelfsUsable[1].gameObject||
            selectedObject == shelfsUsable[2].gameObject ||
            selectedObject == shelfsUsable[3].gameObject)
        {
            ShelfPhrase();
        }
    }

    /// <summary>
    /// Undoes the carpet setup when the puzzle is left unsolved: the camera colliders and the
    /// carpet usable come back, and the smoke returns to mark the puzzle as still pending.
    /// </summary>
    public override void FullscreenPuzzleEnded()
    {
        EnableCamViewColliders();
        knotPuzzleCamView.gameObject.SetActive(false);

        knotPuzzle.IsActive = false;
        carpetPuzzleUsable.gameObject.SetActive(true);
        carpetPuzzleUsable.CanBeUsed = true;

        smokeEffectOnCarpetPuzzle.SetActive(true);
    }
    /// <summary>
    /// Marking the carpet Deactivated is what lets ApplyStateAfterLoadedItems hide the snuffer and
    /// smoke on later loads.
    /// </summary>
    public void PuzzkeSolved()
    {      
        knotPuzzle.IsActive = false;
        knotPuzzle.gameObject.SetActive(false);
        carpetPuzzleUsable.Deactivated = true;
        candleSnufferItem.SetActive(false);


        GameManager.Instance.EndFullScreenPuzzle();
        smokeEffectOnCarpetPuzzle.SetActive(false);
        Player.Instance.FoundNewInventoryItem(ItemCode.CandleSnuffer);
    }


    /// <summary>
    /// In direct movement mode the agent is enabled only for this walk and turned off again at the
    /// end. After a one-second head start, the code waits each frame while the player is within 1
    /// unit of the carpet usable, then clears the path and faces turnTo.
    /// </summary>
    IEnumerator WalkBack(float delay, Vector3 pos, GameObject turnTo, bool checkDistance = false)
    {
        yield return new WaitForSeconds(delay);
        Player.Instance.IsPreparingToAdjustPosition = true;

        if (Player.Instance.IsDirectCharacterMovement)
        {
            Player.Instance.GetAgent().enabled = true;
        }
        Player.Instance.GetAgent().ResetPath();
        Player.Instance.SetAgentDestinationPos(pos);
        yield return new WaitForSeconds(1f);

        while (Vector3.Distance(Player.Instance.transform.position, carpetPuzzleUsable.transform.position) < 1f)
        {
            yield return null;
        }
       
        Player.Instance.GetAgent().ResetPath();
        Player.Instance.TurnTo(turnTo);
        Player.Instance.IsPreparingToAdjustPosition = false;

        if (Player.Instance.IsDirectCharacterMovement)
        {
            Player.Instance.GetAgent().enabled = false;
        }
        yield return null;
    }
    private void ShelfPhrase()
    {
        // Range with int arguments excludes its upper bound, so rand is 0 to 4 and each of the
        // five lines has a one-in-five chance.
        int rand = UnityEngine.Random.Range(0, 5);
        if (rand == 0)
        {
            PlayNarration("ThereIsTooMuchToChooseFrom");
        }
        else if (rand == 1)
        {
            PlayNarration("ICantSeeMyBible");
        }
        else if (rand == 2)
        {
            PlayNarration("Hmmm");        
        }
        else if(rand == 3)
        {
            PlayNarration("ThisIsALot");
        }
        else if (rand == 4)
        {
            PlayNarration("CookingLeprechauns");
        }
    }

    void CandlePlotDone()
    {
        candleMissingOne.SetActive(false);
        candleTripple.SetActive(true);
        EnableSecretLabEntry();
    }

    private void EnableSecretLabEntry()
    {
        secretLabUsableObject.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reads the "SecretDoor" key that SaveStateToMemory writes, so the two keys must match. A used
    /// door starts open, with its scene changer active and its usable locked.
    /// </summary>
    public override void LoadState()
    {
        base.LoadState();
        if (savedState != null)
        {
            isDoorUsed = (bool)savedState["SecretDoor"];
            if (isDoorUsed)
            {
                secretLabDoor.isInitiallyOpened = true;
                sceneChangerToSecret.SetActive(true);
                secretLabUsableObject.CanBeUsed = false;
            }
        }
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        currentState.Add("SecretDoor", isDoorUsed);
        GameState.SaveState(ObjectID, currentState);
    }

    public override void PlayerSelectedItemChanged()
    {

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
        // When the enemy with this ID dies, the diary note and its usable are moved to zombieUp's
        // position and the note is shown.
        if (enemy.ObjectID == "Lib1_Zombie2")
        {
            noteDiary.SetActive(true);
            noteDiaryUsable.gameObject.transform.position = zombieUp.transform.position;
            noteDiary.transform.position = zombieUp.transform.position;
        }
    }

    protected override bool ShouldSpawnRandomEnemy()
    {
        // Random enemies appear only after the secret lab has been visited. Then Range(0, 10) > 5
        // holds for 6 to 9, a 40 percent chance per check.
        if(GameState.IsSceneVisitedAlready("Map_SecretLab"))
        {
            return UnityEngine.Random.Range(0, 10) > 5;
        }
        else
        {
            return false;
        }
    }
    public override void UsableObjectClicked(GameObject selectedObject)
    {
        base.UsableObjectClicked(selectedObject);
    }
}
