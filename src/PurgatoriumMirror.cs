/*
 * Ties a save entry (SaveId, MapName) to a mirror. Init loads a map icon named after MapName and
 * marks the mirror selectable only when a save id, a map name and that icon all exist. The other
 * public calls start coroutines that fade the glow tint alpha, the map icon's alpha or the portal
 * material's tint alpha, or that toggle the icon object after a delay. Only the glow fade keeps a
 * handle, so a new SetGlowAlpha call stops the previous one, while the other fades can overlap.
 */
using System.Collections;
using UnityEngine;

public class PurgatoriumMirror : MonoBehaviour
{    
    public int index;
    public string SaveId { get; set; }
    public long SavedTimeId { get; set; }
    public string MapName { get; set; }
    public bool IsSelectable { get; private set; }
    public SpriteRenderer mapIconSprite;
    public SIG_GlowMask_For_Renderer spriteGlow;
    public MeshRenderer portalRenderer;
    public bool IsSelected { get; set; }
    Coroutine setGlowCoRoutine;

    public void Init()
    {
        Debug.Log($"Initializing mirror: {gameObject.name}, saveId: {SaveId}, mapname: {MapName}");
        
        if (!string.IsNullOrEmpty(SaveId) && !string.IsNullOrEmpty(MapName))
        {
            // This local sprite shadows the field of the same name, so the field is reached
            // through this.
            Sprite mapIconSprite = Resources.Load<Sprite>("Sprites/_SavePointMapPics/" + MapName);
            
            if (mapIconSprite == null)
            {
                Debug.LogError("Could not find savepointmapicon: " + MapName);
                IsSelectable = false;
            }
            else
            {
                IsSelectable = true;
                this.mapIconSprite.sprite = mapIconSprite;
            }
        }
        else
            IsSelectable = false;

        Debug.Log($"Initializing mirror: {gameObject.name} finished");
    }

    /// <summary>
    /// Stopping the running fade first keeps two coroutines from writing the same tint.
    /// </summary>
    public void SetGlowAlpha(float target, float time, float delay)
    {
        if (setGlowCoRoutine != null)
            StopCoroutine(setGlowCoRoutine);

        setGlowCoRoutine = StartCoroutine(SetGlowA(target, time, delay));
    }

    IEnumerator SetGlowA(float target, float time, float delay)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        Color color = spriteGlow.glowMasks[0].glowTint;
        float currentA = color.a;
        // The rate is per second and fixed at the start: going from alpha 0 to 1 over 2 seconds
        // gives 0.5, so each frame moves alpha by deltaTime × 0.5. The loop exits once alpha is
        // within 0.1 of target and writes the alpha from before the last step. It writes nothing
        // if alpha starts that close.
        float rate = ((target - currentA) / time);
        
        while (Mathf.Abs(currentA - target) > 0.1f)
        {
            color = spriteGlow.glowMasks[0].glowTint;
            color.a = currentA;
            spriteGlow.glowMasks[0].glowTint = color;
            currentA = Mathf.MoveTowards(currentA, target, Time.deltaTime * Mathf.Abs(rate));
            yield return null;
        }
    }
    
    /// Makes the mirror trasparent
    IEnumerator MakeSpriteTrasparent(float time, float delay)
    {
        // Starts from full opacity whatever the sprite's current alpha and steps down by deltaTime
        // / time each frame; MakeSpriteOpaque does the same upward from 0.
        float alpha = 1f;
        float rate = 1.0f / time;

        if (delay > 0.0f)
            yield return new WaitForSeconds(delay);

        while (alpha > 0f)
        {
            Color colorObj = mapIconSprite.color;
            colorObj.a = alpha;
            mapIconSprite.color = colorObj;
            alpha -= Time.deltaTime * rate;
            yield return null;
        }

    }

    IEnumerator MakeSpriteOpaque(float time, float delay)
    {
        float alpha = 0.0f;
        float rate = 1.0f / time;

        if (delay > 0.0f)
            yield return new WaitForSeconds(delay);

        while (alpha < 1f)
        {
            Color colorObj = mapIconSprite.color;
            colorObj.a = alpha;
            mapIconSprite.color = colorObj;
            alpha += Time.deltaTime * rate;
            yield return null;
        }
    }

    IEnumerator DoMirrorPortalTrasparent2(MeshRenderer mr, float time, float delay)
    {
        float alpha = 1.0f;
        float rate = 1.0f / time;

        if (delay > 0.0f)
            yield return new WaitForSeconds(delay);

        while (alpha > 0f)
        {
            // Reads and writes the _TintColor property of the renderer's material, keeping its RGB
            // and changing only alpha.
            Color colorObj = mr.material.GetColor("_TintColor");
            colorObj.a = alpha;
            mr.material.SetColor("_TintColor", colorObj);
            alpha -= Time.deltaTime * rate;
            yield return null;
        }
    }

    IEnumerator DoMirrorPortalTrasparent(MeshRenderer mr, float time, float delay)
    {
        if (delay > 0.0f)
            yield return new WaitForSeconds(delay);

        mapIconSprite.gameObject.SetActive(true);
    }

    IEnumerator DoMirrorPortalOpaque(MeshRenderer mr, float time, float delay)
    {
        if (delay > 0.0f)
            yield return new WaitForSeconds(delay);

        mapIconSprite.gameObject.SetActive(false);
    }

    public void DeActivatePortal()
    {
        StartCoroutine(DoMirrorPortalTrasparent2(portalRenderer, 1f, 0f));
    }

    /// <summary>
    /// Activating only hides the map icon object; DoMirrorPortalOpaque does not use the renderer or
    /// the time argument.
    /// </summary>
    public void ActivatePortal()
    {
        StartCoroutine(DoMirrorPortalOpaque(portalRenderer, 1f, 0f));
    }

    public void DisplayMapIcon()
    {
        StartCoroutine(MakeSpriteOpaque(1f, 0f));
    }

    public void HideMapIcon()
    {
        StartCoroutine(MakeSpriteTrasparent(1f, 0f));
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
