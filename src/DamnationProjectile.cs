/*
 * Handles the first collision of a projectile thrown by Damnation: it shows a blood effect,
 * removes the projectile, then either spawns a zombie at the spawn area or damages the player.
 * SetDamnation must be called before any collision, because the owner's spawnArea and zombiesAlive
 * are read here.
 */
using UnityEngine;

public class DamnationProjectile : MonoBehaviour
{
    public GameObject bloodHitEffectProjectile;
    public GameObject damnationProjectile;
    public GameObject blackMassZombie;
    public ParticleSystem zombieSpawnEffect;
    Damnation damnation;

    public void SetDamnation(Damnation d)
    {
        damnation = d;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void OnCollisionEnter(Collision collision)
    {
        //instantiate blood hit
        GameObject bloodHit = Instantiate(bloodHitEffectProjectile, damnationProjectile.transform.position, damnationProjectile.transform.rotation);
        Destroy(bloodHit, 2.0f);

        //destroy projectile
        Destroy(this.gameObject, 0.01f);

        int rand = Random.Range(0, 2); //2 excluded -> Therefore only 0,1 and not 0,1,2
        if(Player.Instance.transform.position.y > 1f)
        {
            // With the player above y 1, every hit on the spawn area spawns a zombie while fewer
            // than 2 exist.
            rand = 1;
        }

        if (collision.gameObject == damnation.spawnArea && rand == 1)
        {

            //spawn new zombie enemy as long as there are not already 2 zombies spawned
            if(damnation.zombiesAlive < 2)
            {
                damnation.zombiesAlive++;

                GameObject zomb = Instantiate(blackMassZombie, damnationProjectile.transform.position, damnationProjectile.transform.rotation);
                
            }
        }
        else if (collision.gameObject.layer == LayerHelper.PlayerLayer)
        {
            Player.Instance.GetHit(5, true);
        }

    }
}
