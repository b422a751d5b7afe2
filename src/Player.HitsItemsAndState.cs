/*
 * Resolves the player's side of combat, the item held in hand, and saving and loading. Outgoing
 * damage reaches enemies through EnemyBase.GetHit. Incoming damage comes through three GetHit
 * variants, which lower Health, choose a front or back reaction and call Die when Health reaches
 * zero. Changing the held item takes two steps: SwitchHandObject sets itemInUse at once, and the
 * delayed Enable* methods or SetHandObjects show the models later, each only if itemInUse still
 * matches. SaveStateToMemory and LoadState move position, health, item, demon flag, persistent
 * memory and inventory through one flat dictionary, using key prefixes to tell entries apart.
 */
using JacobGames.SuperInvoke;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BeautifulDissolves;
using System.Linq;
using UnityEngine.AI;
using System;

/// <summary>
/// Player class
/// </summary>
public partial class Player : ObjectBase
{
    /// <summary>
    /// Full damage goes to the selected enemy if it is alive. With spread on and the target closer
    /// than 5 units, every living enemy within 2.5 units of the target also takes half damage. The
    /// sphere query does not exclude the selected enemy, so when its collider is in range it gets
    /// the half hit as well.
    /// </summary>
    private void ShootEnemy(GameObject selectedEnemy, int damage, bool hasSpread)
    {
        if (selectedEnemy != null)
        {
            EnemyBase enemyToShoot = selectedEnemy.GetComponent<EnemyBase>();

            if (enemyToShoot != null)
            {
                if (enemyToShoot.IsAlive)
                {
                    enemyToShoot.GetHit(this.transform.position, damage);
                }

                // This check does not depend on the primary target being alive, so a spread shot
                // at a dead enemy still splashes its living neighbours.
                if (hasSpread && Vector3.Distance(this.transform.position, selectedEnemy.transform.position) < 5f)
                {
                    // get all colliders in the spread range
                    Collider[] colliders = Physics.OverlapSphere(selectedEnemy.transform.position, 2.5f, 1 << LayerHelper.EnemyLayer, QueryTriggerInteraction.Collide);
                    foreach (Collider col in colliders)
                    {
                        //get the enemyBase from the collider
                        EnemyBase nearbyEnemy = col.transform.root.gameObject.GetComponent<EnemyBase>();

                        //if the enemyBase is not null and the enemy is alive, get hit
                        if (nearbyEnemy != null && nearbyEnemy.IsAlive)
                        {
                            // This is integer division, so 25 damage gives 12 splash damage, and 1
                            // damage gives 0.
                            nearbyEnemy.GetHit(this.transform.position, damage / 2);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only starts the fire animation and sets shootInitiated; no damage is dealt here. Any item
    /// other than the pistol, the crossbow included, uses the rifle trigger. The target is used
    /// only to clear selectedEnemy when it is null.
    /// </summary>
    private void Shoot(GameObject target)
    {
        if (target == null)
        {
            selectedEnemy = null;
        }

        animator.SetTrigger(itemInUse == ItemCode.Pistol ? "FireWithPistol" : "FireWithRifle");

        shootInitiated = true;
        isAiming = false;
    }

    /// <summary>
    /// The conditions are checked when the hit lands, not when the swing starts. If the player was
    /// hit during the delay, or the enemy moved 3.5 units or more away, no damage is dealt. A hit
    /// that lands always does a fixed 30.
    /// </summary>
    public void ApplyMeleeAttackOnEnemy()
    {
        if (IsAlive && IsEnemySelected() && !IsBeingDamaged && Vector3.Distance(transform.position, selectedEnemy.transform.position) < 3.5f)
        {
            EnemyBase enemyBase = selectedEnemy.GetComponent<EnemyBase>();
            if (enemyBase != null)
            {
                enemyBase.GetHit(transform.position, 30);
            }
        }
    }

    public void DelayedApplyMeleeAttackOnEnemy(float delay)
    {
        // Invoke looks the method up by name; nameof keeps that name in step if the method is
        // renamed.
        Invoke(nameof(ApplyMeleeAttackOnEnemy), delay);
    }

    /// <summary>
    /// Called back when an enemy registers a hit. Controller vibration is played only for crowbar
    /// and machete hits.
    /// </summary>
    public void EnemyGotHit(EnemyBase enemy, int damage, bool died)
    {
        if (controllerVibration.enabled)
        {
            if (itemInUse == ItemCode.Crowbar || itemInUse == ItemCode.Machete)
            {
                controllerVibration.EnemyGotMeleeHitVibration();
            }
        }

        // Turning off the crowbar's hurting collider after a hit means one swing cannot register
        // again. The machete's collider is left active.
        if (itemInUse == ItemCode.Crowbar)
        {
            DisableCurrentMeleeWeaponHurtingCollider();
        }
    }

    /// <summary>
    /// Every condition must hold. With lastDefenceTime 10 and DefenseRechargeTime 2, for example,
    /// defence becomes available only once Time.time passes 12.
    /// </summary>
    public bool CanDoDefence()
    {
        if (!IsDefenseDisabled && Time.time - lastDefenceTime > DefenseRechargeTime && !IsBeingDamaged && IsAlive && !isMeleeAttacking
            && !IsReadingCanvasOpen()
            && !IsPreparingToAdjustPosition && !GameManager.Instance.UserControlDisabled)
        {
            return true;
        }
        return false;
    }

    private bool IsReadingCanvasOpen()
    {
        // Either open reading panel counts as reading and blocks defence.
        return readingCanvas.activeSelf || bibleReadingPanel.activeSelf;
    }

    /// <summary>
    /// Uses the first Crawler found in the scene. Returns false when there is none, or when it is
    /// more than 10 units away, in which case a "TooFar" line and a phrase play. Otherwise it
    /// returns true straight away, while the attack itself runs in the coroutine.
    /// </summary>
    public bool DoCrawlerMirrorAttack()
    {
        Crawler crawler = GameObject.FindObjectOfType<Crawler>();
        if (crawler != null)
        {
            if (Vector3.Distance(transform.position, crawler.transform.position) > 10f)
            {
                GameManager.Instance.DisplayOneLiner(TextAssetsManager.GetText("TooFar"));
                PlayPhrase(VoicePhraseCode.Ahhh);
                return false;
            }

            TurnTo(crawler.gameObject);
            StartCoroutine(TurnAndApplyMirrorOnCrawler(crawler));

            return true;
        }

        return false;
    }

    /// <summary>
    /// Waits until the turn in place finishes, then checks the distance again, because the crawler
    /// may have moved during the turn. If it is now beyond 10 units, the attack is dropped without
    /// feedback.
    /// </summary>
    private System.Collections.IEnumerator TurnAndApplyMirrorOnCrawler(Crawler crawler)
    {
        SetStand();

        while (turningInPlace)
        {
            yield return null;
        }

        if (Vector3.Distance(transform.position, crawler.transform.position) > 10f)
        {
            yield break;
        }

        shouldTurnToWhenCan = false;
        FireAnimatorTrigger("CrawlerMirrorAttack");

        crawler.ApplyHandMirrorOnMe(mirrorObject);
    }

    public void UseHandMirrorForCrawlerAttacking()
    {
        mirrorObject.SetActive(true);
    }

    public void DisableHandMirror()
    {
        mirrorObject.SetActive(false);
    }

    /// <summary>
    /// Stops aiming, blocks scene changes, picks a death animation, silences walking and heartbeat
    /// sounds, and disables control, movement and the NavMeshAgent. It then notifies the scene and
    /// the GameManager, and starts the dissolve effect 3 seconds later.
    /// </summary>
    private void Die(bool fromFront)
    {
        isAiming = false;
        IsSceneChangeDisabled = true;

        // The integer overload of Random.Range excludes its upper bound, so DeathType is one of 0
        // to 4.
        int randomAnim = UnityEngine.Random.Range(0, 5);
        animator.SetInteger("DeathType", randomAnim);

        animator.SetTrigger("Die");

        StopFlashbacking();
        GameState.ResetFlashbackCounter();

        if (IsDemonMode)
        {
            dieSound1DemonPadre.Play();
        }
        else
        {
            dieSound1.Play();
        }

        StopWalkingSounds();

        if (heartbeat.isPlaying)
        {
            heartbeat.Stop();
        }

        GameManager.Instance.DisableUserControl();
        DisablePlayerMovement();
        // The agent is stopped by DisablePlayerMovement first and only then disabled.
        agent.enabled = false;

        StartCoroutine(SwitchGlowsToDeath());

        if (scene != null)
        {
            scene.PlayerDied();
        }

        GameManager.Instance.PlayerDied();

        SuperInvoke.Run(() =>
        {
            deathDissolveEffect.SetActive(true);
            padreMeshDissolve.TriggerDissolve();
        }, 3f);

        if (controllerVibration.enabled)
        {
            controllerVibration.PlayerDiedVibration();
        }
    }

    /// <summary>
    /// Get damage (without attacker)
    /// </summary>
    /// <param name="damage"></param>
    /// <param name="fromFont"></param>
    public void GetHit(int damage, bool fromFont)
    {
        // This overload has no attacker, so it ignores the hit completely while IsDefenseActive is
        // set, rather than using block direction. Hits during Loading are also ignored.
        if (IsAlive && !IsDefenseActive && GameManager.Instance.CurrentMode != GamePlayMode.Loading)
        {
            StopUsing();

            if (GameManager.Instance.CurrentMode == GamePlayMode.Puzzle)
            {
                // in case if hit while staircase dragging - to prevent saving wrong position, if the player died after this gameplay mode scene will be restarted
                GameManager.Instance.EndFullScreenPuzzle();
            }

            // On a ladder the hit returns early. It skips the reaction animation, the trigger
            // resets, IsBeingDamaged, the scene notification and the quick-hit tracking.
            if (IsClimbingOnLadder)
            {
                GetHitWhileClimbing(damage);
                return;
            }

            // A running redemption coroutine is stopped, and user control is handed back to the
            // player.
            if (redemption != null)
            {
                StopCoroutine(redemption);
                GameManager.Instance.EnableUserControl();
            }

            if (padreSound.isPlaying)
            {
                padreSound.Stop();
            }

            if (crowbarHitSound.isPlaying)
            {
                crowbarHitSound.Stop();
            }

            // Health may go below zero; any value of zero or less counts as death. For example,
            // Health 20 with damage 25 gives -5, and Die is called.
            Health -= damage;

            if (Health <= 0)
            {
                Die(fromFont);
            }
            else
            {
                if (fromFont)
                {
                    GetHitFromFront();
                }
                else
                {
                    GetHitFromBack();
                }

                PlayHitSound();

                if (controllerVibration.enabled)
                {
                    controllerVibration.PlayerGotHitVibration(damage);
                }
            }

            // The trigger resets and the flags below apply on both the death and the survive
            // branch.
            ResetAnimatorTrigger("MeleeAttack");
            ResetAnimatorTrigger("Drinking");

            IsBeingDamaged = true;
            shootInitiated = false;
            IsMeleeAttackInitiated = false;
            MeleeAttackStrenghtTime = 0f;

            hitBloodEffect.Play();

            if (scene != null)
            {
                scene.PlayerGotHit(null);
            }

            // A hit less than 2 seconds after the previous one sets PlayerGotQuickHitsInARow, and
            // a timer clears it 2 seconds later. Each timer clears the flag on its own, so with
            // hits at 10, 11.5 and 12.5 the flag is cleared at 13.5, even though the third hit's
            // timer runs to 14.5.
            if (Time.time - lastHitTime < 2f)
            {
                PlayerGotQuickHitsInARow = true;
                SuperInvoke.Run(() => { PlayerGotQuickHitsInARow = false; }, 2f);
            }
            lastHitTime = Time.time;
        }
    }

    /// <summary>
    /// Unlike the no-attacker overload, this one checks isBlocking instead of IsDefenseActive. It
    /// has no ladder path and does not stop redemption or padreSound.
    /// </summary>
    public void GetHit(int damage, GameObject attacker)
    {
        if (IsAlive && GameManager.Instance.CurrentMode != GamePlayMode.Loading)
        {
            // The hit is from the front when a point 1 unit ahead is closer to the attacker than
            // the player's own position. With the attacker 5 units ahead, the distances are 4 and
            // 5, so front. With the attacker 5 units behind, they are 6 and 5, so back. Exactly to
            // the side the distances are equal, and the strict < makes it back.
            bool fromFront = Vector3.Distance(transform.position + transform.forward, attacker.transform.position)
                < Vector3.Distance(transform.position, attacker.transform.position);

            // A block from the front costs 1 health but never takes it below 1, so Health 1 stays
            // at 1. The early return skips IsBeingDamaged, the scene notification and lastHitTime.
            if (isBlocking)
            {
                if (fromFront)
                {
                    if (Health > 1)
                        Health--;

                    // Damage under 10 always plays the light block reaction. Heavier hits have a
                    // 50% chance of light, since Range(0, 100) < 50 covers 0 to 49.
                    if (damage < 10 || UnityEngine.Random.Range(0, 100) < 50)
                    {
                        FireAnimatorTrigger("BlockedHitLight");
                    }
                    else
                    {
                        FireAnimatorTrigger("BlockedHitHeavy");
                    }

                    defenseAudio.Play();
                    return;
                }
                else
                {
                    // Blocking does not protect the back: a hit from behind ends the block and
                    // then takes full damage below.
                    StopBlocking();
                }
            }

            GotHitPhrase();

            StopUsing();

            if (GameManager.Instance.CurrentMode == GamePlayMode.Puzzle)
            {
                // in case if hit while staircase dragging - to prevent saving wrong position, if the player died after this gameplay mode scene will be restarted
                GameManager.Instance.EndFullScreenPuzzle();
            }

            if (crowbarHitSound.isPlaying)
            {
                crowbarHitSound.Stop();
            }

            Health -= damage;

            if (Health <= 0)
            {
                Die(fromFront);
            }
            else
            {
                if (fromFront)
                {
                    GetHitFromFront();
                }
                else
                {
                    GetHitFromBack();
                }

                if (controllerVibration.enabled)
                {
                    controllerVibration.PlayerGotHitVibration(damage);
                }

                PlayHitSound();
            }

            ResetAnimatorTrigger("MeleeAttack");
            ResetAnimatorTrigger("Drinking");

            IsBeingDamaged = true;
            shootInitiated = false;
            IsMeleeAttackInitiated = false;
            MeleeAttackStrenghtTime = 0f;

            hitBloodEffect.Play();

            if (scene != null)
            {
                scene.PlayerGotHit(attacker);
            }

            if (Time.time - lastHitTime < 2f)
            {
                PlayerGotQuickHitsInARow = true;
                SuperInvoke.Run(() => { PlayerGotQuickHitsInARow = false; }, 2f);
            }
            lastHitTime = Time.time;
        }
    }

    /// <summary>
    /// Movement is disabled even when the reaction animation is skipped because the demon flashback
    /// laugh is playing.
    /// </summary>
    private void GetHitFromBack()
    {
        SetStand();
        DisablePlayerMovement();

        if (!demonFlashbackLaughAudio.isPlaying)
        {
            animator.SetTrigger("HitBack");
        }
    }

    /// <summary>
    /// Same as the back reaction, with the front trigger. The laugh audio suppresses only the
    /// animation, not the stand or the movement stop.
    /// </summary>
    private void GetHitFromFront()
    {
        SetStand();
        DisablePlayerMovement();

        if (!demonFlashbackLaughAudio.isPlaying)
        {
            animator.SetTrigger("HitFront");
        }
    }

    /// <summary>
    /// Applies damage with sound, blood and vibration only. There is no reaction animation, no
    /// StopUsing, and IsBeingDamaged is left unset. The attacker is used only to pick the death
    /// direction when the hit is lethal.
    /// </summary>
    public void GetHitWithoutBlockingAndHitAnims(int damage, GameObject attacker)
    {
        if (IsAlive && !IsDefenseActive && GameManager.Instance.CurrentMode != GamePlayMode.Loading)
        {
            Health -= damage;

            if (Health <= 0)
            {
                bool fromFront = Vector3.Distance(transform.position + transform.forward, attacker.transform.position)
                                 < Vector3.Distance(transform.position, attacker.transform.position);
                Die(fromFront);
            }
            else
            {
                PlayHitSound();

                hitBloodEffect.Play();

                if (controllerVibration.enabled)
                {
                    controllerVibration.PlayerGotHitVibration(damage);
                }
            }

            ResetAnimatorTrigger("MeleeAttack");
            ResetAnimatorTrigger("Drinking");
        }
    }

    /// <summary>
    /// A ladder hit can never kill. Damage that would bring Health to zero or less is set to 0, and
    /// Health under 2 is never reduced. For example, Health 30 with damage 25 gives 5, while Health
    /// 30 with damage 40 stays at 30.
    /// </summary>
    private void GetHitWhileClimbing(int damage)
    {
        if (IsAlive)
        {
            if (Health - damage <= 0)
            {
                damage = 0;
            }

            if (Health >= 2)
            {
                Health -= damage;
            }

            PlayHitSound();

            shootInitiated = false;

            hitBloodEffect.Play();

            if (controllerVibration.enabled)
            {
                // When the lethal damage was zeroed above, the vibration gets 0 as its strength.
                controllerVibration.PlayerGotHitVibration(damage);
            }
        }
    }

    /// <summary>
    /// A new random clip is chosen only when no hit clip is playing, so rapid hits do not stack
    /// voices. The heartbeat starts at Health 30 or below; Regenerate and Die stop it.
    /// </summary>
    private void PlayHitSound()
    {
        if (currentPlayingHitSound == null || !currentPlayingHitSound.isPlaying)
        {
            if (IsDemonMode)
            {
                currentPlayingHitSound = hitSoundsDemonPadre[UnityEngine.Random.Range(0, hitSoundsDemonPadre.Length)];
            }
            else
            {
                currentPlayingHitSound = hitSounds[UnityEngine.Random.Range(0, hitSounds.Length)];
            }
            currentPlayingHitSound.Play();
        }

        if (Health <= 30 && !heartbeat.isPlaying)
        {
            heartbeat.Play();
        }
    }

    /// <summary>
    /// Health is raised to 100 only when below it; a higher value is kept. Range(0, 3) yields 0 to
    /// 2, so exactly one of the three narrations plays when a scene is present.
    /// </summary>
    public void Regenerate()
    {
        if (controllerVibration.enabled)
        {
            controllerVibration.PadreRegenerationVibration();
        }

        regenerationEffect.SetActive(true);

        if (Health < 100)
        {
            Health = 100;
        }

        if (heartbeat.isPlaying)
        {
            heartbeat.Stop();
        }

        if (scene != null)
        {
            int index = UnityEngine.Random.Range(0, 3);
            if (index == 0)
            {
                scene.PlayNarration("ThankYouMyLord", 1f);
            }
            else if (index == 1)
            {
                scene.PlayNarration("AhhPotion", 1f);
            }
            else if (index == 2)
            {
                scene.PlayNarration("IFeelBetter", 1f);
            }
        }
    }

    /// <summary>
    /// Disables flashbacking and shows the prop for the selected drink. For medicine, a
    /// regeneration effect still active from a previous drink is hidden first.
    /// </summary>
    public void DrinkingStart()
    {
        shouldDoFlashbacking = false;

        if (IsSelectedItemCodeEquals(ItemCode.FilledFlask))
        {
            flaskObject.SetActive(true);
        }
        else
        {
            if (regenerationEffect.activeSelf)
            {
                regenerationEffect.SetActive(false);
            }

            medicineObject.SetActive(true);
        }

        PlayPhrase(MusicManager.Instance.potionDrink, 1.2f);
    }

    /// <summary>
    /// Both props are hidden whatever the outcome. On success, a filled flask is used up (the entry
    /// is removed when the last one goes), one empty flask is added and demon mode starts.
    /// Otherwise one medicine is used up and Regenerate runs.
    /// </summary>
    public void DrinkingEnd(bool succeeded)
    {
        medicineObject.SetActive(false);
        flaskObject.SetActive(false);

        if (succeeded)
        {
            if (IsSelectedItemCodeEquals(ItemCode.FilledFlask))
            {
                // Removing at quantity 1, rather than decrementing, keeps an item with quantity 0
                // out of the inventory.
                if (inventory.SelectedItem.Quantity == 1)
                {
                    inventory.RemoveSelectedItem();
                }
                else
                {
                    inventory.SelectedItem.Quantity--;
                }

                inventory.AddItemWithoutPopup(ItemCode.EmptyFlask, 1);

                SwitchToDemonMode();
            }
            else
            {
                inventory.DecreaseQuantity(ItemCode.Medicine, 1);

                Regenerate();
            }
        }
    }

    public void EquipTorchQuick()
    {
        // Does nothing when the torch is already in use. The torch model appears 0.15 seconds
        // later, through the guarded EnableTorch.
        if (itemInUse != ItemCode.Torch)
        {
            UseTorchInHand();
            animator.SetTrigger("EquipTorchQuick");
            Invoke(nameof(EnableTorch), 0.15f);
        }
    }

    public void UseNoneInHand()
    {
        SwitchHandObject(ItemCode.None);
    }

    public void UseTorchInHand()
    {
        SwitchHandObject(ItemCode.Torch);
    }

    public void UseRifleInHand()
    {
        SwitchHandObject(ItemCode.Rifle);
    }

    public void EnableTorchWithDelay()
    {
        Invoke(nameof(EnableTorch), 1f);
    }

    /// <summary>
    /// The itemInUse guard matters because this runs after a delay. If the player switched items in
    /// the meantime, the torch stays hidden.
    /// </summary>
    private void EnableTorch()
    {
        if (itemInUse == ItemCode.Torch)
        {
            torchObject.SetActive(true);
        }
    }

    public void DisableTorch()
    {
        torchObject.SetActive(false);
    }

    public void EnableRifleWithDelay()
    {
        Invoke(nameof(EnableRifle), 0.5f);
    }

    /// <summary>
    /// Like the other delayed enable methods, it shows the model only if the rifle is still the
    /// item in use when the delay ends.
    /// </summary>
    private void EnableRifle()
    {
        if (itemInUse == ItemCode.Rifle)
        {
            animator.SetInteger("RifleTypeEquiped", 3);
            rifleObject.SetActive(true);
        }
    }

    public void DisableRifle()
    {
        rifleObject.SetActive(false);
    }

    public void EnableCrossbowWithDelay()
    {
        Invoke(nameof(EnableCrossbow), 0.5f);
    }

    private void EnableLoadedCrossbowObject()
    {
        crossbowLoadedObject.SetActive(true);
        crossbowEmptyObject.SetActive(false);
    }

    private void EnableEmptyCrossbowObject()
    {
        crossbowLoadedObject.SetActive(false);
        crossbowEmptyObject.SetActive(true);
    }

    /// <summary>
    /// Shows the loaded crossbow model when the inventory count for the Crossbow code is above
    /// zero, and the empty model otherwise, provided the crossbow is still in use.
    /// </summary>
    private void EnableCrossbow()
    {
        if (itemInUse == ItemCode.Crossbow)
        {
            crossbowObject.SetActive(true);
            animator.SetInteger("RifleTypeEquiped", 6);

            if (inventory.GetQuantityByCode(ItemCode.Crossbow) > 0)
            {
                EnableLoadedCrossbowObject();
            }
            else
            {
                EnableEmptyCrossbowObject();
            }
        }
    }

    public void DisableCrossbow()
    {
        crossbowObject.SetActive(false);
    }

    public void EnablePistolWithDelay()
    {
        Invoke(nameof(EnablePistol), 1f);
    }

    public void EnablePistolWithDelay(float delay)
    {
        Invoke(nameof(EnablePistol), delay);
    }

    /// <summary>
    /// The guard keeps the pistol hidden if another item was chosen during the delay.
    /// </summary>
    private void EnablePistol()
    {
        if (itemInUse == ItemCode.Pistol)
        {
            pistolObject.SetActive(true);
        }
    }

    public void DisablePistol()
    {
        pistolObject.SetActive(false);
    }

    public void DisablePlayerMovement()
    {
        isMovementDisabled = true;
        SetAgentToStop();
    }

    /// <summary>
    /// The agent is resumed only when it drives movement (not direct character movement) and is on
    /// a NavMesh. Otherwise just the flags are cleared.
    /// </summary>
    public void EnablePlayerMovement()
    {
        agentStopped = false;
        isMovementDisabled = false;
        if (!isDirectCharacterMovement && agent.isOnNavMesh)
        {
            agent.isStopped = false;
        }
    }

    /// <summary>
    /// Changes the logical item at once: it ends melee, clears the target and cancels any path.
    /// Hand models are not changed here; SetHandObjects or the delayed Enable* methods do that.
    /// Torch fire is the one exception and turns on immediately.
    /// </summary>
    public void SwitchHandObject(ItemCode item)
    {
        isMeleeAttacking = false;
        selectedEnemy = null;

        if (agent.enabled && agent.isOnNavMesh)
        {
            agent.ResetPath();
        }

        SetAgentToStop();

        if (item == ItemCode.Torch)
        {
            torchFireObject.SetActive(true);
        }

        itemInUse = item;

        // IsEquippingWeapon is set only for ranged weapons and is not cleared here.
        if (item == ItemCode.Pistol || item == ItemCode.Rifle || item == ItemCode.Crossbow)
        {
            IsEquippingWeapon = true;
        }
    }

    public void SetHandObjects()
    {
        // Called with delay after switching inventory items popup from closed to open

        pistolObject.SetActive(itemInUse == ItemCode.Pistol);
        torchObject.SetActive(itemInUse == ItemCode.Torch);
        rifleObject.SetActive(itemInUse == ItemCode.Rifle);
        crossbowObject.SetActive(itemInUse == ItemCode.Crossbow);
        crowbarObject.SetActive(itemInUse == ItemCode.Crowbar);
        macheteObject.SetActive(itemInUse == ItemCode.Machete);
        leftHandMirrorObject.SetActive(itemInUse == ItemCode.EmpoweredMirror);
        leftHandPowerUpEmpoweredMirror.SetActive(itemInUse == ItemCode.EmpoweredMirror2);
        oilLampObject.SetActive(itemInUse == ItemCode.OilLamp);

        // dont disable torch fire from left hand, this method is called with delay after the item is changed,
        // and it will be instantly turned off without reason.
        // Instead, turn off torch fire immediately when itemInUse is changed (SwitchHandObject)
    }

    public bool IsWeaponInHand()
    {
        // The torch counts as a weapon here; the oil lamp and the mirrors do not.
        return itemInUse == ItemCode.Pistol
               || itemInUse == ItemCode.Crowbar
               || itemInUse == ItemCode.Rifle
               || itemInUse == ItemCode.Crossbow
               || itemInUse == ItemCode.Machete
               || itemInUse == ItemCode.Torch;
    }

    /// <summary>
    /// Returns true when the item in use is not melee. None and OilLamp allow a switch both ways,
    /// the torch allows only a ranged switch, and the mirrors allow neither.
    /// </summary>
    public bool CanSwitchToMeleeWeapon()
    {
        if (itemInUse == ItemCode.None
            || itemInUse == ItemCode.Pistol
            || itemInUse == ItemCode.Rifle
            || itemInUse == ItemCode.Crossbow
            || itemInUse == ItemCode.OilLamp)
        {
            return true;
        }
        return false;
    }

    public bool CanSwitchToRangeWeapon()
    {
        // The counterpart of CanSwitchToMeleeWeapon; any item in this list can give way to a
        // ranged weapon.
        if (itemInUse == ItemCode.None
            || itemInUse == ItemCode.Crowbar
            || itemInUse == ItemCode.Machete
            || itemInUse == ItemCode.OilLamp
            || itemInUse == ItemCode.Torch)
        {
            return true;
        }
        return false;
    }

    public bool IsRangeWeaponInHand()
    {
        if (itemInUse == ItemCode.Pistol
            || itemInUse == ItemCode.Rifle
            || itemInUse == ItemCode.Crossbow)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs base.LoadState first and restores only when savedState exists. The death counter and
    /// defence checks after the block run in either case. Inventory is rebuilt before
    /// SwitchHandObject, so the held item is set up once the items are back.
    /// </summary>
    public override void LoadState()
    {
        base.LoadState();

        if (savedState != null)
        {
            transform.position = (Vector3)savedState["Position"];
            transform.rotation = (Quaternion)savedState["Rotation"];
            Health = (int)savedState["Health"];
            // On a loaded game, the restored transform also becomes the start position and Y
            // rotation for the target scene.
            if (GameState.IsGameLoaded)
            {
                PersistentStateHelper.TargetScenePlayerStartPosition = transform.position;
                PersistentStateHelper.TargetScenePlayerStartYRotation = transform.eulerAngles.y;
            }
            // A value of -1 means there was no resurrection; any other value overrides the saved
            // health.
            if (GameState.PlayerHealthAfterResurrection != -1)
            {
                Health = GameState.PlayerHealthAfterResurrection;
                Debug.Log($"Player resurrected, health set to: {Health}");
            }
            // ItemInUse is stored as an int, so it is unboxed to int before the enum cast.
            itemInUse = (ItemCode)(int)savedState["ItemInUse"];

            // Since && binds tighter than ||, demon mode is on if it was saved, or if a loaded
            // game ended with the player dying in demon mode. In that second case the player
            // switches back to normal mode 1 second later.
            IsDemonMode = (bool)savedState["IsDemon"] || GameState.IsGameLoaded && GameState.PlayerDiedInDemonMode;
            if (IsDemonMode)
            {
                StartCoroutine(SwitchGlowsToDemon());

                tentacleObject.SetActive(true);
                tentacleParticleEffect.SetActive(true);
                tentacleAnimator.SetTrigger("QuickTentacleSpawn");
                if (GameState.IsGameLoaded && GameState.PlayerDiedInDemonMode)
                {
                    SuperInvoke.Run(() =>
                    {
                        SwitchToNormalMode();
                    }, 1f);
                }
            }

            // The "_PMEM_" prefix is 6 characters long, so a key such as "_PMEM_doorOpen" is
            // restored as "doorOpen".
            persistentMemory.Clear();
            foreach (KeyValuePair<string, object> record in savedState)
            {
                if (record.Key.StartsWith("_PMEM_"))
                {
                    persistentMemory.Add(record.Key.Remove(0, 6), record.Value);
                }
            }

            // "_INV_" is 5 characters, so "_INV_Torch" parses as ItemCode.Torch; Enum.Parse throws
            // on a name that is not in the enum. Items are added to whatever the inventory already
            // holds, and it is not cleared here.
            foreach (KeyValuePair<string, object> record in savedState)
            {
                if (record.Key.StartsWith("_INV_"))
                {
                    inventory.AddItem((ItemCode)Enum.Parse(typeof(ItemCode), record.Key.Remove(0, 5)), (int)record.Value);
                }
            }

            if (itemInUse != ItemCode.None)
            {
                SwitchHandObject(itemInUse);

                // The melee models have no delayed enable method, so SetHandObjects shows them
                // straight away.
                if (itemInUse == ItemCode.Crowbar || itemInUse == ItemCode.Machete)
                {
                    SetHandObjects();
                }
            }
        }

        if (!inventory.HasItem(ItemCode.DeathCounter) && GameState.HasPlayerDeathCounterItem())
        {
            inventory.AddItem(ItemCode.DeathCounter, 1);
        }

        // Without a crowbar, defence is switched off; nothing here switches it back on.
        if (!inventory.HasItem(ItemCode.Crowbar))
        {
            IsDefenseDisabled = true;
        }

        IsStateLoaded = true;
    }

    /// <summary>
    /// Writes the same keys that LoadState reads. The "_PMEM_" and "_INV_" prefixes keep memory and
    /// inventory entries apart from the fixed keys and from each other. Inventory keys use the enum
    /// name, which Enum.Parse turns back into the code.
    /// </summary>
    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        currentState.Add("Position", transform.position);
        currentState.Add("Rotation", transform.rotation);
        currentState.Add("Health", Health);
        currentState.Add("ItemInUse", (int)itemInUse);
        currentState.Add("IsDemon", IsDemonMode);

        foreach (var item in persistentMemory)
        {
            currentState.Add("_PMEM_" + item.Key, item.Value);
        }

        foreach (var item in inventory.GetItems())
        {
            currentState.Add("_INV_" + item.Code, item.Quantity);
        }

        GameState.SaveState(ObjectID, currentState);
    }

    /// <summary>
    /// Shows the popup inventory. Unlike InventoryModeOn, it plays no open sound.
    /// </summary>
    public void InventoryPopupModeOn()
    {
        scene.InventoryModeOn();
        InventoryUIOn();

        inventoryPopupUIRoot.SetActive(true);
    }

    public void InventoryModeOn()
    {
        scene.InventoryModeOn();
        InventoryUIOn();

        inventoryUIRoot.SetActive(true);
        inventoryOpenSound.Play();
    }

    private void InventoryUIOn()
    {
        currentWalkingSound.Stop();
    }

    /// <summary>
    /// Closes both the full and the popup inventory, whichever was open.
    /// </summary>
    public void InventoryModeOff()
    {
        scene.InventoryModeOff();

        inventoryUIRoot.SetActive(false);
        inventoryPopupUIRoot.SetActive(false);

        SetStand();

        // to avoid issues because of left mouse click on exit (needed for reading i.e.)
        disableDirectCharacterUsingForTheCurrentFrame = true;
    }

    /// <summary>
    /// The item is added and the inventory popup opened only while the player is alive; the log
    /// lines run either way.
    /// </summary>
    public void FoundNewInventoryItem(ItemCode itemCode, int quantity)
    {
        Debug.Log($"FoundNewInventoryItem started, item: {itemCode.ToString()}, quantity: {quantity}");

        if (IsAlive)
        {
            inventory.AddItemWithPopup(itemCode, quantity);
            GameManager.Instance.InventoryPressed(true);
        }

        Debug.Log($"FoundNewInventoryItem finished, item: {itemCode.ToString()}, quantity: {quantity}");
    }

    public void FoundNewInventoryItem(ItemCode itemCode)
    {
        FoundNewInventoryItem(itemCode, 1);
    }

    /// <summary>
    /// The alive check in the called overload happens when the delay ends, not when this is called.
    /// </summary>
    public void FoundNewInventoryItemWithDelay(ItemCode itemCode, int quantity, float delay)
    {
        SuperInvoke.Run(() =>
        {
            FoundNewInventoryItem(itemCode, quantity);
        }, delay);
    }

    public void FoundNewInventoryItemWithDelay(ItemCode itemCode, float delay)
    {
        FoundNewInventoryItemWithDelay(itemCode, 1, delay);
    }

    /// <summary>
    /// Unlike FoundNewInventoryItem, this adds the item without checking IsAlive, and fires
    /// StopAction before opening the inventory.
    /// </summary>
    public void FoundInventoryItemJustForRead(ItemCode itemCode)
    {
        Debug.Log($"FoundInventoryItemJustForRead started, item: {itemCode.ToString()}");

        inventory.AddItemWithPopup(itemCode, 1, true);
        FireAnimatorTrigger("StopAction");
        GameManager.Instance.InventoryPressed(true);

        Debug.Log($"FoundInventoryItemJustForRead finished, item: {itemCode.ToString()}");
    }

    public bool IsSelectedItemCodeEquals(ItemCode code)
    {
        // A null selection returns false instead of throwing.
        return inventory.SelectedItem != null && inventory.SelectedItem.Code == code;
    }

    /// <summary>
    /// Clears aiming and use or push preparation, then reacts to the newly selected item. A null
    /// selection gets only the resets and no scene notification.
    /// </summary>
    public void SelectedItemChanged()
    {
        animator.SetBool("EquipPistolQuick", false);
        isAiming = false;
        IsAimingOnEnemy = false;

        isPreparingForUsing = false;
        isPreparingForPushing = false;

        // to avoid issues because of left mouse click on exit from inventory screen (needed for reading i.e.)
        disableDirectCharacterUsingForTheCurrentFrame = true;

        if (inventory.SelectedItem != null)
        {
            if (inventory.SelectedItem.Code == ItemCode.Bell)
            {
                PlayUseSoundFX(Resources.Load("Audio/bellring") as AudioClip);
            }
            else if (inventory.SelectedItem.Code == ItemCode.Medicine || inventory.SelectedItem.Code == ItemCode.FilledFlask)
            {
                if (inventory.SelectedItem.Code == ItemCode.FilledFlask)
                {
                    // Drinking a filled flask is refused with a narration in SecretLab when the
                    // scene disallows it, and always in Office and MirrorWorldWell.
                    if (scene is SecretLab && !(scene as SecretLab).CanPlayerDrinkPotion())
                    {
                        scene.PlayNarration("IWillNotDrink");
                    }
                    else if (scene is Office || scene is MirrorWorldWell)
                    {
                        scene.PlayNarration("OneDemon");
                    }
                    else
                    {
                        animator.SetTrigger("Drinking");
                    }
                }
                else if (inventory.SelectedItem.Code == ItemCode.Medicine)
                {
                    animator.SetTrigger("Drinking");
                }
            }
            else if (inventory.SelectedItem.Code == ItemCode.DarkSouls)
            {
                // Takes control away and unlocks the achievement once. Three seconds later it
                // applies 1000 damage through the no-attacker GetHit.
                GameManager.Instance.DisableUserControl();
                if (!AchievementsManager.IsAchievementUnlocked("ACH_THE_PLAYER"))
                {
                    AchievementsManager.AchievementUnlocked("ACH_THE_PLAYER");
                }
                SuperInvoke.Run(() =>
                {
                    // 1000 is far above the 100 that Regenerate restores, so in the normal path
                    // the hit kills. On a ladder, GetHitWhileClimbing zeroes lethal damage
                    // instead.
                    GetHit(1000, true);
                    GameManager.Instance.PlayerDiedDarkSouls();
                }, 3f);
            }
            else if (inventory.SelectedItem.Code == ItemCode.AlcoholBottle)
            {
                alcoholBottleObject.SetActive(true);
            }
            else if (inventory.SelectedItem.Code == ItemCode.Coin)
            {
                // should be done with delay, otherwise the hand will rotate randomly anims
                UseNoneInHand();
                // The hand is emptied and the models refreshed at once, while the coin itself is
                // enabled 0.1 seconds later.
                SetHandObjects();
                SetStand();
                SuperInvoke.Run(() =>
                {
                    EnableCoin();
                }, 0.1f);
            }

            scene.PlayerSelectedItemChanged();
        }
    }

    public void StartReading(ItemCode itemCode)
    {
        // The page is reset to 1 only when a different item is opened; reopening the same item
        // keeps its page.
        if (readingItemCode != itemCode)
        {
            readingItemCode = itemCode;
            readingCurrentPage = 1;
        }
    }

    public string GetReadItemCurrentPageText(ItemCode itemCode)
    {
        // Paged texts (newspaper, torn diary, GombocMese) take readingCurrentPage. AdvisorBible
        // text comes from the current scene, and any code not listed returns an empty string.
        switch (itemCode)
        {
            case ItemCode.LibraryLetterOriginal:
                return Texts.LibraryLetterOriginal;
            case ItemCode.LibraryLetterRewritten:
                return Texts.LibraryLetterRewritten;
            case ItemCode.AtticLetter:
                return Texts.AtticLetter;
            case ItemCode.NoteForBell:
                return Texts.NoteForBell;
            case ItemCode.PergamenAtLibrary:
                return Texts.PergamenAtLibrary;
            case ItemCode.DiaryNote1:
                return Texts.DiaryNote1;
            case ItemCode.DiaryNote2:
                return Texts.DiaryNote2;
            case ItemCode.DiaryNote3:
                return Texts.DiaryNote3;
            case ItemCode.IntroLetter:
                return Texts.IntroLetter;
            case ItemCode.Notebook1:
                return Texts.NotesFromBeyond;
            case ItemCode.Notebook2:
                return Texts.NotesFromResearch;
            case ItemCode.Newspaper:
                return Texts.NewspaperMurder(readingCurrentPage);
            case ItemCode.DetectiveNotebook:
                return Texts.DetectiveNotes;
            case ItemCode.DetectiveLostDiaryReadable:
                return Texts.DetectiveLostDiary;
            case ItemCode.NoteBenedictusRitual:
                return Texts.NoteBenedictusRitual;
            case ItemCode.TornDiary:
                return Texts.TheTornDiary(readingCurrentPage);
            case ItemCode.TornDiarySheets:
                return Texts.TheTornDiarySheets;
            case ItemCode.GombocMese:
                return Texts.GomboMese(readingCurrentPage);
            case ItemCode.SecretRoomLetter:
                return Texts.SecretRoomLetter;
            case ItemCode.AdvisorBible:
                return scene.GetAdvisorBibleContent();
            case ItemCode.BibleLetter:
                return Texts.BibleLetter;
            case ItemCode.MirrorWorld08ChestLetter:
                return Texts.MirrorWorld08ChestLetter;
            case ItemCode.NoteFromSecretLab:
                return Texts.NoteFromSecretLab;
            case ItemCode.ServantRoomDiary:
                return Texts.ServantRoomDiary;
        }

        return string.Empty;
    }
}
