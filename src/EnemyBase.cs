/*
 * Runs a single NavMesh enemy: Awake caches its components, starting health and default
 * hit-collider sizes, and Update feeds agent speed to the animator, switches the aim highlight,
 * scales hit colliders by camera distance and advances the aim timer. AttackPlayer starts the
 * MeleeAttackPlayer coroutine, which chases, turns and attacks once per frame until the enemy or
 * player dies or StopMeleeAttackPlayer or Die raises the stop flag. Damage comes in through
 * GetHit, which lowers Health or calls Die, unless a hit arrived within the last half second.
 * Health, Position and Rotation are saved and loaded under ObjectID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using BeautifulDissolves;
using JacobGames.SuperInvoke;

public class EnemyBase : ObjectBase {

	/// <summary>
	/// Copied into Health in Awake. Half of it is also the base that GetHit uses to scale the hit
	/// particle count.
	/// </summary>
	public int initialHealth;
	public GameObject dieParticleEffect;
	public ParticleSystem hitParticleEffect;
	/// <summary>
	/// When true, LoadState keeps the scene-placed transform instead of the saved position and
	/// rotation, but the saved Health is still applied.
	/// </summary>
	public bool useInitialPositionInEverySceneLoad;

	protected Animator animator;
	protected NavMeshAgent agent;

	public int Health { get; protected set; }

	public bool IsAlive => Health > 0;

	public bool IsBeingDamaged { get; protected set; }

	public bool IsAttacking { get; set; }

	public bool IgnorePlayer { get; set; }

	/// <summary>
	/// Raised by StopMeleeAttackPlayer and Die to end the melee loop. It is cleared when the
	/// coroutine exits normally, and again by AttackPlayer before it starts a new one.
	/// </summary>
	private bool shouldStopMeleeAttack;

	public bool IsMeleeAttackPlayerRunning { get; protected set; }

	protected AudioSource deadSoundEffect;
	protected AudioSource hitOnPadreSoundEffect;
	protected AudioSource attackSoundEffect;

	/// <summary>
	/// Remembers whether the highlight dissolve amount is applied, so the material is only changed
	/// when the selection state flips.
	/// </summary>
	private bool isPlayerSelectedMe;
	protected Material[] skinmaterials;

	public CapsuleCollider bodyHitCapsuleCollider;
	public GameObject headHitCollider;
	public GameObject bodyHitCollider;

	/// <summary>
	/// These defaults are recorded in Awake. ScaleCollidersForDistantAiming multiplies them rather
	/// than the current sizes, so scaling never compounds from frame to frame.
	/// </summary>
	private float defaultBodyHitCapsuleColliderRadius;
	private Vector3 defaultHeadHitColliderScale;
	private Vector3 defaultBodyHitColliderScale;

	public float minWaitingTimeBetweenAttacks;

	protected float lastAttackTime;
	/// <summary>
	/// Set only on non-lethal hits. GetHit drops any hit that arrives less than 0.5 s after it.
	/// </summary>
	protected float lastHitTime;

	/// <summary>
	/// Beyond this distance the melee loop chases the player; inside it the loop turns and attacks.
	/// ApplyAttackOnPadre only lands inside it.
	/// </summary>
	public float playerDistanceToMoveCloser = 3f;
	public int damageToPadre = 30;

	public Animator Animator => animator;

	public NavMeshAgent Agent => agent;

	/// <summary>
	/// Set by ApplyPadreDefenceMagic and cleared 5 s later by ReactionToPadreDefenseEnded. While it
	/// is set, Update clears the agent path every frame and the melee loop does nothing.
	/// </summary>
	protected bool padreDefenceActivated;

	protected string hitTriggerName = "Hit";
	protected string padreDefenceHitTriggername = "Hit";

	public bool lowMeleeAttacksShouldUsedOnMe;

	/// <summary>
	/// Holds a single callback, replaced by SetHitNotificationAction. It runs on every non-lethal
	/// hit that passes the cooldown.
	/// </summary>
	private System.Action hitNotification;

	protected bool keepGameObjectAtLoadWhenDead;
	protected bool notTriggeringCombatMusicTheme;

	private bool isLastAttackMelee;

	private Coroutine meleeAttackPlayerRutin;

	protected bool ignorePlayerDefenseKnockback;

	protected float destroyingTimeAfterDeath = 10f;

	public bool DoNotMove { get; set;}
	public SceneBase CurrentScene { get; set; }

	public bool ForcedToStopAgent { get; set;}

	public bool ShouldPlayKillVoicePhrase { get; set; }

	public bool IsTriggeringPunisherAchievement { get; set; }

	public bool IsAimed { get; set; }

	public bool IsInAimingRange { get; set; }

	public float AimedTimer { get; private set; }

	protected EnemyAimedTimerBar aimedTimerBar;

	/// <summary>
	/// The prefab's maxParticles, read once. GetHit scales from this stored value so repeated hits
	/// don't shrink the effect cumulatively.
	/// </summary>
	private int hitEffectMaxParticles;

	public override void Awake ()
	{
		base.Awake ();
		animator = GetComponent<Animator> ();
		agent = GetComponent<NavMeshAgent> ();

		// Only the first SkinnedMeshRenderer's materials are kept. The highlight methods write to
		// element 0 of this array.
		var renderer = GetComponentInChildren<SkinnedMeshRenderer> ();
		if (renderer != null) {
			this.skinmaterials = renderer.materials;
		}
			
		Health = initialHealth;

		if (bodyHitCapsuleCollider != null)
			defaultBodyHitCapsuleColliderRadius = bodyHitCapsuleCollider.radius;

		if (headHitCollider != null)
			defaultHeadHitColliderScale = headHitCollider.transform.localScale;

		if (bodyHitCollider != null)
			defaultBodyHitColliderScale = bodyHitCollider.transform.localScale;

		// Both default to true. Die checks them before playing the kill phrase and progressing the
		// achievement.
		ShouldPlayKillVoicePhrase = true;
		IsTriggeringPunisherAchievement = true;
		if (hitParticleEffect != null)
			hitEffectMaxParticles = hitParticleEffect.main.maxParticles;
	}

	public override void Start ()
	{
		base.Start ();

		if (Settings.IsControllerInput) {
			// The bar is parented to the in-game canvas with worldPositionStays false and stays
			// hidden until Update sees IsAimed.
			aimedTimerBar = Instantiate (Resources.Load ("Prefabs/EnemyAimedTimerBar") as GameObject).GetComponent<EnemyAimedTimerBar>();
			aimedTimerBar.Enemy = this;
			// The bar's height follows the head collider when there is one, otherwise the enemy
			// root.
			if (headHitCollider != null) {
				aimedTimerBar.VerticalOffsetBase = headHitCollider.transform;
			} else {
				aimedTimerBar.VerticalOffsetBase = gameObject.transform;
			}
			aimedTimerBar.gameObject.SetActive(false);
			aimedTimerBar.transform.SetParent(GameManager.Instance.GetInGameCanvas().transform, false);
		}
	}

	public override void Update ()
	{
		base.Update ();

		if (animator != null && agent != null) {
			// Using desiredVelocity makes the "Speed" parameter follow the speed the agent intends
			// to move at.
			animator.SetFloat ("Speed", agent.desiredVelocity.magnitude);
		}

		if (Player.Instance != null && IsAlive) {
			if (Settings.IsControllerInput) {
				SetHighlightedAsPlayerIsAimingAtMeControllerInput ();
			} else {
				SetHighlightedAsPlayerIsAimingAtMe ();
			}
		}

		ScaleCollidersForDistantAiming ();

		// Clearing the path every frame during the defence reaction undoes any destination set
		// elsewhere until ReactionToPadreDefenseEnded runs.
		if (IsAlive && padreDefenceActivated && agent != null && agent.enabled) { 
			agent.ResetPath ();
		}

		if (Settings.IsControllerInput) {
			// AimedTimer adds up seconds while aimed and drops to 0 on the first frame it isn't;
			// three aimed frames of 0.02 s give 0.06.
			if (IsAimed) {
				AimedTimer += Time.deltaTime;
				aimedTimerBar.gameObject.SetActive (true);
			} else {
				AimedTimer = 0;
				aimedTimerBar.gameObject.SetActive (false);
			}

			if (!IsAlive) {
				IsAimed = false;
				aimedTimerBar.gameObject.SetActive (false);
			}
		}
	}

	public override void SaveStateToMemory ()
	{
		// Objects without an ObjectID are never saved. Position and rotation are stored only while
		// alive, because LoadState reads them only when Health is non-zero.
		if (!string.IsNullOrEmpty (ObjectID)) {
			base.SaveStateToMemory ();

			currentState.Add ("Health", Health);

			if (IsAlive) {
				currentState.Add ("Position", transform.position);
				currentState.Add ("Rotation", transform.rotation);
			}
		}
	}

	public override void LoadState ()
	{
		if (!string.IsNullOrEmpty (ObjectID)) {
			base.LoadState ();

			if (savedState != null) {
				// The saved state must contain "Health". A value of 0 marks a dead enemy, which is
				// destroyed unless keepGameObjectAtLoadWhenDead is set.
				Health = (int)savedState ["Health"];

				if (Health == 0) {
					if (!keepGameObjectAtLoadWhenDead) {
						Debug.Log (string.Format ("{0} loaded Health is 0, destroying gameobject", ObjectID));
						Destroy (this.gameObject);
					}
				} else {
					if (!useInitialPositionInEverySceneLoad) {
						Debug.Log (string.Format ("{0} is set to saved position", ObjectID));
						transform.position = (Vector3)savedState ["Position"];
						transform.rotation = (Quaternion)savedState ["Rotation"];
					} else {
						Debug.Log (string.Format ("{0} ignored saved position, using initial position", ObjectID));
					}
				}
			}
		}
	}

	/// <summary>
	/// Each pass of the loop is one frame. When free to act and PrepareForAttackingPlayer agrees,
	/// the enemy chases while farther than playerDistanceToMoveCloser and not attacking. It turns
	/// in place instead if it faces more than 120° away. Once close, it turns until within 30° and
	/// then may trigger "Attack".
	/// </summary>
	protected virtual IEnumerator MeleeAttackPlayer ()
	{
		IsMeleeAttackPlayerRunning = true;

		if (Player.Instance == null) {
			yield return null;
		}

		while (IsAlive && Player.Instance.IsAlive && !this.shouldStopMeleeAttack) {
			if (!IsBeingDamaged && !IgnorePlayer && !DoNotMove && !padreDefenceActivated) {
				
				if (PrepareForAttackingPlayer ()) {
					if (!notTriggeringCombatMusicTheme)
						GameManager.Instance.EnemyStartedAttack ();

					// The look point uses the enemy's own y, so the rotation stays horizontal.
					Vector3 targetLookPoint = new Vector3 (Player.Instance.transform.position.x, transform.position.y, Player.Instance.transform.position.z);
					Vector3 direction = (targetLookPoint - transform.position).normalized;
					Quaternion lookRotation = Quaternion.LookRotation (direction);
					float angleToPlayer = Mathf.Abs (Quaternion.Angle (lookRotation, transform.rotation));

					if (Vector3.Distance (transform.position, Player.Instance.transform.position) > playerDistanceToMoveCloser && !IsAttacking) {
						
						if (angleToPlayer > 120f) {
							// At 60 fps the factor is about 0.058, so each frame closes roughly 6%
							// of the remaining turn.
							transform.rotation = Quaternion.Lerp (transform.rotation, lookRotation, Time.deltaTime * 3.5f);
							if (agent != null && agent.enabled && agent.isOnNavMesh)
								agent.isStopped = true;
						} else {
							if (agent != null && agent.enabled && agent.isOnNavMesh)
								agent.SetDestination (Player.Instance.transform.position);
							if (!ForcedToStopAgent && agent != null && agent.enabled && agent.isOnNavMesh)
								agent.isStopped = false;
						}

					} else {
						if (angleToPlayer > 30f) {
							transform.rotation = Quaternion.Slerp (transform.rotation, lookRotation, Time.deltaTime * 3.8f);
						} else {
							if (!IsAttacking) {
								// Once minWaitingTimeBetweenAttacks has passed, each frame has about a
								// 40% chance to attack.
								if (Time.time - lastAttackTime > minWaitingTimeBetweenAttacks && Random.value > 0.6f) {
									Debug.Log (string.Format ("Enemy ({0}) starting Attack", ObjectID));
									if (agent != null && agent.enabled && agent.isOnNavMesh)
										agent.isStopped = true;
									// After an attack, lastAttackTime restarts the wait and
									// ForcedToStopAgent is cleared, so the next chase can restart
									// the agent.
									animator.SetTrigger ("Attack");
									lastAttackTime = Time.time;
									ForcedToStopAgent = false;

									if (attackSoundEffect != null && !attackSoundEffect.isPlaying) {
										attackSoundEffect.Play ();
									}
									// Together with the loop's closing yield, an attack decision
									// waits two frames before the next pass.
									yield return null;
								} else {
									yield return null;
								}
							}
						}
					}
				}
			} else if (IgnorePlayer || DoNotMove || !IsAlive) {
				if (agent != null && agent.enabled && agent.isOnNavMesh)
					agent.isStopped = true;
			}
			yield return null;
		}

		// On a normal exit both flags are reset so AttackPlayer can start the loop again.
		IsMeleeAttackPlayerRunning = false;
		shouldStopMeleeAttack = false;
	}

	public void StopMeleeAttackPlayer ()
	{
		// StopCoroutine halts the loop at once, so its own cleanup never runs; that is why the
		// running flag is cleared here. The stop flag stays raised until AttackPlayer resets it.
		if (IsMeleeAttackPlayerRunning) {
			shouldStopMeleeAttack = true;
			StopCoroutine (meleeAttackPlayerRutin);
			IsMeleeAttackPlayerRunning = false;
		}
	}

	public virtual void GetHit (Vector3 fromPosition, int damage)
	{
		GetHit (fromPosition, damage, true);
	}

	public virtual void GetHit (Vector3 fromPosition, int damage, bool fireCommonHitAnimTrigger)
	{
		Debug.Log (string.Format ("Enemy ({0}) got hit, damage: {1}", ObjectID, damage));

		// A dropped hit gets no damage, no particles and no player notification.
		if (Time.time - lastHitTime < 0.5f) {
			return;
		}

		if (agent != null && agent.enabled)
			agent.isStopped = true;

		if (hitParticleEffect != null) {
			// The particle ratio is damage over half of initialHealth (50 when initialHealth is
			// 0). It becomes 1 for lethal hits and is floored at 0.3. With initialHealth 100,
			// damage 20 gives 0.4 and damage 5 gives 0.3. A heavy hit that isn't lethal can exceed
			// 1.
			float ratio = damage / (initialHealth == 0 ? 50f : initialHealth / 2f);
			if (damage >= Health) {
				ratio = 1;
			}
			if (ratio < 0.3f) {
				ratio = 0.3f;
			}
			var main = hitParticleEffect.main;
			main.maxParticles = Mathf.RoundToInt(hitEffectMaxParticles * ratio);
			hitParticleEffect.Play ();
		}

		if (Player.Instance != null && Player.Instance.IsAlive) {
			// The player is told before Health changes; the last argument is true when this hit
			// kills.
			Player.Instance.EnemyGotHit (this, damage, Health <= damage);
		}

		// The comparison is strict, so damage equal to Health kills: Health 30 and damage 30 goes
		// to Die.
		if (Health > damage) {
			Health -= damage;

			IsBeingDamaged = true;

			if (fireCommonHitAnimTrigger)
				animator.SetTrigger (this.hitTriggerName);

			if (hitNotification != null) {
				hitNotification ();
			}
			lastHitTime = Time.time;
		} else {
			Die (fromPosition);
		}
	}

	public virtual void Die (Vector3 fromPosition)
	{
		Debug.Log (string.Format ("Enemy ({0}) died", ObjectID));

		// Forcing Health to 0 makes IsAlive false. The raised stop flag ends the melee loop on its
		// next pass.
		Health = 0;

		shouldStopMeleeAttack = true;

		if (IsTriggeringPunisherAchievement && Player.Instance.IsLastWeaponForEnemyHitMelee) {
			AchievementsManager.ProgressAchievement ("ACH_THE_PUNISHER", 0f);
		}

		// During the defence reaction the Rigidbody is made kinematic.
		if (padreDefenceActivated) {
			var rigidBody = this.GetComponent<Rigidbody> ();
			if (rigidBody != null)
				rigidBody.isKinematic = true;
		}

		if (agent != null) {
			agent.enabled = false;
		}

		animator.SetTrigger ("Die");

		if (dieParticleEffect != null) {
			dieParticleEffect.SetActive (true);
		}

		// When no scene was assigned, the player's current scene is notified of the death.
		if (this.CurrentScene == null && Player.Instance != null) {
			this.CurrentScene = Player.Instance.GetCurrentScene;
		}

		if (this.CurrentScene != null) {
			this.CurrentScene.EnemyDied (this);
		}

		if (deadSoundEffect != null) {
			deadSoundEffect.Play ();
		}

		if (bodyHitCapsuleCollider != null)
			bodyHitCapsuleCollider.enabled = false;

		if (bodyHitCollider != null)
			bodyHitCollider.SetActive (false);

		if (headHitCollider != null)
			headHitCollider.SetActive (false);

		// Every child collider is disabled, including those handled just above, so the corpse
		// takes no more hits.
		foreach (Collider c in gameObject.GetComponentsInChildren<Collider>()) {
			c.enabled = false;
		}

		if (ShouldPlayKillVoicePhrase)
			Player.Instance.PlayPhrase (VoicePhraseCode.KillEventRandom, 1f);

		if (Settings.IsControllerInput) {
			ClearBeingAimed ();
		}
	}

	/// <summary>
	/// Clears the flag GetHit sets and resumes the agent. The melee loop stays idle until this is
	/// called.
	/// </summary>
	public void BeingDamageEnded ()
	{
		IsBeingDamaged = false;
		if (agent != null && agent.enabled)
		
			agent.isStopped = false;
	}

	/// <summary>
	/// The two timers run independently, and destruction is always destroyingTimeAfterDeath after
	/// this call. Invoke finds the methods by name string, so renaming them stops the calls without
	/// a compile error.
	/// </summary>
	public void DisappearWithDelay (float delay)
	{
		Invoke ("Disappear", delay);
		Invoke ("SaveAndDestroyMe", destroyingTimeAfterDeath);
	}

	private void Disappear ()
	{
		// Prefers the dissolve effect, then hides the first skinned mesh, then the first plain
		// mesh.
		var dissolve = GetComponentInChildren<Dissolve> ();
		if (dissolve != null) {
			dissolve.TriggerDissolve ();
		} else {
			var renderer = GetComponentInChildren<SkinnedMeshRenderer> ();
			if (renderer != null) {
				renderer.enabled = false;
			} else {
				var rendererSM = GetComponentInChildren<MeshRenderer> ();
				if (rendererSM != null) {
					rendererSM.enabled = false;
				}
			}
		}
	}

	public void DisableMeshRenderer ()
	{
		var renderer = GetComponentInChildren<SkinnedMeshRenderer> ();
		renderer.enabled = false;
	}

	private void SaveAndDestroyMe ()
	{
		// Saving first records Health 0, so LoadState destroys this enemy on a later load.
		SaveStateToMemory ();
		Destroy (this.gameObject);
	}

	public void ApplyAttackOnPadreWithDelay (float delay)
	{
		Invoke ("ApplyAttackOnPadre", delay);
	}

	public void ApplyAttackOnPadre ()
	{
		// The checks run when the call fires, so a player who steps out of range or behind the
		// enemy during the delay takes no damage.
		if (this.IsAlive && !this.IsBeingDamaged && !padreDefenceActivated && this.IsPlayerFrontOfMe () && Vector3.Distance (this.transform.position, Player.Instance.transform.position) < playerDistanceToMoveCloser) {
			if (this.hitOnPadreSoundEffect != null) {
				this.hitOnPadreSoundEffect.Play ();
			}
			Player.Instance.GetHit (damageToPadre, this.gameObject);
		}
	}

	protected bool IsPlayerFrontOfMe ()
	{
		// Compares the player's distance to a point one unit ahead with one unit behind. With the
		// enemy at the origin facing +z and the player at (0,0,5), these are 4 and 6, so the
		// result is true.
		float distance = Vector3.Distance (this.transform.position + this.transform.forward, Player.Instance.transform.position);
		float distanceFromTheBack = Vector3.Distance (this.transform.position - this.transform.forward, Player.Instance.transform.position);

		return distance < distanceFromTheBack;
	}

	public void DelayedAttackPlayer (float delay)
	{
		Invoke ("AttackPlayer", delay);
	}

	public void AttackPlayer ()
	{
		if (Player.Instance != null && Player.Instance.IsAlive && IsAlive) {
			Player.Instance.PlayEnemyDetectedPhrase ();

			if (!notTriggeringCombatMusicTheme)
				GameManager.Instance.EnemyStartedAttack ();
			
			// Only one melee loop runs at a time. Its handle is kept for StopMeleeAttackPlayer.
			if (!IsMeleeAttackPlayerRunning) { 
				shouldStopMeleeAttack = false;
				meleeAttackPlayerRutin = StartCoroutine (MeleeAttackPlayer ());
			}
		}
	}

	public void SetAgentDestination (Vector3 pos)
	{
		if (agent != null && agent.enabled && agent.isOnNavMesh) {
			agent.SetDestination (pos);
			agent.isStopped = false;
		}
	}

	/// <summary>
	/// Overrides that return false skip that frame's chase and attack without stopping the agent.
	/// </summary>
	protected virtual bool PrepareForAttackingPlayer ()
	{
		return true;
	}

	public virtual void InventoryMode ()
	{
	}

	/// <summary>
	/// In mouse mode the enemy is highlighted while the player's SelectedEnemy is this object. The
	/// dissolve goes to 0.1 when selected and back to -0.5 when not.
	/// </summary>
	private void SetHighlightedAsPlayerIsAimingAtMe ()
	{
		if (!isPlayerSelectedMe) {
			if (Player.Instance.SelectedEnemy == gameObject) {
				isPlayerSelectedMe = true;
				DissolveHelper.SetDissolveAmount (skinmaterials [0], 0.1f);
			} 
		} else {
			if (Player.Instance.SelectedEnemy != gameObject) {
				isPlayerSelectedMe = false;
				DissolveHelper.SetDissolveAmount (skinmaterials [0], -0.5f);
			}
		}
	}

	/// <summary>
	/// In controller mode the highlight follows IsInAimingRange, which is set from outside.
	/// </summary>
	private void SetHighlightedAsPlayerIsAimingAtMeControllerInput ()
	{
		if (!isPlayerSelectedMe) {
			if (IsInAimingRange) {
				isPlayerSelectedMe = true;
				DissolveHelper.SetDissolveAmount (skinmaterials [0], 0.1f);
			} 
		} else {
			if (!IsInAimingRange) {
				isPlayerSelectedMe = false;
				DissolveHelper.SetDissolveAmount (skinmaterials [0], -0.5f);
			}
		}
	}

	/// <summary>
	/// Beyond 30 units the colliders scale 2x, beyond 25 they scale 1.7x, beyond 20 they scale
	/// 1.2x, and otherwise they stay at 1x. At 27 units a 0.5 radius becomes 0.85. While the player
	/// can't shoot, the last scale stays.
	/// </summary>
	private void ScaleCollidersForDistantAiming ()
	{
		if (this.IsAlive && Player.Instance != null && Player.Instance.CanPlayerShootEnemy()) {
			float distance = Vector3.Distance (transform.position, Camera.main.transform.position);
			float scale = 1;

			if (distance > 30) {
				scale = 2f;
			} else if (distance > 25) {
				scale = 1.7f;
			} else if (distance > 20) {
				scale = 1.2f;
			}

			if (bodyHitCapsuleCollider != null)
				bodyHitCapsuleCollider.radius = scale * defaultBodyHitCapsuleColliderRadius;

			if (bodyHitCollider != null)
				bodyHitCollider.transform.localScale = scale * defaultBodyHitColliderScale;

			if (headHitCollider != null)
				headHitCollider.transform.localScale = scale * defaultHeadHitColliderScale;

		}
	}

	public void ReactionToPadreDefenseEnded ()
	{ 
		if (IsAlive && padreDefenceActivated) {
			padreDefenceActivated = false;

			if (agent != null && agent.enabled)

				agent.isStopped = false;
		}
	}

	public virtual void ApplyPadreDefenceMagic ()
	{
		if (!IsAlive || ignorePlayerDefenseKnockback) {
			return;
		}

		if (agent != null && agent.enabled) {
			agent.isStopped = true;
			agent.ResetPath ();
		}
		
		animator.SetTrigger (padreDefenceHitTriggername);
		padreDefenceActivated = true;

		// Each call schedules its own end after 5 s, so the earliest one clears the flag.
		SuperInvoke.Run (() => ReactionToPadreDefenseEnded (), 5f);
	}

	public virtual void HitKnockback ()
	{
		// Only the Rifle, Crossbow or Machete cause knockback; any other item clears IsKnockback.
		// A dead enemy hit with one of these leaves the bool unchanged.
		if (!IsGotHitWithKnockbackWeapon () || ignorePlayerDefenseKnockback) {
			animator.SetBool ("IsKnockback", false);
			return;
		}

		if (!IsAlive) {
			return;
		}

		if (agent != null && agent.enabled)
			agent.isStopped = true;
		animator.SetBool ("IsKnockback", true);
	}

	public bool IsGotHitWithKnockbackWeapon ()
	{
		if (Player.Instance != null) {
			if (Player.Instance.ItemInHand == ItemCode.Rifle || Player.Instance.ItemInHand == ItemCode.Crossbow 
				|| Player.Instance.ItemInHand == ItemCode.Machete) {
				return true;
			}
		}
		return false;
	}

	public void SetHitNotificationAction (System.Action a)
	{
		this.hitNotification = a;
	}

	public virtual void PlayerStartedAttackOnMe ()
	{
	}

	/// <summary>
	/// aimedTimerBar is null when controller input was off at Start, hence the check.
	/// </summary>
	public void ClearBeingAimed ()
	{
		IsAimed = false;
		IsInAimingRange = false;
		AimedTimer = 0;
		if (aimedTimerBar != null) {
			aimedTimerBar.gameObject.SetActive (false);
		}
	}
}
