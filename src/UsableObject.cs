/*
 * Base for scene objects the player can use. Each frame it enables its collider and reports player
 * proximity to the current scene, and it swaps in highlight materials while SetUsableHighlightON
 * keeps being called. CanBeUsed and Deactivated together gate the collider and the proximity
 * report, and the Deactivated flag is saved. Start registers always-inspect or always-use objects
 * with the GameManager, and UseDelay turns the use mode into a delay before the use action.
 */
using System;
using UnityEngine;

public class UsableObject : ObjectBase
{
    public UsableObjectUseMode useMode;
    public UsableObjectCursorMode cursorMode;
    /// <summary>
    /// Becomes true only in Start, so before then the object is neither usable nor reported as
    /// near; a loaded Deactivated state forces it false.
    /// </summary>
    public bool CanBeUsed { get; set; } = false; //Can be used and viewed
    public bool Deactivated { get; set; } = false; //can be used but not viewed

    public ItemCode singleItemToTriggerUse = ItemCode.None;
    public GameObject markerEffectObject;

    new Collider collider;

    public bool doNotChangePreviousItemAfterUsingEvent = false;

    //Object Glow
    public Renderer[] meshesToHighlight;
    public Material[] materialsToHighlight;
    private Material[] materialsForNONHighlight;
    private bool isHighlightActive = false;
    private bool setHighlightOff = false; //Insuring onLookExit is called at least once every each onLookEnter
    /// <summary>
    /// Counts LateUpdates since the last SetUsableHighlightON call.
    /// </summary>
    private byte highlightAutoOffFrameCounter = 0;
    public float playerDistanceToNotice = 5.0f; //constant in meters
    public Vector3 useIconDisplayVerticalOffset = Vector3.zero;
    public bool SetHighlighted { get; private set; } = false;

    public override void Awake()
    {
        base.Awake();
        collider = GetComponent<Collider>();

        if (meshesToHighlight != null && meshesToHighlight.Length > 0)
        {
            //save materials for NON highlight instances
            materialsForNONHighlight = new Material[meshesToHighlight.Length];
            for (int i = 0; i < meshesToHighlight.Length; i++)
            {
                // Only the first material slot of each renderer is saved and later swapped.
                materialsForNONHighlight[i] = meshesToHighlight[i].materials[0];
            }

            //Verify highlight materials and assign default
            if (materialsToHighlight == null || materialsToHighlight.Length == 0 || materialsToHighlight.Length < materialsForNONHighlight.Length)
            {
                // With too few highlight materials the originals are used, so the per-index swap
                // stays in range and changes nothing visible.
                materialsToHighlight = materialsForNONHighlight;
            }
        }

        if (markerEffectObject != null)
        {
            markerEffectObject.SetActive(false);
        }
    }

    public override void Start()
    {
        base.Start();
        CanBeUsed = true;

        if (cursorMode == UsableObjectCursorMode.AlwaysInspect)
        {
            // Only the two Always modes register with the GameManager; other cursor modes register
            // nothing.
            GameManager.Instance.RegisterAlwaysInspectableSceneItem(this.gameObject);
        }
        else if (cursorMode == UsableObjectCursorMode.AlwaysUse)
        {
            GameManager.Instance.RegisterAlwaysUsableSceneItem(this.gameObject);
        }
    }

    public override void LoadState()
    {
        if (!string.IsNullOrEmpty(ObjectID))
        {
            base.LoadState();
            if (savedState != null)
            {
                // Loading false leaves CanBeUsed as it is.
                Deactivated = (bool)savedState["Deactivated"];
                if (Deactivated == true)
                {
                    CanBeUsed = false;
                }
            }
        }
    }

    public override void SaveStateToMemory()
    {
        if (!string.IsNullOrEmpty(ObjectID))
        {
            base.SaveStateToMemory();
            // Added to currentState after the base call, then stored under ObjectID; without an
            // ObjectID nothing is saved.
            currentState.Add("Deactivated", Deactivated);
            GameState.SaveState(ObjectID, currentState);
        }
    }

