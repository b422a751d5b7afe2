/*
 * Runs the hall scene around a projector-bound enemy. While the projector is on, the lights are
 * off, chains lock the scene changers and the enemy is shown; using the Super8Cap item on the
 * projector kills the enemy. Its death restores the lights, unlocks the exits, resets the camera
 * view and starts a shaking secret door that only the PoundingBox item opens. Door usables open
 * doors and change scene after delays taken from each usable, writing the spawn position and
 * rotation to PersistentStateHelper first. LoadState restores door and shake state, and
 * ApplyStateAfterLoadedItems rebuilds the scene from them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JacobGames.SuperInvoke;
using System;
using Random = UnityEngine.Random;

public class Hall : SceneBase
{
    public PlayerDetectorCollider[] stairsColliders;

    //if player in doorway.
    public PlayerDetectorCollider firePlayerDetector;

    public UsableObject doorCorridorToAtticUsable;

    public UsableObject doorToBallRoomUsable;

    public UsableObject doorToCorridorToDiningRoomUsable;

    public UsableObject doorToCorridorOfHorrorUsable;

    public UsableObject sonataOfHealingUsable;

    public Door[] doorsCorridorToAttic;

    public Door[] doorsToBallRoom;

    public Door[] doorsToCorridorToDiningRoom;

    public Door[] doorsToCorridorOfHorror;

    public GameObject[] lights;

    //fire fadein- set active initially, animatorina
    public GameObject fireplace;

    public GameObject damnation;

    public GameObject secretDoor;

    /// <summary>
    /// Hidden while the enemy lives and shown again when it dies, together with the chains toggle.
    /// </summary>
    public GameObject[] sceneChangersToLock;

    public UsableObject secretDoorUsable;

    public GameObject chains;

    //zin efekti
    public GameObject chainDisableEffect;

    public GameObject cutSceneCameraPath;

    // anim bitince default görelim
    public CameraViewTriggerMultipleCollider defaultCamView;

    public GameObject super8Cap;

    public GameObject projectorRoot;

    //Usable, single
    public UsableObject super8Usable;

    //Super8Projector'un sesidir, loop loop...!
    public AudioClip super8SoundClip;

    public GameObject sonataOfHealingItem;

    Animator fireplaceAnim;
    bool fadeLights;
    /// <summary>
    /// Null when damnation is not assigned.
    /// </summary>
    Damnation damn;
    AudioSource super8Sound;

    /// <summary>
    /// Saved and restored across visits. While it is true, the ShakeSecretDoor loop keeps running
    /// and the secret door requires the PoundingBox item.
    /// </summary>
    private bool isSecretDoorShaking;

    public override void Awake()
    {
        base.Awake();
        fireplaceAnim = fireplace.GetComponent<Animator>();
        if (damnation != null)
        {
            damn = damnation.GetComponent<Damnation>();
        }
        cutSceneCameraPath.SetActive(false);
        super8Sound = gameObject.AddComponent<AudioSource>();
        super8Sound.clip = super8SoundClip;
        super8Sound.loop = true;
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();
        super8Sound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

        // Deals 1 damage each time the detector reports the player in the doorway, without block
        // or hit animations.
        firePlayerDetector.AddActionForPlayerEntersOrStays(() =>
        {
            Player.Instance.GetHitWithoutBlockingAndHitAnims(1, firePlayerDetector.gameObject);
        });

        // Every stairs collider marks the player as on the stairs on enter or stay, and off them
        // on exit.
        foreach (var item in stairsColliders)
        {
            item.AddActionForPlayerEntersOrStays(() =>
            {
                Player.Instance.IsOnStairs();
            });
            item.AddActionForPlayerExit(() =>
            {
                Player.Instance.IsOffStairs();
            });
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// First-visit setup of the enemy: the exits lock only after one second, then the narration
    /// plays. DamnationSpawnedState does the same steps at once on later visits and plays the
    /// enemy-arrived effect instead of the narration.
    /// </summary>
    IEnumerator SpawnDamnation()
    {
        DisablePlayerFlashbacking = true;
        TurnOffLights();
        damnation.SetActive(true);

        yield return new WaitForSeconds(1);

        LockSceneChangers();


        PlayNarration("ThatLooksReallyBad");
        yield return null;
    }

    void DamnationSpawnedState()
    {
        DisablePlayerFlashbacking = true;
        TurnOffLights();
        damnation.SetActive(true);
        LockSceneChangers();
        MusicManager.Instance.PlayEnemyArrivedEffect();
    }

    void TurnOffLights()
    {
        for (int i = 0; i < lights.Length; i++)
        {
            var item = lights[i];
            item.SetActive(false);

        }
    }

    void TurnOnLights()
    {
        for (int i = 0; i < lights.Length; i++)
        {
            var item = lights[i];
            item.SetActive(true);

        }
        if (fireplace.activeSelf)
        {
            fireplaceAnim.SetTrigger("FadeIn");
        }
    }

    /// <summary>
    /// Compares the clicked object with each usable's game object in turn; the first match is
    /// handled.
    /// </summary>
    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);
        if (selectedObject == doorCorridorToAtticUsable.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                CorridorHallDoors();
            }, doorCorridorToAtticUsable.UseDelay(0));
        }
        else if (selectedObject == doorToBallRoomUsable.gameObject)
        {
            PlayLockedDoorSoundEffect();
        }

        else if (selectedObject == doorToCorridorToDiningRoomUsable.gameObject)
        {
            // CanBeUsed is cleared before any delayed step. Only the first door half's IsOpened is
            // checked; if it is closed, both halves open at UseDelay(0.3) and navigation follows
            // at UseDelay(0.8).
            doorToCorridorToDiningRoomUsable.CanBeUsed = false;
            if (doorsToCorridorToDiningRoom[0].IsOpened)
            {
                SuperInvoke.Run(() =>
                {
                    NavigateToCorridorToDiningRoom();
                }, doorToCorridorToDiningRoomUsable.UseDelay(0));
            }
            else
            {
                SuperInvoke.Run(() =>
                {
                    doorsToCorridorToDiningRoom[0].Open();
                    doorsToCorridorToDiningRoom[1].Open();
                }, doorToCorridorToDiningRoomUsable.UseDelay(0.3f));
                SuperInvoke.Run(() =>
                {
                    NavigateToCorridorToDiningRoom();
                }, doorToCorridorToDiningRoomUsable.UseDelay(0.8f));

            }
        }
        else if (selectedObject == doorToCorridorOfHorrorUsable.gameObject)
        {
            // Same open-then-navigate sequence as the dining room door.
            doorToCorridorOfHorrorUsable.CanBeUsed = false;
            if (doorsToCorridorOfHorror[0].IsOpened)
            {
                SuperInvoke.Run(() =>
                {
                    NavigateToCorridorOfHorror();
                }, doorToCorridorOfHorrorUsable.UseDelay(0));
            }
            else
            {
                SuperInvoke.Run(() =>
                {
                    doorsToCorridorOfHorror[0].Open();
                    doorsToCorridorOfHorror[1].Open();
                }, doorToCorridorOfHorrorUsable.UseDelay(0.3f));
                SuperInvoke.Run(() =>
                {
                    NavigateToCorridorOfHorror();
                }, doorToCorridorOfHorrorUsable.UseDelay(0.8f));

            }
        }

        else if (selectedObject == secretDoorUsable.gameObject)
        {
            // While the door shakes, it needs the PoundingBox. Using it consumes the item, clears
            // the flag so ShakeSecretDoor exits at its next loop check, and unlocks the
            // achievement before navigating. When the door is not shaking, it leads straight to
            // the secret room.
            if (isSecretDoorShaking)
            {
                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.PoundingBox))
                {
                    Player.Instance.Inventory.RemoveSelectedItem();
                    secretDoorUsable.CanBeUsed = false;
                    isSecretDoorShaking = false;
                    AchievementUnlock("ACH_NO_MORE_POUNDING");
                    SuperInvoke.Run(() =>
                    {
                        NavigateToSecretRoom();
                    }, secretDoorUsable.UseDelay());
                }
                else
                {
                    PlayNarration("SomehowThisLooksFamiliar", 0.5f);
                }
            }
            else
            {
                secretDoorUsable.CanBeUsed = false;
                SuperInvoke.Run(() =>
                {
                    NavigateToSecretRoom();
                }, secretDoorUsable.UseDelay());
            }
        }

        else if (selectedObject == super8Usable.gameObject)
        {
            // Throwing stops at once if the enemy is alive. After the usable's delay, the cap is
            // consumed, the enemy dies and the projector is switched off. Deactivated is the flag
            // later visits read to keep the projector off.
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Super8Cap))
            {
                super8Usable.CanBeUsed = false;
                if (damn != null && damn.IsAlive)
                {
                    damn.StopThrowing();
                }
                SuperInvoke.Run(() =>
                {
                    Player.Instance.Inventory.RemoveSelectedItem();
                    damn.Die(transform.position);
                    TurnOffSuper8Projector();
                    super8Usable.Deactivated = true;
                }, super8Usable.UseDelay());
            }
            else
            {
                PlayNarration("ICannotSwitchThisOff", super8Usable.UseDelay());
            }
        }
        else if (selectedObject == sonataOfHealingUsable.gameObject)
        {
            // Deactivated is set before the delay; ApplyStateAfterLoadedItems reads it to keep the
            // sonata item hidden on later visits.
            sonataOfHealingUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.SonataOfHealing);
                sonataOfHealingItem.SetActive(false);
            }, sonataOfHealingUsable.UseDelay());

        }
    }


    /// <summary>
    /// Stops the loop, shows the cap, hides the projector and reveals the fireplace with a fade-in.
    /// ApplyStateAfterLoadedItems calls it to rebuild this state on return.
    /// </summary>
    void TurnOffSuper8Projector()
    {
        if (super8Sound.isPlaying)
        {
            super8Sound.Stop();
        }
        super8Cap.SetActive(true);
        projectorRoot.SetActive(false);
        fireplace.SetActive(true);
        fireplaceAnim.SetTrigger("FadeIn");
    }

    void LockSceneChangers()
    {
        chains.SetActive(true);
        foreach (var item in sceneChangersToLock)
        {
            item.SetActive(false);
        }
    }
    /// <summary>
    /// Unlocking also shows the chain-disable effect, which locking does not hide again.
    /// </summary>
    void UnLockSceneChangers()
    {
        chains.SetActive(false);
        chainDisableEffect.SetActive(true);
        foreach (var item in sceneChangersToLock)
        {
            item.SetActive(true);
        }
    }

    /// <summary>
    /// Each Navigate method writes the spawn position and Y rotation before calling
    /// NavigateToScene.
    /// </summary>
    void NavigateToSecretRoom()
    {
        PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(2.01f, 0.57f, -8.983f);
        PersistentStateHelper.TargetScenePlayerStartYRotation = 0;
        Player.Instance.NavigateToScene("Map_SecretRoom");
    }

    void NavigateToCorridorOfHorror()
    {
        PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(-20, -4.82f, 4.76f);
        PersistentStateHelper.TargetScenePlayerStartYRotation = 100;
        Player.Instance.NavigateToScene("Map_CorridorOfHorror");
    }

    void NavigateToCorridorToDiningRoom()
    {
        PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(10.59f, 0.69f, -4.51f);
        PersistentStateHelper.TargetScenePlayerStartYRotation = -90;
        Player.Instance.NavigateToScene("Map_CorridorToDiningRoom");
    }
    /// <summary>
    /// Opens both attic door halves, records the door in persistent memory, and changes scene after
    /// 1.5 seconds.
    /// </summary>
    void CorridorHallDoors()
    {
        doorsCorridorToAttic[0].Open();
        doorsCorridorToAttic[1].Open();
        Player.Instance.PushToPersistentMemory("DoorHall_CorridorToAtticUsable", true);
        SuperInvoke.Run(() =>
        {

            PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(20.26f, 0.6f, -5.27f);
            PersistentStateHelper.TargetScenePlayerStartYRotation = -90;
            Player.Instance.NavigateToScene("Map_CorridorToAttic");

        }, 1.5f);
    }

    void BallRoomHallDoors()
    {
        doorsToBallRoom[0].Open();
        doorsToBallRoom[1].Open();
        SuperInvoke.Run(() =>
        {
            //tekrar açýlmasý için...
            Player.Instance.PushToPersistentMemory("DoorHall_BallRoomUsable", false);
            PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(-10f, 0.26f, -5.59f);
            PersistentStateHelper.TargetScenePlayerStartYRotation = 0;
            Player.Instance.NavigateToScene("Map_BallRoom");
        }, 1.5f);
    }

    /// <summary>
    /// The projector's Deactivated flag picks the branch. When it is off, the fireplace state is
    /// restored and the secret door shown. When it is on, the enemy is set up (with delay and
    /// narration only on the first visit), the projector loop plays and the secret door stays
    /// hidden. A saved shake flag restarts the shake loop.
    /// </summary>
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
        if (isSecretDoorShaking)
        {
            StartCoroutine(ShakeSecretDoor());
        }

        if (super8Usable.Deactivated)
        {
            TurnOffSuper8Projector();
            secretDoorUsable.gameObject.SetActive(true);
        }
        else
        {
            if (isFirstVisitOnScene)
            {
                StartCoroutine(SpawnDamnation());
            }
            else
            {
                DamnationSpawnedState();
            }

            super8Sound.Play();
            secretDoorUsable.gameObject.SetActive(false);
        }

        if (sonataOfHealingUsable.Deactivated)
        {
            sonataOfHealingItem.SetActive(false);
        }
    }

    /// <summary>
    /// The ballroom doors start open when their memory key exists; the other door pairs start open
    /// when the player arrives from the corridor behind them. isSecretDoorShaking is read only when
    /// a saved state exists, so a first visit keeps false.
    /// </summary>
    public override void LoadState()
    {
        base.LoadState();
        if (Player.Instance.GetFromPersistentMemory("DoorBallRoom_ToHall") != null)
        {
            doorsToBallRoom[0].isInitiallyOpened = true;
            doorsToBallRoom[1].isInitiallyOpened = true;
        }
        if (PersistentStateHelper.PreviousSceneName == "Map_CorridorToDiningRoom")
        {
            doorsToCorridorToDiningRoom[0].isInitiallyOpened = true;
            doorsToCorridorToDiningRoom[1].isInitiallyOpened = true;
        }
        if (PersistentStateHelper.PreviousSceneName == "Map_CorridorOfHorror")
        {
            doorsToCorridorOfHorror[0].isInitiallyOpened = true;
            doorsToCorridorOfHorror[1].isInitiallyOpened = true;
        }


        if (savedState != null)
        {
            isSecretDoorShaking = (bool)savedState["isSecretDoorShaking"];
        }
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // This is the key LoadState reads back.
        currentState.Add("isSecretDoorShaking", isSecretDoorShaking);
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

    /// <summary>
    /// While damnation is assigned, zombiesAlive drops for every enemy death, including the death
    /// of damn itself.
    /// </summary>
    public override void EnemyDied(EnemyBase enemy)
    {
        base.EnemyDied(enemy);
        if (damnation != null)
        {
            damn.zombiesAlive--;
        }

        if (enemy == damn)
        {
            TurnOnLights();
            UnLockSceneChangers();
            // The camera view colliders stay off for one second, then are re-enabled with the
            // default view forced active.
            DisableCamViewColliders();
            SuperInvoke.Run(() =>
            {
                EnableCamViewColliders();
                defaultCamView.ForcedActivation();
            }, 1);
            // The flag is set at once, but shaking starts about 9 seconds later: the 6 second
            // delay here plus the 3 second wait in ShakeSecretDoor. The achievement's 3 second
            // delay is further held until this narration ends.
            isSecretDoorShaking = true;
            PlayNarration("ThisWasTheHardestHittingMovie");

            AchievementUnlock("ACH_GHOST_BUSTER", 3);
            SuperInvoke.Run(() =>
            {
                StartCoroutine(ShakeSecretDoor());
            }, 6);

            secretDoorUsable.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Random enemies spawn only once the projector is off.
    /// </summary>
    protected override bool ShouldSpawnRandomEnemy()
    {
        if (super8Usable.Deactivated)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// One cycle rocks the door to 3, -3, 3 and back to 0 degrees around Z, vibrating on each step
    /// when vibration is enabled. The steps take 1.1 seconds, then the loop pauses 4 to 10 seconds.
    /// The flag is checked only at the top, so clearing it lets the current cycle and pause finish
    /// first.
    /// </summary>
    IEnumerator ShakeSecretDoor()
    {
        yield return new WaitForSeconds(3);

        while (isSecretDoorShaking)
        {
            secretDoor.GetComponent<AudioSource>().Play();
            LeanTween.rotateZ(secretDoor, 3, 0.3f).setEaseShake();
            if (Player.Instance.GetControllerVibration.enabled)
            {
                Player.Instance.GetControllerVibration.DoVibration(true, true, 0.2f, 0.3f);
            }

            yield return new WaitForSeconds(0.4f);

            LeanTween.rotateZ(secretDoor, -3, 0.3f).setEaseShake();
            if (Player.Instance.GetControllerVibration.enabled)
            {
                Player.Instance.GetControllerVibration.DoVibration(true, true, 0.2f, 0.3f);
            }
            yield return new WaitForSeconds(0.3f);

            LeanTween.rotateZ(secretDoor, 3, 0.3f).setEaseShake();
            if (Player.Instance.GetControllerVibration.enabled)
            {
                Player.Instance.GetControllerVibration.DoVibration(true, true, 0.2f, 0.3f);
            }
            yield return new WaitForSeconds(0.4f);

            LeanTween.rotateZ(secretDoor, 0, 0.3f).setEaseShake();
            if (Player.Instance.GetControllerVibration.enabled)
            {
                Player.Instance.GetControllerVibration.DoVibration(true, true, 0.2f, 0.3f);
            }

            yield return new WaitForSeconds(Random.Range(4f, 10f));
        }
    }

    /// <summary>
    /// Waits out the delay, then frame by frame until no narration plays, and unlocks only if the
    /// achievement is still locked.
    /// </summary>
    void AchievementUnlock(string achievementID, float delay = 0)
    {
        StartCoroutine(DoAchievemenUnlock(delay,achievementID));
    }

    IEnumerator DoAchievemenUnlock(float delay,string achievementID)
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
