/*
 * Swaps the mesh's first material to a highlight material while SetHighlighted is on, and restores
 * the original when it goes off. It is frame-driven: SetHighlightON resets a counter, and
 * LateUpdate clears the flag once the counter passes 2. Update swaps back on the second frame the
 * flag is off. Callers keep calling SetHighlightON to hold the highlight.
 */
using UnityEngine;

public class SceneChangerStoneHighlighter : MonoBehaviour
{
    Material normalMaterial;
    public Material highlightedMaterial;

    public bool SetHighlighted { get; set; }

    bool isHighlightActive;
    bool setHighlightOff;

    MeshRenderer meshrenderer;

    int highlightAutoOffFrameCounter;

    void Awake()
    {
        meshrenderer = GetComponent<MeshRenderer>();
        // Reading materials gives instanced copies, so the stored original is this renderer's own
        // instance.
        normalMaterial = meshrenderer.materials[0];
    }

    void Update()
    {
        if (SetHighlighted)
        {
            if (!isHighlightActive)
            {
                // The array is copied, edited and reassigned because editing an element of the
                // returned array alone does not change the renderer.
                Material[] mats = meshrenderer.materials;
                mats[0] = highlightedMaterial;
                meshrenderer.materials = mats;
                isHighlightActive = true;
            }

            setHighlightOff = false;
        }
        else
        {
            if (isHighlightActive)
            {
                if(setHighlightOff) 
                {
                    Material[] mats = meshrenderer.materials;
                    mats[0] = normalMaterial;
                    meshrenderer.materials = mats;
                    isHighlightActive = false;
                    setHighlightOff = false;
                }
                else
                {
                    setHighlightOff = true;
                }
            }
        }
    }

    void LateUpdate()
    {
        if (SetHighlighted) 
        {
            highlightAutoOffFrameCounter++;
            // Example: after SetHighlightON, the third LateUpdate without another call takes the
            // counter to 3 and clears the flag.
            if (highlightAutoOffFrameCounter > 2) 
            {
                SetHighlighted = false;
                setHighlightOff = true;
                highlightAutoOffFrameCounter = 0;
            }
        }
    }

    public void SetHighlightON()
    {
        SetHighlighted = true;
        highlightAutoOffFrameCounter = 0;
    }
}
