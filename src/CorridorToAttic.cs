/*
 * Runs the corridor scene: the idle armour turning its head toward the player, door-frame
 * highlights, a timed stairs-door sequence that releases a zombie, a bell-triggered mirror
 * cutscene that unlocks the storage room, and the mirror portal to another scene. Start registers
 * the armour's look callbacks, Update polls player facing, door proximity and inventory, and
 * InspectOrUseObject dispatches clicks by comparing the selected GameObject with each usable.
 * Progress lives in four bool flags that SaveStateToMemory writes and LoadState reads back under
 * matching keys. ApplyStateAfterLoadedItems uses those restored flags to rebuild the doors, the
 * zombie and the armour attack on a revisit.
 */
using UnityEngine;
using System.Collections;
using JacobGames.SuperInvoke;

/// <summary>
/// This is a controller class of corridor to attic scene. Steps:
/// Player goes through the corridor, approaches left. The door and ... opens, we see an evil priest in the cabinet, armor comes alive and attacks player. The end
/// </summary>
public class CorridorToAttic : SceneBase
{
    /// <summary>
    /// Many methods test this for null and skip all armour work when it is. ShouldSpawnRandomEnemy
    /// only allows a random enemy once it is null.
    /// </summary>
    public Armour armour;


    /// <summary>
    /// Each detector's stay callback makes the armour look its way when the player's rotation is
    /// within 20 degrees of the detector's own rotation.
    /// </summary>
    public PlayerDetectorCollider detectorToLookingLeft;
    public PlayerDetectorCollider detectorToLookingRight;
    //!!!!Important - we can not delete or edit object with same name as usable object!
    public UsableObject doorToCloakRoom;
    //!!!!Important - we can not delete or edit object with same name as usable object!
    public UsableObject doorToStorageRoom;
    public UsableObject sceneChangeToMirrorWorld;
    public UsableObject doorsToStairsUsable;
    public UsableObject doorsToHallUsable;
    public UsableObject flowerUsable;
    public UsableObject paintingUsable;


    /// <summary>
    /// Set by the detector callbacks and cleared in Update once the player turns more than 90
    /// degrees away. The gap between 20 and 90 degrees keeps a look trigger from firing again every
    /// frame.
    /// </summary>
    private bool armorIsLookingLeft;
    private bool armorIsLookingRight;
    //!!!!Important - we can not delete or edit object with same name as usable object!
    public UsableObject armourUsable;

    /// <summary>
    /// Highlighted by Update only while the player is close enough to use the matching door.
    /// </summary>
    public ActiveDoorFrame doorFrameToCloakRoom;
	public ActiveDoorFrame doorFrameToStorageRoom;


	/// <summary>
	/// Blocked until the matching doors are open. The stairs changer is unblocked by
	/// OpenDoorsToStairs or on reload; the hall changer is set up in Start.
	/// </summary>
	public SceneChanger sceneChangerToStairs;
    public SceneChanger sceneChangerToHall;


    public GameObject mirrorPortal;
    public Zombie zombieForCrowbarTraining;

    /// <summary>
    /// two cams - one for normal vision and one for showing mirrored image
    /// </summary>
    public CameraViewTriggerMultipleCollider[] normalCamColliders;
    public CameraViewTriggerMultipleCollider mirrorSceneCamCollider;
    public GameObject evilPadreMirrorChar;
    public GameObject mirrorCameraObj;
    public Door doorsToStairsLeft;
    public Door doorsToStairsRight;
    public Door doorsToHallLeft;
    public Door doorsToHallRight;
    /// <summary>
    /// Is armour attacking
    /// </summary>
    public bool isArmourAttacking;

    public GameObject armourNavMeshObstacle;

