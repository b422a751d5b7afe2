/*
 * Runs the corridor scene with a stone face that blows the player back whenever they step into its
 * detectors, until the empowered mirror is used on the wall mirror. That use walks the player to a
 * stand point, pushes the face away and opens a mirror portal to the mirror world; the portal flag
 * is the only state this scene saves. Update lights the two door frames as the player comes close
 * and gates the cellar door on the portal. The push is a coroutine started from detector callbacks
 * registered in ApplyStateAfterLoadedItems and ended by PushStop after 3 s. LateUpdate keeps the
 * wind animation in step with it and stops it if the player dies.
 */
using JacobGames.SuperInvoke;
using System.Collections;
using UnityEngine;

public class CorridorOfJoy : SceneBase
{
    public UsableObject doorUsableStudyRoom;
    public UsableObject doorUsableRoomWithWindows;
    public UsableObject doorUsableCorridorToCellar;
    public UsableObject mirrorUsable;
    public PlayerDetectorCollider stoneFaceDetectorEnter;
    public PlayerDetectorCollider stoneFaceDetectorEnter2;
    public Door doorToCorridorToCellar;
    public GameObject windCollisionEffect;
    public GameObject mirrorEffect;
    public GameObject mirrorCameraFace;
    public GameObject mirrorCameraNormal;
    public MeshRenderer stoneFaceRenderer;
    public MeshRenderer stoneFaceBGPortalLayer;
    public GameObject pushToPos;
    public Transform mirrorMirroringStandPos;
    public CameraViewTriggerMultipleCollider camViewForMirroring;
    public ParticleSystem stoneFaceFogEffect;
    public Zombie zombie1;
    public MeshRenderer mirrorGlass;
    public MeshRenderer mirrorRenderingGlass;
    public ActiveDoorFrame doorFrameToStudyRoom;
    public ActiveDoorFrame doorFrameToRoomWW;

    /// <summary>
    /// Handle of the running PushBack coroutine, so LateUpdate can stop it when the player dies.
    /// </summary>
    Coroutine pushBackRutin;
    Animator playerAnimator;
    /// <summary>
    /// True from the start of a push until PushStop; it blocks a new push while one is running and
    /// drives the WindBlow animator flag.
    /// </summary>
    bool isPushing;
    /// <summary>
    /// Set when the mirror is clicked with the empowered mirror selected, so PushStop can explain
    /// why the mirror could not be reached.
    /// </summary>
    bool tryingToUseHandMirror;
    bool isPortalActive;
    bool isInPushingDetector;

    public AudioSource windblowSound;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        if (Player.Instance != null)
        {
            playerAnimator = Player.Instance.GetComponent<Animator>();
        }

