/*
 * Ragdoll corpse whose hips rigidbody is pushed every physics step by constant accelerations: 5
 * right, 6 down and 2 forward. It shows deathEffect after four seconds and destroys itself three
 * seconds later.
 */
using System.Collections;
using UnityEngine;

public class RagdollZombie : MonoBehaviour
{
    private Rigidbody rb;
    private Transform hips;
    public GameObject deathEffect;

    void Start()
    {
        // If no child has exactly this name, Find returns null and the next line throws.
        hips = gameObject.transform.Find("mixamorig:Hips");
        rb = hips.gameObject.GetComponent<Rigidbody>();
        StartCoroutine(Die());
    }

    private void FixedUpdate()
    {
        rb.AddForce(Vector3.right * 5, ForceMode.Acceleration);
        rb.AddForce(Vector3.down * 6, ForceMode.Acceleration);
        rb.AddForce(Vector3.forward * 2, ForceMode.Acceleration);
    }

    private IEnumerator Die()
    {
        yield return new WaitForSeconds(4f);
        deathEffect.SetActive(true);
        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
        yield return null;
    }
}
