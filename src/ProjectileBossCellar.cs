/*
 * Cellar boss projectile that becomes a damaging gas cloud. Start launches ActivateGas, which
 * after one second makes the box collider a trigger and marks the gas active. From then on, the
 * player entering the trigger starts a repeating damage coroutine, and leaving it stops that
 * coroutine. The object destroys itself gasEffectDuration seconds after activation, unless that
 * duration is zero.
 */
using UnityEngine;

public class ProjectileBossCellar : MonoBehaviour
{
    public GameObject gasEffect;
    public float gasEffectDuration;
    private BossCellarE boss;
    private bool isGasActive;
    private bool shouldDamagePlayer = false;
    private Coroutine damagePlayerRutin;


    public void SetBoss(BossCellarE b)
    {
        boss = b;
    }

    private void Start()
    {
        StartCoroutine(ActivateGas());
    }

    private void Update()
    {
        
    }

    private System.Collections.IEnumerator ActivateGas()
    {
        yield return new WaitForSeconds(1f);
        if (gasEffect != null)
        {
            gasEffect.SetActive(true);
            // The collider grows to a 10-unit cube only when a gas effect is assigned; without one
            // the trigger keeps its authored size.
            gameObject.GetComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
        }
        gameObject.GetComponent<BoxCollider>().isTrigger = true;
        isGasActive = true;

        if (gasEffectDuration != 0)
        {
            Destroy(gameObject, gasEffectDuration);
        }

        yield return null;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == LayerHelper.PlayerLayer && isGasActive)
        {
            shouldDamagePlayer = true;
            
            // The null check keeps a second enter event from starting a parallel damage loop.
            if (damagePlayerRutin == null)
            {
                damagePlayerRutin = StartCoroutine(DamagePlayer());
            }
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.layer == LayerHelper.PlayerLayer && shouldDamagePlayer)
        {
            shouldDamagePlayer = false;
            
            if (damagePlayerRutin != null)
            {
                StopCoroutine(damagePlayerRutin);
                damagePlayerRutin = null;
            }
        }
    }

    /// <summary>
    /// Deals 1 damage every 0.05 seconds, so about 20 per second while the player stays inside.
    /// </summary>
    private System.Collections.IEnumerator DamagePlayer()
    {
        while(shouldDamagePlayer)
        {
            Player.Instance.GetHitWithoutBlockingAndHitAnims(1, gameObject);
            yield return new WaitForSeconds(0.05f);
        }
        yield return null;
    }
}
