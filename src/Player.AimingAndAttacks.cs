/*
 * Runs the player's combat: blocking, aiming and firing the pistol, rifle and crossbow with mouse
 * or controller, melee swings with a hold-to-charge phase, and bottle throwing. Each frame one of
 * the two aiming handlers updates shared state such as isAiming, IsAimingOnEnemy, selectedEnemy
 * and aimingSuccessTimer. The mouse path fires through Shoot, while the controller path sets
 * shootInitiated and an animator trigger. The FireWith methods spend ammo, turn aimingSuccessTimer
 * into damage and clear shootInitiated. Melee runs through the MeleeAttackPreparing or
 * MeleeAttacking coroutines, which turn the player toward selectedEnemy, pick the swing type and
 * speed, and for charged swings time the weapon's hurting collider through ReleaseMeleeAttackAnim.
 */
using System.Collections;
using JacobGames.SuperInvoke;
using UnityEngine;

public partial class Player : ObjectBase
{
    /// <summary>
    /// Starts blocking only when not already blocking, not being hit, not on a ladder, alive,
    /// holding a melee weapon that can block and with no reading canvas open; otherwise it does
    /// nothing.
    /// </summary>
    private void TryToStartBlocking()
    {
        if( !isBlocking &&
            !IsBeingDamaged &&
            !IsClimbingOnLadder &&
            IsAlive &&
            IsMeleeWeaponInHandForBlocking() &&
            !IsReadingCanvasOpen() )
        {
            // Entering a block drops the selected enemy and every pending intent (push, use, scene
            // change, turning, aiming, charged melee), so none of them resumes underneath the
            // block.
            isBlocking = true;
            selectedEnemy = null;
            isPreparingForPushing = false;
            isPreparingForUsing = false;
            isPreparingForSceneChanging = false;
            turningInPlace = false;
            isAiming = false;
            IsMeleeAttackInitiated = false;

            // Stopping these coroutines keeps a turn-to or deferred use from running on while the
            // player blocks.
            if( turningToCoroutine != null )
            {
                StopCoroutine( turningToCoroutine );
            }

            if( useWhenCanCoroutine != null )
            {
                StopCoroutine( useWhenCanCoroutine );
            }

            // A swing already in progress is cancelled. The animator gets MeleeAttackStop, and the
            // charge time is zeroed so the next swing starts uncharged.
            if( isMeleeAttacking )
            {
                isMeleeAttacking = false;
                animator.SetTrigger( "MeleeAttackStop" );
                IsMeleeAttackInitiated = false;
                MeleeAttackStrenghtTime = 0;
            }
        }
    }

    public void StopBlocking()
    {
        isBlocking = false;
    }

    /// <summary>
    /// Only clears the flag. Unlike StopControllerAiming, it leaves IsAimingOnEnemy and the aiming
    /// cone objects as they are.
    /// </summary>
    public void CancelAiming()
    {
        isAiming = false;
    }

    /// <summary>
    /// The point 2.5 units ahead of aimingHelper along the player's facing, used as the world
    /// anchor that the crosshair starts from.
    /// </summary>
    private Vector3 GetAimingStartPos()
    {
        return aimingHelper.position + transform.forward * 2.5f;
    }

