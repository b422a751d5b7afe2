/*
 * A camera view made of several child PlayerDetectorCollider triggers that act as one area. When
 * any child detects the player it reports this view once to the player's current scene, and the
 * playerEntered flag suppresses repeats until DeActivateThis or ForcedActivation clears it. The
 * view can cycle through alternate camera transforms and turns itself on or off depending on
 * whether the player uses a controller or mouse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraViewTriggerMultipleCollider : MonoBehaviour
{
    public GameObject gameCamera;
    public Transform camTransform;
    public Transform[] alternateCamTransforms;
    private PlayerDetectorCollider[] colliders;
    private List<Action> actionsToRunWhenActivated;

    public float rotateLeftMax;
    public float rotateRightMax;
    public float rotateUpMax;
    public float rotateDownMax;
    float edgeThicknessForRotation = 50;

    public enum CameraViewType
    {
        Common, MouseInput, ControllerInput
    }

    public CameraViewType cameraViewType;
    
    float defaultXRot;
    float defaultYRot;
    
    float xRotDiff;
    float yRotDiff;

    float lastActivatedTime;

    public bool HasAlternateCamPositions
    {
        get { return alternateCamTransforms != null && alternateCamTransforms.Length > 0; }
    }

    private Transform currentCamTransform;
    public Transform CurrentCamTransform
    {
        get { return currentCamTransform; }
    }

    private int currentCamIdx;
    private bool playerEntered;
    private Vector3 gameCamLocWhenEntered;
    private Quaternion gameCamRotWhenEntered;

    void Awake()
    {
        actionsToRunWhenActivated = new List<Action>();

        colliders = GetComponentsInChildren<PlayerDetectorCollider>();
        
        if (gameCamera == null)
        {
            // Falls back to the main camera when none is assigned in the inspector.
            gameCamera = Camera.main.gameObject;
        }

        currentCamTransform = camTransform;

        // An index of -1 means the main camTransform is in use rather than an alternate.
        currentCamIdx = -1;
    }

    /// <summary>
    /// Common views are always on; MouseInput views are active only without controller input, and
    /// ControllerInput views only with it. Called again from OnEnable, so re-enabling a view can
    /// switch it straight back off.
    /// </summary>
    public void SetInputTypeBasedActivation()
    {
        Settings.Init();

        switch (cameraViewType)
        {
            case CameraViewType.Common:
                gameObject.SetActive(true);
                break;
            case CameraViewType.MouseInput:
                gameObject.SetActive(!Settings.IsControllerInput);
                break;
            case CameraViewType.ControllerInput:
                gameObject.SetActive(Settings.IsControllerInput);
                break;
            default:
                break;
        }
    }

    void Start()
    {
        foreach (var item in colliders)
        {
            item.AddActionForPlayerEntersOrStays(() =>
            {
                PlayerEntered();
            });
        }

        SetInputTypeBasedActivation();
        
    }

    void OnEnable()
    {
        SetInputTypeBasedActivation();
    }

    public void AddActionToRunWhenActivated(Action a)
    {
        actionsToRunWhenActivated.Add(a);
    }

    private void PlayerEntered()
    {
        PlayerEntered(false);        
    }

    private void PlayerEntered(bool forced)
    {
        // Only the first detection is passed to the scene; later detections are ignored until the
        // flag is cleared.
        if (!playerEntered)
        {
            playerEntered = true;
            Player.Instance.GetCurrentScene.PlayerEnteredIntoCamView(this, forced);
        }
    }


    /// <summary>
    /// Records when the view was activated and runs the registered actions.
    /// </summary>
    public void Activation()
    {
        lastActivatedTime = Time.time;
        foreach (Action a in actionsToRunWhenActivated)
        {
            a();
        }
    }

    public void ForcedActivation()
    {
        // Clearing the flag first makes the report to the scene happen even if the player was
        // already counted as inside.
        playerEntered = false;

        PlayerEntered(true);
    }

    void LateUpdate()
    {
        
    }

    public void DeActivateThis()
    {
        playerEntered = false;
    }

    /// <summary>
    /// Cycles through the alternates and then back to the main view; with two alternates the index
    /// goes -1, 0, 1, then back to -1 and camTransform. Without alternates nothing changes.
    /// </summary>
    public void SwitchToNextCamView()
    {
        if (HasAlternateCamPositions)
        {
            if (currentCamIdx < alternateCamTransforms.Length - 1)
            {
                currentCamIdx++;
                currentCamTransform = alternateCamTransforms[currentCamIdx];
            }
            else
            {
                currentCamIdx = -1;
                currentCamTransform = camTransform;
            }
        }
    }

    public bool IsPointInside(Vector3 point)
    {
        // A point counts as inside if it falls within the bounds of any child detector.
        foreach (var collider in colliders)
        {
            if (collider.DetectorCollider.bounds.Contains(point))
            {
                return true;
            }
        }

        return false;
    }
}
