/*
 * Walks the player to a ladder's bottom or top climb point and hands it to a climbing state. Climb
 * or ClimbDown set the flags, PrepareClimbing shrinks the NavMeshAgent's stopping distance and
 * radius, and StartClimbing disables user control and arms a stuck-climb check. While isClimbing
 * is set, Update turns the player toward the ladder and watches its height. The end colliders,
 * that height check or EndClimb run EndClimbing, which restores the agent settings.
 */
using JacobGames.SuperInvoke;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Ladder : MonoBehaviour
{
    public PlayerDetectorCollider ledderEndCollider;
    public PlayerDetectorCollider ledderEndDownCollider;
    public PlayerDetectorCollider ledderStartCollider;
    public Transform ledderPos;
    public Transform ledderPosTop;
    public float rotateTo;
    public float delayActivateAgent;
    NavMeshAgent playerAgent;
    Animator playerAnimator;
    bool shouldClimb = false;
    bool isClimbing = false;
    bool shouldCheckClimbing = false;
    public bool ShouldClimbDown { get; private set; } = false;
    /// <summary>
    /// Agent settings are recorded in Start so that EndClimbing can undo the smaller values
    /// PrepareClimbing sets.
    /// </summary>
    float initStopingDistance;
    float initAgentRadius;
    float playerStartYPos;
    float currentPlayerYPos;
    /// <summary>
    /// Countdown for the stuck-climb check, reset to 4 seconds by StartClimbing and after each
    /// check.
    /// </summary>
    float resetClimbTime = 4f;
    public EnemyBase EnemyOnLadder { get; set; }

    // Start is called before the first frame update
    private void Start()
    {
        playerAgent = Player.Instance.GetComponent<NavMeshAgent>();
        playerAnimator = Player.Instance.GetComponent<Animator>();
        initStopingDistance = playerAgent.stoppingDistance;
        initAgentRadius = playerAgent.radius;

        // Fires while the player is inside the bottom collider. Climb sets shouldClimb and
        // PrepareClimbing clears it first thing, so one request is used up by the first
        // preparation.
        ledderStartCollider.AddActionForPlayerEntersOrStays(() => 
        {
            if (shouldClimb && !isClimbing)
            {
                StartCoroutine(PrepareClimbing());
            }
        });

        // This top exit acts only on an upward climb. The player is released later in direct
        // movement mode (3.5 s) than in agent mode (2.5 s).
        ledderEndCollider.AddActionForPlayerEnters(() =>
        {
            if (!ShouldClimbDown)
            {
                Player.Instance.IsOffLadder();
                if (Player.Instance.IsDirectCharacterMovement)
                    StartCoroutine(EndClimbing(3.5f));
                else
                    StartCoroutine(EndClimbing(2.5f));
            }

        });

        if (ledderEndDownCollider != null)
        {
            ledderEndDownCollider.AddActionForPlayerEnters(() =>
            {
                if (ShouldClimbDown)
                {
                    Player.Instance.IsOffLadder();
                    playerAgent.enabled = true;
                    StartCoroutine(EndClimbing(0.5f));
                }
            });
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (isClimbing)
        {
            // Y is zeroed so the player turns only around the vertical axis toward the ladder,
            // easing at twice the frame time each frame.
            Vector3 dirToLadder = (transform.position - Player.Instance.transform.position);
            dirToLadder.y = 0f;
            Quaternion rotationToLadder = Quaternion.LookRotation(dirToLadder);
            Player.Instance.transform.rotation = Quaternion.Slerp(Player.Instance.transform.rotation, rotationToLadder, Time.deltaTime * 2f);

            if (Player.Instance.transform.position.y > ledderEndCollider.transform.position.y)
            {
                Player.Instance.IsOffLadder();
                StartCoroutine(EndClimbing(0.5f));
            }

            // When descending, dropping below the lower collider re-enables the agent so
            // navigation resumes; isClimbing stays set until EndClimbing runs.
            if (ShouldClimbDown && ledderEndDownCollider != null)
            {
                if (Player.Instance.transform.position.y < ledderEndDownCollider.transform.position.y)
                {
                    Player.Instance.IsOffLadder();
                    playerAgent.enabled = true;
                }
            }

            if (shouldCheckClimbing)
            {
                // The check runs once, about 3.7 seconds after StartClimbing, while the timer
                // counts down from 4 to 0.3.
                if (resetClimbTime > 0.3f)
                {
                    resetClimbTime -= Time.deltaTime;
                }
                else
                {
                    currentPlayerYPos = Player.Instance.transform.position.y;
                    // Heights are truncated to whole units, so a move from 1.2 to 1.9 still counts
                    // as no movement. An enabled agent here also counts as a failed climb, because
                    // StartClimbing follows disabling it.
                    if ((int)currentPlayerYPos == (int)playerStartYPos || playerAgent.isActiveAndEnabled)
                    {
                        Debug.Log("ClimbingFailed Player Not Moving on Y");
                        StartCoroutine(EndClimbing(0.0f));
                        GameManager.Instance.EnableUserControl();
                        Player.Instance.IsOffLadder();
                        Player.Instance.FireAnimatorTrigger("ResetToIdle");

                    }
                    shouldCheckClimbing = false;
                    resetClimbTime = 4.0f;
                }
            }
        }
    }

    IEnumerator PrepareClimbing()
    {
        Debug.Log("Preparing to climb Started");
        Player.Instance.IsPreparingToAdjustPosition = true;

        shouldClimb = false;
        Player.Instance.EnablePlayerMovement(); //Just in case disabled

        // Shrunk so the agent can walk right up to the climb point, which the wait below needs
        // within 1 or 2 units; EndClimbing restores both.
        playerAgent.stoppingDistance = 0.1f;
        playerAgent.radius = 0.02f;

        Debug.Log("Stoping Distance Set To :" + playerAgent.stoppingDistance);

        if (!ShouldClimbDown)
        {
            StartCoroutine(MovePlayerCloserToClimbPoint(ledderPos,1.0f));
        }
        else
        {
            StartCoroutine(MovePlayerCloserToClimbPoint(ledderPosTop,2.0f));
        }

        yield return null;
    }

    IEnumerator MovePlayerCloserToClimbPoint(Transform climbPointPos, float distanceToPoint)
    {
        // If a climbing animation is already playing, the coroutine ends without moving the
        // player, so StartClimbing is not called.
        if(!IsClimbigAnimationRunning())
        {
            playerAgent.enabled = true;
            playerAgent.ResetPath();
            Player.Instance.SetAgentDestinationPos(climbPointPos.position);
            Player.Instance.TurnTo(climbPointPos.gameObject);

            // Waits until the player is within distanceToPoint, then tweens to the exact point
            // over one second. The agent is disabled so it no longer positions the player.
            yield return new WaitUntil(() => Vector3.Distance(climbPointPos.position, Player.Instance.transform.position) < distanceToPoint);
            LeanTween.move(Player.Instance.gameObject, climbPointPos.position, 1.0f);
            playerAgent.enabled = false;
            Player.Instance.IsPreparingToAdjustPosition = false;
            StartClimbing();
            yield return null;
        }
    }

    void StartClimbing()
    {
        GameManager.Instance.DisableUserControl();
        isClimbing = true;
        Player.Instance.IsOnLadder();
        playerStartYPos = Player.Instance.transform.position.y;
        resetClimbTime = 4f;
        shouldCheckClimbing = true;
    }

    bool IsClimbigAnimationRunning()
    {
        if (playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("climbingLadder_climbingDown") ||
            playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("climbingLadder_climbing"))
        {
            return true;
        }

      return false;
    }

    bool CanClimb()
    {
        if (playerAgent.isOnNavMesh && Vector3.Distance(ledderPos.transform.position, Player.Instance.transform.position) < 1f)
        {
            return true;
        }

        return false;
    }

    bool CanClimbDown()
    {
        if (playerAgent.isOnNavMesh && Vector3.Distance(ledderPosTop.transform.position, Player.Instance.transform.position) < 1f)
        {
            return true;
        }

        return false;
    }

    bool LookingAt()
    {
        if (Player.Instance.IsLookingAt(gameObject))
        {
            return true;
        }

        return false;
    }

    IEnumerator EndClimbing( float delay)
    {
        // Both flags clear at once, so Update stops steering and its end checks before the delay
        // elapses. Only a ClimbDown call during the wait sets ShouldClimbDown again.
        ShouldClimbDown = false;
        isClimbing = false;
        yield return new WaitForSeconds(delay);
        // In agent movement mode the agent comes back after the extra delayActivateAgent; in
        // direct movement mode it is switched off below if enabled.
        if (!ShouldClimbDown && !Player.Instance.IsDirectCharacterMovement)
        {
            yield return new WaitForSeconds(delayActivateAgent);
            playerAgent.enabled = true;
        }

        playerAgent.stoppingDistance = initStopingDistance;
        playerAgent.radius = initAgentRadius;
        Debug.Log("Stoping Distance Set To :" + playerAgent.stoppingDistance);


        if (playerAgent.enabled || playerAgent.isOnNavMesh)
        {
            playerAgent.ResetPath();          
        }

        if(Player.Instance.IsDirectCharacterMovement && playerAgent.enabled)
        {
            playerAgent.enabled = false;
        }

        Player.Instance.IsPreparingToAdjustPosition = false;
        Debug.Log("Climbing End");

        yield return null;
    }

    bool IsLookingToLadder()
    {
        if ((int)Player.Instance.transform.rotation.y == (int)rotateTo)
        {
            return true;
        }

        return false;
    }

    public void Climb()
    {
        Player.Instance.UseNoneInHand();

        // A player above the ladder's own origin counts as standing at the top, so the request
        // becomes a descent.
        if (Player.Instance.transform.position.y > gameObject.transform.position.y)
        {
            ClimbDown();
            return;
        }

        shouldClimb = true;
        Player.Instance.TurnTo(ledderPos.gameObject);
    }

    public void ClimbDown()
    {
        // ShouldClimbDown makes PrepareClimbing target ledderPosTop with a 2-unit threshold and
        // makes the top collider ignore the player. Preparation starts at once instead of waiting
        // for a collider.
        Player.Instance.TurnTo(ledderPosTop.gameObject);
        shouldClimb = true;
        ShouldClimbDown = true;
        Player.Instance.IsClimbingDown();

        if (shouldClimb)
        {
            StartCoroutine(PrepareClimbing());
        }
    }

    public void EndClimb()
    {
        StartCoroutine(EndClimbing(0.0f));
    }
}