    /// <summary>
    /// A query with side effects. While a ranged weapon is ready and the aiming action is held in
    /// direct movement mode, it captures the aiming start point once. When the hold is released, it
    /// clears that point and the accumulated offset so the next hold starts fresh.
    /// </summary>
    public bool IsCrosshairShown()
    {
        if( isDirectCharacterMovement == false || GameManager.Instance.IsControllerWeaponPanelActive() )
        {
            return false;
        }

        if( ItemInHand == ItemCode.Pistol ||
            ItemInHand == ItemCode.Rifle ||
            ItemInHand == ItemCode.Crossbow )
        {
            if( !IsEquippingWeapon )
            {
                if( GetInputActionHold( "AimingModeOn" ) )
                {
                    // Vector3.zero marks the start point as not yet captured. The point is
                    // therefore taken on the first frame of the hold and stays fixed while the
                    // hold continues, even if the player moves.
                    if( currentAimingStartPos == Vector3.zero )
                    {
                        currentAimingStartPos = GetAimingStartPos();
                    }
                    return true;
                }
                else
                {
                    // Resetting both here means the crosshair does not keep a drift left over from
                    // an earlier hold.
                    currentAimingStartPos = Vector3.zero;
                    lastFrameAimingOffset = Vector2.zero;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// In point-and-click mode the aim follows the mouse cursor. In direct movement mode it returns
    /// the screen origin.
    /// </summary>
    public Vector2 GetAimingScreenPoint()
    {
        if( isDirectCharacterMovement == false )
        {
            return new Vector2( Input.mousePosition.x, Input.mousePosition.y );
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Converts the projected start point into canvas space around the centre, adds this frame's
    /// and the carried offsets, clamps to the canvas and shifts back to corner-based coordinates.
    /// Example: a 1920x1080 canvas (half 960x540) with the start point at screen (1200, 600), no
    /// offsets and scale factor 2 gives (240, 60)/2 = (120, 30), which clamps unchanged to (1080,
    /// 570).
    /// </summary>
    private Vector2 CalculateScreenPointWithAimingOffset( float offsetVertical, float offsetHorizontal )
    {
        var canvasWidthHalf = GameManager.Instance.InGameCanvasRect.width/2;
        var canvasHeightHalf = GameManager.Instance.InGameCanvasRect.height/2;
        var aimingStartPoint = Camera.main.WorldToScreenPoint( currentAimingStartPos );

        var calcVector = aimingStartPoint - new Vector3( canvasWidthHalf, canvasHeightHalf ) + new Vector3( offsetHorizontal, offsetVertical ) + new Vector3( lastFrameAimingOffset.x, lastFrameAimingOffset.y );
        calcVector = new Vector3( calcVector.x/GameManager.Instance.InGameCanvasScaleFactor, calcVector.y/GameManager.Instance.InGameCanvasScaleFactor );
        // Clamping to plus or minus half the canvas keeps the crosshair on screen however large
        // the offsets grow.
        calcVector = new Vector3( Mathf.Clamp( calcVector.x, -1*canvasWidthHalf, canvasWidthHalf ) , Mathf.Clamp( calcVector.y, -1*canvasHeightHalf, canvasHeightHalf ) );

        var x = calcVector.x + canvasWidthHalf;
        var y = calcVector.y + canvasHeightHalf;

        return new Vector2( x, y );
    }

    /// <summary>
    /// While the aim rests on the selected enemy, this nudges the offsets toward where the last hit
    /// point has moved with the enemy. The crosshair then drifts along with a moving target.
    /// </summary>
    private void ApplyEnemyFollowOnAiming( ref float offsetVertical, ref float offsetHorizontal, Vector2 actualAimingPoint )
    {
        // enemy following
        if( IsEnemySelected() && IsAimingOnEnemy )
        {
            // The last hit point is shifted by the enemy's displacement since the previous call,
            // then projected to the screen.
            var worldpos = aimingLastHitPointOnEnemy + (selectedEnemy.transform.position - selectedEnemyLastPosition);
            var aimingPointEnemy = Camera.main.WorldToScreenPoint( worldpos );
            var offsetNext = aimingPointEnemy - new Vector3( actualAimingPoint.x, actualAimingPoint.y, 0 );
            offsetNext *= 1f;

            // Each axis moves by at most one pixel per call. Example: if the projected enemy point
            // is 30 px right and 5 px below the current aim, horizontal grows by 1 and vertical
            // shrinks by 1.
            offsetVertical += Mathf.Clamp( offsetNext.y, -1f, 1f );
            offsetHorizontal += Mathf.Clamp( offsetNext.x, -1f, 1f );

            // Storing the position here makes the next call measure only the movement since this
            // frame.
            selectedEnemyLastPosition = selectedEnemy.transform.position;
        }
    }

    /// <summary>
    /// True only when a raycast of up to 100 units through the screen point hits an enemy-clickable
    /// collider whose root object is the selected enemy.
    /// </summary>
    private bool IsScreenPointIsAimingOnSelectedEnemy( Vector2 screenPoint )
    {
        if( IsEnemySelected() )
        {
            var ray = Camera.main.ScreenPointToRay( screenPoint );
            RaycastHit hit;
            if( Physics.Raycast( ray, out hit, 100f, LayerHelper.LayerMaskToEnemyClick ) )
            {
                // Root objects are compared, so a hit on any child collider of the enemy, such as
                // its head, counts as that enemy.
                if( selectedEnemy == hit.collider.gameObject.transform.root.gameObject )
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The per-frame mouse aiming handler. With a ready ranged weapon it raycasts for an enemy,
    /// selects it, turns the player toward it, accumulates aimingSuccessTimer and fires on click.
    /// Every other case clears the aiming flags.
    /// </summary>
    private void HandleUserControlForAimingAndShooting()
    {
        // The weapon panel suspends aiming entirely for as long as it is open.
        if( GameManager.Instance.IsControllerWeaponPanelActive() )
        {
            isAiming = false;
            IsAimingOnEnemy = false;
            return;
        }

        if( ItemInHand == ItemCode.Pistol || ItemInHand == ItemCode.Rifle || ItemInHand == ItemCode.Crossbow )
        {
            if( !IsEquippingWeapon )
            {
                // Releasing the aiming hold in direct mode drops the crosshair offset that was
                // carried over.
                if( isDirectCharacterMovement && !GetInputActionHold( "AimingModeOn" ) )
                {
                    lastFrameAimingOffset = new Vector2( 0, 0 );
                }
                // Once a shot has started, aiming state is frozen until the shot is resolved, and
                // in point-and-click mode the agent stays stopped.
                if( shootInitiated )
                {
                    if( isDirectCharacterMovement == false )
                    {
                        agent.ResetPath();
                        SetAgentToStop();
                    }
                    return;
                }
                else if( IsBeingDamaged )
                {
                    // Taking damage breaks the aim and loses the accumulated aim time.
                    isAiming = false;
                    aimingSuccessTimer = 0;

                    if( isDirectCharacterMovement == false )
                    {
                        agent.ResetPath();
                        SetAgentToStop();
                    }
                    return;
                }

                if( itemInUse == ItemCode.Crossbow && GetBulletCounterForWeaponInHand() > 0 )
                {
                    EnableLoadedCrossbowObject();   // just to be sure that it will be there
                }

                // Enemy-clickable layers only, so cursor hits on scenery count as not aiming at an
                // enemy.
                var ray = Camera.main.ScreenPointToRay( GetAimingScreenPoint() );
                RaycastHit hit;
                if( Physics.Raycast( ray, out hit, 100f, LayerHelper.LayerMaskToEnemyClick ) )
                {
                    aimingLastHitPointOnEnemy = hit.point; // needed for enemy following
                    IsAimingOnEnemy = true;

                    SetStand();

                    // The first frame on an enemy selects it and cancels the other intents, but
                    // the timer starts at zero and no turning or firing happens until the next
                    // frame.
                    if( isAiming == false )
                    {
                        selectedEnemy = hit.collider.gameObject.transform.root.gameObject;
                        isPreparingForPushing = false;
                        isPreparingForUsing = false;
                        isPreparingForSceneChanging = false;
                        turningInPlace = false;
                        isMeleeAttacking = false;

                        isAiming = true;
                        aimingSuccessTimer = 0;
                        selectedEnemyLastPosition = selectedEnemy.transform.position;
                    }
                    else
                    {
                        // Switching to a different enemy restarts the aim timer and the tracking
                        // position, so aim time never carries over between targets.
                        if( selectedEnemy != hit.collider.gameObject.transform.root.gameObject )
                        {
                            selectedEnemy = hit.collider.gameObject.transform.root.gameObject;
                            aimingSuccessTimer = 0;
                            selectedEnemyLastPosition = selectedEnemy.transform.position;
                        }

                        if( IsEnemySelected() )
                        {
                            Vector3 targetLookPoint = new Vector3( selectedEnemy.transform.position.x, transform.position.y, selectedEnemy.transform.position.z );

                            Vector3 direction = (targetLookPoint - transform.position).normalized;

                            // Pistol aiming turns 20 degrees the other way compared with rifle and
                            // crossbow aiming. Any other item gets no offset.
                            float yRotOffset = 0;
                            if( itemInUse == ItemCode.Pistol )
                            {
                                yRotOffset = -20;
                            }
                            else if( itemInUse == ItemCode.Rifle || itemInUse == ItemCode.Crossbow )
                            {
                                yRotOffset = 20;
                            }
                            Quaternion lookRotation = Quaternion.LookRotation(direction, Vector3.up) * Quaternion.Euler(0, yRotOffset, 0);

                            // Outside a 7 degree tolerance the player slerps toward the target at
                            // 4.5 times deltaTime per frame and counts as turning in place.
                            if( Mathf.Abs( Quaternion.Angle( lookRotation, transform.rotation ) ) > 7 )
                            {
                                transform.rotation = Quaternion.Slerp( transform.rotation, lookRotation, Time.deltaTime * 4.5f);
                                turningInPlace = true;
                            }
                            else
                            {
                                turningInPlace = false;
                            }
                        }

                        // The timer starts only after turning has finished, then keeps running
                        // even if turning resumes. A head hit adds deltaTime twice per frame, so
                        // for example 0.5 s on the head counts as 1 s of aim.
                        if( aimingSuccessTimer != 0 || turningInPlace == false )
                        {
                            aimingSuccessTimer += Time.deltaTime;

                            if( hit.collider.gameObject.layer == LayerHelper.EnemyHeadLayer )
                            {
                                aimingSuccessTimer += Time.deltaTime;
                                IsAimingToHead = true;
                            }
                        }
                        else
                        {
                            IsAimingToHead = false;
                        }

                        // A left click or the Shoot action fires at whatever collider the ray hit
                        // this frame.
                        if( Input.GetMouseButtonDown( 0 ) || GetInputAction( "Shoot" ) )
                        {
                            if( isDirectCharacterMovement == false )
                            {
                                SetStand();
                            }
                            Shoot( hit.collider.gameObject );

                            // A head shot extends the streak and any other shot resets it to zero.
                            if( IsAimingToHead )
                            {
                                AchievementsManager.HeadShotCounter++;
                            }
                            else
                            {
                                AchievementsManager.HeadShotCounter = 0;
                            }
                        }
                    }
                }
                else
                {
                    // Moving the cursor off every enemy cancels aiming and loses the aim time.
                    IsAimingOnEnemy = false;
                    isAiming = false;
                    aimingSuccessTimer = 0;
                }

                // If the selection has disappeared while aiming, aiming is cancelled.
                if( isAiming && IsEnemySelected() == false )
                {
                    isAiming = false;
                    aimingSuccessTimer = 0;
                }

                return;
            }
        }

        // Reached when no ranged weapon is in hand.
        IsAimingOnEnemy = false;
        isAiming = false;
    }

    /// <summary>
    /// The per-frame controller aiming handler. Aiming lasts only while the aiming action is held
    /// with a ready ranged weapon. Shooting triggers the fire animation and sets shootInitiated
    /// instead of resolving the hit immediately.
    /// </summary>
    private void HandleUserControlForAimingAndShootingWithController()
    {
        // enter aiming mode
        if( ItemInHand == ItemCode.Pistol || ItemInHand == ItemCode.Rifle || ItemInHand == ItemCode.Crossbow )
        {
            if( !IsEquippingWeapon && GetInputActionHold( "AimingModeOn" ) ) 
            {
                isAiming = true;
            }
            else
            {
                isAiming = false;
                IsAimingOnEnemy = false;
            }
        }
        else
        {
            isAiming = false;
            IsAimingOnEnemy = false;
        }

        // main
        if( GameManager.Instance.IsControllerWeaponPanelActive() || IsBeingDamaged )
        {
            // The weapon panel and taking damage override the hold decided above.
            isAiming = false;
            IsAimingOnEnemy = false;
        }
        if( isAiming )
        {
            // A crossbow with bolts left is forced to show its loaded model while aiming.
            if( itemInUse == ItemCode.Crossbow && GetBulletCounterForWeaponInHand() > 0 )
            {
                EnableLoadedCrossbowObject();   // just to be sure that it will be there
            }

            isPreparingForPushing = false;
            isPreparingForUsing = false;
            isPreparingForSceneChanging = false;
            turningInPlace = false;
            isMeleeAttacking = false;

            // Shows the cone and range helper for the weapon in use, which the controller Fire
            // methods then query.
            EnableAimingCone();

            if( GetInputAction( "Shoot" ) )
            {
                // Any weapon other than the pistol, including the crossbow, uses the FireWithRifle
                // trigger.
                animator.SetTrigger( itemInUse == ItemCode.Pistol ? "FireWithPistol" : "FireWithRifle" );
                shootInitiated = true;
                // Aiming ends on the shot. Because shootInitiated is set, the branch below does
                // not hide the cone until a Fire method clears the flag.
                isAiming = false;
            }
        }
        else if( !shootInitiated )  // so there is no reset when shooting
        {
            // Runs every frame when not aiming and no shot is pending, so the cones stay hidden.
            StopControllerAiming();
        }
    }

    /// <summary>
    /// Hides the cones and range helpers of all three weapons, whichever one is in use.
    /// </summary>
    public void StopControllerAiming()
    {
        isAiming = false;
        IsAimingOnEnemy = false;

        pistolAimingProjector.SetActive( false );
        pistolRangeHelper.gameObject.SetActive( false );
        rifleAimingProjector.SetActive( false );
        rifleRangeHelper.gameObject.SetActive( false );
        crossbowAimingProjector.SetActive( false );
        crossbowRangeHelper.gameObject.SetActive( false );
    }

    /// <summary>
    /// Shows only the cone of the weapon in use. The others keep whatever state they had.
    /// </summary>
    private void EnableAimingCone()
    {
        if( itemInUse == ItemCode.Pistol )
        {
            pistolAimingProjector.SetActive( true );
            pistolRangeHelper.gameObject.SetActive( true );
        }
        else if( itemInUse == ItemCode.Rifle )
        {
            rifleAimingProjector.SetActive( true );
            rifleRangeHelper.gameObject.SetActive( true );
        }
        else if( itemInUse == ItemCode.Crossbow )
        {
            crossbowAimingProjector.SetActive( true );
            crossbowRangeHelper.gameObject.SetActive( true );
        }
    }

    /// <summary>
    /// Ammo is the inventory count of the ranged weapon itself; any other item reports 0.
    /// </summary>
    private int GetBulletCounterForWeaponInHand()
    {
        if( itemInUse == ItemCode.Pistol ||
            itemInUse == ItemCode.Rifle ||
            itemInUse == ItemCode.Crossbow )
        {
            return inventory.GetQuantityByCode( itemInUse );
        }

        return 0;
    }

    /// <summary>
    /// Keeps the player facing the selected enemy every frame until the enemy is deselected or the
    /// player dies. Turning uses a wide 25 degree tolerance and a slerp rate of 4 times deltaTime.
    /// </summary>
    IEnumerator ContinousAimingOnSelectedEnemy()  // ENUMERATOR
    {
        while( IsAlive && IsEnemySelected() )
        {
            Vector3 targetLookPoint = new Vector3( selectedEnemy.transform.position.x, transform.position.y, selectedEnemy.transform.position.z );

            Vector3 direction = (targetLookPoint - transform.position).normalized;

            var yRotOffset = 0f;
            Quaternion lookRotation = Quaternion.LookRotation(direction, Vector3.up) * Quaternion.Euler(0, yRotOffset, 0);

            if( Mathf.Abs( Quaternion.Angle( lookRotation, transform.rotation ) ) > 25 )
            {
                transform.rotation = Quaternion.Slerp( transform.rotation, lookRotation, Time.deltaTime * 4);
                turningInPlace = true;
            }
            else
            {
                turningInPlace = false;
            }

            yield return null;
        }

        // Clearing the flag on exit stops the player from staying marked as turning after the loop
        // ends.
        turningInPlace = false;
    }

    /// <summary>
    /// The charged melee attack. The player turns to the enemy, starts the swing animation, then
    /// holds it slowed while the input is held. The swing is released when the hold reaches
    /// MeleeAttackInitTimeMax or when doMeleeAttackImmediately is otherwise set. Releasing early or
    /// pointing off the enemy aborts it.
    /// </summary>
    IEnumerator MeleeAttackPreparing()  // ENUMERATOR
    {
        bool shouldTurn = false;

        // Clears any stale stop trigger first so it cannot cancel the MeleeAttack trigger set
        // below.
        ResetAnimatorTrigger( "MeleeAttackStop" );
        FireAnimatorTrigger( "StopAction" );

        // Each frame requires a selected enemy, a melee attack still initiated and the mouse still
        // on an enemy. Losing any of them ends the loop with a stop.
        while( IsEnemySelected() && IsMeleeAttackInitiated && GameManager.Instance.IsMousePointingAtEnemy )
        {
            GameManager.Instance.GetInGameCanvas().meleeAttackIndicator.SetActive( true );

            SetStand();

            Vector3 targetLookPoint = new Vector3( selectedEnemy.transform.position.x, transform.position.y, selectedEnemy.transform.position.z );

            Vector3 direction = (targetLookPoint - transform.position).normalized;

            float yRotOffset = 0;
            Quaternion lookRotation = Quaternion.LookRotation(direction, Vector3.up) * Quaternion.Euler(0, yRotOffset, 0);

            // Outside an 8 degree tolerance the player lerps toward the enemy at 14.5 times
            // deltaTime and keeps waiting in this loop.
            if( Mathf.Abs( Quaternion.Angle( lookRotation, transform.rotation ) ) > 8 )
            {
                shouldTurn = true;
                transform.rotation = Quaternion.Lerp( transform.rotation, lookRotation, Time.deltaTime * 14.5f );
                turningInPlace = true;
            }
            else
            {
                turningInPlace = false;
            }

            if( turningInPlace == false )
            {
                // A swing starts when no melee attack is running, or when no turn was needed
                // during this coroutine. A turn while already attacking exits without a new swing.
                if( isMeleeAttacking == false || shouldTurn == false )
                {
                    SetMeleeAttacType();
                    animator.SetFloat( "MeleeAttackAnimSpeedMultiplier", 1 );

                    // Start hold: starting animation
                    animator.SetTrigger( "MeleeAttack" );

                    MeleeAttackStrenghtTime = 0;

                    while( !doMeleeAttackImmediately )
                    {
                        MeleeAttackStrenghtTime += Time.deltaTime;

                        // Example with MeleeAttackInitTimeMax of 1 s: for the first 0.2 s the
                        // wind-up plays at full speed, from then until 1 s it plays at 0.1 speed,
                        // and at 1 s the swing is released.
                        if( MeleeAttackStrenghtTime >= MeleeAttackInitTimeMax )
                        {
                            doMeleeAttackImmediately = true;
                        }
                        else if( MeleeAttackStrenghtTime > 0.2f )
                        {
                            animator.SetFloat( "MeleeAttackAnimSpeedMultiplier", 0.1f );    // user hold: stop animation
                        }

                        // Release early: end the animation
                        if( !IsMeleeAttackInitiated || !GameManager.Instance.IsMousePointingAtEnemy )
                        {
                            FireAnimatorTrigger( "MeleeAttackStop" );
                            MeleeAttackStrenghtTime = 0;
                            IsMeleeAttackInitiated = false;
                            // Leaving here skips ReleaseMeleeAttackAnim, so no hurting collider is
                            // scheduled and no hit is made.
                            yield break;
                        }

                        yield return null;
                    }

                    // The swing is released only if the initiation survived the hold; otherwise
                    // the coroutine ends without a hit.
                    if( IsMeleeAttackInitiated )
                    {
                        ReleaseMeleeAttackAnim();
                    }
                }

                // One swing per run: after a swing, or after choosing not to swing, the coroutine
                // ends.
                yield break;
            }

            yield return null;
        }

        // Reached only when the loop condition fails while the player is still turning, so the
        // wind-up trigger never fired.
        FireAnimatorTrigger( "MeleeAttackStop" );
        MeleeAttackStrenghtTime = 0;
    }

    /// <summary>
    /// Finishes a charged swing. It marks melee as the last weapon used, plays the swing sound,
    /// schedules the hurting collider on and off, restores the weapon's animation speed and clears
    /// the charge flags and indicator.
    /// </summary>
    private void ReleaseMeleeAttackAnim()
    {
        Debug.Log("Releasing MeleeAttack anim");
        IsLastWeaponForEnemyHitMelee = true;

        // Both SuperInvoke delays are measured from this call. Example: a machete on
        // SwingVerticalHigh turns the collider on at 0.4 s and off at 0.9 s, so it can hurt for
        // half a second.
        var colliderEnableTime = GetWeaponHurtingColliderEnableTime();
        PlayCurrentMeleeWeaponSwingSound( colliderEnableTime );
        SuperInvoke.Run( () =>
        {
            EnableCurrentMeleeWeaponHurtingCollider();
        }, colliderEnableTime );
        SuperInvoke.Run( () =>
        {
            DisableCurrentMeleeWeaponHurtingCollider();
        }, GetWeaponHurtingColliderDisableTime() );

        // Restores the weapon's normal animation speed after the hold slowed it to 0.1.
        SetMeleeAttackSpeed();

        doMeleeAttackImmediately = false;
        IsMeleeAttackInitiated = false;

        GameManager.Instance.GetInGameCanvas().meleeAttackIndicator.SetActive( false );
    }

    /// <summary>
    /// Seconds after release before the weapon can hurt. The default is 0.15; SwingVerticalHigh
    /// raises it to 0.4 for a machete and 0.25 for a crowbar, and a torch in use sets it to 0.4
    /// regardless of swing.
    /// </summary>
    private float GetWeaponHurtingColliderEnableTime()
    {
        var ret = 0.15f;

        if( currentMeleeAttackType == MeleeAttackAnimType.SwingVerticalHigh )
        {
            if( ItemInHand == ItemCode.Machete )
            {
                ret = 0.4f;
            }
            else if( ItemInHand == ItemCode.Crowbar )
            {
                ret = 0.25f;
            }
        }

        if( itemInUse == ItemCode.Torch )
        {
            ret = 0.4f;
        }

        return ret;
    }

    /// <summary>
    /// Seconds after release when the weapon stops hurting: 0.65 by default, 0.9 for a machete and
    /// 1.2 for a torch.
    /// </summary>
    private float GetWeaponHurtingColliderDisableTime()
    {
        var ret = 0.65f;

        if( ItemInHand == ItemCode.Machete )
        {
            ret = 0.9f;
        }

        if( ItemInHand == ItemCode.Torch )
        {
            ret = 1.2f;
        }

        return ret;
    }

    /// <summary>
    /// The uncharged melee attack. The player faces the selected enemy using the 8 degree and 12.5
    /// rate rule, then fires one MeleeAttack trigger with type and speed set, without any hold
    /// phase.
    /// </summary>
    private IEnumerator MeleeAttacking()  // ENUMERATOR
    {
        Debug.Log( "Player.MeleeAttacking started" );

        bool shouldTurn = false;

        FireAnimatorTrigger( "StopAction" );

        while( IsEnemySelected() )
        {
            // Movement and deferred use are stopped every frame so neither can pull the player
            // away while turning to strike.
            if( startMoveCoroutine != null )
            {
                StopCoroutine( startMoveCoroutine );
            }

            if( useWhenCanCoroutine != null )
            {
                StopCoroutine( useWhenCanCoroutine );
            }

            SetStand();

            Vector3 targetLookPoint = new Vector3( selectedEnemy.transform.position.x, transform.position.y, selectedEnemy.transform.position.z );

            Vector3 direction = (targetLookPoint - transform.position).normalized;

            float yRotOffset = 0;
            Quaternion lookRotation = Quaternion.LookRotation(direction, Vector3.up) * Quaternion.Euler(0, yRotOffset, 0);

            if( Mathf.Abs( Quaternion.Angle( lookRotation, transform.rotation ) ) > 8 )
            {
                shouldTurn = true;
                transform.rotation = Quaternion.Lerp( transform.rotation, lookRotation, Time.deltaTime * 12.5f );
                turningInPlace = true;
            }
            else
            {
                turningInPlace = false;
            }

            if( turningInPlace == false )
            {
                // As in the charged attack, turning while already attacking skips the new trigger.
                if( isMeleeAttacking == false || shouldTurn == false )
                {
                    SetMeleeAttacType();
                    SetMeleeAttackSpeed();

                    animator.SetTrigger( "MeleeAttack" );
                }

                yield break;
            }

            yield return null;
        }

        Debug.Log( "Player.MeleeAttacking finished" );
    }

    /// <summary>
    /// Reach in world units: 3 for crowbar, machete and bare hands, and 4 for any other item.
    /// </summary>
    private float MeleeAttackMinimalDistance()
    {
        switch( itemInUse )
        {
            case ItemCode.Crowbar:
                return 3;

            case ItemCode.Machete:
                return 3;

            case ItemCode.None: // bare hands
                return 3;

            default:
                return 4;
        }
    }

    public bool IsInMeleeRange( GameObject target )
    {
        if( target == null )
        {
            return false;
        }

        // The comparison is strict, so at exactly the reach distance the target is out of range.
        return Vector3.Distance( transform.position, target.transform.position ) < MeleeAttackMinimalDistance();
    }

    /// <summary>
    /// Chooses the swing animation and writes it to the animator. The target is the selected enemy,
    /// or with controller input the enemies found in front of the player.
    /// </summary>
    private void SetMeleeAttacType()
    {
        // should low attack be used
        EnemyBase e = null;

        if( selectedEnemy != null )
        {
            e = selectedEnemy.GetComponent<EnemyBase>();
        }
        else if( Settings.IsControllerInput ) // controller input
        {
            // check for enemies nearby
            int layerMask = 1 << LayerHelper.EnemyLayer;
            var radius = 1.5f;

            // The sphere is centred 1.5 units ahead with a 1.5 radius, so it covers roughly 0 to 3
            // units in front of the player, triggers included.
            Collider[] hitColliders = Physics.OverlapSphere( transform.position + transform.forward * 1.5f, radius, layerMask, QueryTriggerInteraction.Collide );
            foreach( var item in hitColliders )
            {
                var enemy = item.transform.root.gameObject.GetComponent<EnemyBase>();
                if( enemy != null && enemy.IsAlive )
                {
                    e = enemy;
                    // An alive enemy flagged for low attacks ends the search. Otherwise the last
                    // alive enemy found stays chosen.
                    if( enemy.lowMeleeAttacksShouldUsedOnMe == true )
                    {
                        break;
                    }
                }
            }
        }

        // The default is a high vertical swing. An enemy flagged for low attacks always gets
        // SwingVerticalLow, and everyone else gets a swing picked by rndCategory.
        currentMeleeAttackType = MeleeAttackAnimType.SwingVerticalHigh;

        if( e != null && e.lowMeleeAttacksShouldUsedOnMe == true )
        {
            currentMeleeAttackType = MeleeAttackAnimType.SwingVerticalLow;
        }
        else
        {
            int rndCategory = UnityEngine.Random.Range(0, 2);   // randomize animation

            if( rndCategory == 0 )
            {
                currentMeleeAttackType = MeleeAttackAnimType.SwingHorizontal;
            }
            else if( rndCategory == 1 )
            {
                currentMeleeAttackType = MeleeAttackAnimType.SwingVerticalHigh;
            }
            else if( rndCategory == 2 )
            {
                currentMeleeAttackType = MeleeAttackAnimType.QuickVerticalHigh;
            }
        }

        // The animator reads the enum's integer value, so the enum order must match the animator's
        // MeleeAttackType conditions.
        animator.SetInteger( "MeleeAttackType", (int) currentMeleeAttackType );
    }

    /// <summary>
    /// Animation speed per weapon: crowbar 1.8, machete 1.1 and everything else 1.
    /// </summary>
    private void SetMeleeAttackSpeed()
    {
        var speed = 1f;

        if( ItemInHand == ItemCode.Crowbar )
        {
            speed = 1.8f;
        }
        else if( ItemInHand == ItemCode.Machete )
        {
            speed = 1.1f;
        }

        animator.SetFloat( "MeleeAttackAnimSpeedMultiplier", speed );
    }
    // shooting
    public void FireWithRifle()
    {
        // Mouse-path rifle shot. It spends one round and derives damage from aimingSuccessTimer,
        // then hits the selected enemy through ShootEnemy. Any item other than the rifle only
        // clears shootInitiated.
        if( itemInUse == ItemCode.Rifle )
        {
            if( GetBulletCounterForWeaponInHand() > 0 )
            {
                inventory.DecreaseQuantity( itemInUse, 1 );
                rifleFireSound.Play();
                rifleFireEffect.Play();

                int damage = 0;
                // Damage tiers: full damage at the max-hit time; a linear bonus above the
                // certain-hit time; otherwise a coin flip for half. Example with max damage 100,
                // max-hit time 2 s and certain-hit time 1 s: 1.5 s of aim gives
                // (int)(0.75*100/2)+50 = 87.
                if( aimingSuccessTimer >= GetCurrentWeaponAimingTimeForMaxHit() )
                {
                    damage = rifleMaxDamage;
                }
                else if( aimingSuccessTimer > GetCurrentWeaponAimingTimeForCertainHit() )
                {
                    damage = (int) ((aimingSuccessTimer / GetCurrentWeaponAimingTimeForMaxHit()) * rifleMaxDamage / 2.0f) + rifleMaxDamage/2;
                }
                else
                {
                    // On a failed coin flip, an enemy closer than 4 units still takes half damage.
                    if( UnityEngine.Random.Range( 0.0f, 1.0f ) >= 0.5f )
                    {
                        damage = rifleMaxDamage / 2;
                    }

                    // if enemy is close, hit him too
                    if( damage == 0 && selectedEnemy != null && Vector3.Distance( selectedEnemy.gameObject.transform.position, transform.position ) < 4.0f )
                    {
                        damage = rifleMaxDamage / 2;
                    }
                }
                if( damage > 0 )
                {
                    // Damage is applied only if an enemy is still selected; otherwise the round is
                    // spent without a hit.
                    if( IsEnemySelected() )
                    {
                        ShootEnemy( selectedEnemy, damage, true );
                    }
                }
                else
                {
                    PlayPhrase( VoicePhraseCode.Ahhh );
                }

                if( controllerVibration.enabled )
                {
                    controllerVibration.RifleFireVibration();
                }
            }
            else
            {
                GameManager.Instance.DisplayOneLiner( TextAssetsManager.GetText( "OutOfAmmo" ) );
                PlayPhrase( VoicePhraseCode.Empty );
            }
        }

        // Cleared on every path so the aiming handlers stop waiting on this shot.
        shootInitiated = false;
    }

    /// <summary>
    /// Same tiers as the rifle but without the close-range fallback, and the hit goes through
    /// EnemyGotShot.
    /// </summary>
    public void FireWithPistol()
    {
        if( itemInUse != ItemCode.Pistol )
        {
            Debug.Log( "FireWithPistol() called without using Pistol item!" );
            shootInitiated = false;
            return;
        }

        if( GetBulletCounterForWeaponInHand() > 0 )
        {
            inventory.DecreaseQuantity( itemInUse, 1 );
            pistolFireSound.Play();
            pistolFireEffect.Play();

            int damage = 0;
            if( aimingSuccessTimer >= GetCurrentWeaponAimingTimeForMaxHit() )
            {
                damage = pistolMaxDamage;
            }
            else if( aimingSuccessTimer > GetCurrentWeaponAimingTimeForCertainHit() )
            {
                damage = (int) (aimingSuccessTimer / GetCurrentWeaponAimingTimeForMaxHit() * pistolMaxDamage / 2.0f) + pistolMaxDamage / 2;
            }
            else if( UnityEngine.Random.Range( 0.0f, 1.0f ) >= 0.5f )
            {
                damage = pistolMaxDamage / 2;
            }

            if( damage > 0 )
            {
                // Damage reaches the enemy through EnemyGotShot, which does nothing if no enemy is
                // selected.
                EnemyGotShot( damage );
            }
            else
            {
                PlayPhrase( VoicePhraseCode.Ahhh );
            }

            if( controllerVibration.enabled )
            {
                controllerVibration.PistolFireVibration();
            }
        }
        else
        {
            GameManager.Instance.DisplayOneLiner( TextAssetsManager.GetText( "OutOfAmmo" ) );
            PlayPhrase( VoicePhraseCode.Empty );
        }

        shootInitiated = false;
    }

    /// <summary>
    /// Crossbow shot. It spends a bolt, switches to the empty model and spawns a visible arrow.
    /// Damage uses the rifle's tiers and close-range fallback.
    /// </summary>
    public void FireWithCrossbow()
    {
        if( itemInUse == ItemCode.Crossbow )
        {
            if( GetBulletCounterForWeaponInHand() > 0 )
            {
                inventory.DecreaseQuantity( itemInUse, 1 );
                crossbowFireSound.Play();

                EnableEmptyCrossbowObject();     // just to be sure

                // The arrow takes the crossbow object's position and rotation.
                Instantiate( crossbowArrowPrefab, crossbowObject.transform.position, Quaternion.Euler( crossbowObject.transform.eulerAngles ) );

                int damage = 0;
                if( aimingSuccessTimer >= GetCurrentWeaponAimingTimeForMaxHit() )
                {
                    damage = crossbowMaxDamage;
                }
                else if( aimingSuccessTimer > GetCurrentWeaponAimingTimeForCertainHit() )
                {
                    damage = (int) (aimingSuccessTimer / GetCurrentWeaponAimingTimeForMaxHit() * crossbowMaxDamage / 2.0f) + crossbowMaxDamage / 2;
                }
                else
                { 
                    if( UnityEngine.Random.Range( 0.0f, 1.0f ) >= 0.5f )
                    {
                        damage = crossbowMaxDamage / 2;
                    }

                    // if enemy is close, hit him too
                    if( damage == 0 && selectedEnemy != null && Vector3.Distance( selectedEnemy.gameObject.transform.position, transform.position ) < 4.0f )
                    {
                        damage = crossbowMaxDamage / 2;
                    }
                }
                if( damage > 0 )
                {
                    // Damage lands 0.1 s after the shot, and the enemy is looked up at that
                    // moment.
                    SuperInvoke.Run( () =>
                    {
                        EnemyGotShot( damage );
                    }, 0.1f );
                }
                else
                {
                    PlayPhrase( VoicePhraseCode.Ahhh );
                }

                if( controllerVibration.enabled )
                {
                    controllerVibration.CrossbowFireVibration();
                }
            }
            else
            {
                GameManager.Instance.DisplayOneLiner( TextAssetsManager.GetText( "OutOfAmmo" ) );
                PlayPhrase( VoicePhraseCode.Empty );
            }
        }

        shootInitiated = false;
    }

    /// <summary>
    /// Controller rifle shot. Damage is left to the range helper's Shoot, given the rifle's max-hit
    /// time, certain-hit time and max damage; when it reports false, the miss phrase plays.
    /// </summary>
    public void FireWithRifleControllerInput()
    {
        if( itemInUse != ItemCode.Rifle )
        {
            Debug.Log( "FireWithRifleControllerInput() called without using Rifle item!" );
            shootInitiated = false;
            return;
        }

        if( GetBulletCounterForWeaponInHand() > 0 )
        {
            inventory.DecreaseQuantity( itemInUse, 1 );
            rifleFireSound.Play();
            rifleFireEffect.Play();

            if( rifleRangeHelper.Shoot( rifleAimingTimeForMaxHit, rifleMinAimingTimeForCertainHit, rifleMaxDamage ) == false )
            {
                PlayPhrase( VoicePhraseCode.Ahhh );
            }

            if( controllerVibration.enabled )
            {
                controllerVibration.RifleFireVibration();
            }
        }
        else
        {
            GameManager.Instance.DisplayOneLiner( TextAssetsManager.GetText( "OutOfAmmo" ) );
            PlayPhrase( VoicePhraseCode.Empty );
        }

        shootInitiated = false;
    }

    /// <summary>
    /// The controller pistol shot, following the same pattern as the controller rifle shot with the
    /// pistol's timings and damage.
    /// </summary>
    public void FireWithPistolControllerInput()
    {
        if( itemInUse != ItemCode.Pistol )
        {
            Debug.Log( "FireWithPistolControllerInput() called without using Pistol item!" );
            shootInitiated = false;
            return;
        }

        if( GetBulletCounterForWeaponInHand() > 0 )
        {
            inventory.DecreaseQuantity( itemInUse, 1 );
            pistolFireSound.Play();
            pistolFireEffect.Play();

            if( pistolRangeHelper.Shoot( pistolAimingTimeForMaxHit, pistolMinAimingTimeForCertainHit, pistolMaxDamage ) == false )
            {
                PlayPhrase( VoicePhraseCode.Ahhh );
            }

            if( controllerVibration.enabled )
            {
                controllerVibration.PistolFireVibration();
            }
        }
        else
        {
            GameManager.Instance.DisplayOneLiner( TextAssetsManager.GetText( "OutOfAmmo" ) );
            PlayPhrase( VoicePhraseCode.Empty );
        }

        shootInitiated = false;
    }

    /// <summary>
    /// The controller crossbow shot, which spawns the arrow like the mouse version but resolves
    /// damage through the crossbow range helper.
    /// </summary>
    public void FireWithCrossbowControllerInput()
    {
        if( itemInUse != ItemCode.Crossbow )
        {
            Debug.Log( "FireWithCrossbowControllerInput() called without using Crossbow item!" );
            shootInitiated = false;
            return;
        }

        if( GetBulletCounterForWeaponInHand() > 0 )
        {
            inventory.DecreaseQuantity( itemInUse, 1 );
            crossbowFireSound.Play();

            EnableEmptyCrossbowObject();     // just to be sure

            Instantiate( crossbowArrowPrefab, crossbowObject.transform.position, Quaternion.Euler( crossbowObject.transform.eulerAngles ) );

            if( crossbowRangeHelper.Shoot( crossbowAimingTimeForMaxHit, crossbowMinAimingTimeForCertainHit, crossbowMaxDamage ) == false )
            {
                PlayPhrase( VoicePhraseCode.Ahhh );
            }

            if( controllerVibration.enabled )
            {
                controllerVibration.CrossbowFireVibration();
            }
        }
        else
        {
            GameManager.Instance.DisplayOneLiner( TextAssetsManager.GetText( "OutOfAmmo" ) );
            PlayPhrase( VoicePhraseCode.Empty );
        }

        shootInitiated = false;
    }

    /// <summary>
    /// Starts the throw animation and shows the held bottle. The actual throw happens in
    /// ThrowEvent.
    /// </summary>
    private void BottleThrow()
    {
        animator.SetTrigger( "Throw" );
        alcoholBottleObject.SetActive( true );
    }

    /// <summary>
    /// Launches a copy of the held bottle toward throwTargetPoint and hides the original.
    /// </summary>
    public void ThrowEvent()
    {
        // The Rigidbody is added to the held bottle before cloning so that the clone has one to
        // receive the velocity.
        alcoholBottleObject.AddComponent<Rigidbody>();

        Transform target = RightHandForIKTarget;

        target.LookAt( throwTargetPoint, Vector3.up );

        GameObject cloneBootleObj = Instantiate( alcoholBottleObject, target.position, Quaternion.identity );
        // The velocity is local to the hand target after it has turned to the target point: 5 up
        // and 15 forward, so the bottle flies in an arc toward that point.
        cloneBootleObj.GetComponent<Rigidbody>().velocity = target.TransformDirection( 0, 5, 15 );
        alcoholBottleObject.SetActive( false );
    }

    /// <summary>
    /// Applies damage to the selected enemy's EnemyBase, passing the player's position as the hit
    /// origin. With no selection it does nothing.
    /// </summary>
    private void EnemyGotShot( int damage )
    {
        if( IsEnemySelected() )
        {
            EnemyBase e = selectedEnemy.GetComponent<EnemyBase>();
            e.GetHit( transform.position, damage );
        }
    }
}
