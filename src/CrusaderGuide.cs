/*
 * Walks a character along an ordered array of transforms by turning it toward the current target
 * and setting animator parameters. No agent destination is set here; the agent is only read to
 * gate the footstep sound. StartToMove launches the Move coroutine after a delay, and Move calls
 * MoveToNextPoint and then waits an estimated travel time. Update keeps the distance to the
 * current point fresh. MoveToNextPoint advances the index once that distance drops under 2, then
 * wraps, stops or destroys the object at the end. StopMove ends the loop by clearing isAlive and
 * stopping the coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using JacobGames.SuperInvoke;

public class CrusaderGuide : MonoBehaviour
{
    public Transform[] point;

    private Animator animator;

    /// <summary>
    /// How long Move waits after each MoveToNextPoint call, in seconds: a quarter of the distance
    /// to the target point.
    /// </summary>
    public float reachLastPoint;
    /// <summary>
    /// Recomputed every Update; MoveToNextPoint uses the value from the latest frame to decide
    /// whether the point has been reached.
    /// </summary>
    public float distance;
    public bool moveOnStart;
    public float startDelay;
    public bool loopWalk;
    public bool destroyAfterLastPoint;

    private bool isWalking;
    private bool isIdle;
    private bool shouldSmoke;
    private bool isAlive;
    private bool openDoor;

    private Quaternion rotationToPoint;
    /// <summary>
    /// Index into point of the current target. It is reset to 0 in Start and on wrap-around.
    /// </summary>
    public int nextPoint;
    private Coroutine move;
    private UnityEngine.AI.NavMeshAgent agent;
    private AudioSource walkingSound;

    private void Awake()
    {
        if (animator == null)
        {
            animator = gameObject.GetComponent<Animator>();
        }

        agent = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();

        walkingSound = gameObject.AddComponent<AudioSource>();
        // The clip is loaded from a Resources path; WalkSound starts and stops it.
        walkingSound.clip = Resources.Load("Audio/walk_wood_1") as AudioClip;
        walkingSound.playOnAwake = false;
        walkingSound.volume = 0.9f;
        walkingSound.pitch = 0.8f;
    }

    private void Start()
    {
        isAlive = true;
        nextPoint = 0;

        if (moveOnStart)
        {
            StartToMove(startDelay);

        }
    }

    private void Update()
    {
        distance = Vector3.Distance(gameObject.transform.position, point[nextPoint].transform.position);
        animator.SetFloat("Distance", distance);

        if (isWalking)
        {
            // The character turns only while isWalking is set. Slerp covers 2 × deltaTime of the
            // remaining angle per frame, about 3% at 60 fps.
            rotationToPoint = Quaternion.LookRotation(point[nextPoint].transform.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotationToPoint, 2f * Time.deltaTime);
        }
        WalkSound();
    }

    void WalkSound()
    {
        // The sound stops below animator speed 0.1 and starts only above 0.2; between the two it
        // keeps whatever state it had.
        if (agent.isStopped || animator.speed < 0.1f || this.gameObject == null)
        {
            walkingSound.Stop();
        }
        else if (animator.speed > 0.2f && animator.GetBool("Walk") && !walkingSound.isPlaying)
        {
            walkingSound.Play();
        }
    }

    private void OnDestroy()
    {
        // Running is re-enabled for the player whenever this guide is destroyed.
        Player.Instance.IsRunningDisabled = false;
    }

    public void StartToMove(float delay = 0f)
    {
        SuperInvoke.Run(() =>
        {
            if (this != null)
            {
                isAlive = true;
                // isWalking is cleared so that the first Move iteration calls MoveToNextPoint at
                // once.
                isWalking = false;
                move = StartCoroutine(Move());
            }

        }, delay);
    }
    void StartSmoke()
    {
        animator.SetTrigger("Smoke");
    }

    void OpenDoor()
    {
        // Clears the flag, halts the walk and plays UseHand. After 3 s walking resumes and
        // MoveToNextPoint runs at once, alongside the restarted coroutine.
        openDoor = false;

        StopMove(0f);
        animator.SetTrigger("UseHand");

        SuperInvoke.Run(() =>
        {
            animator.SetBool("Walk", true);
            StartToMove(0f);
            MoveToNextPoint();

        }, 3.0f);
    }

    public void SmokeOnLastPoint()
    {
        shouldSmoke = true;
    }

    public void ShouldOpenDoor()
    {
        openDoor = true;
    }

    public void StopMove(float delay)
    {
        SuperInvoke.Run(() =>
        {
            if (this != null)
            {
                // Clearing isAlive ends Move's loop even when move is null; StopCoroutine also
                // halts it in the middle of a wait.
                isAlive = false;
                isIdle = true;

                if (move != null)
                    StopCoroutine(move);

                if (animator != null)
                {
                    animator.SetBool("Walk", false);
                }
            }

        }, delay);
    }

    public void MoveToNextPoint()
    {
        Debug.Log("Crusader is moving to point: " + nextPoint);
        if (point.Length == 0)
        {
            Debug.LogError("No Path points Set!!!");
        }

        animator.SetBool("Walk", true);

        // The travel estimate assumes about 4 units per second: a point 12 units away gives a 3 s
        // wait in Move.
        reachLastPoint = Vector3.Distance(gameObject.transform.position, point[nextPoint].transform.position) / 4.0f;
        isWalking = true;

        // Uses the distance from the last Update rather than a fresh measurement; the index moves
        // on only when it is under 2.
        if (distance < 2.0f)
        {
            nextPoint++;

            if (nextPoint >= point.Length)
            {
                // Past the last point the index wraps to 0. Without loopWalk the guide stops, and
                // with destroyAfterLastPoint it is also destroyed 0.1 s later.
                nextPoint = 0;

                if (loopWalk == false)
                {
                    isIdle = true;

                    StopMove(0f);

                    if(destroyAfterLastPoint)
                    {
                        this.StopAllCoroutines();
                        Destroy(this.gameObject, 0.1f);
                    }
                }
            }

            // At index 4 with openDoor set, the guide plays UseHand, stops, and resumes walking 9
            // s later. openDoor is cleared, so this happens once per ShouldOpenDoor call.
            if (openDoor && nextPoint == 4)
            {
                openDoor = false;
                animator.SetTrigger("UseHand");
                animator.SetBool("Walk", false);
                StopMove(0f);
                StartToMove(9.0f);
            }
        }
    }

    IEnumerator Move()
    {
        while (isAlive)
        {
            if (!isWalking)
            {
                MoveToNextPoint();
                // Gives the character time to cover the estimated distance before the next check.
                yield return new WaitForSeconds(reachLastPoint);

                isWalking = false;
            }
            else if (isIdle)
            {
                animator.SetBool("Walk", false);
                isWalking = true;
            }

            yield return null;
        }

        yield return null;
    }
}
