/*
 * Controls a "confirm to leave" object that slides into place when the player comes near. With
 * mouse-and-keyboard input it also does so when its spot is on screen, and once in place it
 * registers as the current scene's ActiveSceneChanger. PlayerEntered and PlayerLeft start the
 * ActivateConfirm and DeactivateConfirm coroutines, stopping running ones first, and isMoving
 * marks a coroutine in progress. Automatic changers navigate at once, and a linked door navigates
 * through a callback run after the door opens. Before each navigation the target start pose is
 * written to PersistentStateHelper.
 */
using System.Collections;
using UnityEngine;

public class SceneChanger : MonoBehaviour
{
    public GameObject confirmToLeave;
    public GameObject triggerToShow;

    public Door DoorOpenToTrigger;
    public string targetSceneName;
    public Vector3 targetScenePlayerPosition;
    public float targetScenePlayerYRotation;

    public bool isAutomaticSceneChange = false;
    /// <summary>
    /// When false, the confirm object is hidden while inactive, sunk 3 units and turned 90 degrees
    /// on X. When true, it stays visible and only shifts by moveDir with its collider off.
    /// </summary>
    public bool isConfirmToLeaveVisible = false;

    public ConfirmToLeaveMoveDirection confirmToLeaveMoveDirection;

    /// <summary>
    /// Set when Update activated the confirm because its spot came on screen, so it can be
    /// withdrawn when the spot leaves the screen.
    /// </summary>
    public bool IsRemotelyActive { get; private set; }
    public bool IsPlayerStandingClose { get; set; }

    public bool IsBlockedToActivate { get; set; }

    /// <summary>
    /// Time at Awake; PlayerEntered needs time to have advanced past it, and Update waits a full
    /// second after it.
    /// </summary>
    private float startime;
    private Vector3 confirmActivePos;
    private Quaternion confirmActiveRot;

    /// <summary>
    /// A 2-unit offset along the chosen axis; it stays zero if the enum value matches no case, and
    /// then a visible confirm never shifts.
    /// </summary>
    Vector3 moveDir;

    bool isMoving;

    Material confirmMaterial;
    BoxCollider confirmToLeaveCollider;
    AudioSource activationEffect;    

    Coroutine activationRoutine;
    Coroutine deactivationRoutine;

    /// <summary>
    /// Keeps the confirm sound to one play per approach even though OnTriggerStay calls
    /// PlayerEntered repeatedly; PlayerLeft resets it.
    /// </summary>
    bool activationEffectPlayed;

    bool isOnScreen;

    public Transform moveTargetWaypoint;

    SceneChangerStoneHighlighter stoneHighlighter;

    void Awake()
    {
        confirmMaterial = confirmToLeave.GetComponent<MeshRenderer>().materials[0];
        confirmToLeaveCollider = confirmToLeave.GetComponent<BoxCollider>();
        stoneHighlighter = confirmToLeave.GetComponent<SceneChangerStoneHighlighter>();

        if (!isConfirmToLeaveVisible)
        {
            confirmToLeave.SetActive(false);
        }

        startime = Time.time;
        // Captured before SetToDeactivatedState moves the object, so this is the shown pose that
        // every deactivated position is offset from.
        confirmActivePos = confirmToLeave.transform.position;
        confirmActiveRot = confirmToLeave.transform.rotation;

        activationEffect = gameObject.AddComponent<AudioSource>();
        activationEffect.volume = 0.35f;
    }

    void Start()
    {
        activationEffect.clip = MusicManager.Instance.sceneChangerConfirm;
        activationEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

        // With a door, the trigger volume is hidden and leaving happens only through the door. The
        // callback writes the start pose and navigates when Door runs it, 2 s after Open or 1 s
        // after OpenHard.
        if(DoorOpenToTrigger != null) 
        {
            triggerToShow.SetActive(false);
            DoorOpenToTrigger.AddEventWhenOpened(() =>
            {
                PersistentStateHelper.TargetScenePlayerStartPosition = targetScenePlayerPosition;
                PersistentStateHelper.TargetScenePlayerStartYRotation = targetScenePlayerYRotation;
                Player.Instance.NavigateToScene(targetSceneName);
            });
        }

        // Example: negativeZ gives (0,0,-2), so a visible confirm rests at confirmActivePos -
        // moveDir = confirmActivePos + (0,0,2) while deactivated.
        switch (confirmToLeaveMoveDirection)
        {
            case ConfirmToLeaveMoveDirection.positiveX:
                {
                    moveDir = new Vector3(2, 0, 0);
                    break;
                }
            case ConfirmToLeaveMoveDirection.negativeX:
                {
                    moveDir = new Vector3(-2, 0, 0);
                    break;
                }
            case ConfirmToLeaveMoveDirection.positiveZ:
                {
                    moveDir = new Vector3(0, 0, 2);
                    break;
                }
            case ConfirmToLeaveMoveDirection.negativeZ:
                {
                    moveDir = new Vector3(0, 0, -2);
                    break;
                }
            default:
                break;
        }

        // Must follow the switch, because the visible case offsets the object by moveDir.
        SetToDeactivatedState();
    }

