/*
 * Runs a cellar scene in which the skull beast paces between two points, threatens a player who
 * comes near its cell, can be drawn to meat on a pushed table, can be caught in a bear trap, or
 * attacks once the cage door is opened. Update polls the table, the player and the beast every
 * frame and toggles the shared skullBeastIsPatrolling flag that the patrol coroutine reads.
 * ApplyStateAfterLoadedItems poses the beast from its saved state and starts the coroutines for
 * that state. Later events (table placed, trap used, door opened, beast died) stop those
 * coroutines through their stored handles. Movement is done with LeanTween tweens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using SuperInvoke = JacobGames.SuperInvoke;

public class CellarC : SceneBase
{
	public UsableObject cageDoorUsable;
	public UsableObject trapUsable;
	public UsableObject meatUsable;
	public UsableObject keysUsable;
	public UsableObject tornDiaryUsable;

	public Door cageDoor;
	public GameObject tableMeat;
	public GameObject pushableTable;
	public GameObject table;
	public GameObject trap;

	public GameObject skullBeastObject;
	public Transform pushToPoint;

	public PlayerDetectorCollider cellarDetector;

	public GameObject navmeshHelperBeforeCageDoorOpening;
	public GameObject keysObject;
	public GameObject tornDiaryObject;

	public RuntimeAnimatorController cutsceneAnimController;

	private SkullBeast skullBeast;

	/// <summary>
	/// Set once the meat table reaches pushToPoint. It is saved under the "istableonspace" key, and
	/// it stops Update from calling TableOnPlace a second time.
	/// </summary>
	private bool isTableOnPlace = false;
	private bool isPlayerInCell = false;

	/// <summary>
	/// Written by Update and read each frame by SkullBeastPatrolling. It is true only while the
	/// player is away from the cell, the door is closed and the player is not in demon mode.
	/// </summary>
	public bool skullBeastIsPatrolling = false;
	/// <summary>
	/// Kept current by the cellarDetector callbacks registered in Start. AttackAndKillPlayer
	/// disables the detector, after which this value no longer changes.
	/// </summary>
	public bool isPlayerCloseToCell = false;

	public Transform[] patrollingPoints;
	public Transform jumpTargetWhenDoorOpened;
	public Transform jumpTargetToEatMeat;

	public CameraViewTriggerMultipleCollider camViewForTrapping;
	public CameraViewTriggerMultipleCollider camViewDefault;

	public Transform walkFromDoorPoint;

	public AudioClip bearTrapActivationClip;

	/// <summary>
	/// The walk tween started by the last SkullBeastMoveToPoint. It is cancelled by uniqueId, and
	/// the patrol loop checks it to spot a walk that ended away from both points.
	/// </summary>
	private LTDescr skullBeastMovementLT;

	/// <summary>
	/// Time.time of the last attack animation. It is shared so that the 2 s cooldown in
	/// PlayerNearCell and the 1 s cooldown in AttackAndKillPlayer count from the same moment.
	/// </summary>
	private float lastPadreAttackTime = 0f;

	/// <summary>
	/// Handles kept so that TableOnPlace, trap use, the cage door and EnemyDied can stop the
	/// matching coroutines. They stay null until ApplyStateAfterLoadedItems or TableOnPlace starts
	/// them.
	/// </summary>
	private Coroutine skullBeastPatrolling;
	private Coroutine playerNearCell;
	private Coroutine eatMeat;
	private Coroutine attackPlayerIfCan;
	private Coroutine walkBack;

	/// <summary>
	/// Becomes true when AttackAndKillPlayer begins an attack. From then on Update skips the patrol
	/// switching and instead watches for the player's death.
	/// </summary>
	private bool isAttackingPlayer = false;
	private bool isEatingPlayer = false;
	/// <summary>
	/// Arms AttackAndKillPlayer. It is set by the door's opened event, or on load when the door is
	/// already open.
	/// </summary>
	private bool cageDoorJustOpened = false;
	/// <summary>
	/// The first use of the cage door, while the trap is still unused, only plays a narration line;
	/// later uses open the door.
	/// </summary>
	private bool isNearCellNarrationPlayed = false;

	private AudioSource bearTrapActivation;

	private Coroutine firstVisitCutsceneCoroutine;
	private Coroutine skipCutsceneCheckerCoroutine;

	public override void Awake()
	{
		base.Awake();

		if(skullBeastObject != null)
		{
			skullBeast = skullBeastObject.GetComponent<SkullBeast>();
		}

		// The trap sound source is created at runtime on the trap object; its mixer group is
		// assigned in Start.
		bearTrapActivation = trap.AddComponent<AudioSource>();
		bearTrapActivation.clip = bearTrapActivationClip;
	}

	public override void Start()
	{
		base.Start();

		bearTrapActivation.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		// Enter-or-stay sets the flag on every frame the player is inside the detector, and exit
		// clears it.
		cellarDetector.AddActionForPlayerEntersOrStays(() => { isPlayerCloseToCell = true; });
		cellarDetector.AddActionForPlayerExit(() => { isPlayerCloseToCell = false; });

		cageDoor.AddEventWhenOpened(() => { cageDoorJustOpened = true; });
	}

	// Update is called once per frame
	public override void Update()
    {
		base.Update();

		// Measures from the meat on the table, not the table itself. Within 2 units of
		// pushToPoint, TableOnPlace runs exactly once.
		if(Vector3.Distance(tableMeat.transform.position, pushToPoint.transform.position) < 2f && !isTableOnPlace)
		{
			TableOnPlace();
		}

		if(skullBeast.State != SkullBeast.BeastState.Dead)
		{
			if(!isAttackingPlayer)
			{
				// With the player close, patrolling pauses and the current walk is cancelled so
				// PlayerNearCell can turn the beast toward the player.
				if(isPlayerCloseToCell)
				{
					if(skullBeastIsPatrolling)
					{
						skullBeastIsPatrolling = false;
						StopSkullBeastMovement();
					}
				}
				else if(!skullBeastIsPatrolling && !cageDoor.IsOpened && !Player.Instance.IsDemonMode)
				{
					// Patrolling resumes only with the door closed and no demon mode. A beast left
					// in Fearing by PlayerNearCell is returned to Patrolling here.
					StopSkullBeastMovement();

					skullBeastIsPatrolling = true;

					if(skullBeast.State == SkullBeast.BeastState.Fearing)
					{
						skullBeast.State = SkullBeast.BeastState.Patrolling;
						skullBeast.Animator.SetTrigger("EndFear");
					}
				}
			}
			else
			{
				// While attacking, once the player dies every tween on the beast is cancelled so
				// it stays put and plays the eat animation. This runs once for each death of the
				// player.
				if(!Player.Instance.IsAlive)
				{
					if(!isEatingPlayer)
					{
						isEatingPlayer = true;
						LeanTween.cancel(skullBeast.gameObject);
						skullBeast.Animator.SetTrigger("Eat");
						skullBeast.eating.Play();
					}
				}
				else
				{
					isEatingPlayer = false;
				}
			}

			// The cage door prompt is hidden while the player aims.
			if(!cageDoorUsable.Deactivated)
			{
				cageDoorUsable.gameObject.SetActive(!Player.Instance.IsAiming);
			}
		}

		// Before the door opens, the keys and diary use no animation, because InspectOrUseObject
		// answers with a voice phrase only; after it opens they use full pickup animations.
		if(!keysUsable.Deactivated)
		{
			keysUsable.useMode = cageDoor.IsOpened ? UsableObjectUseMode.NormalUse : UsableObjectUseMode.NoAnimUse;
		}

		if(!tornDiaryUsable.Deactivated)
		{
			tornDiaryUsable.useMode = cageDoor.IsOpened ? UsableObjectUseMode.Low : UsableObjectUseMode.NoAnimUse;
		}
	}

	/// <summary>
	/// Moves the beast back and forth between patrollingPoints[0] and [1]. Within 1 unit of a
	/// point, it first turns until it is within 10 degrees of that point's rotation, then walks to
	/// the other point and waits out the walk. Stopped between the points after a finished walk, it
	/// turns toward whichever point's rotation is nearer and walks on. If no walk has run yet and
	/// the beast is at neither point, it stays idle. It loops until stopped or until skullBeast is
	/// null.
	/// </summary>
	private IEnumerator SkullBeastPatrolling()
	{
		yield return new WaitForSeconds(1.5f);

		while(skullBeast != null)
		{
			if(skullBeastIsPatrolling)
			{
				float timeToRot = 1.2f;

				if(Vector3.Distance(skullBeastObject.transform.position, patrollingPoints[0].position) < 1f)
				{
					StopSkullBeastMovement();

					float angleToPatrolPoint = Mathf.Abs(Quaternion.Angle(skullBeast.transform.rotation, patrollingPoints[0].rotation));

					// Turns of more than 100 degrees get 20% more time: 1.2 s becomes 1.44 s.
					if(angleToPatrolPoint > 100f)
						timeToRot *= 1.2f;

					if(angleToPatrolPoint > 10f)
					{
						skullBeast.Animator.SetTrigger("TurnRAndWalk");

						LeanTween.rotateAround(skullBeast.gameObject, Vector3.up, angleToPatrolPoint, timeToRot).setDelay(0.1f);

						// The wait covers the 0.1 s tween delay plus the turn plus slack, for
						// example 1.2 + 0.2 = 1.4 s. On the next pass the angle is 10 degrees or
						// less, so the walk starts.
						yield return new WaitForSeconds(timeToRot + 0.2f);
					}
					else
					{
						float moveTime = SkullBeastMoveToPoint(patrollingPoints[1].position);

						yield return new WaitForSeconds(moveTime);
					}
				}
				else if(Vector3.Distance(skullBeastObject.transform.position, patrollingPoints[1].position) < 1f)
				{
					StopSkullBeastMovement();

					float angleToPatrolPoint = Mathf.Abs(Quaternion.Angle(skullBeast.transform.rotation, patrollingPoints[1].rotation));

					if(angleToPatrolPoint > 100f)
						timeToRot *= 1.2f;

					if(angleToPatrolPoint > 10f)
					{
						skullBeast.Animator.SetTrigger("TurnLAndWalk");

						// At point 1 the beast turns the other way (negative angle), matching the
						// TurnL trigger.
						LeanTween.rotateAround(skullBeast.gameObject, Vector3.up, -angleToPatrolPoint, timeToRot).setDelay(0.1f);

						yield return new WaitForSeconds(timeToRot + 0.2f);
					}
					else
					{
						float moveTime = SkullBeastMoveToPoint(patrollingPoints[0].position);

						yield return new WaitForSeconds(moveTime);
					}
				}
				else if(skullBeastMovementLT != null && !LeanTween.isTweening(skullBeastMovementLT.uniqueId))
				{
					float distToPP1 = Vector3.Distance(skullBeast.transform.position, patrollingPoints[0].position);
					float distToPP2 = Vector3.Distance(skullBeast.transform.position, patrollingPoints[1].position);
					float angleToPP1 = Quaternion.Angle(skullBeast.transform.rotation, patrollingPoints[0].rotation);
					float angleToPP2 = Quaternion.Angle(skullBeast.transform.rotation, patrollingPoints[1].rotation);

					if(angleToPP1 < angleToPP2)
					{
						if(angleToPP1 > 100f)
							timeToRot *= 1.2f;

						if(Mathf.Abs(angleToPP1) > 10f)
						{
							skullBeast.Animator.SetTrigger((angleToPP1 < 0f ? "TurnL" : "TurnR"));

							LeanTween.rotateAround(skullBeast.gameObject, Vector3.up, angleToPP1, timeToRot).setDelay(0.1f);

							yield return new WaitForSeconds(timeToRot + 0.2f);
						}
						else
						{
							float moveTime = SkullBeastMoveToPoint(patrollingPoints[1].position);

							yield return new WaitForSeconds(moveTime);
						}
					}
					else
					{
						if(angleToPP2 > 100f)
							timeToRot *= 1.2f;

						if(Mathf.Abs(angleToPP2) > 10f)
						{
							skullBeast.Animator.SetTrigger((angleToPP2 < 0f ? "TurnL" : "TurnR"));

							LeanTween.rotateAround(skullBeast.gameObject, Vector3.up, angleToPP2, timeToRot).setDelay(0.1f);

							yield return new WaitForSeconds(timeToRot + 0.2f);
						}
						else
						{
							float moveTime = SkullBeastMoveToPoint(patrollingPoints[0].position);

							yield return new WaitForSeconds(moveTime);
						}
					}
				}
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// While the player is close and the door is closed (or the player is in demon mode), turns the
	/// beast toward the player each frame with a Lerp factor of 10 * deltaTime. In demon mode it
	/// switches to Fearing once. Otherwise it plays an attack animation and sound at most every 2 s
	/// while the player is alive.
	/// </summary>
	private IEnumerator PlayerNearCell()
	{
		yield return new WaitForSeconds(1.5f);

		while(skullBeast != null)
		{
			if(isPlayerCloseToCell)
			{
				if(!cageDoor.IsOpened || Player.Instance.IsDemonMode)
				{
					Vector3 dirToTargetPlayer = (Player.Instance.transform.position - skullBeast.transform.position).normalized;

					skullBeast.transform.rotation = Quaternion.Lerp(skullBeast.transform.rotation, Quaternion.LookRotation(dirToTargetPlayer), 10f * Time.deltaTime);

					if(Player.Instance.IsDemonMode)
					{
						if(skullBeast.State != SkullBeast.BeastState.Fearing)
						{
							skullBeast.State = SkullBeast.BeastState.Fearing;
							skullBeast.Animator.SetTrigger("Fear");
						}
					}
					else
					{
						if(Time.time - lastPadreAttackTime > 2f)
						{
							if(Player.Instance.IsAlive)
							{
								skullBeast.Animator.SetTrigger("Attack");

								if(!skullBeast.attack3.isPlaying)
									skullBeast.attack3.Play();

								lastPadreAttackTime = Time.time;
							}
						}
					}
				}
			}

			yield return null;
		}
	}

	/// <summary>
	/// Waits until the door has been opened, the trap is inactive, and the player is alive and not
	/// in demon mode. It then stops the other beast coroutines and lunges every 1 s: first to
	/// jumpTargetWhenDoorOpened, then to a point 2 units short of the player.
	/// </summary>
	private IEnumerator AttackAndKillPlayer()
	{
		bool firstJumpDone = false;

		while(skullBeast != null)
		{
			if(!trap.activeSelf && cageDoorJustOpened && Player.Instance.IsAlive && !Player.Instance.IsDemonMode)
			{
				isAttackingPlayer = true;
				skullBeast.Animator.SetTrigger("StopEat");

				if(skullBeastPatrolling != null)
				{
					StopCoroutine(skullBeastPatrolling);
				}

				if(playerNearCell != null)
				{
					StopCoroutine(playerNearCell);
				}

				if(eatMeat != null)
				{
					StopCoroutine(eatMeat);
				}

				// A beast still at the meat first jumps back to patrollingPoints[0]. The state
				// change below means this happens only once.
				if(skullBeast.State == SkullBeast.BeastState.Eating)
				{
					skullBeast.Animator.SetTrigger("Attack");

					LeanTween.move(skullBeast.gameObject, patrollingPoints[0], 0.4f);
					LeanTween.rotateY(skullBeast.gameObject, 320f, 0.3f).setDelay(0.2f);

					yield return new WaitForSeconds(0.5f);
				}

				skullBeast.State = SkullBeast.BeastState.AttackingPlayer;

				// Turning the detector off freezes isPlayerCloseToCell, so its callbacks no longer
				// interfere with the attack.
				cellarDetector.gameObject.SetActive(false);

				Vector3 dirToPadre = (Player.Instance.transform.position - skullBeast.transform.position).normalized;
				skullBeast.transform.rotation = Quaternion.Lerp(skullBeast.transform.rotation, Quaternion.LookRotation(dirToPadre), 10f * Time.deltaTime);

				if(Time.time - lastPadreAttackTime > 1f)
				{
					if(!firstJumpDone)
					{
						skullBeast.Animator.SetTrigger("Attack");

						LeanTween.move(skullBeast.gameObject, jumpTargetWhenDoorOpened.position, 0.4f).setDelay(0.2f);
						// The two moveY tweens make a hop: up to 1.2 over 0.1 s starting at 0.2 s,
						// then down to 0.85 over 0.3 s starting at 0.3 s.
						LeanTween.moveY(skullBeast.gameObject, 1.2f, 0.1f).setDelay(0.2f);
						LeanTween.moveY(skullBeast.gameObject, 0.85f, 0.3f).setDelay(0.3f);

						lastPadreAttackTime = Time.time;

						firstJumpDone = true;

						skullBeast.attack3.Play();
					}
					else
					{
						skullBeast.Animator.SetTrigger("Attack");

						Debug.DrawRay(Player.Instance.transform.position - dirToPadre * 2f, Vector3.up, Color.red, 10f);

						LeanTween.move(skullBeast.gameObject, Player.Instance.transform.position - dirToPadre * 2f, 0.4f).setDelay(0.2f);
						LeanTween.moveY(skullBeast.gameObject, 1.2f, 0.1f).setDelay(0.2f);
						LeanTween.moveY(skullBeast.gameObject, 0.85f, 0.3f).setDelay(0.3f);

						lastPadreAttackTime = Time.time;

						skullBeast.attack3.Play();
					}
				}
			}

			yield return null;
		}
	}

	/// <summary>
	/// Walks at 2 units per second, so 6 units take 3 s, and returns that duration for the caller
	/// to wait. StopWalk is reset because StopSkullBeastMovement has just set it, and Unity
	/// triggers stay pending until consumed.
	/// </summary>
	private float SkullBeastMoveToPoint(Vector3 point)
	{
		StopSkullBeastMovement();

		skullBeast.Animator.ResetTrigger("StopWalk");

		float dist = Vector3.Distance(point, skullBeast.transform.position);
		float time = dist / 2f;
		float delay = 0f;

		skullBeastMovementLT = LeanTween.move(skullBeastObject, point, time).setDelay(delay);
		skullBeast.Animator.SetTrigger("Walk");

		return time;
	}

	/// <summary>
	/// Cancels only the walk tween. Turn tweens keep running.
	/// </summary>
	private void StopSkullBeastMovement()
	{
		if(skullBeastMovementLT != null)
			LeanTween.cancel(skullBeastMovementLT.uniqueId);

		skullBeast.Animator.SetTrigger("StopWalk");

		skullBeast.Animator.ResetTrigger("Walk");
	}

	/// <summary>
	/// Lets the trap be used, stops the patrol and near-cell coroutines (the attack coroutine keeps
	/// running), ends the player's pushing action, sends a living beast to the meat, and freezes
	/// the table by making it kinematic.
	/// </summary>
	private void TableOnPlace()
	{
		isTableOnPlace = true;

		trapUsable.CanBeUsed = true;

		if(skullBeastPatrolling != null)
		{
			StopCoroutine(skullBeastPatrolling);
		}

		if(playerNearCell != null)
		{
			StopCoroutine(playerNearCell);
		}

		pushableTable.SetActive(false);

		Player.Instance.SetStand();

		Player.Instance.GetComponent<Animator>().SetTrigger("StopAction");

		Player.Instance.StopPushingAudioEffect();

		if(skullBeast != null && skullBeast.State != SkullBeast.BeastState.Dead)
		{
			eatMeat = StartCoroutine(EatMeat());
		}

		table.GetComponent<Rigidbody>().isKinematic = true;
	}

	/// <summary>
	/// Turns the beast first if it faces more than 100 degrees off point 1's rotation. It then
	/// jumps to the meat, and jumps once more if it landed over 2 units away after 1.5 s. Finally
	/// it settles at X 5.8, the same X the load code uses for an eating beast.
	/// </summary>
	private IEnumerator EatMeat()
	{
		skullBeast.State = SkullBeast.BeastState.Eating;

		float angleToPatrolPoint = Mathf.Abs(Quaternion.Angle(skullBeast.transform.rotation, patrollingPoints[1].rotation));
		if(angleToPatrolPoint > 100f)
		{
			skullBeast.Animator.SetTrigger("TurnL");

			LeanTween.rotateAround(skullBeast.gameObject, Vector3.up, -angleToPatrolPoint, 1.2f).setDelay(0.1f);

			yield return new WaitForSeconds(1.4f);
		}

		StopSkullBeastMovement();

		JumpToEatPosition();

		yield return new WaitForSeconds(1.5f);

		if(Vector3.Distance(skullBeast.gameObject.transform.position, jumpTargetToEatMeat.transform.position) > 2f)
		{
			Debug.Log("First Jump to eat meat position failed. Jumping Again");

			JumpToEatPosition();

			yield return new WaitForSeconds(1.5f);
		}

		skullBeast.Animator.SetTrigger("AttackMeat");

		LeanTween.moveX(skullBeastObject, 5.8f, 1f);
		LeanTween.moveX(skullBeastObject, 5.8f, 1f).setDelay(3f);
	}

	/// <summary>
	/// Cancels every tween on the beast, including walks and turns, before the jump. The final 270
	/// degree yaw matches the eating pose restored on load.
	/// </summary>
	private void JumpToEatPosition()
	{
		LeanTween.cancel(skullBeast.gameObject);

		skullBeast.Animator.SetTrigger("Attack");

		LeanTween.move(skullBeast.gameObject, jumpTargetToEatMeat, 0.7f).setDelay(0.2f);
		LeanTween.rotateY(skullBeast.gameObject, 270f, 1f).setDelay(0.5f);
	}

	/// <summary>
	/// Routes each usable object. Most effects are deferred by the object's UseDelay, with
	/// CanBeUsed cleared at once to block repeat use.
	/// </summary>
	public override void InspectOrUseObject(GameObject selectedObject)
	{
		base.InspectOrUseObject(selectedObject);

		if(selectedObject == cageDoorUsable.gameObject)
		{
			if(!isNearCellNarrationPlayed && !trapUsable.Deactivated && !Player.Instance.IsDemonMode)
			{
				isNearCellNarrationPlayed = true;

				PlayNarration("ItClearlyHasAnEmptyStomach", 0.5f);
			}
			else
			{
				// The player is walked back from the door. A beast that is still free gets the
				// hard open and a 3 s block on scene changes; a trapped or dead beast gets a plain
				// open.
				cageDoorUsable.CanBeUsed = false;

				if(walkBack == null)
				{
					StartCoroutine(WalkBack());
				}

				navmeshHelperBeforeCageDoorOpening.SetActive(false);

				if(playerNearCell != null)
				{
					StopCoroutine(playerNearCell);
				}

				SuperInvoke.SuperInvoke.Run(() =>
				{
					cageDoorUsable.Deactivated = true;

					if(skullBeast != null && skullBeast.State != SkullBeast.BeastState.Trapped && skullBeast.State != SkullBeast.BeastState.Dead)
					{
						cageDoor.OpenHard();

						
						Player.Instance.IsSceneChangeDisabled = true;
						SuperInvoke.SuperInvoke.Run(() =>
						{
							Player.Instance.IsSceneChangeDisabled = false;
						}, 3f);
						
					}
					else
					{
						cageDoor.Open();
					}

				}, cageDoorUsable.UseDelay());
			}
		}
		else if(selectedObject == trapUsable.gameObject)
		{
			// trapUsable can only be used after TableOnPlace, or after loading a saved Eating
			// state. The trap consumes the selected bear trap item and stops all four beast
			// coroutines before ApplyTrap runs.
			if(Player.Instance.IsSelectedItemCodeEquals(ItemCode.BearTrap))
			{
				trapUsable.CanBeUsed = false;

				SuperInvoke.SuperInvoke.Run(() =>
				{
					trapUsable.Deactivated = true;
					Player.Instance.Inventory.RemoveSelectedItem();

					if(eatMeat != null)
					{
						StopCoroutine(eatMeat);
					}

					if(skullBeastPatrolling != null)
					{
						StopCoroutine(skullBeastPatrolling);
					}

					if(attackPlayerIfCan != null)
					{
						StopCoroutine(attackPlayerIfCan);
					}

					if(playerNearCell != null)
					{
						StopCoroutine(playerNearCell);
					}

					StartCoroutine(ApplyTrap());

				}, trapUsable.UseDelay());
			}
			else
			{
				PlayNarration("BeastHeadOutOfCage");
			}
		}
		else if(selectedObject == meatUsable.gameObject)
		{
			meatUsable.CanBeUsed = false;

			SuperInvoke.SuperInvoke.Run(() =>
			{
				PlayNarration("RottenMeat");

				meatUsable.Deactivated = true;

				// Enables pushing: the pushable table is shown and the physics table unfrozen. The
				// load code keeps both locked while the meat is unused.
				pushableTable.SetActive(true);
				table.GetComponent<Rigidbody>().isKinematic = false;

			}, meatUsable.UseDelay());
		}
		else if(selectedObject == keysUsable.gameObject)
		{
			// The keys and the diary can only be collected with the door open; otherwise the
			// player just says a phrase.
			if(cageDoor.IsOpened)
			{
				keysUsable.CanBeUsed = false;

				SuperInvoke.SuperInvoke.Run(() =>
				{
					Player.Instance.FoundNewInventoryItem(ItemCode.KeysCellar);

					keysObject.SetActive(false);

					keysUsable.Deactivated = true;

				}, keysUsable.UseDelay());
			}
			else
			{
				Player.Instance.PlayPhrase(VoicePhraseCode.Ahhh);
			}
		}
		else if(selectedObject == tornDiaryUsable.gameObject)
		{
			if(cageDoor.IsOpened)
			{
				tornDiaryUsable.CanBeUsed = false;

				SuperInvoke.SuperInvoke.Run(() =>
				{
					Player.Instance.FoundNewInventoryItem(ItemCode.TornDiarySheets);

					tornDiaryObject.SetActive(false);

					tornDiaryUsable.Deactivated = true;

				}, tornDiaryUsable.UseDelay());
			}
			else
			{
				Player.Instance.PlayPhrase(VoicePhraseCode.Ahhh);
			}
		}
	}

	/// <summary>
	/// Locks control, switches to the trapping camera, snaps the beast onto the trap at X 7.635 and
	/// marks it Trapped. After 2 s and the narration, it grants the achievement, which waits for
	/// the narration again, restores the camera and control, and gives a Bone if the player has
	/// none.
	/// </summary>
	private IEnumerator ApplyTrap()
	{
		GameManager.Instance.DisableUserControl();

		DisableCamViewColliders();
		camViewForTrapping.gameObject.SetActive(true);
		camViewForTrapping.ForcedActivation();

		trap.SetActive(true);

		bearTrapActivation.Play();

		skullBeast.Animator.SetTrigger("Trap");  
		LeanTween.moveX(skullBeastObject, 7.635f, 0.2f);
		skullBeast.State = SkullBeast.BeastState.Trapped;

		skullBeast.trapHit.Play();

		yield return new WaitForSeconds(2f);

		PlayNarration("BeastIsTrapped");

		while(IsNarrationPlaying())
			yield return null;

		AchievementUnlock("ACH_GOOD_BOI", 1f);

		EnableCamViewColliders();
		camViewForTrapping.gameObject.SetActive(false);

		GameManager.Instance.EnableUserControl();

		if(!Player.Instance.HasPlayerItem(ItemCode.Bone))
		{
			Player.Instance.FoundNewInventoryItem(ItemCode.Bone);
		}
	}

	/// <summary>
	/// After 0.8 s, temporarily enables the nav agent under direct movement, waits for the use
	/// animation to end, and walks the player toward walkFromDoorPoint for 1 s. It then stops the
	/// player, turns them to the door and restores the agent's state.
	/// </summary>
	private IEnumerator WalkBack()
	{
		yield return new WaitForSeconds(0.8f);

		Player.Instance.IsPreparingToAdjustPosition = true;

		if(Player.Instance.IsDirectCharacterMovement)
		{
			Player.Instance.GetAgent().enabled = true;
		}

		Player.Instance.GetAgent().ResetPath();

		while(Player.Instance.IsUsingAnimIsRunning)
		{
			yield return null;
		}

		Player.Instance.SetAgentDestinationPos(walkFromDoorPoint.transform.position);

		yield return new WaitForSeconds(1f);

		Player.Instance.GetAgent().ResetPath();

		Player.Instance.TurnTo(cageDoorUsable.gameObject);

		Player.Instance.IsPreparingToAdjustPosition = false;

		if(Player.Instance.IsDirectCharacterMovement)
		{
			Player.Instance.GetAgent().enabled = false;
		}

		yield return null;
	}

	protected override void ApplyStateAfterLoadedItems()
	{
		base.ApplyStateAfterLoadedItems();

		// Trap use stays off until the table is placed; the Eating branch below turns it back on.
		if(!trapUsable.Deactivated)
		{
			trapUsable.CanBeUsed = false;
		}
		else
		{
			trap.SetActive(true);
		}

		if(!meatUsable.Deactivated)
		{
			pushableTable.SetActive(false);

			table.GetComponent<Rigidbody>().isKinematic = true;
		}

		if(cageDoor.IsOpened)
		{
			navmeshHelperBeforeCageDoorOpening.SetActive(false);

			cageDoorJustOpened = true;
		}

		if(keysUsable.Deactivated)
		{
			keysObject.SetActive(false);
		}

		if(tornDiaryUsable.Deactivated)
		{
			tornDiaryObject.SetActive(false);
		}

		// A first visit, or a save taken while the beast was fearing, restarts the beast in
		// Patrolling.
		if(isFirstVisitOnScene || skullBeast.State == SkullBeast.BeastState.Fearing)
		{
			skullBeast.State = SkullBeast.BeastState.Patrolling;

			skullBeast.Animator.SetTrigger("WakeUp");
		}

		if(skullBeast.State == SkullBeast.BeastState.Patrolling)
		{
			skullBeastPatrolling = StartCoroutine(SkullBeastPatrolling());
			playerNearCell = StartCoroutine(PlayerNearCell());
			attackPlayerIfCan = StartCoroutine(AttackAndKillPlayer());
		}
		else if(skullBeast.State == SkullBeast.BeastState.Eating)
		{
			attackPlayerIfCan = StartCoroutine(AttackAndKillPlayer());

			// The Eating pose matches where EatMeat leaves the beast: X 5.8, yaw 270.
			skullBeast.gameObject.transform.position = new Vector3(5.8f, jumpTargetToEatMeat.position.y, jumpTargetToEatMeat.position.z);
			skullBeast.gameObject.transform.rotation = Quaternion.Euler(0, 270f, 0f);
			skullBeast.Animator.SetTrigger("Eat");

			isTableOnPlace = true;
			if(!trapUsable.Deactivated) trapUsable.CanBeUsed = true;
			pushableTable.SetActive(false);
		}
		else if(skullBeast.State == SkullBeast.BeastState.Trapped)
		{
			// Trapped and Dead share X 7.365. The dead yaw of 277 matches the turn EnemyDied plays
			// for DeathType 1.
			skullBeast.gameObject.transform.position = new Vector3(7.365f, jumpTargetToEatMeat.position.y, jumpTargetToEatMeat.position.z);
			skullBeast.gameObject.transform.rotation = Quaternion.Euler(0f, 270f, 0f);
			skullBeast.Animator.SetTrigger("Trap");
			trap.SetActive(true);

			isTableOnPlace = true;
			pushableTable.SetActive(false);
		}
		else if(skullBeast.State == SkullBeast.BeastState.Dead)
		{
			skullBeast.gameObject.transform.position = new Vector3(7.365f, jumpTargetToEatMeat.position.y, jumpTargetToEatMeat.position.z);
			skullBeast.gameObject.transform.rotation = Quaternion.Euler(0f, 277f, 0f);
			// DeathType is set before the AlreadyDead trigger so the animator can choose the
			// matching pose.
			skullBeast.Animator.SetInteger("DeathType", skullBeast.DeathType);
			skullBeast.Animator.SetTrigger("AlreadyDead");

			trapUsable.CanBeUsed = false;
			pushableTable.SetActive(false);
		}

		if(isFirstVisitOnScene)
		{
			PlayNarrationSequence(1.5f, "CuteDoggie", "HeLooksHungry");

			firstVisitCutsceneCoroutine = StartCoroutine(CutSceneFirst());
			skipCutsceneCheckerCoroutine = StartCoroutine(SkipCutsceneChecker());
		}

		if(!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_JAILBIRD", ObjectID))
		{
			ScenesVisitedAchievementHelper.SaveVisitedScene();
		}
	}

	/// <summary>
	/// Adds a temporary Animator with the cutscene controller to the main camera, plays it after 3
	/// s for 10 s with the camera-view colliders off, then removes it and stops the skip checker.
	/// </summary>
	private IEnumerator CutSceneFirst()
	{
		GameManager.Instance.DisableUserControl();

		Animator cameraAnimator = Camera.main.gameObject.AddComponent<Animator>();
		cameraAnimator.runtimeAnimatorController = cutsceneAnimController;

		yield return new WaitForSeconds(3f);

		DisableCamViewColliders();

		cameraAnimator.SetTrigger("StartCutScene");

		yield return new WaitForSeconds(10f);

		GameManager.Instance.EnableUserControl();
		if(cameraAnimator != null)
		{
			Destroy(cameraAnimator);
		}

		EnableCamViewColliders();

		StopCoroutine(skipCutsceneCheckerCoroutine);

		yield return null;
	}

	/// <summary>
	/// Polls Skip each frame. On a skip during the cutscene, it stops the cutscene, restores the
	/// colliders and the default view, re-enables control and removes the camera Animator.
	/// </summary>
	private IEnumerator SkipCutsceneChecker()
	{
		while(!GameManager.Instance.Skip())
		{
			yield return null;
		}

		if(firstVisitCutsceneCoroutine != null)
		{
			Animator cameraAnimator = Camera.main.gameObject.GetComponent<Animator>();

			StopCoroutine(firstVisitCutsceneCoroutine);

			EnableCamViewColliders();
			camViewDefault.ForcedActivation();

			GameManager.Instance.EnableUserControl();

			if(cameraAnimator != null)
			{
				Destroy(cameraAnimator);
			}
		}

		yield return null;
	}

	#region SAVE/LOAD

	public override void LoadState()
	{
		base.LoadState();

		// Whenever a saved state exists, it must contain the "istableonspace" key, spelled as in
		// SaveStateToMemory.
		if(savedState != null)
		{
			isTableOnPlace = (bool)savedState["istableonspace"];
		}
	}

	public override void SaveStateToMemory()
	{
		base.SaveStateToMemory();

		currentState.Add("istableonspace", isTableOnPlace);

		GameState.SaveState(ObjectID, currentState);
	}

	#endregion

	#region OTHER
	public override void PlayerSelectedItemChanged()
	{
	}

	public override void InventoryModeOff()
	{
		base.InventoryModeOff();
	}

	public override void InventoryModeOn()
	{
		base.InventoryModeOn();
	}

	/// <summary>
	/// Only reacts to this scene's beast. It disables the trap, poses a DeathType 1 body like the
	/// dead load pose, stops every beast coroutine, and after 1.5 s gives a Bone if none is held.
	/// The same guard as in ApplyTrap keeps it to a single bone.
	/// </summary>
	public override void EnemyDied(EnemyBase enemy)
	{
		base.EnemyDied(enemy);

		if(enemy == skullBeast)
		{
			trapUsable.Deactivated = true;

			if(skullBeast.DeathType == 1)
			{
				LeanTween.rotateY(skullBeast.gameObject, 277f, 0.3f);
				LeanTween.move(skullBeast.gameObject, new Vector3(7.365f, jumpTargetToEatMeat.position.y, jumpTargetToEatMeat.position.z), 0.2f);
			}

			if(eatMeat != null)
			{
				StopCoroutine(eatMeat);
			}

			if(skullBeastPatrolling != null)
			{
				StopCoroutine(skullBeastPatrolling);
			}

			if(attackPlayerIfCan != null)
			{
				StopCoroutine(attackPlayerIfCan);
			}

			if(playerNearCell != null)
			{
				StopCoroutine(playerNearCell);
			}

			SuperInvoke.SuperInvoke.Run(() => 
			{ 
				if(!Player.Instance.HasPlayerItem(ItemCode.Bone))
				{
					Player.Instance.FoundNewInventoryItem(ItemCode.Bone); 
				}

			}, 1.5f);
		}
	}

	private void AchievementUnlock(string achievementID, float delay = 0)
	{
		StartCoroutine(DoAchievemenUnlock(delay, achievementID));
	}

	/// <summary>
	/// Waits out the delay and any narration, then unlocks the achievement only if it is still
	/// locked.
	/// </summary>
	private IEnumerator DoAchievemenUnlock(float delay, string achievementID)
	{
		yield return new WaitForSeconds(delay);

		while(IsNarrationPlaying())
		{
			yield return null;
		}

		if(!AchievementsManager.IsAchievementUnlocked(achievementID))
		{
			AchievementsManager.AchievementUnlocked(achievementID);
		}

		yield return null;
	}
	#endregion
}
