/*
 * Drives a worm that wanders between NavMesh waypoints and grabs whatever comes within 3 units:
 * the first object found tagged Enemy, or the player. A grab spawns the golem prefab and stops the
 * worm. 1.8 s later it kills a grabbed zombie, deals a lethal hit if the player is still within 4
 * units, or otherwise frees the player. isGrabbing blocks new grabs until that callback runs. Two
 * cutscene methods suspend patrol, steer to fixed waypoints, and then start a new Patrolling
 * coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using JacobGames.SuperInvoke;

public class DuneWorm : EnemyBase
{
    public Transform[] waypoints;
    public GameObject golem;
    private Transform nextWaypoint;
    private int nextWaypointIdx;
    /// <summary>
    /// Set for 1.8 s per grab; Update checks it so only one target is held at a time.
    /// </summary>
    private bool isGrabbing;
    private bool shouldPatrol;
    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        shouldPatrol = true;
        StartCoroutine(Patrolling());
    }

    IEnumerator Patrolling()
    {
        while (IsAlive)
        {
            if (shouldPatrol)
            {
                if (nextWaypoint == null)
                {
                    // The first target is random, but nextWaypointIdx still starts at 0. If
                    // waypoints[3] is picked, reaching it sends the worm to waypoints[1].
                    nextWaypoint = waypoints[Random.Range(0, waypoints.Length)];
                }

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

                // SetDestination is called only while the agent is on the NavMesh.
                if (agent.isOnNavMesh)
                {
                    agent.SetDestination(nextWaypoint.transform.position);
                }

                yield return null;
            }
            else
            {
                yield return null;
            }
        }
    }

    public void CutScenePath()
    {
        StartCoroutine(DoFirstCutScenePath());
    }

    public void CutScenePathCorridorOfHorrorPortal()
    {
        StartCoroutine(DoCorOfHorrorCutScenePath());
    }

    IEnumerator DoFirstCutScenePath()
    {
        // Pauses patrolling; the running Patrolling loop keeps yielding until shouldPatrol is set
        // again. At least 6 waypoints are needed, since indices 4 and 5 are used.
        shouldPatrol = false;

        if (agent.isOnNavMesh)
        {
            agent.SetDestination(waypoints[4].transform.position);
        }

        // 10 s toward waypoint 4, then 5 s toward waypoint 5: 15 s in all before patrol resumes.
        yield return new WaitForSeconds(10.0f);

        if (agent.isOnNavMesh)
        {
            agent.SetDestination(waypoints[5].transform.position);
        }

        yield return new WaitForSeconds(5.0f);

        shouldPatrol = true;

        Debug.Log("LimboPrison Worm Cutscene finished, starting with Patrolling");

        StartCoroutine(Patrolling());

        yield return null;
    }
    IEnumerator DoCorOfHorrorCutScenePath()
    {
        shouldPatrol = false;

        if (agent.isOnNavMesh)
        {
            agent.SetDestination(waypoints[0].transform.position);
        }

        yield return new WaitForSeconds(10.0f);

        shouldPatrol = true;

        Debug.Log("CorOfHorror Portal Cutscene finished, starting with Patrolling");

        StartCoroutine(Patrolling());

        yield return null;
    }

    public override void Update()
    {
        base.Update();
        // FindGameObjectWithTag returns a single tagged object, so at most one enemy is checked
        // per frame.
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");

        if(enemy != null && Vector3.Distance(enemy.transform.position, gameObject.transform.position) < 3.0f)
        {
            if (!isGrabbing)
            {
                EnemyBase enemyScr = enemy.GetComponent<EnemyBase>();

                if (enemyScr.IsAlive)
                {
                    Grab(enemy);

                    enemyScr.StopMeleeAttackPlayer();
                    // The grabbed enemy's agent is stopped and its path cleared, so the agent no
                    // longer moves it while held.
                    enemyScr.Agent.isStopped = true;

                    if (enemyScr.Agent.isOnNavMesh)
                    {
                        enemyScr.Agent.ResetPath();
                    }
                }
            }
        }

        // The player cannot be grabbed while the game is loading.
        if (Player.Instance.IsAlive && GameManager.Instance.CurrentMode != GamePlayMode.Loading && Vector3.Distance(Player.Instance.transform.position, gameObject.transform.position) < 3.0f)
        {
            if (!isGrabbing)
            {
                Grab(Player.Instance.gameObject);
            }
        }
    }

    void Grab(GameObject enemy)
    {
        isGrabbing = true;
        // The golem instance is placed at the target, takes the worm's rotation, and is destroyed
        // after 7 s.
        GameObject go = Instantiate(golem, enemy.transform.position, gameObject.transform.rotation);
        Destroy(go, 7f);

        agent.isStopped = true;

        if (enemy == Player.Instance.gameObject)
        {
            Player.Instance.GetComponent<Animator>().SetBool("Pulled", true);
        }

        SuperInvoke.Run(() =>
        {
            // Targets on the Enemy layer must carry BlackMassZombie; they die without the kill
            // voice phrase.
            if (enemy != null && enemy.layer == LayerHelper.EnemyLayer)
            {
                BlackMassZombie enemyScr = enemy.GetComponent<BlackMassZombie>();
                enemyScr.ShouldPlayKillVoicePhrase = false;
                enemyScr.Die(enemy.transform.position);
            }
            else
            {
                Player.Instance.GetComponent<Animator>().SetBool("Pulled", false);
                // Player is too close to lair
                if (Player.Instance.IsAlive && Vector3.Distance(Player.Instance.transform.position, gameObject.transform.position) < 4.0f)
                {
                    Player.Instance.GetHit(1000, true);
                }
                else
                {
                    Player.Instance.EnablePlayerMovement();
                }
            }
            // Clearing this lets Update grab again, even though the worm's agent stays stopped
            // until the 5 s callback.
            isGrabbing = false;
        }, 1.8f);

        SuperInvoke.Run(() =>
        {
            if (gameObject != null)
            {
                // Unity's null check skips the resume if the worm has been destroyed by then.
                agent.isStopped = false;
            }
        }, 5.0f);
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
        // Melee preparation needs the player within 1 unit of the worm's height.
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
}
