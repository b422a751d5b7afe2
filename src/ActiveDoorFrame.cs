/*
 * Shows a dissolve-material door frame. Activate reveals the mesh and swings its dissolve amount
 * back and forth for as long as IsActive stays true. Deactivate fades the amount down and then
 * hides the mesh. Each effect starts from the material's current amount, so switching in the
 * middle of an effect carries on from where the material is.
 */
using System.Collections;
using System.Collections.Generic;
using BeautifulDissolves;
using UnityEngine;

public class ActiveDoorFrame : MonoBehaviour
{
    public bool IsActive { get; set; }

    Material mat;
    MeshRenderer meshRenderer;

    Coroutine activeEffect;
    Coroutine deactiveEffect;

    /// <summary>
    /// The mesh stays hidden until the first activation. mat is the first material, and both
    /// effects read and write it.
    /// </summary>
    private void Awake() {
        meshRenderer = GetComponent<MeshRenderer>();
        mat = meshRenderer.materials[0];
        meshRenderer.enabled = false;
    }

    public void Activate() {
        if (!IsActive) {
            Debug.Log(string.Format("{0} is being activated", gameObject.name));
            IsActive = true;
            // A fade that is still running would later hide the mesh, so it is stopped before the
            // loop starts.
            if (deactiveEffect != null) {
                StopCoroutine(deactiveEffect);
                deactiveEffect = null;
            }
            activeEffect = StartCoroutine(ActiveEffect());
        }
    }

    IEnumerator ActiveEffect() {
        float t = mat.GetDissolveAmount();
        float target = 1;
        meshRenderer.enabled = true;
        // Deactivate only clears IsActive, so this loop ends on its next frame rather than being
        // stopped.
        while (IsActive) {
            // Lerping by deltaTime each frame only approaches the target, so turning around at 0.9
            // and 0.1 keeps it moving. For example, from 0.5 with a 0.02 s frame, t becomes 0.51.
            if (t > 0.9f) {
                target = 0;
            }

            if (t < 0.1f) {
                target = 1;
            }

            t = Mathf.Lerp (t, target, 1 * Time.deltaTime);
            mat.SetDissolveAmount (t);
            yield return null;
        }
    }

    public void Deactivate() {
        if (IsActive) {
            Debug.Log(string.Format("{0} is being deactivated", gameObject.name));
            IsActive = false;
            deactiveEffect = StartCoroutine(DeactiveEffect());
        }
    }

    /// <summary>
    /// Fades out at one unit per second until the amount is below -0.1, then hides the mesh. The
    /// fade is stopped if the frame is reactivated before it ends.
    /// </summary>
    IEnumerator DeactiveEffect() {
        float t = mat.GetDissolveAmount();

        while (t > -0.1f) {
            mat.SetDissolveAmount(t);
            t -= Time.deltaTime;
            yield return null;
        }

        meshRenderer.enabled = false;
    }
}