    public void PlayerEntered()
    {
        // Ignored until time has advanced past Awake, and while the player has scene changes
        // disabled or this changer is blocked.
        if (Time.time - startime > 0 && !Player.Instance.IsSceneChangeDisabled && !IsBlockedToActivate)
        {
            // Calls during an activation or deactivation do nothing. Repeated calls while idle
            // restart ActivateConfirm, and the sound guard below keeps the effect from replaying.
            if (!isMoving && !isAutomaticSceneChange)
            {
                if (activationRoutine != null)
                {
                    StopCoroutine(activationRoutine);
                }

                if (deactivationRoutine != null)
                {
                    StopCoroutine(deactivationRoutine);
                }

                activationRoutine = StartCoroutine(ActivateConfirm());

                if (!activationEffect.isPlaying && !activationEffectPlayed) 
                {
                    activationEffect.Play();
                    activationEffectPlayed = true;
                }
            }

            // Automatic changers skip the confirm object: the player is set standing and
            // navigation starts on the first qualifying call.
            if (isAutomaticSceneChange)
            {
                Player.Instance.SetStand();

                PersistentStateHelper.TargetScenePlayerStartPosition = targetScenePlayerPosition;
                PersistentStateHelper.TargetScenePlayerStartYRotation = targetScenePlayerYRotation;
                Player.Instance.NavigateToScene(targetSceneName);
            }
        }
    }

    public void PlayerLeft()
    {
        // Only controller input withdraws the confirm here; with mouse and keyboard, Update
        // withdraws it when its spot leaves the screen.
        if (!Settings.IsControllerInput)
        {
            return;
        }

        // Running coroutines are stopped only while one is in progress; DeactivateConfirm is
        // started either way.
        if (isMoving)
        {
            if (activationRoutine != null)
            {
                StopCoroutine(activationRoutine);
            }

            if (deactivationRoutine != null)
            {
                StopCoroutine(deactivationRoutine);
            }
        }

        activationEffectPlayed = false;
        deactivationRoutine = StartCoroutine(DeactivateConfirm());
    }

    /// <summary>
    /// The hidden confirm is shown, tweened back and rotated to 0 on X. The visible one slides back
    /// and gets its collider only after the 0.75 s slide.
    /// </summary>
    IEnumerator ActivateConfirm()
    {
        isMoving = true;

        if (!isConfirmToLeaveVisible)
        {
            LeanTween.move(confirmToLeave, confirmActivePos, 0.75f);
            LeanTween.rotateX(confirmToLeave, 0, 0.5f);
            confirmToLeave.SetActive(true);

            yield return new WaitForSeconds(0.75f);
        }
        else if (isConfirmToLeaveVisible && !Player.Instance.IsSceneChangeDisabled)
        {
            LeanTween.move(confirmToLeave, confirmActivePos, 0.75f);
            yield return new WaitForSeconds(0.75f);
            confirmToLeaveCollider.enabled = true;
        }

        // Reached in every case, including a visible confirm that did not move because scene
        // changes were disabled.
        Player.Instance.GetCurrentScene.ActiveSceneChanger = this;
        isMoving = false;

        yield return null;
    }

