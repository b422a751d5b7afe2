/*
 * Turns mouse and touch input into player actions. Clicks on ground, usable objects, enemies,
 * pushable zones and scene exits start walking, using, melee attacks, pushing or scene changes,
 * and the right button drives blocking. Each click path sets a target point, resets the competing
 * "preparing" flags and restarts StartToMove, which turns the player in place before it releases
 * the navigation agent. The coroutines UseWhenCan, PushWhenCan, SceneChangeWhenCan and
 * TurningInPlaceTowards poll every frame and end when their flag is cleared, so a new click
 * cancels an older action by resetting that flag or by stopping the stored coroutine handle. The
 * fields startMoveCoroutine, useWhenCanCoroutine, turningToCoroutine, turningInPlace and
 * shouldAgentStartMoving are shared between these routines.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;

public partial class Player : ObjectBase
{
    /// <summary>
    /// Per-frame input handler for normal, non-aiming play. The branches form one else-if chain, so
    /// at most one fires per frame: a left press or right release starts a click action, a left
    /// release commits an initiated melee attack, a right press or hold tries to start blocking, a
    /// right release ends blocking, and a right hold while blocking rotates the player toward the
    /// cursor.
    /// </summary>
    private void HandleUserControlForNonAiming()
    {
        // Nothing is handled while the navigation agent is disabled or a reading canvas is open,
        // and that includes blocking. PushWhenCan can leave the agent disabled after a push.
        if (!agent.enabled || IsReadingCanvasOpen())
        {
            return;
        }

        // A right release reaches this branch. A right press or hold while not blocking falls
        // through to the blocking branch further down.
        if ((Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(1)) && !isBlocking)
        {
            // Double-click detection. With a doubleClickTime of 0.3, presses at 10.0 s and 10.2 s
            // are 0.2 s apart, which is under 0.3, so the second press sets doubleClicked.
            if (Input.GetMouseButtonDown(0))
            {
                float timeSinceLastClick = Time.time - lastClickTime;

                if (timeSinceLastClick < doubleClickTime)
                {
                    doubleClicked = true;
                    // Resetting to zero means a third quick press is measured against time zero,
                    // so it counts as a new first click rather than another double click.
                    lastClickTime = 0.0f;
                }
                else
                {
                    doubleClicked = false;

                    lastClickTime = Time.time;
                }
            }

            // The ray is cast from the cursor, limited to 100 units and to LayerMaskToClick, and
            // every click case below depends on what it hits.
            Ray ray = Camera.main.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100.0f, LayerHelper.LayerMaskToClick))
            {
                // Because && binds tighter than ||, the map, default and player layers are
                // accepted for either trigger. The three enemy layers are accepted only when the
                // right button was also pressed this frame.
                if (hit.collider.gameObject.layer == LayerHelper.MapLayer || hit.collider.gameObject.layer == LayerHelper.DefaultLayer
                    || hit.collider.gameObject.layer == LayerHelper.PlayerLayer
                    || (hit.collider.gameObject.layer == LayerHelper.EnemyLayer
                    || hit.collider.gameObject.layer == LayerHelper.EnemyHeadLayer
                    || hit.collider.gameObject.layer == LayerHelper.EnemyBodyLayer) && Input.GetMouseButtonDown(1))
                {
                    // Movement is applied only when IsAvailableToMove accepts the hit point.
                    // Otherwise the click is ignored and current actions continue.
                    if (IsAvailableToMove(hit.point))
                    {
                        // A walk click cancels every pending action. The target enemy and the
                        // push, use, scene-change, turning and aiming flags are cleared, and the
                        // coroutines whose handles are stored are stopped.
                        selectedEnemy = null;

                        isPreparingForPushing = false;
                        isPreparingForUsing = false;
                        isPreparingForSceneChanging = false;
                        turningInPlace = false;
                        isAiming = false;

                        IsMeleeAttackInitiated = false;

                        if (turningToCoroutine != null)
                        {
                            StopCoroutine(turningToCoroutine);
                        }

                        if (useWhenCanCoroutine != null)
                        {
                            StopCoroutine(useWhenCanCoroutine);
                        }

                        // An in-progress melee attack is aborted through the MeleeAttackStop
                        // trigger, and its initiated flag and strength timer are reset.
                        if (isMeleeAttacking)
                        {
                            isMeleeAttacking = false;
                            animator.SetTrigger("MeleeAttackStop");

                            IsMeleeAttackInitiated = false;
                            MeleeAttackStrenghtTime = 0.0f;
                        }

                        if (IsWalkStoppingAnimIsRunning)
                        {
                            animator.SetTrigger("StopAction");
                        }

                        moveTargetPoint = hit.point;
                        throwTargetPoint = hit.point;

                        // The destination is set first, and StartToMove later decides when the
                        // agent actually moves toward it.
                        SetAgentDestinationPos(moveTargetPoint);

                        // While a use animation plays, the agent is held stopped. StartToMove
                        // waits for that animation to end before it releases the agent.
                        if (IsUsingAnimIsRunning)
                        {
                            SetAgentToStop();
                        }

                        // Only one StartToMove runs at a time. Resetting shouldAgentStartMoving
                        // makes the new run go through its turn-in-place phase toward the new
                        // moveTargetPoint.
                        if (startMoveCoroutine != null)
                        {
                            StopCoroutine(startMoveCoroutine);
                        }

                        shouldAgentStartMoving = false;
                        startMoveCoroutine = StartCoroutine(StartToMove());

                        // The default stopping distance is 2.2. It is tightened to 1.5 below for
                        // short walks, or when the agent's destination lies more than 1 unit from
                        // the clicked point.
                        agent.stoppingDistance = 2.2f;

                        // Both distances ignore height. The first is the horizontal distance from
                        // the player to the agent's destination. The second is the horizontal gap
                        // between the agent's reported destination and the clicked point.
                        float distanceToStartCoroutineTarget = Vector3.Distance(transform.position, new Vector3(agent.destination.x, transform.position.y, agent.destination.z));
                        float distanceBetweenDestinations = Vector3.Distance(agent.destination, new Vector3(moveTargetPoint.x, agent.destination.y, moveTargetPoint.z));

                        // Example: a destination 1.8 units away is inside 2.2, so the stopping
                        // distance drops to 1.5 and the agent still moves. A destination 3 units
                        // away is beyond 2.5, so the click is treated as a double click and the
                        // player runs.
                        if (distanceToStartCoroutineTarget < agent.stoppingDistance)
                        {
                            agent.stoppingDistance = 1.5f;
                        }
                        else if (distanceToStartCoroutineTarget > 2.5f)
                        {
                            doubleClicked = true;
                        }

                        if (distanceBetweenDestinations > 1f)
                        {
                            agent.stoppingDistance = 1.5f;
                        }

                        // The player runs only on a double click (or on a distant target, as
                        // above), when running is not disabled and the hit was not on an enemy
                        // layer. Clicks on enemies always walk at speed 1.0.
                        if (doubleClicked && !IsRunningDisabled
                        && hit.collider.gameObject.layer != LayerHelper.EnemyLayer
                        && hit.collider.gameObject.layer != LayerHelper.EnemyHeadLayer
                        && hit.collider.gameObject.layer != LayerHelper.EnemyBodyLayer
                        )
                        {
                            // Holding the rifle or crossbow lowers the run speed from 5.0 to 3.5.
                            if (itemInUse == ItemCode.Rifle || itemInUse == ItemCode.Crossbow)
                            {
                                agentTargetSpeed = 3.5f;
                            }
                            else
                            {
                                agentTargetSpeed = 5.0f;
                            }
                        }
                        else
                        {
                            agentTargetSpeed = 1.0f;
                        }

                        // A clicked point more than 0.3 units from the agent's destination sets
                        // shouldTurnToWhenCan. TurningInPlaceTowards clears that flag again when
                        // it finishes.
                        if (distanceBetweenDestinations > 0.3f)
                        {
                            shouldTurnToWhenCan = true;
                        }
                    }
                }
                else if (hit.collider.gameObject.layer == LayerHelper.UsableLayer)
                {
                    // Usable objects respond only to a left press, and only when GameManager is
                    // not ignoring use clicks.
                    if (Input.GetMouseButtonDown(0) && !GameManager.Instance.ShouldIgnoreUseClick)
                    {
                        isPreparingForSceneChanging = false;

                        UsableObject u = hit.collider.gameObject.GetComponent<UsableObject>();
                        if (u != null)
                        {
                            // Within the object's notice distance, the player uses it from where
                            // they stand. Otherwise they first walk to the clicked point.
                            if (Vector3.Distance(transform.position, u.gameObject.transform.position) < u.playerDistanceToNotice)
                            {
                                // Repeated use clicks are ignored while a use is being prepared or
                                // within 3 seconds of the last use. For example, after a use at
                                // 20.0 s, a click at 22.5 s does nothing and a click at 23.1 s
                                // starts a new use.
                                if (!isPreparingForUsing && (Time.time - lastUsingTime) > 3.0f)
                                {
                                    if (turningToCoroutine != null)
                                    {
                                        StopCoroutine(turningToCoroutine);
                                    }

                                    if (useWhenCanCoroutine != null)
                                    {
                                        StopCoroutine(useWhenCanCoroutine);
                                    }

                                    lastUsingTime = Time.time;

                                    isPreparingForUsing = true;

                                    turningInPlace = false;

                                    useWhenCanCoroutine  = StartCoroutine(UseWhenCan(u));
                                    shouldTurnToWhenCan = false;
                                }
                            }
                            else
                            {
                                // For a far object, the player walks toward the clicked point
                                // using the same stopping-distance rules as a ground click, and
                                // UseWhenCan then waits until they are close enough. This path
                                // applies neither the 3-second cooldown nor the
                                // isPreparingForUsing check.
                                if (turningToCoroutine != null)
                                {
                                    StopCoroutine(turningToCoroutine);
                                }

                                if (useWhenCanCoroutine != null)
                                {
                                    StopCoroutine(useWhenCanCoroutine);
                                }

                                if (isMeleeAttacking)
                                {
                                    isMeleeAttacking = false;
                                    animator.SetTrigger("MeleeAttackStop");
                                }

                                moveTargetPoint = hit.point;

                                SetAgentDestinationPos(moveTargetPoint);

                                // The agent is stopped here and is released only by StartToMove,
                                // after the player has turned toward the target.
                                SetAgentToStop();

                                turningInPlace = false;

                                if (startMoveCoroutine != null)
                                {
                                    StopCoroutine(startMoveCoroutine);
                                }

                                shouldAgentStartMoving = false;
                                startMoveCoroutine = StartCoroutine(StartToMove());

                                agent.stoppingDistance = 2.2f;

                                float distanceToStartCoroutineTarget = Vector3.Distance(transform.position, new Vector3(agent.destination.x, transform.position.y, agent.destination.z));
                                float distanceBetweenDestinations = Vector3.Distance(agent.destination, new Vector3(moveTargetPoint.x, agent.destination.y, moveTargetPoint.z));

                                // In this branch the run threshold is 5 units instead of 2.5, and
                                // no weapon lowers the run speed.
                                if (distanceToStartCoroutineTarget < agent.stoppingDistance)
                                {
                                    agent.stoppingDistance = 1.5f;
                                }
                                else if (distanceToStartCoroutineTarget > 5f)
                                {
                                    doubleClicked = true;
                                }

                                if (distanceBetweenDestinations > 1f)
                                {
                                    agent.stoppingDistance = 1.5f;
                                }

                                if (doubleClicked && !IsRunningDisabled)
                                {
                                    agentTargetSpeed = 5.0f;
                                }
                                else
                                {
                                    agentTargetSpeed = 1.0f;
                                }


                                // UseWhenCan starts at once but keeps yielding while the player is
                                // still far from the object.
                                isPreparingForUsing = true;
                                useWhenCanCoroutine = StartCoroutine(UseWhenCan(u));
                                shouldTurnToWhenCan = false;
                            }
                        }
                    }
                }
                else if (Input.GetMouseButtonDown(0))
                {
                    // Melee clicks are taken only on the enemy and enemy head layers. Hits on the
                    // enemy body layer fall through with no action.
                    if (hit.collider.gameObject.layer == LayerHelper.EnemyLayer || hit.collider.gameObject.layer == LayerHelper.EnemyHeadLayer)
                    {
                        // A click during an ongoing melee attack is ignored.
                        if (!isMeleeAttacking)
                        {
                            if (turningToCoroutine != null)
                            {
                                StopCoroutine(turningToCoroutine);
                            }

                            if (useWhenCanCoroutine != null)
                            {
                                StopCoroutine(useWhenCanCoroutine);
                                isPreparingForUsing = false;
                            }

                            // A melee attack needs a torch, crowbar or machete in hand, or demon
                            // mode. With any other item, the click only cancels turning and use
                            // preparation.
                            if (itemInUse == ItemCode.Torch || itemInUse == ItemCode.Crowbar || itemInUse == ItemCode.Machete || IsDemonMode)
                            {
                                IsMeleeAttackInitiated = true;
                                MeleeAttackStrenghtTime = 0.0f;
                                doMeleeAttackImmediately = false;
                                isPreparingForPushing = false;
                                isPreparingForUsing = false;
                                isPreparingForSceneChanging = false;
                                turningInPlace = false;

                                SetStand();

                                // The enemy is taken as the root object of the hit collider, so a
                                // hit on the head or on the body resolves to the same enemy. That
                                // enemy is then told that an attack on it has started.
                                selectedEnemy = hit.collider.gameObject.transform.root.gameObject;

                                var e = selectedEnemy.GetComponent<EnemyBase>();
                                if (e != null)
                                {
                                    e.PlayerStartedAttackOnMe();
                                }

                                // MeleeAttackPreparing is started without a stored handle.
                                // doMeleeAttackImmediately starts false here, and the left-release
                                // branch further down sets it.
                                StartCoroutine(MeleeAttackPreparing());
                            }

                            shouldTurnToWhenCan = false;
                        }
                    }
                    else if (hit.collider.gameObject.layer == LayerHelper.PushableLayer)
                    {
                        // Another click on a pushable does not restart a push that is already
                        // being prepared.
                        if (!isPreparingForPushing)
                        {
                            turningInPlace = false;
                            isPreparingForUsing = false;
                            isPreparingForSceneChanging = false;
                            selectedEnemy = null;

                            isAiming = false;

                            // PushWhenCan can leave the agent disabled after a push, so it is
                            // enabled again before walking.
                            agent.enabled = true;

                            if (useWhenCanCoroutine != null)
                            {
                                StopCoroutine(useWhenCanCoroutine);
                            }

                            // The player walks to the zone's standPosition, not to the hit point.
                            PushableZone z = hit.collider.gameObject.GetComponent<PushableZone>();

                            moveTargetPoint = z.standPosition.position;

                            SetAgentDestinationPos(moveTargetPoint);

                            SetAgentToStop();

                            // Movement starts only when the stand position is more than 1 unit
                            // away horizontally, with a 0.4 stopping distance so the player ends
                            // close to it. Otherwise PushWhenCan aligns the player on the spot.
                            if (Vector3.Distance(transform.position, new Vector3(z.standPosition.position.x, transform.position.y, z.standPosition.position.z)) > 1f)
                            {
                                if (startMoveCoroutine != null)
                                {
                                    StopCoroutine(startMoveCoroutine);
                                }

                                shouldAgentStartMoving = false;
                                startMoveCoroutine = StartCoroutine(StartToMove());

                                agent.stoppingDistance = 0.4f;
                            }

                            isPreparingForPushing = true;
                            StartCoroutine(PushWhenCan(z));
                        }

                        shouldTurnToWhenCan = false;
                    }
                    else if (hit.collider.gameObject.layer == LayerHelper.SceneLeaveConfirmLayer && !GameManager.Instance.ShouldIgnoreUseClick)
                    {
                        // SceneChanger is looked up on the root of the hit object. The click is
                        // ignored if there is none or if scene changes are disabled.
                        SceneChanger c = hit.collider.gameObject.transform.root.gameObject.GetComponent<SceneChanger>();

                        if (c != null && !IsSceneChangeDisabled)
                        {
                            if (turningToCoroutine != null)
                            {
                                StopCoroutine(turningToCoroutine);
                            }

                            if (useWhenCanCoroutine != null)
                            {
                                StopCoroutine(useWhenCanCoroutine);
                            }

                            shouldTurnToWhenCan = false;
                            turningInPlace = false;

                            // A player standing close leaves at once. The arrival position and Y
                            // rotation are stored in PersistentStateHelper before NavigateToScene
                            // so the next scene can place the player.
                            if (c.IsPlayerStandingClose)
                            {
                                PersistentStateHelper.TargetScenePlayerStartPosition = c.targetScenePlayerPosition;
                                PersistentStateHelper.TargetScenePlayerStartYRotation = c.targetScenePlayerYRotation;
                                NavigateToScene(c.targetSceneName);
                            }
                            else
                            {
                                // While the player is already heading to an exit, further exit
                                // clicks only cancel turning.
                                if (!isPreparingForSceneChanging)
                                {
                                    turningInPlace = false;
                                    isPreparingForUsing = false;
                                    selectedEnemy = null;
                                    isAiming = false;

                                    agent.enabled = true;

                                    if (useWhenCanCoroutine != null)
                                    {
                                        StopCoroutine(useWhenCanCoroutine);
                                    }

                                    // The player walks to the exit's moveTargetWaypoint when one
                                    // is set, else to its confirmToLeave object, always at run
                                    // speed 5.0. SceneChangeWhenCan performs the scene change on
                                    // arrival.
                                    if (c.moveTargetWaypoint != null)
                                    {
                                        moveTargetPoint = c.moveTargetWaypoint.position;
                                    }
                                    else
                                    {
                                        moveTargetPoint = c.confirmToLeave.transform.position;
                                    }

                                    SetAgentDestinationPos(moveTargetPoint);


                                    if (startMoveCoroutine != null)
                                    {
                                        StopCoroutine(startMoveCoroutine);
                                    }

                                    shouldAgentStartMoving = false;
                                    startMoveCoroutine = StartCoroutine(StartToMove());

                                    agent.stoppingDistance = 1.0f;

                                    agentTargetSpeed = 5.0f;

                                    isPreparingForSceneChanging = true;
                                    StartCoroutine(SceneChangeWhenCan(c));
                                }

                                shouldTurnToWhenCan = false;
                            }
                        }
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0) && !isBlocking)
        {
            // Releasing the left button after a melee attack was initiated sets
            // doMeleeAttackImmediately, at most once per initiated attack.
            if (IsMeleeAttackInitiated && !doMeleeAttackImmediately)
            {
                doMeleeAttackImmediately = true;
            }
        }
        else if ((Input.GetMouseButtonDown(1) || Input.GetMouseButton(1)) && !isBlocking)
        {
            // TryToStartBlocking is retried every frame while the right button is held and
            // blocking has not started yet.
            TryToStartBlocking();
            if (isBlocking)
            {
                SetStand();
                SetAgentToStop();

                // The mouse position at the start of blocking is stored in
                // blockingModeLastMousePos.
                blockingModeLastMousePos = Input.mousePosition;

                // Turn at first click
                Ray ray = Camera.main.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 100.0f, LayerHelper.LayerMaskToClick))
                {
                    // The cursor's hit point is flattened to the player's height, so the turn is
                    // only around the vertical axis. A zero direction, with the cursor on the
                    // player's own position, is skipped because LookRotation needs a non-zero
                    // vector.
                    Vector3 targetLookPoint = new Vector3(hit.point.x, transform.position.y, hit.point.z);
                    Vector3 direction = (targetLookPoint - transform.position).normalized;
                    if (direction != Vector3.zero)
                    {
                        transform.rotation = Quaternion.LookRotation(direction);
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(1) && isBlocking)
        {
            StopBlocking();
        }
        else if (isBlocking && Input.GetMouseButton(1))
        {
            // While blocking, the player's facing follows the cursor smoothly. Each frame closes
            // Time.deltaTime * 10 of the remaining rotation, which is about 17% at 60 fps.
            Ray ray = Camera.main.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100.0f, LayerHelper.LayerMaskToClick))
            {
                Vector3 targetLookPoint = new Vector3(hit.point.x, transform.position.y, hit.point.z);
                Vector3 direction = (targetLookPoint - transform.position).normalized;
                if (direction != Vector3.zero)
                {
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 10.0f);
                }
            }
        }
    }

    /// <summary>
    /// Input handler for puzzles. Any touch start or left or right press or hold casts one ray. If
    /// it hits a usable object that can be used and is not deactivated, that object goes straight
    /// to scene.InspectOrUseObject, with no walking or turning.
    /// </summary>
    private void HandleUserControlForPuzzle()
    {
        // A touch start counts as well as mouse buttons, and holding a button triggers again every
        // frame.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began
            || (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButton(0) || Input.GetMouseButton(1)))
        {
            if (Input.GetMouseButtonDown(0))
            {
                float timeSinceLastClick = Time.time - lastClickTime;

                if (timeSinceLastClick < doubleClickTime)
                {
                    doubleClicked = true;
                    lastClickTime = 0.0f;
                }
                else
                {
                    doubleClicked = false;

                    lastClickTime = Time.time;
                }
            }

            // Any right-button press or hold sets doubleClicked, whatever the timing.
            if (Input.GetMouseButton(1) || Input.GetMouseButtonDown(1))
            {
                doubleClicked = true;
            }

            // The first touch is used when any touch is present, otherwise the mouse position.
            Ray ray = Camera.main.ScreenPointToRay(Input.touchCount == 0 ? new Vector2(Input.mousePosition.x, Input.mousePosition.y) : Input.GetTouch(0).position);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100.0f, LayerHelper.LayerMaskToClick))
            {
                if (hit.collider.gameObject.layer == LayerHelper.UsableLayer)
                {
                    UsableObject u = hit.collider.gameObject.GetComponent<UsableObject>();

                    if (u != null && u.CanBeUsed && !u.Deactivated)
                    {
                        scene.InspectOrUseObject(u.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turn-then-move sequence started for every walk. It first holds the agent stopped while a
    /// movement-blocking or using animation plays. It then turns the player in place until they
    /// face within 65 degrees of moveTargetPoint, waits until movement is allowed, and finally
    /// releases the agent.
    /// </summary>
    IEnumerator StartToMove()
    {
        float rotSpeed = 2.0f;
        bool turnAroundFired = false;

        while (IsMovementBlockingAnimIsRunning || IsUsingAnimIsRunning)
        {
            // Wait animation to finish and then continue toward the defined point
            SetAgentToStop();
            yield return null;
        }

        // Callers clear shouldAgentStartMoving before starting this coroutine. This loop sets it
        // once the player faces within 65 degrees of the target, or stands exactly on it.
        while (!shouldAgentStartMoving)
        {
            turningInPlace = true;

            Vector3 targetLookPoint = new Vector3(moveTargetPoint.x, transform.position.y, moveTargetPoint.z);

            Vector3 direction = (targetLookPoint - transform.position).normalized;

            if (direction != Vector3.zero)
            {
                Quaternion lookRotation = Quaternion.LookRotation(direction);

                float angleToDest = Mathf.Abs(Quaternion.Angle(lookRotation, transform.rotation));

                // Example: with the target 120 degrees to the side, the player keeps turning. Once
                // the angle falls to 60, the loop ends and the agent starts walking, finishing the
                // turn while moving.
                if (angleToDest > 65.0f)
                {
                    if (!turnAroundFired)
                    {
                        // Turning is faster (5 instead of 2) when an enemy is selected or the
                        // target speed is a run. At 60 fps, Lerp then closes about 8% of the
                        // remaining angle per frame instead of about 3%.
                        if (selectedEnemy != null || agentTargetSpeed > 4.0f)
                        {
                            rotSpeed = 5.0f;
                        }

                        transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, Time.deltaTime * rotSpeed);
                    }

                    yield return null;
                }
                else
                {
                    shouldAgentStartMoving = true;
                }
            }
            else
            {
                shouldAgentStartMoving = true;
            }
        }

        while (isMovementDisabled || IsMovementBlockingAnimIsRunning || IsUsingAnimIsRunning)
        {
            // Wait here until we can start the movement
            yield return null;
        }

        turningInPlace = false;

        agentStopped = false;

        // isStopped is only set on an enabled agent that is on the NavMesh, because NavMeshAgent
        // reports an error otherwise.
        if (agent.enabled && agent.isOnNavMesh)
        {
            agent.isStopped = false;
        }

        // Clearing the handle tells PushWhenCan and SceneChangeWhenCan that this run has finished,
        // so they can start a new one if the player is still out of range.
        startMoveCoroutine = null;

        yield break;
    }

    /// <summary>
    /// Polls every frame while isPreparingForSceneChanging is set, and any click that clears that
    /// flag ends it. Within 3 units of the confirmToLeave object, measured in full 3D, it stops
    /// movement and changes scene with the stored arrival position and rotation. Otherwise it
    /// restarts StartToMove whenever the previous run has finished.
    /// </summary>
    IEnumerator SceneChangeWhenCan(SceneChanger sc)
    {
        Debug.Log("SceneChangeWhenCan started");

        while (isPreparingForSceneChanging)
        {
            if (Vector3.Distance(transform.position, new Vector3(sc.confirmToLeave.transform.position.x, sc.confirmToLeave.transform.position.y, sc.confirmToLeave.transform.position.z)) <= 3f)
            {
                if (startMoveCoroutine != null)
                {
                    StopCoroutine(startMoveCoroutine);
                }

                SetStand();

                FireAnimatorTrigger("StopAction");

                // Clearing the flag ends the loop after this frame.
                isPreparingForSceneChanging = false;

                PersistentStateHelper.TargetScenePlayerStartPosition = sc.targetScenePlayerPosition;
                PersistentStateHelper.TargetScenePlayerStartYRotation = sc.targetScenePlayerYRotation;
                NavigateToScene(sc.targetSceneName);
            }
            else
            {
                if (startMoveCoroutine == null)
                {
                    if (startMoveCoroutine != null)
                    {
                        StopCoroutine(startMoveCoroutine);
                    }

                    shouldAgentStartMoving = false;
                    startMoveCoroutine = StartCoroutine(StartToMove());

                    agent.stoppingDistance = 1.0f;
                }
            }

            yield return null;
        }

        Debug.Log("SceneChangeWhenCan finished");
    }

    /// <summary>
    /// Polls every frame while isPreparingForPushing is set. Out of range, it restarts StartToMove
    /// once the last run has finished. Within 1 unit of the stand position, measured horizontally,
    /// it stops the agent, aligns the player's facing and position with the stand transform, then
    /// starts the push animation and sound.
    /// </summary>
    IEnumerator PushWhenCan(PushableZone zone)
    {
        Debug.Log("PushWhenCan started");

        while (isPreparingForPushing)
        {
            if (Vector3.Distance(transform.position, new Vector3(zone.standPosition.position.x, transform.position.y, zone.standPosition.position.z)) <= 1f)
            {
                Debug.Log("Enough close to push, starting to turn");

                if (startMoveCoroutine != null)
                {
                    StopCoroutine(startMoveCoroutine);
                }

                turningInPlace = true;

                SetAgentToStop();

                FixRotation();

                // This is the angle between the player's forward and the stand position's forward.
                // Both pass through LookRotation, so Quaternion.Angle compares two orientations.
                float zoneHitAngle = Mathf.Abs(Quaternion.Angle(Quaternion.LookRotation(transform.forward), Quaternion.LookRotation(zone.standPosition.forward)));

                // Above 2.5 degrees, the player keeps rotating (3 × deltaTime) and sliding (5 ×
                // deltaTime) toward the stand transform. At 60 fps that closes about 5% of the
                // remaining rotation and 8% of the remaining offset per frame.
                if (zoneHitAngle > 2.5f)
                {
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(zone.standPosition.forward), Time.deltaTime * 3.0f);
                    transform.position = Vector3.Lerp(transform.position, new Vector3(zone.standPosition.position.x, transform.position.y, zone.standPosition.position.z), 5.0f * Time.deltaTime);
                }
                else
                {
                    Debug.Log("Direction is OK for pushing, starting action");

                    // Start animation here
                    UseNoneInHand();

                    turningInPlace = false;

                    animator.SetTrigger("Push");

                    isPreparingForPushing = false;

                    pushingFurniture.Play();
                }
            }
            else
            {
                if (startMoveCoroutine == null)
                {
                    if (startMoveCoroutine != null)
                    {
                        StopCoroutine(startMoveCoroutine);
                    }

                    shouldAgentStartMoving = false;
                    startMoveCoroutine = StartCoroutine(StartToMove());

                    agent.stoppingDistance = 0.4f;
                }
            }

            yield return null;
        }

        // With direct character movement, the agent is disabled after the push.
        // HandleUserControlForNonAiming then ignores input until the agent is enabled again.
        if (isDirectCharacterMovement)
        {
            agent.enabled = false;
        }

        Debug.Log("PushWhenCan finished");
    }

    /// <summary>
    /// Use sequence for a usable object. It notifies the scene at once, then decides each frame
    /// whether the player is close enough. When close, it stands the player, waits for idle, turns
    /// toward the object for at most 1.5 s of turning, and performs the use according to u.useMode.
    /// Clearing isPreparingForUsing elsewhere cancels it at the next check.
    /// </summary>
    IEnumerator UseWhenCan(UsableObject u)
    {
        Debug.Log("UseWhenCan started");

        float turningTimer = 0.0f;

        scene.UsableObjectClicked(u.gameObject);

        while (isPreparingForUsing)
        {
            float distanceFromUsable = 0.0f, distanceFromNavDestination = 0.0f;
            bool isPlayerFar = false;

            // With a notice distance of 2: beyond 4 units the player is far, and under 2 they are
            // close. Between 2 and 4 they count as close only when within 1.5 units of the agent's
            // destination, meaning they have arrived where they were sent.
            distanceFromUsable = Vector3.Distance(transform.position, u.gameObject.transform.position);
            
            // If heavily far from the usable
            if (distanceFromUsable > u.playerDistanceToNotice * 2.0f)
            {
                isPlayerFar = true;
            }

            if (!isPlayerFar)
            {
                if (distanceFromUsable < u.playerDistanceToNotice)
                {
                    // If this actually is close, then continue...

                    isPlayerFar = false;
                }
                else
                {
                    distanceFromNavDestination = Vector3.Distance(transform.position, agent.destination);
                    if (distanceFromNavDestination < 1.5f)
                    {
                        isPlayerFar = false;
                    }
                    else
                    {
                        isPlayerFar = true;
                    }
                }
            }

            // While the player is far, the coroutine only waits a frame and does not move the
            // player itself.
            if (isPlayerFar)
            {
                yield return null;
            }
            else
            {
                if (isPreparingForUsing)
                {
                    turningInPlace = true;

                    // Standing is requested again and idle awaited on every close iteration, so
                    // the turn only advances once the idle state is reached.
                    SetStand();

                    while (!IsInIdle)
                    {
                        yield return null;
                    }

                    // The flag is checked again because it may have been cleared while waiting for
                    // idle.
                    if (isPreparingForUsing)
                    {
                        Vector3 targetLookPoint = new Vector3(u.transform.position.x, transform.position.y, u.transform.position.z);

                        Vector3 direction = (targetLookPoint - transform.position).normalized;

                        Quaternion lookRotation = Quaternion.LookRotation(direction, Vector3.up);

                        // Turning continues while the angle exceeds the DefenseRechargeTime value
                        // and less than 1.5 s of turning has accumulated. After that, the use
                        // happens even if the player is not fully facing the object.
                        if (Mathf.Abs(Quaternion.Angle(lookRotation, transform.rotation)) > DefenseRechargeTime && turningTimer < 1.5f)
                        {
                            turningTimer += Time.deltaTime;

                            // Turn
                            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5.5f);

                            turningInPlace = true;
                        }
                        else
                        {
                            turningInPlace = false;

                            isPreparingForUsing = false;

                            // prevItemInUse records the item held before the use, so the delayed
                            // callback below can switch back to it.
                            prevItemInUse = itemInUse;

                            // TorchFire objects need the torch held with its fire object active.
                            // Otherwise the player voices VoicePhraseCode.Nothing, a one-liner
                            // from the "WithTorch" text key is shown, and the object is not used.
                            if (u.useMode == UsableObjectUseMode.TorchFire)
                            {
                                if (itemInUse == ItemCode.Torch && torchFireObject.activeSelf)
                                {
                                    animator.SetTrigger("TorchSetFire");

                                    scene.InspectOrUseObject(u.gameObject);
                                }
                                else
                                {
                                    PlayPhrase(VoicePhraseCode.Nothing);

                                    GameManager.Instance.DisplayOneLiner(TextAssetsManager.GetText("WithTorch"));
                                }
                            }
                            else if (u.useMode == UsableObjectUseMode.NormalUse || u.useMode == UsableObjectUseMode.Low || u.useMode == UsableObjectUseMode.High)
                            {
                                // A low use with the crowbar selects animation type 5. Otherwise
                                // the numeric value of useMode becomes the animation type, and any
                                // item other than the torch, oil lamp, rifle or crossbow is put
                                // away first.
                                if (u.useMode == UsableObjectUseMode.Low && itemInUse == ItemCode.Crowbar)
                                {
                                    animator.SetInteger("UseAnimType", 5);
                                }
                                else
                                {
                                    if (itemInUse != ItemCode.Torch && itemInUse != ItemCode.OilLamp
                                         && itemInUse != ItemCode.Rifle && itemInUse != ItemCode.Crossbow)
                                    {
                                        UseNoneInHand();
                                    }
                                    animator.SetInteger("UseAnimType", (int)u.useMode);
                                }
                                animator.SetTrigger("UseHand");

                                scene.InspectOrUseObject(u.gameObject);
                            }
                            else if (u.useMode == UsableObjectUseMode.NoAnimUse)
                            {
                                scene.InspectOrUseObject(u.gameObject);
                            }


                            // Return to the previously held item

                            if (!u.doNotChangePreviousItemAfterUsingEvent)
                            {
                                JacobGames.SuperInvoke.SuperInvoke.Run(() =>
                                {
                                    if (itemInUse != prevItemInUse)
                                    {
                                        // A pistol is re-equipped with the quick-equip animation
                                        // flag set.
                                        if (prevItemInUse == ItemCode.Pistol)
                                        {
                                            animator.SetBool("EquipPistolQuick", true);
                                        }

                                        SwitchHandObject(prevItemInUse);
                                        SetHandObjects();
                                    }
                                }, u.UseDelay());
                            }
                        }
                    }

                    yield return null;
                }
            }
        }

        turningInPlace = false;

        Debug.Log("UseWhenCan finished");
    }

    public void Push(GameObject go)
    {
        DisablePlayerMovement();
        animator.SetTrigger("Push");
    }

    /// <summary>
    /// Both helpers are turned on together, but only the first helper's state is checked.
    /// </summary>
    public void ActivatePushHelper()
    {
        if (!pushHelper1.activeSelf)
        {
            pushHelper1.SetActive(true);
            pushHelper2.SetActive(true);
        }
    }

    /// <summary>
    /// Starts a use without forcing, so the cooldown applies.
    /// </summary>
    public void UseSceneUsableObject(UsableObject u)
    {
        UseSceneUsableObject(u, false);
    }

    /// <summary>
    /// Starts UseWhenCan unless a use is already being prepared. Without forced, a call within 2.75
    /// s of the last use is ignored: after a use at 10.0 s, a call at 12.5 s does nothing and one
    /// at 12.8 s proceeds. Unlike the click path, no walking is started here.
    /// </summary>
    public void UseSceneUsableObject(UsableObject u, bool forced)
    {
        if (!isPreparingForUsing)
        {
            if (forced || (Time.time - lastUsingTime) > 2.75f)
            {
                if (turningToCoroutine != null)
                {
                    StopCoroutine(turningToCoroutine);
                }

                if (useWhenCanCoroutine != null)
                {
                    StopCoroutine(useWhenCanCoroutine);
                }

                lastUsingTime = Time.time;

                isPreparingForUsing = true;

                useWhenCanCoroutine = StartCoroutine(UseWhenCan(u));
            }
        }
    }

    public void TurnTo(GameObject targetObject)
    {
        TurnTo(targetObject.transform.position);
    }

    /// <summary>
    /// Starts a turn only when no turn is running and the player is not already facing the target.
    /// A new call replaces the stored turning coroutine.
    /// </summary>
    public void TurnTo(Vector3 targetPos)
    {
        if (!turningInPlace && !IsLookingAt(targetPos))
        {
            if (turningToCoroutine != null)
            {
                StopCoroutine(turningToCoroutine);
            }

            turningToCoroutine = StartCoroutine(TurningInPlaceTowards(targetPos));
        }
    }

    /// <summary>
    /// Rotates toward the target's horizontal position at 4 × deltaTime per frame until within the
    /// DefenseRechargeTime angle or 1.5 s have passed. It stops early if turningInPlace is cleared
    /// elsewhere, for example by a new click, or if a movement-blocking or using animation starts.
    /// </summary>
    IEnumerator TurningInPlaceTowards(Vector3 targetPos)
    {
        turningInPlace = true;

        float turningTimer = 0.0f;

        while (turningInPlace && !IsMovementBlockingAnimIsRunning && !IsUsingAnimIsRunning)
        {
            Vector3 targetLookPoint = new Vector3(targetPos.x, transform.position.y, targetPos.z);

            Vector3 direction = (targetLookPoint - transform.position).normalized;

            if (direction != Vector3.zero)
            {
                turningTimer += Time.deltaTime;

                Quaternion lookRotation = Quaternion.LookRotation(direction);

                if (Mathf.Abs(Quaternion.Angle(lookRotation, transform.rotation)) >= DefenseRechargeTime && turningTimer < 1.5f)
                {
                    transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 4.0f);

                    yield return null;
                }
                else
                {
                    turningInPlace = false;
                }
            }
            else
            {
                turningInPlace = false;
            }
        }

        // When the loop ends, for whatever reason, both shouldTurnToWhenCan and turningInPlace are
        // cleared.
        if (shouldTurnToWhenCan)
        {
            shouldTurnToWhenCan = false;
        }

        turningInPlace = false;
    }

    public bool IsLookingAt(GameObject targetObject)
    {
        return IsLookingAt(targetObject.transform.position);
    }

    /// <summary>
    /// Returns true when the horizontal angle between the player's facing and the direction to the
    /// target is at most the DefenseRechargeTime value. Height differences are ignored.
    /// </summary>
    public bool IsLookingAt(Vector3 targetPos)
    {
        Vector3 targetLookPoint = new Vector3(targetPos.x, transform.position.y, targetPos.z);

        Vector3 direction = (targetLookPoint - transform.position).normalized;

        Quaternion lookRotation = Quaternion.LookRotation(direction, Vector3.up);

        if (Mathf.Abs(Quaternion.Angle(lookRotation, transform.rotation)) <= DefenseRechargeTime)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the crowbar and machete count here. A torch also allows the melee attack started by
    /// clicking an enemy.
    /// </summary>
    private bool IsMeleeWeaponInHandForBlocking()
    {
        return itemInUse == ItemCode.Crowbar || itemInUse == ItemCode.Machete;
    }
}
