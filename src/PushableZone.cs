using UnityEngine;

public class PushableZone : MonoBehaviour
{
    public Transform standPosition;

    //Object Glow
    new private Collider collider;
    public MeshRenderer[] meshesToHighlight;
    public Material[] materialsToHighlight;
    private Material[] materialsForNONHighlight;
    private bool isHighlightActive = false;
    private bool setHighlightOff = false; //Insuring onLookExit is called at least once every each onLookEnter
    private byte highlightAutoOffFrameCounter = 0;
    public float playerDistanceToNotice = 10.0f; //constant in meters
    public Vector3 useIconDisplayVerticalOffset = Vector3.zero;
    public bool SetHighlighted { get; private set; } = false;
    void Awake()
    {
        collider = GetComponent<Collider>();

        // Keeps the first material of each mesh so the highlight can be undone.
        if (meshesToHighlight != null && meshesToHighlight.Length > 0)
        {
            //save materials for NON highlight instances
            materialsForNONHighlight = new Material[meshesToHighlight.Length];
            for (int i = 0; i < meshesToHighlight.Length; i++)
            {
                materialsForNONHighlight[i] = meshesToHighlight[i].materials[0];
            }

            //Verify highlight materials and assign default
            if (materialsToHighlight == null || materialsToHighlight.Length == 0 || materialsToHighlight.Length < materialsForNONHighlight.Length)
            {
                materialsToHighlight = materialsForNONHighlight;
            }
        }
    }
    void Update()
    {
        // Inside the notice range the collider is on and this zone becomes the focused one. If
        // several zones are in range, the last one updated that frame wins.
        if (GameManager.Instance.CurrentMode == GamePlayMode.InGame)
        {
            if (Vector3.Distance(Player.Instance.transform.position, transform.position) < playerDistanceToNotice)
            {
                collider.enabled = true;
                Player.Instance.GetCurrentScene.FocusedPushableZone = this;
            }
            else
            {
                collider.enabled = false;
                // Clears focus only if this zone still holds it, so another zone's focus is kept.
                if (Player.Instance.GetCurrentScene.FocusedPushableZone == this)
                {
                    Player.Instance.GetCurrentScene.FocusedPushableZone = null;
                }
            }
        }

        if (SetHighlighted)
        {
            if (!isHighlightActive)
            {
                if (meshesToHighlight != null && meshesToHighlight.Length > 0)
                {
                    for (int i = 0; i < meshesToHighlight.Length; i++)
                    {
                        Material[] materials = meshesToHighlight[i].materials;
                        // The materials getter returns a copy, so the array has to be assigned
                        // back for the swap to take effect.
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
            // Turning off takes two Updates: the first only arms setHighlightOff.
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

    /// <summary>
    /// Releases focus when disabled so the scene isn't left pointing at an inactive zone.
    /// </summary>
    private void OnDisable()
    {
        if (Player.Instance.GetCurrentScene.FocusedPushableZone == this)
        {
            Player.Instance.GetCurrentScene.FocusedPushableZone = null;
        }
    }

    private void LateUpdate()
    {
        //update control variables after all update loops finished
        if (SetHighlighted)
        {
            // SetUsableHighlightON must be called every frame to keep the highlight. After three
            // LateUpdates without a call, the counter passes 2 and the highlight is dropped.
            highlightAutoOffFrameCounter++;
            int maxDelayFrame = 2;
            if (highlightAutoOffFrameCounter > maxDelayFrame) //check if we havent called SetUsableHighlightON for 1 frame
            {
                SetHighlighted = false; //this will trigger OnLookExitOver in the next Update cycle
                setHighlightOff = true; //this will trigger OnLookExitOver in the next Update cycle
                highlightAutoOffFrameCounter = 0;
            }
        }
    }

    /// <summary>
    /// Resetting the counter is what keeps the highlight alive for another few frames.
    /// </summary>
    public void SetUsableHighlightON()
    {
        SetHighlighted = true;
        highlightAutoOffFrameCounter = 0;
    }
}