    IEnumerator DeactivateConfirm()
    {
        isMoving = true;

        if (!isConfirmToLeaveVisible)
        {
            LeanTween.move(confirmToLeave, confirmActivePos - new Vector3(0, 3, 0), 0.75f);
            LeanTween.rotateX(confirmToLeave, 90, 0.5f);

            // Unregisters when the withdrawal starts, not after the tween, so the changer stops
            // being active at once; the hidden object is deactivated only after 0.75 s.
            if (Player.Instance.GetCurrentScene.ActiveSceneChanger == this)
            {
                Player.Instance.GetCurrentScene.ActiveSceneChanger = null;
            }

            yield return new WaitForSeconds(0.75f);
            confirmToLeave.SetActive(false);
        }
        else
        {
            LeanTween.move(confirmToLeave, confirmActivePos - moveDir, 0.75f);
            confirmToLeaveCollider.enabled = false;

            if (Player.Instance.GetCurrentScene.ActiveSceneChanger == this)
            {
                Player.Instance.GetCurrentScene.ActiveSceneChanger = null;
            }
        }

        isMoving = false;
        yield return null;
    }

    void SetToDeactivatedState()
    {
        if (!isConfirmToLeaveVisible)
        {
            confirmToLeave.transform.position = confirmActivePos - new Vector3(0, 3, 0);
            // Rotate is relative, adding 90 degrees to the current rotation; Update restores
            // confirmActiveRot before calling this so the result stays consistent.
            confirmToLeave.transform.Rotate(90, 0, 0);
            confirmToLeave.SetActive(false);
        }
        else
        {
            confirmToLeave.transform.position = confirmActivePos - moveDir;
            confirmToLeaveCollider.enabled = false;
        }

        // Guarded against a missing Player.Instance or current scene, unlike the other places that
        // unregister.
        if (Player.Instance != null && Player.Instance.GetCurrentScene != null && Player.Instance.GetCurrentScene.ActiveSceneChanger == this)
        {
            Player.Instance.GetCurrentScene.ActiveSceneChanger = null;
        }
    }

    public void DeactivateImmediately()
    {
        // Stops coroutines only; any LeanTween tweens they started keep running.
        StopAllCoroutines();
        confirmToLeave.SetActive(false);
        isMoving = false;

        if (Player.Instance.GetCurrentScene.ActiveSceneChanger == this)
        {
            Player.Instance.GetCurrentScene.ActiveSceneChanger = null;
        }
    }

    void Update()
    {
        // Remote activation applies only with mouse-and-keyboard input, at least 1 s after Awake,
        // and not to automatic or door-linked changers.
        if (!Settings.IsControllerInput && Time.time - startime > 1 && !isAutomaticSceneChange && DoorOpenToTrigger == null)
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(confirmActivePos);
            // On screen means in front of the camera (z > 0) and strictly inside the pixel
            // rectangle; a point at x = 0 counts as off screen.
            isOnScreen = screenPos.z > 0 && screenPos.x > 0 && screenPos.y > 0 && screenPos.x < Camera.main.pixelWidth && screenPos.y < Camera.main.pixelHeight;

            if (isOnScreen)
            {
                // Also re-enters when the confirm object is inactive, even if it is already
                // remotely active.
                if (!IsRemotelyActive || confirmToLeave.activeSelf == false)
                {
                    if (!Player.Instance.IsSceneChangeDisabled && !IsBlockedToActivate)
                    {
                        IsRemotelyActive = true;
                        PlayerEntered();
                    }
                }

                // While scene changes are disabled or blocked, an active confirm is snapped away
                // immediately without tweening.
                if (Player.Instance.IsSceneChangeDisabled || IsBlockedToActivate)
                {
                    if (confirmToLeave.activeSelf)
                    {
                        IsRemotelyActive = false;
                        SetToDeactivatedState();
                    }       
                }
            }
            else
            {
                // Leaving the screen cancels coroutines and tweens and restores the recorded
                // rotation before snapping away, so the relative 90-degree turn starts from the
                // active rotation.
                if (IsRemotelyActive)
                {
                    IsRemotelyActive = false;
                    StopAllCoroutines();
                    LeanTween.cancel(confirmToLeave);
                    isMoving = false;
                    confirmToLeave.transform.rotation = confirmActiveRot;
                    SetToDeactivatedState();
                }
            }
        }
    }

    /// <summary>
    /// The highlighter turns itself off a few frames after the last call, so this must be called
    /// every frame to hold the highlight.
    /// </summary>
    public void HighlightStone()
    {
        if(stoneHighlighter != null) 
        {
            stoneHighlighter.SetHighlightON();
        }
    }

    public enum ConfirmToLeaveMoveDirection
    {
        positiveX,
        negativeX,
        positiveZ,
        negativeZ
    }
}
