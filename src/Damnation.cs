/*
 * Runs an enemy that patrols waypoints, switches to melee when it stands about 10 units above the
 * player, and lobs projectiles that can hurt the player or spawn zombies. Each frame, Update uses
 * the vertical offset to choose between melee and patrol. While the player is over 4 units away,
 * Update also starts ShootProjectile, which sets the animator's Throw bool and blocks the next
 * start for 3 s. Throw spawns the projectile and hands it a reference back, so it can read
 * spawnArea and raise zombiesAlive. The Patrolling coroutine reads shouldPatrol, which Update
 * writes.
 */
using System.Collections;
using Generics.Dynamics;
using UnityEngine;
using UnityEngine.AI;

public class Damnation : EnemyBase
{
    public Transform[] waypoints;
    private Transform nextWaypoint;
    private int nextWaypointIdx;
    public GameObject projectilePrefab;
    public Transform shootFromPoint;
    public float aimUp;
    public float projectileVelocity;
    public float pullSpeed;
    private float distance;
    /// <summary>
    /// Counts zombies spawned by this enemy's projectiles. DamnationProjectile raises it and stops
    /// spawning at 2; a positive value while the player is above y 1 turns the Throw animation off.
    /// </summary>
    public int zombiesAlive;
    public GameObject spawnArea;
    public Hall hall;
    private Coroutine shootProjectile;
    /// <summary>
    /// Written by Update every frame. It stays false until the first Update, so patrol does not
    /// begin before then.
    /// </summary>
    private bool shouldPatrol;
    /// <summary>
    /// Gate for ShootProjectile: cleared when a throw cycle starts, set again 3 s later, and
    /// cleared for good by StopThrowing.
    /// </summary>
    private bool shouldThrow;

    public override void Awake()
    {
        base.Awake();
        destroyingTimeAfterDeath = 5f;
    }

    public override void Start()
    {
        base.Start();
        hitTriggerName = "Hit1";
        StartCoroutine(Patrolling());
        shouldThrow = true;
        ShouldPlayKillVoicePhrase = false;
    }

    IEnumerator Patrolling()
    {
        while (IsAlive)
        {
            if (shouldPatrol)
            {
                if(nextWaypoint == null)
                {
                    // A null waypoint means patrol is restarting, so the nearest point is taken
                    // instead of resuming the earlier cycle.
                    nextWaypoint = SelectClosestWaypoint();
                }

                // Within 2 units the index advances and wraps after the last entry; with 4
                // waypoints it goes 2 → 3 → 0.
                if (Vector3.Distance(transform.position, nextWaypoint.transform.position) < 2.0f)
                {
                    if (nextWaypointIdx == waypoints.Length - 1)
                    {
                        nextWaypointIdx = 0;
                    }
                    else
                    {
                        nextWaypointIdx++;
                    }
                    nextWaypoint = waypoints[nextWaypointIdx];
                }
                agent.SetDestination(nextWaypoint.transform.position);
                yield return null;
            }
            else
            {
                yield return null;
            }
        }
    }

    private Transform  SelectClosestWaypoint()
    {
        // Waypoints 5000 or more units away are never chosen. If all are that far, null is
        // returned and nextWaypointIdx is left unchanged.
        float currentClosestDistance = 5000f;
        Transform tmpNextWaypoint = null;
        for (int i = 0; i < waypoints.Length; i++)
        {
            float tmpDistance = Vector3.Distance(transform.position, waypoints[i].position);
            if (tmpDistance < currentClosestDistance)
            {
                currentClosestDistance = tmpDistance;
                tmpNextWaypoint = waypoints[i];
                // Keeps the index in step with the chosen transform, so the cycle in Patrolling
                // continues from it.
                nextWaypointIdx = i;
            }
        }

        return tmpNextWaypoint;
    }

