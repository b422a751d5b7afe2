using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public partial class Player : ObjectBase
{
    public bool IsInDEVMode => isInDevMode;

    #region AGENT

    public NavMeshAgent GetAgent()
    {
        return agent;
    }

    /// <summary>
    /// Sets the target and lets the agent go at once, so scripted walks move even after a use or
    /// SetStand has stopped it. Callers that want to turn first stop it again with SetAgentToStop
    /// and leave the release to StartToMove. The agentStopped flag is not touched here.
    /// </summary>
    public void SetAgentDestinationPos(Vector3 pos)
    {
        // A destination can only be given to an enabled agent on the NavMesh. In direct movement
        // the agent is off unless a scripted walk or a push has switched it on.
        if (agent.enabled && agent.isOnNavMesh)
        {
            agent.SetDestination(pos);
            agent.isStopped = false;
        }
    }

    public void SetAgentToStop()
    {
        agentStopped = true;

        // isStopped may only be set on an enabled agent on a NavMesh; the flag above is kept
        // either way, so StartToMove and EnablePlayerMovement know to release it.
        if (agent.enabled && agent.isOnNavMesh)
        {
            agent.isStopped = true;
        }
    }

    public void SetAgentTargetSpeed(float speed)
    {
        // SetAgentSpeed eases the agent toward this value each frame.
        agentTargetSpeed = speed;
    }

    /// <summary>
    /// Length of the path along its corners. A path with fewer than two corners has length 0.
    /// </summary>
    public float CalculatePathDistance(NavMeshPath path)
    {
        // corners returns a new array on every read, so it is read once.
        Vector3[] corners = path.corners;
        float distance = 0.0f;

        for (int i = 1; i < corners.Length; i++)
        {
            distance += Vector3.Distance(corners[i - 1], corners[i]);
        }

        return distance;
    }

    /// <summary>
    /// With no limit set (0) every point is available. With a limit, the straight distance from
    /// the player must not exceed it; CheckTooFarMovement then stops paths longer than twice the
    /// limit. For example, with a limit of 40 a click 35 units away is taken and one 45 away is
    /// not.
    /// </summary>
    public bool IsAvailableToMove(Vector3 targetPos)
    {
        if (maxDistanceToSelectMovement == 0)
        {
            return true;
        }

        return Vector3.Distance(transform.position, targetPos) <= maxDistanceToSelectMovement;
    }

    public void ControlMaxDistanceOfMovement(float maxDistance)
    {
        maxDistanceToSelectMovement = maxDistance;
    }

    public void RemoveControlOfMaxDistanceOfMovement()
    {
        // 0 switches the limit off; every scene start clears it and a scene that needs one sets
        // it again.
        maxDistanceToSelectMovement = 0;
    }

    public void FixRotation()
    {
        // Only the heading is kept. A tilt around x or z, for example left by a tween, would
        // otherwise count in the angle checks against flat stand positions.
        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
    }

    #endregion

    #region INPUT

    // Rewired player 0 is only looked up in controller mode (Start), so with mouse input every
    // read below gives false or 0. Mouse callers check their own buttons beside these.

    /// <summary>
    /// True only in the frame the button of the action is pressed.
    /// </summary>
    public bool GetInputAction(string actionName)
    {
        if (Settings.IsControllerInput && playerControllerInput != null)
        {
            return playerControllerInput.GetButtonDown(actionName);
        }

        return false;
    }

    /// <summary>
    /// True in every frame the button of the action is held.
    /// </summary>
    public bool GetInputActionHold(string actionName)
    {
        if (Settings.IsControllerInput && playerControllerInput != null)
        {
            return playerControllerInput.GetButton(actionName);
        }

        return false;
    }

    /// <summary>
    /// True in the frame a held action starts, the same press GetInputAction reports. Callers pair
    /// it with GetInputActionHold and GetInputActionUp.
    /// </summary>
    public bool GetInputActionStarted(string actionName)
    {
        if (Settings.IsControllerInput && playerControllerInput != null)
        {
            return playerControllerInput.GetButtonDown(actionName);
        }

        return false;
    }

    /// <summary>
    /// True only in the frame the button of the action is released.
    /// </summary>
    public bool GetInputActionUp(string actionName)
    {
        if (Settings.IsControllerInput && playerControllerInput != null)
        {
            return playerControllerInput.GetButtonUp(actionName);
        }

        return false;
    }

    public float GetInputAxis(string axisName)
    {
        if (Settings.IsControllerInput && playerControllerInput != null)
        {
            return playerControllerInput.GetAxis(axisName);
        }

        return 0.0f;
    }

    public bool IsAnyControllerMoveInput()
    {
        // The same 0.01 dead zone that DirectCharacterMovement uses for the rotate stick.
        return Mathf.Abs(GetInputAxis("MoveHorizontal")) > 0.01f || Mathf.Abs(GetInputAxis("MoveVertical")) > 0.01f;
    }

    public bool IsAnyControllerButtonDown()
    {
        if (Settings.IsControllerInput && playerControllerInput != null)
        {
            return playerControllerInput.GetAnyButtonDown();
        }

        return false;
    }

    #endregion

    #region PERSISTENT MEMORY

    // Values kept here travel with the player across scenes. SaveStateToMemory stores each one as
    // a "_PMEM_" key and LoadState reads them back.

    public void PushToPersistentMemory(string key, object value)
    {
        // An existing key is overwritten, since some flags are pushed again on every pickup.
        persistentMemory[key] = value;
    }

    /// <summary>
    /// Returns null for a key that was never pushed.
    /// </summary>
    public object GetFromPersistentMemory(string key)
    {
        if (persistentMemory.ContainsKey(key))
        {
            return persistentMemory[key];
        }

        return null;
    }

    /// <summary>
    /// Returns defaultValue for a key that was never pushed. The stored value must be a bool.
    /// </summary>
    public bool GetFromPersistentMemory(string key, bool defaultValue)
    {
        if (persistentMemory.ContainsKey(key))
        {
            return (bool)persistentMemory[key];
        }

        return defaultValue;
    }

    public bool IsExistsInPersistentMemory(string key)
    {
        return persistentMemory.ContainsKey(key);
    }

    #endregion

    #region ITEMS

    public bool HasPlayerItem(ItemCode code)
    {
        return inventory.HasItem(code);
    }

    /// <summary>
    /// The key items are the ones whose pickup plays the key sound in the inventory: Key1 to Key6,
    /// PadreCellDoorKey and KeysCellar.
    /// </summary>
    public bool IsPlayerSelectedItemIsAKey()
    {
        if (inventory.SelectedItem == null)
        {
            return false;
        }

        switch (inventory.SelectedItem.Code)
        {
            case ItemCode.Key1:
            case ItemCode.Key2:
            case ItemCode.Key3:
            case ItemCode.Key4:
            case ItemCode.Key5:
            case ItemCode.Key6:
            case ItemCode.PadreCellDoorKey:
            case ItemCode.KeysCellar:
                return true;
        }

        return false;
    }

    public void CoinCollected()
    {
        // The coin in the hand is only shown for a toss, so a newly collected coin starts hidden.
        DisableCoin();
    }

    /// <summary>
    /// Shows the coin in the hand and starts the toss. The TossingCoin state hides it again on
    /// exit through DisableCoin.
    /// </summary>
    public void EnableCoin()
    {
        coin.SetActive(true);
        animator.SetTrigger("TossingCoin");
    }

    public void DisableCoin()
    {
        coin.SetActive(false);
    }

    /// <summary>
    /// A torch counts only while its fire burns (TorchLightOutTillNextUse puts it out); the oil
    /// lamp always counts.
    /// </summary>
    public bool IsUsingLight()
    {
        return (itemInUse == ItemCode.Torch && torchFireObject.activeSelf) || itemInUse == ItemCode.OilLamp;
    }

    /// <summary>
    /// The controller use prompts are shown only while a use could start: the same states that
    /// make DirectCharacterUse return early hide them. The weapon panel is checked by the caller.
    /// </summary>
    public bool IsUsingIconsAllowed()
    {
        return IsAlive && !IsPushing && !isPreparingForPushing && !IsMovementBlockingAnimIsRunning && !IsReadingCanvasOpen();
    }

    #endregion

    #region COMBAT

    /// <summary>
    /// Any weapon in hand, the torch included, or demon mode, which attacks with bare hands.
    /// </summary>
    public bool CanPlayerAttackEnemy()
    {
        return IsWeaponInHand() || IsDemonMode;
    }

    public bool CanPlayerShootEnemy()
    {
        return IsRangeWeaponInHand();
    }

    /// <summary>
    /// Called when an aiming or a pistol idle state is entered, so the aim timer and the head
    /// flag start from zero for the next aim.
    /// </summary>
    public void ClearForAiming()
    {
        aimingSuccessTimer = 0;
        IsAimingToHead = false;
    }

    /// <summary>
    /// Items other than the rifle and the crossbow get the pistol's time, so the value is never
    /// 0 when callers divide by it.
    /// </summary>
    public float GetCurrentWeaponAimingTimeForMaxHit()
    {
        if (itemInUse == ItemCode.Rifle)
        {
            return rifleAimingTimeForMaxHit;
        }
        else if (itemInUse == ItemCode.Crossbow)
        {
            return crossbowAimingTimeForMaxHit;
        }

        return pistolAimingTimeForMaxHit;
    }

    public float GetCurrentWeaponAimingTimeForCertainHit()
    {
        if (itemInUse == ItemCode.Rifle)
        {
            return rifleMinAimingTimeForCertainHit;
        }
        else if (itemInUse == ItemCode.Crossbow)
        {
            return crossbowMinAimingTimeForCertainHit;
        }

        return pistolMinAimingTimeForCertainHit;
    }

    /// <summary>
    /// The base damage set on the current weapon's hurting collider. The collider scales it with
    /// the charge time.
    /// </summary>
    public int GetCurrentMeleeWeaponHitPoint()
    {
        return GetCurrentMeleeWeaponHurtingCollider().GetComponent<PlayerMeleeWeaponHurtingCollider>().damage;
    }

    /// <summary>
    /// Crowbar, torch and machete have their own collider; bare hands (no item, or demon mode)
    /// use bareHandHurtingCollider.
    /// </summary>
    private GameObject GetCurrentMeleeWeaponHurtingCollider()
    {
        switch (itemInUse)
        {
            case ItemCode.Crowbar:
                return crowbarHurtingCollider;

            case ItemCode.Torch:
                return torchHurtingCollider;

            case ItemCode.Machete:
                return macheteHurtingCollider;

            default:
                return bareHandHurtingCollider;
        }
    }

    public void EnableCurrentMeleeWeaponHurtingCollider()
    {
        GetCurrentMeleeWeaponHurtingCollider().SetActive(true);
    }

    public void DisableCurrentMeleeWeaponHurtingCollider()
    {
        // All four are switched off, not only the current one: the item can change while a
        // swing's collider is on, and a collider left on would keep hurting.
        crowbarHurtingCollider.SetActive(false);
        torchHurtingCollider.SetActive(false);
        macheteHurtingCollider.SetActive(false);
        bareHandHurtingCollider.SetActive(false);
    }

    public void PlayCurrentMeleeWeaponHitSound()
    {
        // The only melee clips are the crowbar's; the machete uses them too. Torch and bare hands
        // hit without a sound.
        if (itemInUse == ItemCode.Crowbar || itemInUse == ItemCode.Machete)
        {
            crowbarHitSound.Play();
        }
    }

    /// <summary>
    /// delay is the time until the hurting collider is enabled, so the swing is heard when the
    /// weapon can hit.
    /// </summary>
    public void PlayCurrentMeleeWeaponSwingSound(float delay)
    {
        if (itemInUse == ItemCode.Crowbar || itemInUse == ItemCode.Machete)
        {
            crowbarSwingSound.PlayDelayed(delay);
        }
    }

    public void SetMeleeAttacking(bool meleeAttacking)
    {
        isMeleeAttacking = meleeAttacking;
    }

    /// <summary>
    /// The player's main capsule, which particle triggers test against.
    /// </summary>
    public Collider TriggerCollider()
    {
        return GetComponent<CapsuleCollider>();
    }

    #endregion

    #region LADDER AND STAIRS

    public void IsOnLadder()
    {
        IsClimbingOnLadder = true;

        // With direct movement the CharacterController is switched off for the climb, so it does
        // not fight the climb positioning.
        if (isDirectCharacterMovement)
        {
            DirectCharacterClimbing();
        }
    }

    /// <summary>
    /// Also called when the player only passes a ladder end, so it must be safe without a climb.
    /// </summary>
    public void IsOffLadder()
    {
        IsClimbingOnLadder = false;
        isClimbingDown = false;

        if (isDirectCharacterMovement)
        {
            characterController.enabled = true;
            // The move target stayed where the climb began; it is brought to the player so the
            // next stick input does not turn back toward the ladder foot.
            moveTargetIndicator.transform.position = transform.position;
        }
    }

    public void IsClimbingDown()
    {
        // Cleared by IsOffLadder when the climb ends.
        isClimbingDown = true;
    }

    public void IsOnStairs()
    {
        // Some stairs colliders call this every frame the player stays inside.
        IsWalkOnStairs = true;
    }

    public void IsOffStairs()
    {
        IsWalkOnStairs = false;
    }

    #endregion

    #region OTHER

    /// <summary>
    /// Used when a new game starts or a game is loaded, so the next player starts fresh.
    /// </summary>
    public void DestroyPlayer()
    {
        // Cleared at once: Destroy takes effect only at the end of the frame, and a player
        // created before then must be able to register itself as Instance.
        instance = null;

        // In controller mode Start detached the move target indicator, so it is no longer
        // destroyed with the player.
        if (isDirectCharacterMovement)
        {
            Destroy(moveTargetIndicator);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Sets the scene's extra brightness on the inventory cameras, on top of their default and
    /// less the gamma setting (as in Awake). The inventory items are lit by the scene, so dark
    /// scenes raise it. For example, a default of 1, extra 0.2 and gamma 0.1 give 1.1.
    /// </summary>
    public void SetBrightness(float extraBrightness)
    {
        // Without a filter on a root, nothing is changed there.
        var cameraFilter = inventoryUIRoot.GetComponent<CameraFilterPack_Colors_Brightness>();
        if (cameraFilter != null)
        {
            cameraFilter._Brightness = inventoryCameraDefaultBrightness + extraBrightness - Settings.Gamma;
        }

        cameraFilter = inventoryPopupUIRoot.GetComponent<CameraFilterPack_Colors_Brightness>();
        if (cameraFilter != null)
        {
            cameraFilter._Brightness = inventoryPopupCameraDefaultBrightness + extraBrightness - Settings.Gamma;
        }
    }

    public void ApplyGammaSettingOnInventoryCameras()
    {
        // Only the gamma part changes; the current scene's extra brightness is kept. The caller
        // only runs this while a scene is current.
        SetBrightness(scene.playerExtraBrightness);
    }

    /// <summary>
    /// Enemies call this whenever they start attacking, often several at once. Only one phrase is
    /// waiting at a time, and a new one starts at most every 10 seconds.
    /// </summary>
    public void PlayEnemyDetectedPhrase()
    {
        if (enemyDetectedPhraseCoroutine == null && Time.time - lastEnemyDetectedPhraseTime > 10.0f)
        {
            lastEnemyDetectedPhraseTime = Time.time;
            enemyDetectedPhraseCoroutine = StartCoroutine(EnemyDetectedPhrase());
        }
    }

    IEnumerator EnemyDetectedPhrase()
    {
        // PlayPhrase drops a phrase while another one plays on padreSound, so this one waits for
        // the voice to be free.
        while (padreSound.isPlaying)
        {
            yield return null;
        }

        PlayPhrase(VoicePhraseCode.EnemyDetected);

        enemyDetectedPhraseCoroutine = null;
    }

    public void GotHitPhrase()
    {
        gotHitCount++;

        // Every third hit gets a phrase, so a fight does not become constant talk.
        if (gotHitCount % 3 == 0)
        {
            PlayPhrase(VoicePhraseCode.GotHit);
        }
    }

    public void StopPushingAudioEffect()
    {
        if (pushingFurniture.isPlaying)
        {
            pushingFurniture.Stop();
        }
    }

    #endregion
}
