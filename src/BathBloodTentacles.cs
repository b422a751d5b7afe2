/*
 * Makes the bathroom tentacles shoot arcing blood projectiles, first at the cabinet door and,
 * after the first cabinet hit, at the player. Update starts a cooldown that raises the Attack
 * animator flag. A shot launches only when ShotEvent is called while attack is set. Projectiles
 * report cabinet hits back, which play narration on the first hit and destroy the door at
 * cabinetHitsNeeded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BathBloodTentacles : MonoBehaviour
{
    public GameObject bloodDropPrefab;
    public Transform shootFromPoint;
    public AudioSource projectileHitSound;
    public GameObject sceneManager;

    BathRoom bathroom;
    Animator animator;

    public float projectileVelocity;
    public float aimUp;
    public float waitBetweenShotsSeconds;
    public bool attack;
    public int cabinetHitsNeeded;

    float distance;
    int hitTimes;
    bool canShoot = true;

    void Awake()
    {
        bathroom = sceneManager.GetComponent<BathRoom>();
        animator = this.gameObject.GetComponent<Animator>();
    }

    void Start()
    {
        hitTimes = 0;
    }

    void Update()
    {
        if (canShoot == true && attack)
        {
            StartCoroutine(ShootProjectile());
        }
    }

    private void Projectile()
    {
        if (hitTimes == 0)
        {
            shootFromPoint.LookAt(bathroom.cabinetDoor.transform.position, Vector3.up);
        }
        else
        {
            shootFromPoint.LookAt(Player.Instance.gameObject.transform.position, Vector3.up);
        }
        BathBloodProjectile bloodP = Instantiate(bloodDropPrefab, shootFromPoint.position, Quaternion.identity).GetComponent<BathBloodProjectile>();
        bloodP.SetTentacles(this);
        // The local vector (0, aimUp, projectileVelocity) becomes the world velocity, giving
        // forward speed along the aim plus an upward component for the arc.
        bloodP.GetComponent<Rigidbody>().velocity = shootFromPoint.TransformDirection(0, aimUp, projectileVelocity);
        GameManager.Instance.EnemyStartedAttack();
    }

    public void ProjectileHitCabinet()
    {
        hitTimes++;
        projectileHitSound.Play();
        bathroom.ShakeCabinetDoor();
        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(true, false, 0.2f, 1f);
        }

        // The first hit always plays narration, so with cabinetHitsNeeded 3 the door breaks on hit
        // 3, and with 1 it breaks on hit 2.
        if (hitTimes <= 1)
        {
            bathroom.PlayNarration("ThisThingAlmostBrokeTheDoor");
        }
        else if (hitTimes >= cabinetHitsNeeded)
        {
            bathroom.CabinetDoorDestroyed();
            Debug.Log("CabinetDestroyed");
        }
    }

    public void ShotEvent()
    {
        if (attack)
        {
            Projectile();
        }
    }

    IEnumerator ShootProjectile()
    {
        animator.SetBool("Attack", true);
        // canShoot stays false for waitBetweenShotsSeconds, so Update runs at most one cooldown at
        // a time.
        canShoot = false;
        yield return new WaitForSeconds(waitBetweenShotsSeconds);
        canShoot = true;
    }
}
