/*
 * Blood projectile that, on its first collision, spawns a two-second hit effect and destroys
 * itself. It then either reports a cabinet hit to its tentacles or deals 5 damage to the player.
 */
using UnityEngine;

public class BathBloodProjectile : MonoBehaviour
{
    public GameObject bloodHitEffectProjectile;
    public GameObject bloodProjectile;

    BathBloodTentacles tentacles;

    public void SetTentacles(BathBloodTentacles t)
    {
        tentacles = t;
    }

    void Start()
    {
        
    }

    void Update()
    {

    }

    public void OnCollisionEnter(Collision collision)
    {
        GameObject a = Instantiate(bloodHitEffectProjectile, bloodProjectile.transform.position, bloodProjectile.transform.rotation);
        Destroy(a, 2);
        Destroy(this.gameObject, 0.01f);
        // The cabinet is recognised by object name, and tentacles must already be set through
        // SetTentacles.
        if (collision.gameObject.name == "CabinetUsable")
        {
            tentacles.ProjectileHitCabinet();
        }
        else if (collision.gameObject.layer == LayerHelper.PlayerLayer)
        {
            Player.Instance.GetHit(5, true);
        }
    }
}
