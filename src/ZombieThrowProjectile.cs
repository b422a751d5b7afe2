/*
 * Handles a thrown projectile. On hitting the player layer it deals 5 damage unless the player is
 * defending, and on hitting the map layer it counts as a miss. Each case reports back to the
 * zombie set through SetZombie and then removes itself.
 */
using UnityEngine;

public class ZombieThrowProjectile : MonoBehaviour
{
    public GameObject bloodHitEffectProjectile;
    Zombie zombie;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetZombie(Zombie z)
    {
        zombie = z;
    }

    // Update is called once per frame
    void Update()
    {   
            
    }

    public void OnCollisionEnter (Collision collision)
    {   
        
        // A blocked hit still counts as a hit, which resets the zombie's miss count. Collisions on
        // other layers are ignored, and the projectile keeps flying.
        if(collision.gameObject.layer == LayerHelper.PlayerLayer)
        {
            if(!Player.Instance.IsDefenseActive)
            {
                Player.Instance.GetHit(5, false);
            }           

            this.zombie.ProjectileHitPlayer();
            DestroyProjectile();
        }
        else if (collision.gameObject.layer == LayerHelper.MapLayer)
        {
            this.zombie.ProjectileMissedPlayer();
            DestroyProjectile();
        }

    }   

    private void DestroyProjectile()
    {
        // The blood effect lasts 2 seconds, and the projectile is removed almost at once.
        var g = Instantiate(this.bloodHitEffectProjectile, this.gameObject.transform.position, this.gameObject.transform.rotation);
        Destroy(g, 2f);

        Destroy(this.gameObject, 0.01f);
    }

}