    public override void Update()
    {
        if (GameManager.Instance.CurrentMode == GamePlayMode.InGame)
        {
            // Outside InGame mode the collider keeps whatever state it last had.
            collider.enabled = CanBeUsed && !Deactivated;
        }

        // Proximity is reported every frame, near or not, so the scene gets one call from each
        // object per frame.
        if (IsPlayerCloseToUse())
        {
            Player.Instance.GetCurrentScene.PlayerNearToUsableObject(this);
        }
        else
        {
            Player.Instance.GetCurrentScene.PlayerNotNearToUsableObject(this);
        }

        if (SetHighlighted)
        {
            // Materials are swapped only on the first highlighted frame; later frames just clear
            // the pending turn-off.
            if (!isHighlightActive)
            {
                if (meshesToHighlight != null && meshesToHighlight.Length > 0)
                {
                    for (int i = 0; i < meshesToHighlight.Length; i++)
                    {
                        Material[] materials = meshesToHighlight[i].materials;
                        materials[0] = materialsToHighlight[i]; //replaces the first material for highlighting
                        meshesToHighlight[i].materials = materials;
                    }

                }
                isHighlightActive = true;
            }
            setHighlightOff = false;
        }
        else if (isHighlightActive)
        {
            // When LateUpdate turns highlighting off it also sets setHighlightOff, so the
            // originals return in the next Update; otherwise restoring waits one frame.
            if (setHighlightOff)
            {
                if (meshesToHighlight != null && meshesToHighlight.Length > 0)
                {
                    for (int i = 0; i < meshesToHighlight.Length; i++)
                    {
                        Material[] materials = meshesToHighlight[i].materials;
                        materials[0] = materialsForNONHighlight[i]; //replace the first material with original
                        meshesToHighlight[i].materials = materials;
                    }
                }
                isHighlightActive = false;
                setHighlightOff = false;
            }
            else //call it in the next frame, so Update's triggered events have a chance to run before that
            {
                setHighlightOff = true;
            }
        }
    }

    private void LateUpdate()
    {
        //update control variables after all update loops finished
        if (SetHighlighted)
        {
            highlightAutoOffFrameCounter++;
            int maxDelayFrame = 2;
            // SetUsableHighlightON resets the counter to 0. Three LateUpdates without another call
            // push it to 3, which exceeds 2 and ends the highlight.
            if (highlightAutoOffFrameCounter > maxDelayFrame) //check if we havent called SetUsableHighlightON for 1 frame
            {
                SetHighlighted = false; //this will trigger OnLookExitOver in the next Update cycle
                setHighlightOff = true; //this will trigger OnLookExitOver in the next Update cycle
                highlightAutoOffFrameCounter = 0;
            }
        }
    }

    public bool IsPlayerCloseToUse()
    {
        return CanBeUsed && !Deactivated && gameObject.activeSelf && Vector3.Distance(Player.Instance.transform.position, transform.position) < playerDistanceToNotice;
    }

    public bool IsPlayerLookingAtObject()
    {
        // True when a point 0.1 units ahead along the player's forward is nearer the object than
        // the player is, so the object lies roughly in front. For an object 2 units straight ahead
        // this compares 2 with 1.9.
        if (Vector3.Distance(Player.Instance.transform.position, transform.position) > Vector3.Distance(Player.Instance.transform.position + Player.Instance.transform.forward*0.1f, transform.position))
        {
            return true;
        }

        return false;
    }

    void OnDrawGizmos()
    {
        // Editor gizmo drawn at the same offset position.
        Gizmos.DrawIcon(transform.position + useIconDisplayVerticalOffset, "UsableObjectGizmo.png", true);
    }

    public float UseDelay(float additionalDelay = 0.0f)
    {
        float delay = Settings.UseableActionDelay;

        // Modes without a case keep the base Settings.UseableActionDelay. NoAnimUse with
        // additionalDelay 0.2 gives base − 0.3 + 0.2.
        switch (useMode)
        {
            case UsableObjectUseMode.NormalUse:
                delay = Settings.UseableActionDelay;
                break;
            case UsableObjectUseMode.NoAnimUse:
                delay = Settings.UseableActionDelay - 0.3f;
                break;
            case UsableObjectUseMode.Low:
                delay = Settings.UseableActionDelay + 0.1f;
                break;
            case UsableObjectUseMode.High:
                delay = Settings.UseableActionDelay + 0.5f;
                break;
            case UsableObjectUseMode.TorchFire:
                delay = Settings.UseableActionDelay + 0.5f;
                break;
        }
        delay = delay + additionalDelay;

        Debug.Log("Use delay set to: " + delay);

        return delay;
    }

    public void SetUsableHighlightON()
    {
        SetHighlighted = true;
        highlightAutoOffFrameCounter = 0;
    }
}