        // The face and its portal layer begin faded out and become visible only while pushing or
        // during the mirror sequence.
        MakeTransparent(stoneFaceRenderer, 1);
        MakeMirrorPortalTransparent(stoneFaceBGPortalLayer, 1);
    }

    public override void Update()
    {
        base.Update();

        // The cellar door is only usable once the portal is active.
        doorUsableCorridorToCellar.CanBeUsed = isPortalActive;

        if (!Player.Instance.IsAlive)
        {
            isPushing = false;
            playerAnimator.SetBool("WindBlow", false);
        }

        // Each door frame is activated while the player is close enough to use its door and
        // deactivated otherwise, calling only when the state changes.
        if (doorUsableStudyRoom.IsPlayerCloseToUse())
        {
            if (!doorFrameToStudyRoom.IsActive)
            {
                doorFrameToStudyRoom.Activate();
            }
        }
        else
        {
            if (doorFrameToStudyRoom.IsActive)
            {
                doorFrameToStudyRoom.Deactivate();
            }
        }

        if (doorUsableRoomWithWindows.IsPlayerCloseToUse())
        {
            if (!doorFrameToRoomWW.IsActive)
            {
                doorFrameToRoomWW.Activate();
            }
        }
        else
        {
            if (doorFrameToRoomWW.IsActive)
            {
                doorFrameToRoomWW.Deactivate();
            }
        }
    }

    /// <summary>
    /// Copies isPushing to the WindBlow flag each frame while the player lives; after death it
    /// cancels every LeanTween tween and stops the push coroutine.
    /// </summary>
    private void LateUpdate()
    {
        if (Player.Instance != null && Player.Instance.IsAlive)
        {
            playerAnimator.SetBool("WindBlow", isPushing);
        }
        else
        {
            LeanTween.cancelAll();
            if (pushBackRutin != null)
            {
                StopCoroutine(pushBackRutin);
            }
        }
    }

    /// <summary>
    /// The wind starts 0.5 s after the face appears: the NavMeshAgent is turned off so the 3 s
    /// tween to pushToPos can move the player, and PushStop is scheduled for the same 3 s. Any call
    /// while a push runs does nothing.
    /// </summary>
    public IEnumerator PushBack()
    {
        if (!isPushing)
        {
            isPushing = true;

            mirrorCameraFace.SetActive(true);

            MakeOpaque(stoneFaceRenderer, 1);
            MakeMirrorPortalOpaque(stoneFaceBGPortalLayer, 1);

            yield return new WaitForSeconds(0.5f);

            windCollisionEffect.SetActive(true);
            playerAnimator.SetBool("WindBlow", true);
            Player.Instance.GetAgent().enabled = false;
            LeanTween.move(Player.Instance.gameObject, pushToPos.transform.position, 3f);
            LeanTween.rotateY(Player.Instance.gameObject, -90f, 1f);
            Player.Instance.DisablePlayerMovement();

            SuperInvoke.Run(() => { PushStop(); }, 3f);

            if (Player.Instance.GetControllerVibration.enabled)
            {
                Player.Instance.GetControllerVibration.DoVibration(true, true, 0.4f, 2.8f);
            }

            windblowSound.Play();
        }
        yield return null;
    }

    /// <summary>
    /// If the player died mid-push, only the flag and sound are reset. Otherwise it restores what
    /// PushBack and EnteredIntoStoneFaceDetector took away, with the agent only in navmesh mode,
    /// fades the face out and swaps the face camera back after 1 s.
    /// </summary>
    public void PushStop()
    {
        if (isPushing)
        {
            isPushing = false;
            windblowSound.Stop();
            if (Player.Instance != null && Player.Instance.IsAlive)
            {
                if (!Player.Instance.IsDirectCharacterMovement)
                {
                    Player.Instance.GetAgent().enabled = true;
                }
                Player.Instance.EnablePlayerMovement();
                GameManager.Instance.EnableUserControl();
                if (!Player.Instance.IsDirectCharacterMovement)
                {
                    Player.Instance.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
                }
                stoneFaceFogEffect.Play();

                MakeTransparent(stoneFaceRenderer, 1);
                MakeMirrorPortalTransparent(stoneFaceBGPortalLayer, 1);

                EnableSceneObjectWithDelay(mirrorCameraNormal, 1);
                DisableSceneObjectWithDelay(mirrorCameraFace, 1);

                playerAnimator.SetBool("WindBlow", false);

                if (tryingToUseHandMirror)
                {
                    PlayNarration("ICantGetEnoughClose");
                    tryingToUseHandMirror = false;
                }
            }
        }
    }

    /// <summary>
    /// Fades the mirror glass over 1.5 s and slides the rendering glass to x -10.054 after a 2 s
    /// delay; the flag is set at once, so it is already true for the next Update.
    /// </summary>
    void ActivatePortal()
    {
        RemoveEmission(mirrorGlass, 0.75f);
        MakeTransparent(mirrorGlass, 1.5f);
        LeanTween.moveX(mirrorRenderingGlass.gameObject, -10.054f, 1.5f).delay = 2;

        isPortalActive = true;
    }

    /// <summary>
    /// Hand object is set to None and refreshed before the mirror is selected, and refreshed again
    /// 0.5 s later. The player is walked by NavMeshAgent to within 3 units of the stand point and
    /// turned to the mirror; the agent is switched on for this in direct-movement mode and off
    /// again after. The face then slides to x 5 over 2 s before control returns.
    /// </summary>
    IEnumerator DeactivateStoneFace()
    {
        GameManager.Instance.DisableUserControl();
        DisableCamViewColliders();

        camViewForMirroring.gameObject.SetActive(true);
        camViewForMirroring.ForcedActivation();

        Player.Instance.SwitchHandObject(ItemCode.None);
        Player.Instance.SetHandObjects();
        Player.Instance.SwitchHandObject(ItemCode.EmpoweredMirror);

        yield return new WaitForSeconds(0.5f);

        Player.Instance.SetHandObjects();

        Player.Instance.IsPreparingToAdjustPosition = true;
        if (Player.Instance.IsDirectCharacterMovement)
        {
            Player.Instance.GetAgent().enabled = true;
        }

        Player.Instance.GetAgent().ResetPath();
        Player.Instance.SetAgentDestinationPos(mirrorMirroringStandPos.transform.position);
        while (Vector3.Distance(Player.Instance.transform.position, mirrorMirroringStandPos.position) > 3f)
        {
            yield return null;
        }
        Player.Instance.GetAgent().ResetPath();
        Player.Instance.TurnTo(mirrorUsable.gameObject);
        while (!Player.Instance.IsLookingAt(mirrorUsable.gameObject))
        {
            yield return null;
        }
        if (Player.Instance.IsDirectCharacterMovement)
        {
            Player.Instance.GetAgent().enabled = false;
        }
        Player.Instance.IsPreparingToAdjustPosition = false;

        mirrorCameraFace.SetActive(true);
        MakeOpaque(stoneFaceRenderer, 1);
        MakeMirrorPortalOpaque(stoneFaceBGPortalLayer, 1);
        Player.Instance.FireAnimatorTrigger("TorchSetFire");

        yield return new WaitForSeconds(0.5f);

        LeanTween.moveX(stoneFaceRenderer.gameObject, 5f, 2);

        yield return new WaitForSeconds(1.5f);

        MakeMirrorPortalTransparent(stoneFaceBGPortalLayer, 1);
        EnableSceneObjectWithDelay(mirrorCameraNormal, 1);
        mirrorCameraFace.SetActive(false);
        Player.Instance.UseNoneInHand();
        Player.Instance.SetHandObjects();
        if (Player.Instance.IsDirectCharacterMovement)
        {
            Player.Instance.GetAgent().enabled = false;
        }
        GameManager.Instance.EnableUserControl();
        EnableCamViewColliders();

        camViewForMirroring.gameObject.SetActive(false);
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        if (selectedObject == doorUsableStudyRoom.gameObject)
        {
            doorFrameToStudyRoom.Deactivate();
            SceneChange(new Vector3(-5.75f, 0.4f, 7.74f), 180f, "Map_StudyRoom", doorUsableStudyRoom.UseDelay());
        }
        else if (selectedObject == doorUsableRoomWithWindows.gameObject)
        {
            doorFrameToRoomWW.Deactivate();
            SceneChange(new Vector3(0.61f, 0.31f, -19.46f), 0f, "Map_RoomWithWindows", doorUsableRoomWithWindows.UseDelay());
        }
        else if (selectedObject == doorUsableCorridorToCellar.gameObject)
        {
            // The door opens 1 s in, while the scene change waits for the use delay.
            SuperInvoke.Run(() => { doorToCorridorToCellar.Open(); }, 1f);
            SceneChange(new Vector3(0f, 10.32f, 10.05f), 180, "Map_CorridorToCellar", doorUsableCorridorToCellar.UseDelay());
        }
        else if (selectedObject == mirrorUsable.gameObject)
        {
            // With the empowered mirror both detectors are switched off first, so walking to the
            // stand point cannot start a push.
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror))
            {
                stoneFaceDetectorEnter.gameObject.SetActive(false);
                stoneFaceDetectorEnter2.gameObject.SetActive(false);
                SuperInvoke.Run(() =>
                {
                    StartCoroutine(DeactivateStoneFace());
                    ActivatePortal();
                }, mirrorUsable.UseDelay());
            }
            else
            if (!isPortalActive)
            {
                if (Player.Instance.Inventory.SelectedItem == null)
                {
                    PlayNarration("Nothing");
                }
                else
                {
                    PlayWrongItemUsePhrase();
                }
            }

            // Checked after the branch above; on the first mirror use the flag is only set later
            // by the delayed ActivatePortal, so that use does not change scene, while a later use
            // does.
            if (isPortalActive)
            {
                mirrorUsable.CanBeUsed = false;
                SceneChange(new Vector3(7.58f, 7f, 8.37f), 207f, "Map_MirrorWorld02", mirrorUsable.UseDelay());
            }
        }
    }
    public override void UsableObjectClicked(GameObject selectedObject)
    {
        base.UsableObjectClicked(selectedObject);
        if (selectedObject == mirrorUsable.gameObject && Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror))
        {
            tryingToUseHandMirror = true;
        }
    }

    /// <summary>
    /// JoyPortalActive is only read when saved state exists, so a first visit keeps the portal
    /// closed.
    /// </summary>
    public override void LoadState()
    {
        base.LoadState();

        if (savedState != null)
        {
            isPortalActive = (bool)savedState["JoyPortalActive"];
        }
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        // An open portal is restored without the animation wait, since the zero-length move snaps
        // the rendering glass into place; otherwise both detectors get the push callback.
        if (isPortalActive)
        {
            stoneFaceDetectorEnter.gameObject.SetActive(false);
            mirrorEffect.SetActive(true);
            mirrorCameraFace.SetActive(false);
            ActivatePortal();
            LeanTween.moveX(mirrorRenderingGlass.gameObject, -10.054f, 0);
        }
        else
        {
            stoneFaceDetectorEnter.AddActionForPlayerEntersOrStays(() =>
            {
                EnteredIntoStoneFaceDetector();
            });

            stoneFaceDetectorEnter2.AddActionForPlayerEntersOrStays(() =>
            {
                EnteredIntoStoneFaceDetector();
            });
        }

        // After the cellar boss is dead and the crossbow is held, the cellar door starts keeping
        // its open or closed state.
        if (Player.Instance.IsExistsInPersistentMemory("CellarEBossDead") && Player.Instance.HasPlayerItem(ItemCode.Crossbow))
        {
            doorToCorridorToCellar.saveOpenCloseState = true;
        }

        if (zombie1 != null && zombie1.IsAlive)
        {
            zombie1.AttackPlayer();
        }

        // An opened cellar door gets a resized and shifted use collider.
        if (doorToCorridorToCellar.IsOpened)
        {
            BoxCollider bc = doorUsableCorridorToCellar.gameObject.GetComponent<BoxCollider>();
            bc.size = new Vector3(1, 1, -1.25f);
            bc.center = new Vector3(0, 0, 2.65f);
        }
    }

    /// <summary>
    /// Called by the detectors while the player enters or stays; the isPushing guard keeps one push
    /// at a time, and control taken here is given back in PushStop.
    /// </summary>
    private void EnteredIntoStoneFaceDetector()
    {
        if (Player.Instance.IsAlive)
        {
            if (!isPushing)
            {
                pushBackRutin = StartCoroutine(PushBack());
                GameManager.Instance.DisableUserControl();
            }
        }
        else
        {
            playerAnimator.SetBool("WindBlow", false);
        }
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        GameState.SaveState(ObjectID, currentState);
        currentState.Add("JoyPortalActive", isPortalActive);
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
    }
}
