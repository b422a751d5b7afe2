/*
 * A cellar boss that turns toward the player and drops projectiles from above. Update starts the
 * Attack animation when the player is more than 5 units away and seen by the front detector.
 * ShootEvent then runs RangedAttack, which spawns warning decals and projectiles and clears
 * isRangedAttacking after rangedAttackInterval so the next attack can start. StopBossAttack halts
 * the turning, new attacks and the current volley.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossCellarE : EnemyBase
{
    public GameObject projectile;
    public GameObject decal;
    public float aimUp = 0;
    public float projectileVelocity;
    public float playerDistance;
    public float rangedAttackInterval;
    public PlayerDetectorCollider frontDetector;
    public Transform shootFromPoint;
    public Transform[] projectileSpawnPoints;

    private bool isPlayerInRange;
    private bool isRangedAttacking;
    private bool shouldAttack;
    /// <summary>
    /// Set and cleared by the front detector's enter and exit callbacks.
    /// </summary>
    private bool isLookingAtPlayer;

    private Coroutine rangedAttack;
    private Animator bossAnimator;

    public AudioClip cellarBossThrowSoundClip;
    private AudioSource throwSound;
    private int shootCount;

    public override void Awake()
    {
        base.Awake();

        bossAnimator = gameObject.GetComponent<Animator>();
        throwSound = gameObject.AddComponent<AudioSource>();
        throwSound.clip = cellarBossThrowSoundClip;
    }

    public override void Start()
    {
        base.Start();
        throwSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        shouldAttack = true;

        frontDetector.AddActionForPlayerEnters(() => {
            isLookingAtPlayer = true;
        });

        frontDetector.AddActionForPlayerExit(() =>
        {
            isLookingAtPlayer = false;
        });
    }

    public override void Update()
    {
        base.Update();
        playerDistance = Vector3.Distance(gameObject.transform.position, Player.Instance.transform.position);

        if (shouldAttack)
        {
            // Beyond 5 units the player counts as in range. isRangedAttacking makes sure the
            // trigger is sent only once per attack.
            if (playerDistance > 5f)
            {
                isPlayerInRange = true;

                if (!isRangedAttacking && isLookingAtPlayer)
                {
                    bossAnimator.SetTrigger("Attack");
                    isRangedAttacking = true;
                }
            }
            else
            {
                isPlayerInRange = false;
            }
        }
    }

    private void LateUpdate()
    {
        // Turns only while the player is outside the front detector, on the horizontal plane, and
        // only when more than 10° off, easing in at 1.2 × deltaTime per frame.
        if (!isLookingAtPlayer && shouldAttack)
        {
            var playerPosition = new Vector3(Player.Instance.transform.position.x, transform.position.y, Player.Instance.transform.position.z);
            var directionToPlayer = (playerPosition - transform.position).normalized;

            var upOffset = 0f;

            var rotationToPlayer = Quaternion.LookRotation(directionToPlayer, Vector3.up) * Quaternion.Euler(0, upOffset, 0);

            if (Mathf.Abs(Quaternion.Angle(rotationToPlayer, transform.rotation)) > 10f)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, rotationToPlayer, Time.deltaTime * 1.2f);
            }
        }
    }

    public void ShootEvent()
    {
        // Restarts the volley and drops any earlier one still waiting out its interval.
        if (rangedAttack != null)
        {
            StopCoroutine(rangedAttack);
        }

        rangedAttack = StartCoroutine(RangedAttack());
    }

    public void ShakeChainEvent()
    {
        // Expects the current scene to be a CellarE.
        var cellarContext = Player.Instance.GetCurrentScene as CellarE;
        cellarContext.ShakeChains();
    }

    public void StopBossAttack()
    {
        shouldAttack = false;

        if (rangedAttack != null)
        {
            StopCoroutine(rangedAttack);
        }
    }

    private Vector3 GetRandomLocation()
    {
        // Random.Range with int bounds leaves out the upper bound, so any spawn point can be
        // picked, including the same one more than once.
        int index = Random.Range(0, projectileSpawnPoints.Length);
        var randomLocation = projectileSpawnPoints[index].transform.position;
        return randomLocation;
    }

    IEnumerator RangedAttack()
    {
        const float SPAWN_HEIGHT = .79f;
        const float DECAL_HEIGHT = 3f;

        if (shouldAttack)
        {
            // One time in three (values 0–2, and only 1 matches) the boss scatters five drops over
            // random spawn points, whatever the player's position.
            if (Random.Range(0,3) == 1)
            {
                const int SPAWN_SHADOOW_COUNT = 5;
                var decals = new GameObject[SPAWN_SHADOOW_COUNT];
                var projectiles = new GameObject[decals.Length];

                for (int i = 0; i < SPAWN_SHADOOW_COUNT; i++)
                {
                    Vector3 randomLocation = GetRandomLocation();

                    // Decals sit at height 3 facing down, and projectiles spawn at 0.79 at the
                    // same x and z.
                    var decalGo = Instantiate(decal, new Vector3(randomLocation.x, DECAL_HEIGHT, randomLocation.z), Quaternion.Euler(90, -180, 0));
                    decals[i] = decalGo;

                    var projectileGo = Instantiate(projectile, new Vector3(randomLocation.x, SPAWN_HEIGHT, randomLocation.z), Quaternion.identity);
                    projectiles[i] = projectileGo;

                    Destroy(decalGo, 5f);
                }

                yield return new WaitForSeconds(rangedAttackInterval);

                isRangedAttacking = false;
            }
            else if (isPlayerInRange && shouldAttack)
            {
                // Otherwise a single drop lands on the player's current x and z, and its decal
                // lasts 4 s.
                var decalGo = Instantiate(decal, new Vector3(Player.Instance.transform.position.x, DECAL_HEIGHT, Player.Instance.transform.position.z), Quaternion.Euler(90, -180, 0));

                var spawnLocation = new Vector3(Player.Instance.transform.position.x, SPAWN_HEIGHT, Player.Instance.transform.position.z);

                var projectileGo = Instantiate(projectile, spawnLocation, Quaternion.identity);

                Destroy(decalGo, 4f);

                yield return new WaitForSeconds(rangedAttackInterval);

                // The targeted and scatter branches both reset isRangedAttacking after the interval.
                isRangedAttacking = false;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Does not call base.GetHit. It only counts pistol, rifle and crossbow shots, and from the
    /// third such shot on, each one plays the narration while the player is alive.
    /// </summary>
    public override void GetHit(Vector3 fromPosition, int damage)
    {
        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Pistol) ||
             Player.Instance.IsSelectedItemCodeEquals(ItemCode.Rifle) ||
             Player.Instance.IsSelectedItemCodeEquals(ItemCode.Crossbow))
        {
            shootCount++;

            if (shootCount > 2)
            {
                if (Player.Instance.IsAlive)
                {
                    Player.Instance.GetCurrentScene.PlayNarration("TheBulletsGoThroughThisBeast");
                }
            }
        }
    }
}