    public override void Update()
    {
        base.Update();

        distance = Vector3.Distance(transform.position, Player.Instance.transform.position);

        // True when the enemy is 7 to 13 units above the player. For example, enemy y 12 and
        // player y 1 give |12 − 10 − 1| = 1, so melee starts and patrol pauses.
        if (Mathf.Abs(transform.position.y - 10.0f - Player.Instance.transform.position.y) < 3.0f)
        {
            if (!IsMeleeAttackPlayerRunning)
            {
                AttackPlayer();
            }
            shouldPatrol = false;
        }
        else
        {
            if (IsMeleeAttackPlayerRunning)
            {
                StopMeleeAttackPlayer();
                // Clearing the waypoint makes Patrolling pick the closest one again after melee
                // ends.
                nextWaypoint = null;
            }
            shouldPatrol = true;
        }

        // shouldThrow limits this to one ShootProjectile start every 3 s.
        if (distance > 4.0f && shouldThrow)
        {
            shootProjectile = StartCoroutine(ShootProjectile());
        }

        if (IsAlive)
        {
            // Called on every frame while the enemy is alive.
            GameManager.Instance.EnemyStartedAttack();
        }
    }

    private void FixedUpdate()
    {
        gameObject.transform.LookAt(Player.Instance.transform.position);
    }

    IEnumerator ShootProjectile()
    {
        // Throw is set while the player is below y 1 and cleared when the player is higher and
        // zombies remain; otherwise the bool keeps its value.
        if (Player.Instance.transform.position.y < 1.0f)
        {
            animator.SetBool("Throw", true);
        }
        else if(zombiesAlive > 0)
        {
            animator.SetBool("Throw", false);
        }

        shouldThrow = false;
        yield return new WaitForSeconds(3.0f);

        shouldThrow = true;
    }

    public void Throw()
    {
        Debug.Log("Throw");
        Projectile();
    }

    private void Projectile()
    {
        if(Player.Instance.transform.position.y < 1.0f)
        {
            shootFromPoint.LookAt(Player.Instance.transform.position, Vector3.up);
        }
        else
        {
            // When the player is above y 1, the shot aims at the world origin instead of the
            // player.
            shootFromPoint.LookAt(new Vector3(0f, 0f, 0f));
        }
        

        GameObject theBall = Instantiate(projectilePrefab, shootFromPoint.position, Quaternion.identity);
        DamnationProjectile dampro = theBall.GetComponent<DamnationProjectile>();
        dampro.SetDamnation(this);
        // The local vector (0, aimUp, projectileVelocity) is rotated into world space. With aimUp
        // 2 and projectileVelocity 10, the ball leaves at 10 along the shooting point's forward
        // axis and 2 along its up axis.
        theBall.GetComponent<Rigidbody>().velocity = shootFromPoint.TransformDirection(0, aimUp, projectileVelocity);
        
    }
    
    public override void Die(Vector3 fromPosition)
    {
        base.Die(fromPosition);
    }

    public override void GetHit(Vector3 fromPosition, int damage)
    {
        base.GetHit(fromPosition, damage);
    }

    public override void InventoryMode()
    {
        base.InventoryMode();
    }

    public override void LoadState()
    {
        base.LoadState();
        Debug.Log(string.Format("LoadState finished : {0}", ObjectID));
    }

    protected override bool PrepareForAttackingPlayer()
    {
        // Melee preparation succeeds only when both stand within 1 unit of the same height.
        if (Mathf.Abs(transform.position.y - Player.Instance.transform.position.y) < 1.0f)
        {
            return true;
        }

        return false;
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        GameState.SaveState(ObjectID, currentState);
        Debug.Log(string.Format("Save state finished for {0} : {1}", ObjectID, PrintCurrentState()));
    }

    public void StopThrowing()
    {
        // Because shouldThrow stays false, Update starts no new cycles; the stopped coroutine can
        // no longer set it back.
        shouldThrow = false;
        if (shootProjectile != null)
        {
            StopCoroutine(shootProjectile);
        }
    }
}