    bool doorsAreDeactivated; //The door to cloack and storage are deactivated during demonstration 
    bool firstBellActionDone; //The first bell action is when demonstrates the bond of padre and mirror, second - this bond is raptured
    /// <summary>
    /// Set at the end of DoorUnlockingCutScene and saved as "MirrorCutIsDone". It decides whether
    /// the storage door opens and what the bell does.
    /// </summary>
    bool mirrorCutIsDone;
    /// <summary>
    /// Set by OpenDoorsToStairs and saved. On reload, ApplyStateAfterLoadedItems uses it to reopen
    /// the doors and release the zombie again unless it is beaten.
    /// </summary>
    bool doorToStairsOpened;
    /// <summary>
    /// Grows only in frames where the player holds both the mirror and the crowbar, and it is never
    /// reset. Time held in separate stretches therefore adds up toward the one-second threshold.
    /// </summary>
    float timerForOpeningStarisDoors;
    bool zombieIsBeaten;
    private bool armourFirstTime = true;


    /// <summary>
    /// Holds the running stairs coroutine. Once it is non-null, Update never starts the sequence
    /// again in this scene instance.
    /// </summary>
    Coroutine openingStairsPlot;
    /// <summary>
    /// Turns true one second after ActivatePortal. Until then, another use of the mirror calls
    /// ActivatePortal again instead of changing scene.
    /// </summary>
    bool isPortalActive;
    public MeshRenderer mirrorGlass;
    public MeshRenderer mirrorRenderingGlass;
    public GameObject mirroredWall;

    public GameObject helpCanvas;
    public GameObject mouseHintPanel;
    public GameObject controllerHintPanel;

    public override void Awake()
    {
        base.Awake();
        mirroredWall.SetActive(true);
    }

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        // The hall doors count as unlocked once the player's persistent memory holds this key. The
        // doors are then shown open, their usable is disabled and the hall scene changer is
        // unblocked; otherwise that changer stays blocked.
        if (Player.Instance.IsExistsInPersistentMemory("DoorHall_CorridorToAtticUsable"))
        {
            doorsToHallLeft.isInitiallyOpened = true;
            doorsToHallRight.isInitiallyOpened = true;

            doorsToHallLeft.SetOpenedClosedState(true);
            doorsToHallRight.SetOpenedClosedState(true);

            doorsToHallUsable.CanBeUsed = false;

            sceneChangerToHall.IsBlockedToActivate = false;
        }
        else
        {
            sceneChangerToHall.IsBlockedToActivate = true;
        }

