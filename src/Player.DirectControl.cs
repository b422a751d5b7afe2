/*
 * Drives the player from a gamepad: each frame the movement code slides a free-floating indicator
 * object relative to the camera, turns the character toward it, and records its position in
 * moveTargetPoint, while SetAnimatorParameters reads that point, turningInPlace and
 * directMovementSpeed to set animator speed and the turn layer. Use inputs go to focused usable
 * objects, scene changers or push zones, with pending turning and use coroutines stopped first.
 * Melee attacks charge in a coroutine that reads flags set by the input handler each frame, and
 * further handlers cover blocking, page turning while reading, climbing and trigger damage.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public partial class Player : ObjectBase
{
    /// <summary>
    /// Only while in game and only for side contacts: a hit more than 1.5 step offsets above the
    /// player's origin (0.45 for a 0.3 step offset) counts as a wall rather than a step, and if it
    /// lies within 40 degrees of the facing direction the indicator snaps back onto the player so
    /// it stops pulling the character into the wall.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (GameManager.Instance.CurrentMode == GamePlayMode.InGame)
        {
            if ((characterController.collisionFlags & CollisionFlags.Sides) != CollisionFlags.None)
            {
                if (hit.point.y - transform.position.y > characterController.stepOffset * 1.5f)
                {
                    // The hit point is flattened to the player's height so the direction and angle
                    // compare horizontal headings only.
                    Vector3 hitPosition = new Vector3(hit.point.x, transform.position.y, hit.point.z);

                    Vector3 moveDirection = (hitPosition - transform.position).normalized;


                    // A hit directly at the player's position normalizes to zero, and LookRotation
                    // cannot use a zero vector.
                    if (moveDirection != Vector3.zero)
                    {
                        Quaternion moveDirectionRotation = Quaternion.LookRotation(moveDirection);
                        float turnAngle = Mathf.Abs(Quaternion.Angle(moveDirectionRotation, transform.rotation));

                        if (turnAngle < 40f)
                        {
                            moveTargetIndicator.transform.position = transform.position;
                        }
                    }
                }
            }
        }
    }

    private void DirectCharacterMovement()
    {
        // Each frame the indicator drifts back toward the player, so it only stays ahead while
        // input keeps pushing it.
        moveTargetIndicator.transform.position = Vector3.Lerp(moveTargetIndicator.transform.position, transform.position, 1f * Time.deltaTime);


        if (!characterController.isGrounded)
        {
            // A fixed downward step of 9.8 times frame time, not an accelerating fall.
            characterController.Move(new Vector3(0, -9.8f * Time.deltaTime, 0));
        }

        // Gravity is applied above this return, so the character still falls while any of these
        // states blocks steering.
        if (isPreparingForPushing || IsPreparingToAdjustPosition || GameManager.Instance.IsControllerWeaponPanelActive() || IsMovementBlockingAnimIsRunning || IsBeingDamaged || IsReadingCanvasOpen()) 
            return;

        float aimingSpeed = 5f;

        // The indicator is detached and its rotation reset because Translate below moves in local
        // space by default, and an identity rotation makes that match world axes.
        moveTargetIndicator.transform.parent = null;
        moveTargetIndicator.transform.rotation = Quaternion.identity;

        float h = GetInputAxis("MoveHorizontal");
        float v = GetInputAxis("MoveVertical");

        // Without move input the indicator returns to the player twice as fast and the right stick
        // aims instead; below 0.01 on both axes nothing turns and the method ends.
        if (!IsAnyControllerMoveInput())
        {
            moveTargetIndicator.transform.position = Vector3.Lerp(moveTargetIndicator.transform.position, transform.position, 2f * Time.deltaTime);

            turningInPlace = false;

            //aiming and shooting
            h = GetInputAxis("RotateHorizontal");
            v = GetInputAxis("RotateVertical");

            if (Math.Abs(h) > 0.01f || Math.Abs(v) > 0.01f)
            {
                // A sensitivity setting of 30 gives an aiming speed of 3.
                aimingSpeed = Settings.ControllerAimingSensitivity / 10f;
            }
            else
            {
                return;
            }
        }

        Camera camera = Camera.main;

        // Get the camera's forward and right vectors.
        Vector3 cameraForward = camera.transform.forward;
        Vector3 cameraRight = camera.transform.right;

        // Project the camera's vectors onto the XZ plane.
        cameraForward.y = 0.0f;
        cameraRight.y = 0.0f;

        // Normalize the vectors to ensure they have unit length.
        cameraForward.Normalize();
        cameraRight.Normalize();

        // Calculate the movement direction.
        Vector3 moveDirection;

        // The left stick's vertical axis follows the flattened camera forward and the horizontal
        // axis its right, so a diagonal push gives a length near 1.41.
        moveDirection = cameraForward * v + cameraRight * h;
        // At full forward input and 60 fps the indicator moves about 11 / 60, roughly 0.18 units,
        // per frame.
        moveTargetIndicator.transform.Translate(moveDirection * 11 * Time.deltaTime);

        moveTargetPoint = moveTargetIndicator.transform.position;

        // The target is moved to the player's height so the turn is purely horizontal.
        Vector3 moveTargetPointWithHeightCorrection = new Vector3(moveTargetPoint.x, transform.position.y, moveTargetPoint.z);

        Vector3 newMoveDirection = (moveTargetPointWithHeightCorrection - transform.position).normalized;

        if (newMoveDirection != Vector3.zero)
        {
            Quaternion moveDirectionRotation = Quaternion.LookRotation(newMoveDirection);
            float turnAngle = Mathf.Abs(Quaternion.Angle(moveDirectionRotation, transform.rotation));

            if (isAiming)
            {
                aimingSpeed = Settings.ControllerAimingSensitivity / 10f;
            }

            // The turn eases in by a fraction of frame time times speed: with the default 5 at 60
            // fps, about 8 percent of the remaining angle per frame.
            transform.rotation = Quaternion.Lerp(transform.rotation, moveDirectionRotation, Time.deltaTime * aimingSpeed);

            // More than 65 degrees away means turning in place, which SetAnimatorParameters turns
            // into angular speed and a stronger layer 1 weight; a smaller angle with zero speed
            // lets the indicator settle back toward the player.
            if (turnAngle > 65f)
            {
                turningInPlace = true;
            }
            else
            {
                turningInPlace = false;

                if (directMovementSpeed == 0f)
                {
                    moveTargetIndicator.transform.position = Vector3.Lerp(moveTargetIndicator.transform.position, transform.position, 1f * Time.deltaTime);
                }
            }
        }
        else
        {
            turningInPlace = false;
        }
    }

    /// <summary>
    /// Starts a use only when the action fired, the click is not ignored, a scene and object exist,
    /// no use is already being prepared and more than 2 seconds passed since the last one; it stops
    /// any turning and earlier use coroutines before starting UseWhenCan, and returns true so
    /// callers stop trying further actions.
    /// </summary>
    private bool TryToUseFocusedObject(string useAction, UsableObject focusedObject) 
    {
        if (GetInputAction(useAction) && !GameManager.Instance.ShouldIgnoreUseClick && scene != null && focusedObject != null && !isPreparingForUsing && Time.time - lastUsingTime > 2)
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
            useWhenCanCoroutine = StartCoroutine(UseWhenCan(focusedObject));

            return true;
        }

        return false;
    }

    private void DirectCharacterUse()
    {
        if (isPreparingForPushing || IsMovementBlockingAnimIsRunning || GameManager.Instance.GetInGameCanvas().IsControllerWeaponPanelActive || disableDirectCharacterUsingForTheCurrentFrame || IsReadingCanvasOpen()) return;
        
        // Use, Use2 and Use3 are tried in that order and short-circuit, so at most one starts per
        // frame; only when none starts does Use4 get checked.
        if (scene != null && !TryToUseFocusedObject("Use", scene.FocusedUsableObject) && !TryToUseFocusedObject("Use2", scene.FocusedUsableObject2) && !TryToUseFocusedObject("Use3", scene.FocusedUsableObject3))
        {
            if (GetInputAction("Use4") && !GameManager.Instance.ShouldIgnoreUseClick)
            {
                // Use4 prefers an active scene changer, then a focused push zone, and only then
                // the fourth usable object.
                if (!IsSceneChangeDisabled && scene != null && scene.ActiveSceneChanger != null)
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

                    // The changer's target position and yaw are written before NavigateToScene is
                    // called.
                    PersistentStateHelper.TargetScenePlayerStartPosition = scene.ActiveSceneChanger.targetScenePlayerPosition;
                    PersistentStateHelper.TargetScenePlayerStartYRotation = scene.ActiveSceneChanger.targetScenePlayerYRotation;

                    NavigateToScene(scene.ActiveSceneChanger.targetSceneName);
                }
                else if (scene != null && scene.FocusedPushableZone != null)
                {
                    DirectCharacterPushing(scene.FocusedPushableZone);
                }
                else
                {
                    TryToUseFocusedObject("Use4", scene.FocusedUsableObject4);
                }
            }
        }
    }

    /// <summary>
    /// Hands movement to the NavMeshAgent: the destination becomes the zone's stand position and
    /// the agent is held stopped, and only if the player stands more than 1.1 units away
    /// horizontally does StartToMove restart with a 0.4 stopping distance. Calls made while pushing
    /// is already being prepared only clear shouldTurnToWhenCan.
    /// </summary>
    public void DirectCharacterPushing(PushableZone pushZone)
    {
        if (!isPreparingForPushing)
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

            // move target for very slow movement
            moveTargetPoint = pushZone.standPosition.position;
            SetAgentDestinationPos(moveTargetPoint);
            SetAgentToStop();
            
            // The stand position is flattened to the player's height so a height difference alone
            // does not trigger a walk.
            if (Vector3.Distance(transform.position, new Vector3(pushZone.standPosition.position.x, transform.position.y, pushZone.standPosition.position.z)) > 1.1f)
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

            StartCoroutine(PushWhenCan(pushZone));
        }
        
        shouldTurnToWhenCan = false;
    }
    private void DirectCharacterMeleeAttack() 
    {
        // Clearing the initiated flag here also ends a charging coroutine, which polls it every
        // frame.
        if (GameManager.Instance.IsControllerWeaponPanelActive() || isBlocking)
        {
            IsMeleeAttackInitiated = false;
            return;
        }

        // Only the torch, crowbar and machete charge a melee attack here.
        if (itemInUse == ItemCode.Torch || itemInUse == ItemCode.Crowbar || itemInUse == ItemCode.Machete)
        {
            if (!isMeleeAttacking && !IsMeleeAttackInitiated)
            {
                if (GetInputActionStarted("Melee Attack") || GetInputActionHold("Melee Attack"))
                {
                    IsMeleeAttackInitiated = true;
                    doMeleeAttackImmediately = false;

                    StartCoroutine(DirectCharacterMeleeAttackPreparing());
                }
            }
            else
            {
                // Releasing the button sets doMeleeAttackImmediately, which the charging loop
                // reads to release the attack, and hides the charge indicator.
                if (GetInputActionUp("Melee Attack") && !doMeleeAttackImmediately)
                {
                    doMeleeAttackImmediately = true;

                    GameManager.Instance.GetInGameCanvas().meleeAttackIndicator.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Charges the swing: the attack animation starts at normal speed, and after 0.2 seconds of
    /// holding (about 12 frames at 60 fps) slows to 0.1 to hold the wind-up, until release or
    /// MeleeAttackInitTimeMax forces the blow. Losing IsMeleeAttackInitiated mid-charge fires
    /// MeleeAttackStop and resets the charge time.
    /// </summary>
    IEnumerator DirectCharacterMeleeAttackPreparing() 
    {
        ResetAnimatorTrigger("MeleeAttackStop");
        FireAnimatorTrigger("StopAction");

        // The outer loop runs at most once because every path inside ends in a yield break; the
        // closing lines run only when the flag is already false on entry.
        while (IsMeleeAttackInitiated)
        {
            GameManager.Instance.GetInGameCanvas().meleeAttackIndicator.SetActive(true);
            
            if (!isMeleeAttacking)
            {
                SetMeleeAttacType();

                animator.SetFloat("MeleeAttackAnimSpeedMultiplier", 1f);
                animator.SetTrigger("MeleeAttack");

                MeleeAttackStrenghtTime = 0f;

                while (!doMeleeAttackImmediately)
                {
                    MeleeAttackStrenghtTime += Time.deltaTime;

                    // Reaching the maximum charge time releases the attack as if the button had
                    // been let go.
                    if (MeleeAttackStrenghtTime >= MeleeAttackInitTimeMax)
                    {
                        doMeleeAttackImmediately = true;
                    }
                    else if (MeleeAttackStrenghtTime > 0.2f)
                    {
                        animator.SetFloat("MeleeAttackAnimSpeedMultiplier", 0.1f);
                    }

                    if (!IsMeleeAttackInitiated)
                    {
                        FireAnimatorTrigger("MeleeAttackStop");

                        MeleeAttackStrenghtTime = 0f;
                        IsMeleeAttackInitiated = false;
                        yield break;
                    }

                    yield return null;
                }

                if (IsMeleeAttackInitiated)
                {
                    ReleaseMeleeAttackAnim();

                    yield break;
                }
            }

            yield break;
        }

        FireAnimatorTrigger("MeleeAttackStop");
        MeleeAttackStrenghtTime = 0f;
    }

    /// <summary>
    /// Attacks on a single press, also in demon mode, cancelling pending turning, use and push
    /// preparation; a new attack animation starts only when none is running.
    /// </summary>
    private void DirectCharacterMeleeAttackOld()
    {
        if (GameManager.Instance.IsControllerWeaponPanelActive())
        {
            return;
        }
        
        if (itemInUse == ItemCode.Torch || itemInUse == ItemCode.Crowbar || itemInUse == ItemCode.Machete || IsDemonMode)
        {
            if (GetInputAction("Melee Attack"))
            {
                if (turningToCoroutine != null)
                {
                    StopCoroutine(turningToCoroutine);
                }

                if (useWhenCanCoroutine != null)
                {
                    StopCoroutine(useWhenCanCoroutine);
                }

                isPreparingForPushing = false;
                isPreparingForUsing = false;
                turningInPlace = false;

                if (!isMeleeAttacking)
                {
                    FireAnimatorTrigger("StopAction");
                    SetMeleeAttacType();
                    SetMeleeAttackSpeed();

                    animator.SetTrigger("MeleeAttack");
                }
            }
        }
    }

    private void DirectCharacterDefence()
    {
        if (GameManager.Instance.IsControllerWeaponPanelActive())
        {
            return;
        }

        // Blocking is re-requested every frame the button is held with a blocking weapon, and ends
        // as soon as the button is released.
        if (IsMeleeWeaponInHandForBlocking() && GetInputActionHold("Defence"))
        {
            TryToStartBlocking();
        }

        if (isBlocking && !GetInputActionHold("Defence"))
        {
            StopBlocking();
        }
    }

    private void DirectCharacterReading()
    {
        // Acts only while a reading panel is open; the else-if chain handles one action per frame
        // with Back first, and page turns only when that button is shown.
        if (readingCanvas.activeSelf || bibleReadingPanel.activeSelf)
        {
            if (GetInputAction("Back"))
            {
                CloseReading();
            }
            else if (pageBackBtn.isActiveAndEnabled && GetInputAction("PageBack"))
            {
                PrevPage();
            }
            else if (pageForwardBtn.isActiveAndEnabled && GetInputAction("PageForward"))
            {
                NextPage();
            }
        }
    }

    private void DirectCharacterClimbing()
    {
        // The CharacterController is disabled for climbing, and use, aim and target states are
        // cleared with the pending use coroutine stopped.
        characterController.enabled = false;
        turningInPlace = false;
        isPreparingForUsing = false;
        selectedEnemy = null;
        isAiming = false;

        if (useWhenCanCoroutine != null)
        {
            StopCoroutine(useWhenCanCoroutine);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        // Touching a hurting-layer collider costs 5 damage, but only while alive and not already
        // being damaged.
        if (IsAlive && collider.gameObject.layer == LayerHelper.PlayerHurtingObjectLayer && !IsBeingDamaged)
        {
            GetHit(5, collider.gameObject);
        }
    }

    private void SetAnimatorParameters() 
    {
        animator.SetInteger("ItemInHand", (int)itemInUse);
        animator.SetBool("IsBlocking", isBlocking);

        // The agent branch runs for non-direct control or whenever the agent is enabled, as during
        // pushing; otherwise speed comes from directMovementSpeed.
        if (!isDirectCharacterMovement || agent.enabled)
        {
            // Speed reads zero while the agent is stopped, except during a position adjustment,
            // and running means a target speed above 4.
            animator.SetFloat("Speed", agentStopped && !IsPreparingToAdjustPosition ? 0 : agent.desiredVelocity.magnitude);
            animator.SetBool("IsRunning", agentTargetSpeed > 4);

            animator.SetFloat("AngularSpeed", turningInPlace ? 0.5f : 0f);

            float currentLayerWeight = animator.GetLayerWeight(1);

            if (turningInPlace)
            {
                // Layer 1 fades in at 7.5 per second capped at 0.8 while turning and fades out at
                // 10 per second, about 0.17 per frame at 60 fps.
                animator.SetLayerWeight(1, Mathf.Clamp(currentLayerWeight < 1 ? currentLayerWeight + 7.5f * Time.deltaTime : currentLayerWeight, 0, 0.8f));
            }
            else
            {
                animator.SetLayerWeight(1, Mathf.Clamp(currentLayerWeight > 0 ? currentLayerWeight - 10f * Time.deltaTime : currentLayerWeight, 0, 1));
            }

            // Distance uses the agent's destination when it has a path, else moveTargetPoint.
            float currentMoveTargetDistance = Vector3.Distance(moveTargetPoint, transform.position);

            if (agent.hasPath)
            {
                currentMoveTargetDistance = Vector3.Distance(agent.destination, transform.position);
            }

            // Still moving yet inside 75 percent of the stopping distance, 0.3 for a 0.4 stopping
            // distance, the character is made to stand.
            if (agent.desiredVelocity.magnitude > 0f && currentMoveTargetDistance < agent.stoppingDistance * 0.75f)
            {
                SetStand();
            }

            animator.SetFloat("MoveTargetDistance", currentMoveTargetDistance);
        }
        else
        {
            // Running needs stick input, the indicator more than 1 unit ahead, and no turning,
            // blocking, attacking, blocking animation, reading, puzzle mode or disabled control.
            if (!turningInPlace && !isBlocking && Vector3.Distance(transform.position, moveTargetPoint) > 1f && IsAnyControllerMoveInput() && !IsMovementBlockingAnimIsRunning && !IsMeleeAttackInitiated && !isMeleeAttacking && 
                !GameManager.Instance.UserControlDisabled && !IsReadingCanvasOpen() && GameManager.Instance.CurrentMode != GamePlayMode.Puzzle)
            {
                // Stairs skip the ground probe; elsewhere SteppingForwardIsValid may also rotate
                // the character toward ground it can reach.
                if (IsWalkOnStairs || SteppingForwardIsValid())
                {
                    // Speed eases toward 7 at 5 times frame time: from rest at 60 fps the first
                    // frame gives about 0.58.
                    directMovementSpeed = Mathf.Lerp(directMovementSpeed, 7, 5f * Time.deltaTime);
                    animator.SetFloat("Speed", directMovementSpeed);
                    animator.SetBool("IsRunning", true);
                }
                else
                {
                    // stop the character automatically
                    directMovementSpeed = 0f;
                    animator.SetFloat("Speed", 0f);
                    animator.SetBool("IsRunning", false);
                }
            }
            else
            {
                directMovementSpeed = 0f;
                animator.SetFloat("Speed", 0);
                animator.SetBool("IsRunning", false);
            }

            animator.SetFloat("AngularSpeed", turningInPlace ? 0.66f : 0f);

            float currentLayerWeight = animator.GetLayerWeight(1);

            if (turningInPlace)
            {
                animator.SetLayerWeight(1, Mathf.Clamp(currentLayerWeight < 1 ? currentLayerWeight + 10f * Time.deltaTime : currentLayerWeight, 0, 1));
            }
            else
            {
                animator.SetLayerWeight(1, Mathf.Clamp(currentLayerWeight > 0 ? currentLayerWeight - 10f * Time.deltaTime : currentLayerWeight, 0, 1));
            }

            animator.SetFloat("MoveTargetDistance", 0f);
        }

        animator.SetBool("IsAiming", isAiming || shootInitiated);
        animator.SetBool("IsOnStairs", IsWalkOnStairs);
        animator.SetBool("IsOnLadder", IsClimbingOnLadder);
        animator.SetBool("IsClimbDown", isClimbingDown);
    }

    /// <summary>
    /// Valid when movable ground lies within 2 units below the player, or, while moving, 0.5 units
    /// ahead.
    /// </summary>
    private bool CurrentPosIsValid()
    {
        if (Physics.Raycast(transform.position, Vector3.down, 2f, LayerHelper.LayerMaskToMove))
        {
            return true;
        }
        
        if (directMovementSpeed > 0f && Physics.Raycast(transform.position + transform.forward * 0.5f, Vector3.down, 2f, LayerHelper.LayerMaskToMove))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Probes for movable ground within 2 units below a point 0.5 units ahead. If none, it tries
    /// angles from 2 to 24 degrees, each first positive then negative from the starting rotation,
    /// up to 46 extra raycasts; a hit keeps that rotation and swings the indicator around the
    /// player by the same angle so steering stays aligned.
    /// </summary>
    private bool SteppingForwardIsValid()
    {
        if (Physics.Raycast(transform.position + transform.forward * 0.5f, Vector3.down, 2f, LayerHelper.LayerMaskToMove))
        {
            return true;
        }

        // check automatic rotation
        Quaternion startRotation = transform.rotation;

        for (float i = 2; i < 25; i++)
        {
            // left
            transform.Rotate(Vector3.up, i);

            if (Physics.Raycast(transform.position + transform.forward * 0.5f, Vector3.down, 2f, LayerHelper.LayerMaskToMove))
            {
                moveTargetIndicator.transform.RotateAround(transform.position, Vector3.up, i);
                Debug.Log("autorotate: " + i);
                return true;
            }

            transform.rotation = startRotation;

            // right
            transform.Rotate(Vector3.up, -1 * i);
            if (Physics.Raycast(transform.position + transform.forward * 0.5f, Vector3.down, 2f, LayerHelper.LayerMaskToMove))
            {
                moveTargetIndicator.transform.RotateAround(transform.position, Vector3.up, -1 * i);
                Debug.Log("autorotate: -" + i);

                return true;
            }

            transform.rotation = startRotation;
        }

        // When no angle finds ground the original rotation is restored and the character is
        // stopped by the caller.
        transform.rotation = startRotation;

        return false;
    }
}
