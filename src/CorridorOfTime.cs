/*
 * Runs a clock-face puzzle scene. A clock's minute and hour hands turn endlessly through
 * LeanTween, and two placed items change them: a watch flips the direction and a sand glass jumps
 * the hands forward, so the player can stop the hour hand on the winning hour. Inspecting the
 * clock starts a fullscreen puzzle, and HourState, restarted by CheckHourState, waits for the
 * minute hand to reach twelve before it wins, kills the player with a scythe, or in demon mode
 * plays a midnight sequence. Shared flags such as isInPuzzle, isClockReversed and isPuzzleSolved
 * tie the input handlers, tween methods and saved state together. On load,
 * ApplyStateAfterLoadedItems restores the hands or the pendulum, starts the clock and may run one
 * of two scripted dialogues.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using JacobGames.SuperInvoke;
using Rewired;

public class CorridorOfTime : SceneBase
{
	public GameObject minuteHand;

	public GameObject hourHand;

	public GameObject clockPendulumItem;

	public GameObject watchItemPuzzle;

	public GameObject sandGlassItemPuzzle;

	public GameObject crusaderGuidePrefab;

	public GameObject[] sceneChangersToLock;

	public Transform[] crusaderWaypoints;

	public UsableObject watchPuzzleUsable;

	public UsableObject sandGlassPuzzleUsable;

	public UsableObject clockPuzzleUsable;

	public UsableObject clockPendulumUsable;

	public AudioSource sandGlassSound;

	public AudioSource watchSound;

	public GameObject scythe;

	public CameraViewTriggerMultipleCollider camViewClockPuzzle;

	public CameraViewTriggerMultipleCollider defaultCamView;

	public CameraViewTriggerMultipleCollider crusaderCamView;

	public GameObject hourDetector;

	public GameObject sandGlassHint;

	public GameObject watchHint;

	[Space(10f)]
	[Header("Controller Input Only")]
	public GameObject controllerInputPuzzleCanvas;

	public GameObject contollerInputPuzzleWatchUsableBtnIcon;

	public GameObject controllerInputPuzzleSandGlassUsableBtnIcon;

	[Header("Fullscreen Puzzle Hint")]
	public GameObject puzzleHintCanvas;

	public TextMeshProUGUI puzzleHintTextLife;

	public TextMeshProUGUI puzzleHintTextDeath;

	public Transform walkFromPoint;

	public AudioClip tiktakkSoundClip;

	public AudioClip timeUpSoundClip;

	public AudioClip scytheSoundClip;

	public AudioClip keyFallenClip;

	public AudioClip watchUseSoundClip;

	public AudioClip sandGlassUseSoundClip;

	public float minuteRotX;

	private AudioSource tiktakkSound;

	private AudioSource timeUpSound;

	private AudioSource scytheSound;

	private AudioSource keyFallen;

	private AudioSource watchUseSound;

	private AudioSource sandGlassUseSound;

	private CrusaderGuide crusaderGuide;

	/// <summary>
	/// Remembers whether the ticking loop was audible when the inventory opened, so
	/// InventoryModeOff restarts it only in that case and a clock silenced by a win or time-up
	/// stays silent.
	/// </summary>
	private bool isClockSoundPlayingWhenInventoryOn = false;

	/// <summary>
	/// True while the hands run backwards; the watch toggles it, and PlusTenMinutes reads it to
	/// pick the jump direction.
	/// </summary>
	private bool isClockReversed = false;

	/// <summary>
	/// Set when the scythe sequence starts, so FullDeathHour does not start it a second time.
	/// </summary>
	private bool isTimeUp = false;

	private bool isPuzzleSolved = false;

	/// <summary>
	/// True from StartPuzzle until FullscreenPuzzleEnded; Update, PlayerSelectedItemChanged and
	/// InspectOrUseObject use it to decide whether item input acts on the clock.
	/// </summary>
	private bool isInPuzzle = false;

	/// <summary>
	/// Whether the watch and the sand glass have been placed on the clock; both are saved, so
	/// StartPuzzle shows the items again on a later attempt.
	/// </summary>
	private bool isWatchUsed = false;

	private bool isSandGlassUsed = false;

	private bool isInventoryOn = false;

	private bool isCutscenePlayed = false;

	/// <summary>
	/// Guards ShakeGameObject so only one shake coroutine runs; the coroutine clears it after
	/// restoring the transform.
	/// </summary>
	private bool shaking = false;

	private bool iHateThatManPlayed = false;

	/// <summary>
	/// Handle of the running HourState coroutine, kept so CheckHourState can stop the previous
	/// check before it starts a new one.
	/// </summary>
	private Coroutine hourState;

	/// <summary>
	/// HourState reads both values, but this class never writes them; it treats 6 as the winning
	/// hour, 9 and 12 as death hours and 666 as an immediate death check.
	/// </summary>
	public int HourHandTime { get; set; }

	public bool IsMinuteHandOnTwelve { get; set; }

	public override void Awake()
	{
		base.Awake();
		// Six AudioSources are added at runtime, one per clip; only the ticking loop repeats, the
		// rest are one-shots.
		tiktakkSound = base.gameObject.AddComponent<AudioSource>();
		tiktakkSound.clip = tiktakkSoundClip;
		tiktakkSound.loop = true;
		timeUpSound = base.gameObject.AddComponent<AudioSource>();
		timeUpSound.clip = timeUpSoundClip;
		scytheSound = base.gameObject.AddComponent<AudioSource>();
		scytheSound.clip = scytheSoundClip;
		keyFallen = base.gameObject.AddComponent<AudioSource>();
		keyFallen.clip = keyFallenClip;
		watchUseSound = base.gameObject.AddComponent<AudioSource>();
		watchUseSound.clip = watchUseSoundClip;
		sandGlassUseSound = base.gameObject.AddComponent<AudioSource>();
		sandGlassUseSound.clip = sandGlassUseSoundClip;
		DisablePlayerFlashbacking = true;
	}

	public override void Start()
	{
		base.Start();
		scythe.SetActive(false);
		// Routes every runtime-added source into the shared sound-effects mixer group.
		tiktakkSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
		timeUpSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
		scytheSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
		keyFallen.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
		watchUseSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
		sandGlassUseSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
	}

	public override void Update()
	{
		base.Update();
		// During the puzzle, the hint markers show only for items not yet placed, and the
		// fullscreen hint canvas hides while the inventory is open.
		if (isInPuzzle)
		{
			sandGlassHint.SetActive(!sandGlassItemPuzzle.activeSelf);
			watchHint.SetActive(!watchItemPuzzle.activeSelf);
			puzzleHintCanvas.SetActive(GameManager.Instance.IsFullscreenPuzzleHintOn && !isInventoryOn);
			if (Settings.IsControllerInput)
			{
				controllerInputPuzzleCanvas.SetActive(true);
				controllerInputPuzzleSandGlassUsableBtnIcon.SetActive(sandGlassItemPuzzle.activeSelf);
				contollerInputPuzzleWatchUsableBtnIcon.SetActive(watchItemPuzzle.activeSelf);
				// Controller buttons drive the placed items directly: the aiming action jumps the
				// clock with the sand glass and the shoot action flips it with the watch. Because
				// of the else-if, the sand glass wins when both are pressed in one frame, and
				// CanBeUsed with its one-second reset stops a held button from firing every frame.
				if (Player.Instance.GetInputAction("AimingModeOn") && sandGlassItemPuzzle.activeSelf)
				{
					if (sandGlassPuzzleUsable.CanBeUsed)
					{
						SandGlassPuzzleItemBeingUsed();
					}
				}
				else if (Player.Instance.GetInputAction("Shoot") && watchItemPuzzle.activeSelf && watchPuzzleUsable.CanBeUsed)
				{
					WatchPuzzleItemBeingUsed();
				}
			}
		}
		else
		{
			sandGlassHint.SetActive(false);
			watchHint.SetActive(false);
			controllerInputPuzzleCanvas.SetActive(false);
		}
	}

	/// <summary>
	/// Locks control for a 24-second narration, then marks it played and saves at once so it does
	/// not replay. It then returns control, starts the clock and offers the advisor bible hint.
	/// </summary>
	private IEnumerator IHateThatMan()
	{
		GameManager.Instance.DisableUserControl();
		Player.Instance.SetStand();
		Player.Instance.GetComponent<Animator>().SetInteger("Dialogue", 8);
		PlayNarrationSequence("Padre:IHateThisMan", "Padre:AmIRight", "Padre:LookAtMeNow");
		yield return new WaitForSeconds(24f);
		iHateThatManPlayed = true;
		SaveStateToMemory();
		Player.Instance.FireAnimatorTrigger("ResetToIdle");
		GameManager.Instance.EnableUserControl();
		NormalModeClock();
		ActivateAdvisorBible();
		GameState.SetPhraseAfterLeavingBenedictusDone();
		yield return null;
	}

	/// <summary>
	/// Crusader sequence of about nine seconds: it spawns the guide at the first waypoint, locks
	/// the listed exits, forces the crusader camera, narrates and lets the guide walk off. The
	/// persistent flag is written before the guide is destroyed, which keeps
	/// ApplyStateAfterLoadedItems from running this again and makes later visits lock the exits
	/// instead.
	/// </summary>
	private IEnumerator CrusaderDialogue()
	{
		SpawnCrusaderGuide();
		LockSceneChangers();
		GameManager.Instance.DisableUserControl();
		Player.Instance.TurnTo(crusaderGuide.gameObject);
		DisableCamViewColliders();
		crusaderCamView.gameObject.SetActive(true);
		crusaderCamView.ForcedActivation();
		yield return new WaitForSeconds(3f);
		PlayNarration("Crusader:ComeWithMe");
		yield return new WaitForSeconds(3f);
		Player.Instance.GetComponent<Animator>().SetInteger("Dialogue", 6);
		GameManager.Instance.EnableUserControl();
		crusaderGuide.StartToMove(0.5f);
		yield return new WaitForSeconds(3f);
		Player.Instance.PushToPersistentMemory("CrusaderDoneCorridorOfTime", true);
		Object.Destroy(crusaderGuide.gameObject, 0.5f);
		crusaderCamView.gameObject.SetActive(false);
		EnableCamViewColliders();
		yield return null;
	}

	private void LockSceneChangers()
	{
		GameObject[] array = sceneChangersToLock;
		foreach (GameObject gameObject in array)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Starts the clock running forward unless the puzzle is solved. Cancelling every tween first
	/// stops the previous direction and any jump in flight before new endless rotations are added.
	/// The minute hand turns once every 30 seconds and the hour hand once every 360 seconds, so the
	/// hour hand covers one twelfth of a turn for each minute-hand turn.
	/// </summary>
	private void NormalModeClock()
	{
		if (!isPuzzleSolved)
		{
			tiktakkSound.Play();
			LeanTween.cancelAll();
			LeanTween.reset();
			isClockReversed = false;
			// Turning the hour detector on here matters after PlusTenMinutes, which switches it
			// off for the jump.
			hourDetector.SetActive(true);
			Vector3 vector = new Vector3(0f, 0f, 360f);
			LeanTween.rotateAround(minuteHand, vector, 360f, 30f).setRepeat(-1);
			LeanTween.rotateAround(hourHand, vector, 360f, 360f).setRepeat(-1);
		}
	}

	/// <summary>
	/// Same as NormalModeClock but with the rotation axis negated, so both hands run backwards at
	/// the same speeds; the ticking sound is left as it is.
	/// </summary>
	private void ReverseModeClock()
	{
		if (!isPuzzleSolved)
		{
			LeanTween.cancelAll();
			LeanTween.reset();
			isClockReversed = true;
			hourDetector.SetActive(true);
			Vector3 vector = new Vector3(0f, 0f, -360f);
			LeanTween.rotateAround(minuteHand, vector, 360f, 30f).setRepeat(-1);
			LeanTween.rotateAround(hourHand, vector, 360f, 360f).setRepeat(-1);
		}
	}

	/// <summary>
	/// Both hands spin fast in the current direction, the minute hand at one turn per 2 seconds and
	/// the hour hand at one turn per 24 seconds, which keeps the 12:1 ratio. The spin is cancelled
	/// after 1.2 seconds, before either hand finishes its turn, so the hands land ahead of where
	/// they were. The hour detector stays off during the jump.
	/// </summary>
	private void PlusTenMinutes()
	{
		LeanTween.cancelAll();
		hourDetector.SetActive(false);
		float delay = 1.2f;
		if (isClockReversed)
		{
			Vector3 axis = new Vector3(0f, 0f, -360f);
			LeanTween.rotateAround(minuteHand, axis, 360f, 2f);
			LeanTween.rotateAround(hourHand, axis, 360f, 24f);
			// After the jump the clock resumes in whichever direction it runs then (the watch may
			// have turned it meanwhile), which also turns the hour detector back on.
			SuperInvoke.Run(delegate
			{
				LeanTween.cancelAll();
				if (isClockReversed) ReverseModeClock(); else NormalModeClock();
			}, delay);
		}
		else
		{
			Vector3 axis2 = new Vector3(0f, 0f, 360f);
			LeanTween.rotateAround(minuteHand, axis2, 360f, 2f);
			LeanTween.rotateAround(hourHand, axis2, 360f, 24f);
			SuperInvoke.Run(delegate
			{
				LeanTween.cancelAll();
				if (isClockReversed) ReverseModeClock(); else NormalModeClock();
			}, delay);
		}
	}

	/// <summary>
	/// Death check used when HourHandTime is 666; in demon mode it does nothing.
	/// </summary>
	private void RightPartOfClock()
	{
		if (!Player.Instance.IsDemonMode)
		{
			TimeIsUp();
		}
	}

	/// <summary>
	/// Runs once: it stops the clock and the ticking and removes and deactivates both puzzle items.
	/// Two seconds later it ends the fullscreen puzzle and drops the pendulum item with a sound.
	/// The achievement is requested after 3 seconds and also waits for any narration to finish.
	/// </summary>
	private void WinHour()
	{
		if (!isPuzzleSolved)
		{
			LeanTween.cancelAll();
			isPuzzleSolved = true;
			tiktakkSound.Stop();
			sandGlassItemPuzzle.SetActive(false);
			watchItemPuzzle.SetActive(false);
			watchPuzzleUsable.Deactivated = true;
			sandGlassPuzzleUsable.Deactivated = true;
			SuperInvoke.Run(delegate
			{
				GameManager.Instance.EndFullScreenPuzzle();
				clockPendulumItem.SetActive(true);
				clockPendulumUsable.CanBeUsed = true;
				keyFallen.Play();
			}, 2f);
			AchievementUnlock("ACH_JUST_IN_TIME", 3f);
		}
	}

	/// <summary>
	/// In normal mode the scythe death runs at most once, guarded by isTimeUp; in demon mode the
	/// midnight sequence starts instead each time this is reached.
	/// </summary>
	private void FullDeathHour()
	{
		if (!isTimeUp && !Player.Instance.IsDemonMode)
		{
			TimeIsUp();
		}
		if (Player.Instance.IsDemonMode)
		{
			StartCoroutine(DevilModeMidnight());
		}
	}

	/// <summary>
	/// Restarts the hour check; any earlier HourState still waiting for the minute hand is stopped,
	/// so only the latest request is judged.
	/// </summary>
	public void CheckHourState()
	{
		if (hourState != null)
		{
			StopCoroutine(hourState);
		}
		hourState = StartCoroutine(HourState());
	}

	/// <summary>
	/// The 666 case is handled at once, before the wait; other hours are judged only once
	/// IsMinuteHandOnTwelve is true. For example, 6 at the top of the hour calls WinHour, 9 or 12
	/// calls FullDeathHour, and any other value ends the check with no effect.
	/// </summary>
	private IEnumerator HourState()
	{
		if (HourHandTime == 666)
		{
			RightPartOfClock();
		}
		while (!IsMinuteHandOnTwelve)
		{
			yield return null;
		}
		Debug.Log($"The time is exactly: {HourHandTime}");
		if (HourHandTime == 12 || HourHandTime == 9)
		{
			FullDeathHour();
		}
		else if (HourHandTime == 6)
		{
			WinHour();
		}
		yield return null;
	}

	/// <summary>
	/// Demon-mode ending instead of the scythe: it turns off the detector, plays the time-up sound
	/// and a narration, ends the puzzle after 4 seconds and returns the player to normal mode 2
	/// seconds after that.
	/// </summary>
	private IEnumerator DevilModeMidnight()
	{
		hourDetector.SetActive(false);
		timeUpSound.Play();
		PlayNarration("IDontWantToOutrunYou", 1f);
		yield return new WaitForSeconds(4f);
		GameManager.Instance.EndFullScreenPuzzle();
		yield return new WaitForSeconds(2f);
		Player.Instance.SwitchToNormalMode();
		yield return null;
	}

	/// <summary>
	/// Timeline from the call: the tweens stop and the puzzle closes at once. At 1 second the
	/// scythe appears with its sound and hits for 1000 unless the player is in demon mode. At 1.5
	/// seconds FullscreenPuzzleEnded restores the default camera and saves.
	/// </summary>
	private void TimeIsUp()
	{
		isTimeUp = true;
		LeanTween.cancelAll();
		GameManager.Instance.EndFullScreenPuzzle();
		SuperInvoke.Run(delegate
		{
			FullscreenPuzzleEnded();
		}, 1.5f);
		tiktakkSound.Stop();
		timeUpSound.Play();
		SuperInvoke.Run(delegate
		{
			scythe.SetActive(true);
			scytheSound.Play();
			if (!Player.Instance.IsDemonMode)
			{
				Player.Instance.GetHit(1000, scythe);
			}
		}, 1f);
	}

	/// <summary>
	/// Fills the hint texts and shows items placed on an earlier attempt, with their clickable
	/// usables only for mouse input, since a controller uses the button icons in Update. It then
	/// walks the player back, swaps to the puzzle camera and enables item use; isInPuzzle is set
	/// last.
	/// </summary>
	private void StartPuzzle()
	{
		GameManager.Instance.GetInGameCanvas().EnableHintOnOffToggleButton();
		puzzleHintTextLife.text = TextAssetsManager.GetText("ClockPuzzleHintLife");
		puzzleHintTextDeath.text = TextAssetsManager.GetText("ClockPuzzleHintEnd");
		if (isSandGlassUsed)
		{
			sandGlassItemPuzzle.SetActive(true);
			sandGlassPuzzleUsable.gameObject.SetActive(!Settings.IsControllerInput);
		}
		if (isWatchUsed)
		{
			watchItemPuzzle.SetActive(true);
			watchPuzzleUsable.gameObject.SetActive(!Settings.IsControllerInput);
		}
		StartCoroutine(WalkBack());
		defaultCamView.gameObject.SetActive(false);
		camViewClockPuzzle.gameObject.SetActive(true);
		camViewClockPuzzle.ForcedActivation();
		// Item sounds do not play on activation during the puzzle; FullscreenPuzzleEnded turns
		// this back on.
		sandGlassSound.playOnAwake = false;
		watchSound.playOnAwake = false;
		sandGlassPuzzleUsable.CanBeUsed = true;
		watchPuzzleUsable.CanBeUsed = true;
		GameManager.Instance.StartFullScreenPuzzle();
		PlayNarrationSequence(1f, "ThisClockCanStrike1", "ThisClockCanStrike2", "ThisClockCanStrike3");
		isInPuzzle = true;
	}

	public override void InspectOrUseObject(GameObject selectedObject)
	{
		base.InspectOrUseObject(selectedObject);
		// The first click on the clock starts the puzzle. During the puzzle, a selected watch or
		// sand clock is taken from the inventory and placed. After solving, only a narration
		// plays.
		if (selectedObject == clockPuzzleUsable.gameObject)
		{
			if (!isPuzzleSolved)
			{
				if (!isInPuzzle)
				{
					StartPuzzle();
				}
				else
				{
					if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Watch))
					{
						Player.Instance.Inventory.RemoveSelectedItem();
						watchItemPuzzle.SetActive(true);
						watchPuzzleUsable.gameObject.SetActive(true);
						isWatchUsed = true;
						if (Player.Instance.GetControllerVibration.enabled)
						{
							Player.Instance.GetControllerVibration.DoVibration(true, true, 0.1f, 0.3f);
						}
					}
					else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.SandClock))
					{
						Player.Instance.Inventory.RemoveSelectedItem();
						sandGlassItemPuzzle.SetActive(true);
						sandGlassPuzzleUsable.gameObject.SetActive(true);
						isSandGlassUsed = true;
						if (Player.Instance.GetControllerVibration.enabled)
						{
							Player.Instance.GetControllerVibration.DoVibration(true, true, 0.1f, 0.3f);
						}
					}
					else
					{
						PlayWrongItemUsePhrase();
					}
				}
			}
			else
			{
				PlayNarration("EvenABrokenClock");
			}
		}
		// These are separate ifs, so a click on a placed item is still handled when the clock
		// branch above does not match it.
		if (selectedObject == watchPuzzleUsable.gameObject)
		{
			WatchPuzzleItemBeingUsed();
		}
		if (selectedObject == sandGlassPuzzleUsable.gameObject)
		{
			SandGlassPuzzleItemBeingUsed();
		}
		else if (selectedObject == clockPendulumUsable.gameObject)
		{
			clockPendulumUsable.Deactivated = true;
			SuperInvoke.Run(delegate
			{
				Player.Instance.FoundNewInventoryItem(ItemCode.ClockPendulumDeformed);
				clockPendulumItem.SetActive(false);
			}, clockPendulumUsable.UseDelay());
			PlayNarration("ThisClockPendulum", clockPendulumUsable.UseDelay() + 0.5f);
		}
	}

	/// <summary>
	/// Moves the player to walkFromPoint before the puzzle view: it waits for any use animation,
	/// gives the nav agent one second to walk, then stops and faces the clock. With direct
	/// character movement the agent is turned on only for this walk.
	/// </summary>
	private IEnumerator WalkBack()
	{
		Player.Instance.IsPreparingToAdjustPosition = true;
		if (Player.Instance.IsDirectCharacterMovement)
		{
			Player.Instance.GetAgent().enabled = true;
		}
		Player.Instance.GetAgent().ResetPath();
		while (Player.Instance.IsUsingAnimIsRunning)
		{
			yield return null;
		}
		Player.Instance.SetAgentDestinationPos(walkFromPoint.transform.position);
		yield return new WaitForSeconds(1f);
		Player.Instance.GetAgent().ResetPath();
		Player.Instance.TurnTo(clockPuzzleUsable.gameObject);
		Player.Instance.IsPreparingToAdjustPosition = false;
		if (Player.Instance.IsDirectCharacterMovement)
		{
			Player.Instance.GetAgent().enabled = false;
		}
		yield return null;
	}

	/// <summary>
	/// Toggles the direction through the clock methods, which also cancel every tween, including a
	/// running sand-glass jump, then spins the watch once. Use is blocked for one second.
	/// </summary>
	private void WatchPuzzleItemBeingUsed()
	{
		if (!isClockReversed)
		{
			ReverseModeClock();
		}
		else
		{
			NormalModeClock();
		}
		LeanTween.rotateAround(watchItemPuzzle, Vector3.up, 360f, 0.7f).setEaseSpring();
		watchPuzzleUsable.CanBeUsed = false;
		if (!watchUseSound.isPlaying)
		{
			watchUseSound.Play();
		}
		SuperInvoke.Run(delegate
		{
			watchPuzzleUsable.CanBeUsed = true;
		}, 1f);
		if (Player.Instance.GetControllerVibration.enabled)
		{
			Player.Instance.GetControllerVibration.DoVibration(false, true, 0.3f, 0.5f);
		}
	}

	/// <summary>
	/// Jumps the clock and shakes the item, then blocks use for one second. A shake of 0.7 with a
	/// fade point of 0.5 lasts about one second, so it may still be fading when the glass is usable
	/// again; ShakeGameObject ignores a new request until it ends.
	/// </summary>
	private void SandGlassPuzzleItemBeingUsed()
	{
		PlusTenMinutes();
		ShakeGameObject(sandGlassItemPuzzle, 0.7f, 0.5f);
		sandGlassPuzzleUsable.CanBeUsed = false;
		if (!sandGlassUseSound.isPlaying)
		{
			sandGlassUseSound.Play();
		}
		SuperInvoke.Run(delegate
		{
			sandGlassPuzzleUsable.CanBeUsed = true;
		}, 1f);
		if (Player.Instance.GetControllerVibration.enabled)
		{
			Player.Instance.GetControllerVibration.DoVibration(true, false, 0.3f, 0.5f);
		}
	}

	/// <summary>
	/// Shakes at full strength, with up to 0.01 units of random offset and 2 degrees of random
	/// tilt, until decreasePoint seconds pass. It then resets the counter and fades both to zero
	/// over another decreasePoint seconds and stops. With 0.7 and 0.5 the fade starts near 0.5 s
	/// and ends near 1.0 s; the total duration ends the shake only if decreasePoint is not reached
	/// first. The 2D variant keeps z and tilts only about the z axis.
	/// </summary>
	private IEnumerator ShakeGameObjectCOR(GameObject objectToShake, float totalShakeDuration, float decreasePoint, bool objectIs2D = false)
	{
		Transform origin = objectToShake.transform;
		Vector3 defaultPosition = origin.position;
		Quaternion defaultRotation = origin.rotation;
		float counter = 0f;
		while (counter < totalShakeDuration)
		{
			counter += Time.deltaTime;
			float decreaseSpeed = 0.01f;
			float decreaseAngle = 2f;
			if (objectIs2D)
			{
				Vector3 a = defaultPosition + Random.insideUnitSphere * decreaseSpeed;
				a.z = defaultPosition.z;
				origin.position = a;
				origin.rotation = defaultRotation * Quaternion.AngleAxis(Random.Range(-2f, 2f), new Vector3(0f, 0f, 1f));
			}
			else
			{
				origin.position = defaultPosition + Random.insideUnitSphere * decreaseSpeed;
				origin.rotation = defaultRotation * Quaternion.AngleAxis(Random.Range(-2f, 2f), new Vector3(1f, 1f, 1f));
			}
			yield return null;
			if (counter >= decreasePoint)
			{
				counter = 0f;
				while (counter <= decreasePoint)
				{
					counter += Time.deltaTime;
					decreaseSpeed = Mathf.Lerp(0.01f, 0f, counter / decreasePoint);
					decreaseAngle = Mathf.Lerp(2f, 0f, counter / decreasePoint);
					if (objectIs2D)
					{
						Vector3 a2 = defaultPosition + Random.insideUnitSphere * decreaseSpeed;
						a2.z = defaultPosition.z;
						origin.position = a2;
						origin.rotation = defaultRotation * Quaternion.AngleAxis(Random.Range(0f - decreaseAngle, decreaseAngle), new Vector3(0f, 0f, 1f));
					}
					else
					{
						origin.position = defaultPosition + Random.insideUnitSphere * decreaseSpeed;
						origin.rotation = defaultRotation * Quaternion.AngleAxis(Random.Range(0f - decreaseAngle, decreaseAngle), new Vector3(1f, 1f, 1f));
					}
					yield return null;
				}
				break;
			}
		}
		origin.position = defaultPosition;
		origin.rotation = defaultRotation;
		shaking = false;
	}

	private void ShakeGameObject(GameObject objectToShake, float shakeDuration, float decreasePoint, bool objectIs2D = false)
	{
		if (!shaking)
		{
			shaking = true;
			StartCoroutine(ShakeGameObjectCOR(objectToShake, shakeDuration, decreasePoint, objectIs2D));
		}
	}

	/// <summary>
	/// Selecting the watch or sand clock in the inventory during the puzzle places it right away,
	/// like using it on the clock but without vibration.
	/// </summary>
	public override void PlayerSelectedItemChanged()
	{
		if (!isInPuzzle)
		{
			return;
		}
		if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Watch))
		{
			Player.Instance.Inventory.RemoveSelectedItem();
			watchItemPuzzle.SetActive(true);
			watchPuzzleUsable.gameObject.SetActive(true);
			isWatchUsed = true;
		}
		else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.SandClock))
		{
			Player.Instance.Inventory.RemoveSelectedItem();
			sandGlassItemPuzzle.SetActive(true);
			sandGlassPuzzleUsable.gameObject.SetActive(true);
			isSandGlassUsed = true;
		}
	}

	/// <summary>
	/// Restores the default camera, hides the puzzle items and their usables, lets item sounds play
	/// on activation again and saves. isWatchUsed and isSandGlassUsed stay set, so the next
	/// StartPuzzle shows the items again.
	/// </summary>
	public override void FullscreenPuzzleEnded()
	{
		camViewClockPuzzle.gameObject.SetActive(false);
		defaultCamView.gameObject.SetActive(true);
		defaultCamView.ForcedActivation();
		sandGlassItemPuzzle.SetActive(false);
		watchItemPuzzle.SetActive(false);
		sandGlassPuzzleUsable.gameObject.SetActive(false);
		watchPuzzleUsable.gameObject.SetActive(false);
		sandGlassSound.playOnAwake = true;
		watchSound.playOnAwake = true;
		isInPuzzle = false;
		puzzleHintCanvas.SetActive(false);
		SaveStateToMemory();
	}

	private void SpawnCrusaderGuide()
	{
		GameObject gameObject = Object.Instantiate(crusaderGuidePrefab, crusaderWaypoints[0].transform.position, crusaderGuidePrefab.transform.rotation);
		if (gameObject != null)
		{
			crusaderGuide = gameObject.GetComponent<CrusaderGuide>();
			crusaderGuide.point = crusaderWaypoints;
			crusaderGuide.moveOnStart = false;
		}
	}

	/// <summary>
	/// Ticking pauses while the inventory is open, and Update hides the hint canvas through
	/// isInventoryOn.
	/// </summary>
	public override void InventoryModeOn()
	{
		base.InventoryModeOn();
		isClockSoundPlayingWhenInventoryOn = tiktakkSound.isPlaying;
		tiktakkSound.Stop();
		isInventoryOn = true;
	}

	public override void InventoryModeOff()
	{
		base.InventoryModeOff();
		if (isClockSoundPlayingWhenInventoryOn)
		{
			tiktakkSound.Play();
		}
		isInventoryOn = false;
	}

	/// <summary>
	/// Adds this scene's flags to the base state; the keys must match those read back in LoadState.
	/// </summary>
	public override void SaveStateToMemory()
	{
		base.SaveStateToMemory();
		currentState.Add("PuzzleSolved", isPuzzleSolved);
		currentState.Add("HourDetector", hourDetector.activeSelf);
		currentState.Add("WatchUsed", isWatchUsed);
		currentState.Add("SandGlassUsed", isSandGlassUsed);
		currentState.Add("IHateThatMan", iHateThatManPlayed);
		GameState.SaveState(ObjectID, currentState);
	}

	/// <summary>
	/// Reads back the keys written by SaveStateToMemory when a saved state exists; otherwise the
	/// field defaults stay.
	/// </summary>
	public override void LoadState()
	{
		base.LoadState();
		if (savedState != null)
		{
			isPuzzleSolved = (bool)savedState["PuzzleSolved"];
			hourDetector.SetActive((bool)savedState["HourDetector"]);
			isWatchUsed = (bool)savedState["WatchUsed"];
			isSandGlassUsed = (bool)savedState["SandGlassUsed"];
			iHateThatManPlayed = (bool)savedState["IHateThatMan"];
		}
	}

	/// <summary>
	/// A solved clock gets its hands snapped to fixed angles with zero-duration tweens. An unsolved
	/// clock hides the pendulum, as does a pendulum already taken, and the pendulum is usable only
	/// while it is visible.
	/// </summary>
	protected override void ApplyStateAfterLoadedItems()
	{
		base.ApplyStateAfterLoadedItems();
		if (isPuzzleSolved)
		{
			LeanTween.rotateX(hourHand, 180f, 0f);
			LeanTween.rotateX(minuteHand, 0f, 0f);
		}
		else
		{
			clockPendulumItem.SetActive(false);
		}
		if (clockPendulumUsable.Deactivated)
		{
			clockPendulumItem.SetActive(false);
		}
		clockPendulumUsable.CanBeUsed = clockPendulumItem.activeSelf;
		// The monologue runs only on arrival from Map_Office when neither it, the bolt dialogue
		// nor the Benedictus phrase has happened yet, and it starts the clock itself at its end.
		// Otherwise the clock starts now; NormalModeClock does nothing once the puzzle is solved.
		if (PersistentStateHelper.PreviousSceneName == "Map_Office" && !iHateThatManPlayed && Player.Instance.GetFromPersistentMemory("BoltDialogEnded") == null && !GameState.IsPhraseAfterLeavingBenedictusDone())
		{
			StartCoroutine(IHateThatMan());
		}
		else
		{
			NormalModeClock();
		}
		// The crusader sequence runs after the bolt dialogue has ended and until the crusader flag
		// is set; after that, each visit locks the exits instead.
		if (Player.Instance.GetFromPersistentMemory("CrusaderDoneCorridorOfTime") == null && Player.Instance.GetFromPersistentMemory("BoltDialogEnded") != null)
		{
			DisablePlayerFlashbacking = true;
			StartCoroutine(CrusaderDialogue());
		}
		if (Player.Instance.GetFromPersistentMemory("CrusaderDoneCorridorOfTime") != null)
		{
			DisablePlayerFlashbacking = true;
			LockSceneChangers();
		}
		if (isFirstVisitOnScene)
		{
			PlayNarration("TimeIsAlmostUp", 1.5f);
		}
	}

	public override void AdvisorBibleHintHasBeenRead()
	{
		CancelAdvisorBible();
	}

	/// <summary>
	/// Shows the use cursor only over the clock, and only when the selected item is the sand clock
	/// or the watch.
	/// </summary>
	public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
	{
		if (usableObject == clockPuzzleUsable)
		{
			if (!Player.Instance.IsSelectedItemCodeEquals(ItemCode.SandClock))
			{
				return Player.Instance.IsSelectedItemCodeEquals(ItemCode.Watch);
			}
			return true;
		}
		return false;
	}

	private void AchievementUnlock(string achievementID, float delay = 0f)
	{
		StartCoroutine(DoAchievemenUnlock(delay, achievementID));
	}

	/// <summary>
	/// Waits the delay, then waits for any narration to finish, and unlocks the achievement only if
	/// it is not already unlocked.
	/// </summary>
	private IEnumerator DoAchievemenUnlock(float delay, string achievementID)
	{
		yield return new WaitForSeconds(delay);
		while (IsNarrationPlaying())
		{
			yield return null;
		}
		if (!AchievementsManager.IsAchievementUnlocked(achievementID))
		{
			AchievementsManager.AchievementUnlocked(achievementID);
		}
		yield return null;
	}
}