        if (armourFirstTime)
        {
            armour.Animator.SetBool("StandAtInitialPosition", true);

            // Quaternion.Angle already returns 0 to 180 degrees, so Mathf.Abs has no effect. The
            // trigger fires only while the armour is not already looking left, not attacking and
            // not null.
            detectorToLookingLeft.AddActionForPlayerStays(() =>
            {
                float ang = Mathf.Abs(Quaternion.Angle(Player.Instance.transform.rotation, detectorToLookingLeft.transform.rotation));

                if (ang < 20 && !armorIsLookingLeft && !isArmourAttacking && armour!=null)
                {
                    armour.Animator.SetTrigger("LookLeft");
                    armorIsLookingLeft = true;
                    armour.PlayNoise();

                    if (Player.Instance.GetControllerVibration.enabled)
                    {
                        Player.Instance.GetControllerVibration.DoDelayedVibration(true, false, 0.15f, 0.3f);
                    }
                }
            });

            detectorToLookingRight.AddActionForPlayerStays(() =>
            {
                float ang = Mathf.Abs(Quaternion.Angle(Player.Instance.transform.rotation, detectorToLookingRight.transform.rotation));

                if (ang < 20 && !armorIsLookingRight && !isArmourAttacking && armour != null)
                {
                    armour.Animator.SetTrigger("LookRight");
                    armorIsLookingRight = true;
                    armour.PlayNoise();

                    if (Player.Instance.GetControllerVibration.enabled)
                    {
                        Player.Instance.GetControllerVibration.DoDelayedVibration(false, true, 0.15f, 0.3f);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Rebuilds the scene from the flags LoadState restored. Example: the doors were opened but the
    /// zombie is not beaten, so the doors are reopened if closed, the zombie attacks again and the
    /// stairs changer is unblocked. If the doors were never opened, the zombie is hidden and the
    /// changer stays blocked.
    /// </summary>
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
        if (zombieForCrowbarTraining != null && !zombieIsBeaten)
        {
            if (doorToStairsOpened)
            {
                if (!doorsToStairsLeft.IsOpened)
                {
                    doorsToStairsLeft.Open();
                    doorsToStairsRight.Open();
                }
                zombieForCrowbarTraining.gameObject.SetActive(true);
                zombieForCrowbarTraining.AttackPlayer();
                zombieForCrowbarTraining.DoAmbientSound();

                sceneChangerToStairs.IsBlockedToActivate = false;
            }
            else
            {
                zombieForCrowbarTraining.gameObject.SetActive(false);
                sceneChangerToStairs.IsBlockedToActivate = true;
            }
        }

        // While the armour stands idle, its agent is off and a separate NavMesh obstacle stands in
        // its place. When there is no armour, the obstacle is switched off too.
        if (armour == null)
        {
            armourNavMeshObstacle.SetActive(false);
        }
        else
        {
            armour.Agent.enabled = false;
            armourNavMeshObstacle.SetActive(true);
        }

        // The armour attacks on this load if the mirror-world scene was visited or the saved flag
        // says it was already attacking. Player flashbacks are disabled in both cases, even when
        // the armour is gone.
        if (GameState.IsSceneVisitedAlready("Map_MirrorWorld03") || isArmourAttacking)
        {
            if (armour != null)
            {
                StartCoroutine(ArmourAttack());
            }

            DisablePlayerFlashbacking = true;
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        //Unlook logic

        if (armorIsLookingLeft && !isArmourAttacking)
        {
            float ang = Mathf.Abs(Quaternion.Angle(Player.Instance.transform.rotation, detectorToLookingLeft.transform.rotation));

            if (ang > 90)
            {
                armour.Animator.SetTrigger("LookNormal");
                armorIsLookingLeft = false;
            }
        }
        if (armorIsLookingRight && !isArmourAttacking)
        {
            float ang = Mathf.Abs(Quaternion.Angle(Player.Instance.transform.rotation, detectorToLookingRight.transform.rotation));

            if (ang > 90)
            {
                armour.Animator.SetTrigger("LookNormal");
                armorIsLookingRight = false;
            }
        }


        // Frames are toggled only when their state must change, so Activate and Deactivate are not
        // called every frame. All of this is skipped while doorsAreDeactivated is true.
        if (!doorsAreDeactivated)
        {
            if (doorToCloakRoom.IsPlayerCloseToUse())
            {
                if (!doorFrameToCloakRoom.IsActive)
                {
                    doorFrameToCloakRoom.Activate();
                }
            }
            else
            {
                if (doorFrameToCloakRoom.IsActive)
                {
                    doorFrameToCloakRoom.Deactivate();
                }
            }

            if (doorToStorageRoom.IsPlayerCloseToUse())
            {
                if (!doorFrameToStorageRoom.IsActive)
                {
                    doorFrameToStorageRoom.Activate();
                }
            }
            else
            {
                if (doorFrameToStorageRoom.IsActive)
                {
                    doorFrameToStorageRoom.Deactivate();
                }
            }
        }

        // Example: holding both items for about 1.02 seconds of accumulated frames pushes the
        // timer past 1, and the sequence starts once; the stored handle then blocks any further
        // start.
        if (!doorToStairsOpened && openingStairsPlot == null)
        {
            if (Player.Instance.HasPlayerItem(ItemCode.Mirror) && Player.Instance.HasPlayerItem(ItemCode.Crowbar))
            {
                timerForOpeningStarisDoors += Time.deltaTime;
                if (timerForOpeningStarisDoors > 1f)
                {
                    openingStairsPlot = StartCoroutine(OpenDoorsToStairs());
                }
            }
        }
    }

    private IEnumerator ArmourAttack()
    {
        if (Player.Instance.IsDemonMode)
        {
            yield return new WaitForSeconds(5);
        }

        isArmourAttacking = true;
        armourNavMeshObstacle.SetActive(false);
        armour.gameObject.layer = LayerHelper.EnemyLayer;

        armourUsable.CanBeUsed = false;
        armour.Agent.enabled = true;
        armour.AttackPlayer();

        yield return null;
    }

    /// <summary>
    /// Each branch matches one usable's GameObject, and only the first match runs.
    /// </summary>
    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        if (selectedObject == doorToCloakRoom.gameObject)
		{
			doorFrameToCloakRoom.Deactivate();

			// Stops Update from highlighting either door frame again while the scene change runs.
			doorsAreDeactivated = true;
			doorToCloakRoom.CanBeUsed = false;
			SceneChange(new Vector3(4.71f, 0.53f, -7.38f), 180f, "Map_CloakRoom", doorToCloakRoom.UseDelay());
		}
		else if (selectedObject == doorToStorageRoom.gameObject)
		{
            doorFrameToStorageRoom.Deactivate();

            doorsAreDeactivated = true;

            // The storage door opens only after the mirror cutscene; before that it just plays the
            // locked sound.
            if (mirrorCutIsDone)
            {
                doorToStorageRoom.CanBeUsed = false;
                SceneChange(new Vector3(-4.86f, 0.33f, 6.5f), 180f, "Map_StorageRoom", doorToStorageRoom.UseDelay());
            }
            else
            {
                PlayLockedDoorSoundEffect(0.5f);
			}
		}
		else if (selectedObject == sceneChangeToMirrorWorld.gameObject)
		{
            // The first use with the empowered mirror selected, or in demon mode, clears the
            // glass. A use after the one-second delay changes scene, first putting an empowered
            // mirror in hand away.
            if (isPortalActive)
            {
                sceneChangeToMirrorWorld.CanBeUsed = false;
                if (Player.Instance.ItemInHand == ItemCode.EmpoweredMirror)
                {
                    Player.Instance.UseNoneInHand();
                    Player.Instance.SetHandObjects();
                }
                SceneChange(new Vector3(-2.38f, 7, 0), 66f, "Map_MirrorWorld03", sceneChangeToMirrorWorld.UseDelay());
            }
            else
            {
                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror)|| Player.Instance.IsDemonMode)
                {
                    ActivatePortal();

                }
                else
                {
                    PlayNarration("HugeMirror");
                }
            }
		}
		else if(selectedObject == armourUsable.gameObject)
		{
			PlayNarration("YouAreSuspicious");
		}
		else if(selectedObject == doorsToStairsUsable.gameObject)
		{
			PlayLockedDoorSoundEffect(0.5f);
		}
		else if (selectedObject == doorsToHallUsable.gameObject)
		{
			PlayLockedDoorSoundEffect(0.5f);
		}
		else if (selectedObject == flowerUsable.gameObject)
		{
			PlayNarration("Nothing", 0.75f);
		}
		else if (selectedObject == paintingUsable.gameObject)
		{
			PlayNarration("PortraitOfaLady", 0.75f);
		}
    }

    /// <summary>
    /// Plays the zombie clip on an AudioSource added to the left door and waits for the clip's full
    /// length. It then opens both doors, unblocks the stairs changer and releases the zombie 0.3
    /// seconds later. The flag is set only after the zombie spawns, followed by narration and the
    /// input-specific help panel.
    /// </summary>
    private IEnumerator OpenDoorsToStairs()
    {
		AudioSource source = doorsToStairsLeft.gameObject.AddComponent <AudioSource>();
        source.clip = Resources.Load("Audio/CorridorToAtticZombieStairs") as AudioClip;
        source.Play();

        yield return new WaitForSeconds(source.clip.length);

        doorsToStairsUsable.Deactivated = true;
        doorsToStairsLeft.Open();
        doorsToStairsRight.Open();

        sceneChangerToStairs.IsBlockedToActivate = false;

        yield return new WaitForSeconds(0.3f);

        zombieForCrowbarTraining.gameObject.SetActive(true);
        zombieForCrowbarTraining.AttackPlayer();
        zombieForCrowbarTraining.DoAmbientSound();

        doorToStairsOpened = true;

        PlayNarration("IToldYouINeedMyGuns", 2f);

        helpCanvas.SetActive(true);

        if (Settings.IsControllerInput)
        {
            controllerHintPanel.SetActive(true);
        }
        else
        {
            mouseHintPanel.SetActive(true);
        }

        // Turns the player's defense back on so the zombie can be fought.
        Player.Instance.IsDefenseDisabled = false;
	}

    #region State Save Load

    /// <summary>
    /// We need it to load and save state
    /// </summary>
    public override void LoadState()
    {
        base.LoadState();

        if (savedState != null)
        {
            mirrorCutIsDone = (bool)this.savedState["MirrorCutIsDone"];
            doorToStairsOpened = (bool)this.savedState["DoorsToStairsOpened"];
            isArmourAttacking = (bool)this.savedState["ArmourAttacked"];
            zombieIsBeaten = (bool)this.savedState["ZombieIsBeaten"];
        }
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        //Always Add key, value to saveGameState dictionary to remember its state on revisit.
        currentState.Add("MirrorCutIsDone", mirrorCutIsDone);
        currentState.Add("DoorsToStairsOpened", doorToStairsOpened);
		currentState.Add("ArmourAttacked", isArmourAttacking);
        currentState.Add("ZombieIsBeaten", zombieIsBeaten);

        GameState.SaveState(ObjectID, currentState);
    }
	#endregion

	#region InventoryChanged

	/// <summary>
	/// Mutes the armour's walk sound while the inventory is open. InventoryModeOff restores it to
	/// full volume.
	/// </summary>
	public override void InventoryModeOn()
    {
        base.InventoryModeOn();
        if (armour != null)
        {
            armour.walkSound.volume = 0;
        }
    }

    public override void InventoryModeOff()
    {
        base.InventoryModeOff();

        if (armour != null)
        {
            armour.walkSound.volume = 1;
        }
    }

    /// <summary>
    /// when player chages item in hand, it activates some actions here
    /// </summary>
    public override void PlayerSelectedItemChanged()
    {
        // Before the mirror cut, the first bell selection only plays narration. The second starts
        // the unlock cutscene and removes the bell from the inventory. After the cut, the bell
        // only plays narration.
        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Bell))
        {
            Debug.Log("Using Bell item in Corridor to Attic");

            if (!mirrorCutIsDone)
            {
                if (!firstBellActionDone)
            {
                    Debug.Log("First bell using");
                firstBellActionDone = true;
                
                    PlayNarrationSequence("Nothing", "Yet");
                }
                else
                {
                    Debug.Log("Second bell using");
                    StartCoroutine(DoorUnlockingCutScene());
                    //We don't need bell anymore
                    Player.Instance.Inventory.RemoveSelectedItem();
                }
            }
            else
            {
                PlayNarration("Nothing", 2f);
            }
        }
        else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key1))
        {
            // Key1 near any of the four corridor doors only gives the "too small" reaction with
            // the locked sound; elsewhere nothing happens.
            if (doorToStorageRoom.IsPlayerCloseToUse() || doorToCloakRoom.IsPlayerCloseToUse() || doorsToHallUsable.IsPlayerCloseToUse() || doorsToStairsUsable.IsPlayerCloseToUse())
            {
                Player.Instance.PlayPhrase(VoicePhraseCode.Ahhh);
				PlayNarration("ThisKeyIsTooSmallForThisLock");
                PlayLockedDoorSoundEffect();
            }
        }
    }

    #endregion

    /// <summary>
    /// cut scene of telling that door lock is unlocked from evil priest's view
    /// </summary>
    /// <returns></returns>
    private IEnumerator DoorUnlockingCutScene()
    {
        // Takes user control away for the whole sequence. After 1 second it stops the music, turns
        // the player to the mirror and switches the normal view colliders for the mirror camera,
        // rotated to 90 degrees yaw. It then slides the black wall to z 7 over 2 seconds and shows
        // the priest. At about 13 seconds it restores the camera to 270 degrees and the wall to z
        // 5.
        GameManager.Instance.DisableUserControl();
        yield return new WaitForSeconds(1f);

        MusicManager.Instance.FadeOutAndStopMusic();
        Player.Instance.TurnTo(mirrorPortal); //Показать, что сначала игрок смотрит в зеркало
        doorFrameToCloakRoom.Deactivate();
		doorFrameToStorageRoom.Deactivate();
		doorsAreDeactivated = true;

        foreach (CameraViewTriggerMultipleCollider item in normalCamColliders)
        {
            item.gameObject.SetActive(false);
        }

        mirrorSceneCamCollider.gameObject.SetActive(true);
        mirrorSceneCamCollider.ForcedActivation();

        mirrorCameraObj.transform.localRotation = Quaternion.Euler(12.49f, 90, 0f);
        LeanTween.moveLocalZ(mirroredWall, 7f, 2f); //It is black wall

        EnableEvilPadre(); //He shows hand gesture to Player

        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoDelayedVibration(true, true, 0.2f, 2f, 0.5f);
        }

        yield return new WaitForSeconds(5.0f);

        Player.Instance.FireAnimatorTrigger("LookOver");
        yield return new WaitForSeconds(5f);

        evilPadreMirrorChar.SetActive(false);
        MusicManager.Instance.PlayInGameBgMusic();
        Player.Instance.PlayNon3DCustomSoundFX(MusicManager.Instance.doorUnlock);
        // The storage door frame lights up right after the unlock sound.
        doorFrameToStorageRoom.Activate();
        yield return new WaitForSeconds(2f);
        mirrorCameraObj.transform.localRotation = Quaternion.Euler(12.49f, 270, 0f);
        LeanTween.moveLocalZ(mirroredWall, 5f, 0.5f);

        mirrorSceneCamCollider.gameObject.SetActive(false);

        foreach (CameraViewTriggerMultipleCollider item in normalCamColliders)
        {
            item.gameObject.SetActive(true);
        }

        // Setting this flag lets the storage door open. Clearing doorsAreDeactivated lets Update
        // highlight the door frames again.
        mirrorCutIsDone = true;
		doorsAreDeactivated = false;

        GameManager.Instance.EnableUserControl();

        PlayNarration("WhoWasThat");

        // Waits each frame until the "WhoWasThat" narration ends, then starts the background music
        // again.
        while (IsNarrationPlaying())
        {
            yield return null;
        }

        MusicManager.Instance.PlayInGameBgMusic();

        yield return null;
    }

    /// <summary>
    /// This bloke walks to door, opens it - to show another bell
    /// </summary>
    private void EnableEvilPadre()
    {
        evilPadreMirrorChar.SetActive(true);
        var padre = evilPadreMirrorChar.GetComponent<EvilPadre>();
		// Cleared before StartToMove, so movement begins from this call rather than the priest's
		// own start.
		padre.moveOnStart = false;

		padre.StartToMove(1.0f);
    }

    /// <summary>
    /// Overrides base logic, adds custom logic, when enemy dies
    /// </summary>
    /// <param name="enemy"></param>
    public override void EnemyDied(EnemyBase enemy)
    {
        base.EnemyDied(enemy);

        // Any enemy death hides the help panel that OpenDoorsToStairs showed.
        if (helpCanvas.activeSelf)
        {
            helpCanvas.SetActive(false);
        }

        // An armour kill clears the attacking flag, so a later save stores false, and permanently
        // deactivates its usable.
        if (enemy == armour)
        {
            isArmourAttacking = false;
            armourUsable.Deactivated = true;

            AchievementUnlock("ACH_JOUST_MASTER", 3f);
        }

        // The zombie field is null-checked here, as in ApplyStateAfterLoadedItems.
        if (zombieForCrowbarTraining != null && enemy.gameObject == zombieForCrowbarTraining.gameObject)
        {
            zombieIsBeaten = true;

            AchievementUnlock("ACH_FIRST_ZOMBIEKILL", 2f);
        }

		// Only the training zombie and the randomly spawned enemy get this turn. The check reads
		// the y component of the rotation quaternion, which lies between -1 and 1, not an angle in
		// degrees.
		if ((zombieForCrowbarTraining != null && enemy.gameObject == zombieForCrowbarTraining.gameObject) || enemy == spawnedRandomEnemy)
		{
			if (enemy.gameObject.transform.rotation.y < 0)
            {
                if (enemy.gameObject.transform.rotation.y > -180f)
                {
                    LeanTween.rotateY(enemy.gameObject, -100f, 1f);
                }
                else
                {
                    LeanTween.rotateY(enemy.gameObject, 100f, 1f);
                }
            }
            else
            {
                LeanTween.rotateY(enemy.gameObject, 100f, 1f);
            }
        }
    }

    /// <summary>
    /// Fades the emission and both glass materials to transparent over up to 1.5 seconds. Entry
    /// through the portal is allowed after 1 second.
    /// </summary>
    private void ActivatePortal()
    {
        RemoveEmission(mirrorGlass, 0.75f);
        MakeTransparent(mirrorGlass, 1.5f);
        MakeTransparent(mirrorRenderingGlass, 1f);
        SuperInvoke.Run(() =>
        {
            isPortalActive = true;
        },
     1f);
    }

    private void DeActivatePortal()
    {
        RemoveEmission(mirrorGlass, 0.75f);
        MakeOpaque(mirrorGlass, 1.5f);
        MakeOpaque(mirrorRenderingGlass, 1f);
        SuperInvoke.Run(() =>
        {
            isPortalActive = false;
        },
     1f);
    }

    /// <summary>
    /// The use cursor appears on the hall or stairs doors only while one of the six keys is
    /// selected. On the mirror it appears when the portal could be activated.
    /// </summary>
    public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {
        if (usableObject == doorsToHallUsable || usableObject == doorsToStairsUsable)
        {
            return Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key1) || Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key2) || Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key3)
                || Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key4) || Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key5) || Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key6);

        }
        else if (usableObject == sceneChangeToMirrorWorld)
        {
            return Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror) || Player.Instance.IsDemonMode;
        }

        return false;
    }
/// <summary>
/// Random enemies are possible only after the zombie is beaten, the armour is gone and the horror
/// corridor was visited. Random.Range(0, 10) returns integers 0 to 9, so values 3 to 9 spawn one: 7
/// chances in 10.
/// </summary>
protected override bool ShouldSpawnRandomEnemy()
    {
        if (zombieIsBeaten && armour == null && GameState.IsSceneVisitedAlready("Map_CorridorOfHorror"))
        {
            return Random.Range(0, 10) > 2;
        }

        return false;
    }
    

    /// <summary>
    /// Waits the given delay, then for any narration to finish, and unlocks the achievement only if
    /// it is not already unlocked.
    /// </summary>
    private void AchievementUnlock(string achievementID, float delay = 0f)
    {
        StartCoroutine(DoAchievemenUnlock(delay, achievementID));
    }

    private IEnumerator DoAchievemenUnlock(float delay, string achievementID)
    {
        yield return new WaitForSeconds(delay);
        while (IsNarrationPlaying())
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
