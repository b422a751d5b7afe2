/*
 * Runs the dining-room scene: a recurring storm that blows the windows open and puts out the
 * lights, zombies that stay calm in the light and attack in the dark, candle and pickup
 * interactions, and a wardrobe puzzle that ends the storm. Awake creates the two looping audio
 * sources, and Start routes them to the effects mixer, plays them and starts the Storm coroutine.
 * Update compares light state with the previous frame, switches the zombies between freezing and
 * attacking, and eases rain and sound toward open-window or closed-window levels. The window-close
 * time, the first-lights-out flag and the plot-solved flag are shared between Storm, Update and
 * the interaction handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JacobGames.SuperInvoke;

public class DiningRoom : SceneBase
{
	public Door EntryDoor1_1; // Corridor
	public Door EntryDoor1_2; // Corridor  
	public Door EntryDoor2_1; // Library
	public Door EntryDoor2_2; // Library  

	public GameObject door1;
	public GameObject door2;
	public GameObject candleLight1;
	public GameObject candleLight2;
	public GameObject candleLight3;
	public GameObject dirLight;
	public GameObject candle1;
	public GameObject candle2;
	public GameObject candle3;

	public GameObject windowCloseHelper;

	public GameObject wardrobe;

	public Door leftWindow;
	public Door rightWindow;
	public CameraFilterPack_Atmosphere_Rain rainEffect;

	public GameObject flashingDirLight;


	public Zombie zombie1;
	public Zombie zombie2;
	public Zombie zombie3;
	public Zombie zombie4;
	public Zombie zombie5;


	public UsableObject ammoUsable;
	public GameObject ammoObject;
	public UsableObject super8CapUsable;
	public GameObject super8CapItem;
	public UsableObject cabinet1Usable;
	public UsableObject cabinet2Usable;
	public UsableObject chickenUsable;
	public GameObject chickenItem;

	public GameObject[] wardrobePusable;


	public RuntimeAnimatorController cutsceneAnimController;
	public CameraViewTriggerMultipleCollider fullViewCam;

	public bool stopStorm;

	/// <summary>
	/// Holds last frame's light state, so Update reacts only when the light turns on or off.
	/// </summary>
	bool isLightOn = false;
	/// <summary>
	/// Set when the player closes the windows; after the first lights-out, Storm waits until more
	/// than 40 s have passed since this time.
	/// </summary>
	float lastWindowCloseTime = 0;
	float lastFlashTime;
	/// <summary>
	/// Once any zombie has taken damage this stays true, and turning a light back on no longer
	/// calms the zombies.
	/// </summary>
	bool anEnemyGotHit;
	/// <summary>
	/// Set by the first DelayedLightsOut; it changes Storm's timing rule and lets FreezeZombies
	/// make standing zombies bite on the floor.
	/// </summary>
	bool firstLightsOutHappened;

	List<Zombie> allZombies;

	FoggyLight middleCandleFoggyLight;

	AudioSource stormSound;
	AudioSource windSound;


	public AudioClip stormSoundClip;
	public AudioClip windSoundClip;

	Coroutine firstVisitCutsceneCoroutine;
	Coroutine skipCutsceneCheckerCoroutine;

	/// <summary>
	/// Shared by both door pairs: after either pair is opened, clicks on either door do nothing.
	/// </summary>
	bool disableDoorActions;

	bool isPlotSolved;

	public override void Awake()
	{
		base.Awake();

		if (!GameState.IsGameLoaded)
		{
			// An empty previous-scene name is handled like arriving from the corridor, so the
			// corridor doors start open and the narration plays.
			if (PersistentStateHelper.PreviousSceneName == "Map_CorridorToDiningRoom" || PersistentStateHelper.PreviousSceneName == string.Empty)
            {
				EntryDoor1_1.isInitiallyOpened = true;
				EntryDoor1_2.isInitiallyOpened = true;

				PlayNarration("TheseZombiesAreBadlyBurnt", 2);
			}
				

			if (PersistentStateHelper.PreviousSceneName == "Map_Library_1")
			{
				EntryDoor2_1.isInitiallyOpened = true;
				EntryDoor2_2.isInitiallyOpened = true;
			}
		}

		// The sources are only created here; Start assigns their mixer group and starts playback.
		stormSound = this.gameObject.AddComponent<AudioSource>();
		stormSound.clip = stormSoundClip;
		stormSound.loop = true;

		windSound = this.gameObject.AddComponent<AudioSource>();
		windSound.clip = windSoundClip;
		windSound.loop = true;

	}

	public override void Start()
	{
		base.Start();

		stormSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
		windSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		if (!GameState.IsGameLoaded)
		{
			// The doors set open in Awake close half a second after entering; on a loaded game
			// they are left as loaded.
			SuperInvoke.Run(() =>
			{
				EntryDoor1_1.Close();
				EntryDoor1_2.Close();
				EntryDoor2_1.Close();
				EntryDoor2_2.Close();
			}, 0.5F);
		}

		StartCoroutine(Storm());

		allZombies = new List<Zombie>();
		allZombies.Add(zombie1);
		allZombies.Add(zombie2);
		allZombies.Add(zombie3);
		allZombies.Add(zombie4);
		allZombies.Add(zombie5);

		// Taken from the middle candle's object even when that candle is unlit, so Update can
		// always set its intensity.
		middleCandleFoggyLight = candleLight2.GetComponentInChildren<FoggyLight>();


		// These starting volumes match the closed-window targets that Update eases toward.
		stormSound.volume = 0.4F;
		stormSound.Play();

		windSound.volume = 0.1F;
		windSound.Play();

		MusicManager.Instance.SetBgMusicVolume(0.3f);
	}

	protected override void ApplyStateAfterLoadedItems()
	{
		base.ApplyStateAfterLoadedItems();

		if(ammoUsable.Deactivated)
        {
			ammoObject.SetActive(false);
        }

		if (super8CapUsable.Deactivated)
		{
			super8CapItem.SetActive(false);
		}

		if(chickenUsable.Deactivated)
        {
			chickenItem.SetActive(false);
        }

		if (MusicManager.Instance.IsCombatThemePlaying())
		{
			MusicManager.Instance.FadeOutAndStopCombatThemeMusic();
			MusicManager.Instance.PlayInGameBgMusic();
		}

		// The cutscene and the skip checker run side by side, and each one stops the other, so
		// only one of them gives control back.
		if (isFirstVisitOnScene)
		{
			firstVisitCutsceneCoroutine = StartCoroutine(CutSceneFirst());
			skipCutsceneCheckerCoroutine = StartCoroutine(SkipCutsceneChecker());
		}

		// isPlotSolved comes from the saved state read in LoadState; hiding the two pushable
		// objects keeps the finished puzzle from being redone.
		if (isPlotSolved)
		{
			wardrobePusable[0].SetActive(false);
			wardrobePusable[1].SetActive(false);
		}
	}

	IEnumerator CutSceneFirst()
	{

		// The Animator is added to the main camera only for this cutscene and is destroyed at the
		// end by whichever path finishes first.
		Animator camAnim = Camera.main.gameObject.AddComponent<Animator>();
		camAnim.runtimeAnimatorController = cutsceneAnimController;

		DisableCamViewColliders();

		GameManager.Instance.DisableUserControl();
		camAnim.SetTrigger("StartCutScene");

		yield return new WaitForSeconds(5.5F);

		GameManager.Instance.EnableUserControl();

		if (camAnim != null)
        {
			Destroy(camAnim);
        }

		EnableCamViewColliders();
		// The cutscene ended normally, so the skip checker is stopped and cannot restore control a
		// second time.
		StopCoroutine(skipCutsceneCheckerCoroutine);
		yield return null;
	}

	IEnumerator SkipCutsceneChecker()
	{
		// Checks every frame until the skip input is reported.
		while (!GameManager.Instance.Skip())
		{
			yield return null;
		}

		if (firstVisitCutsceneCoroutine != null)
		{
			Animator camAnim = Camera.main.gameObject.GetComponent<Animator>();
			StopCoroutine(firstVisitCutsceneCoroutine);
			EnableCamViewColliders();
			// Unlike the normal ending, a skip forces the full-room camera view, because the
			// animated camera was stopped partway through.
			fullViewCam.ForcedActivation();
			GameManager.Instance.EnableUserControl();

			if (camAnim != null)
			{
				Destroy(camAnim);
			}
		}

		yield return null;
	}



	IEnumerator Storm()
	{
		// The first gust comes no sooner than 30 s after the scene starts; after that the
		// condition is checked every 30 s.
		yield return new WaitForSeconds(30F);

		while (!stopStorm)
		{
			// Before the first lights-out, every pass blows the windows open. After it, a pass
			// does so only when 40 s have passed since the last close: with a close at t=100, the
			// pass at 130 skips (30 s) and the pass at 160 fires (60 s). lastWindowCloseTime
			// starts at 0, so windows that were never closed reopen on the next pass.
			if (!firstLightsOutHappened || Time.time - lastWindowCloseTime > 40)
			{
				// A wardrobe pushed past x=2 blocks the windows and stops every later gust.
				if (!IsWardrobeAtPositionToStopStorm())
				{
					StartCoroutine(ChangeCamViewToFull());

					// The camera switches to the full view first, so the player sees the windows
					// burst open 2 s later.
					yield return new WaitForSeconds(2F);

					leftWindow.OpenHard();
					rightWindow.OpenHard();

					// Only now can the player close the windows again; closing them turns this
					// back off.
					windowCloseHelper.GetComponent<UsableObject>().CanBeUsed = true;

					WindowOpened();

					if (Player.Instance.GetControllerVibration.enabled)
					{
						Player.Instance.GetControllerVibration.DoVibration(true, true, 0.4F, 0.4F);
					}

					PlayNarration("GodLordTheWind", 1F);
				}
				
			}			

			yield return new WaitForSeconds(30F);
		}
	}

	void WindowOpened()
	{
		// Called by name through Invoke, so renaming DelayedLightsOut breaks the lights-out
		// silently. The 1 s delay lets the opening play before the room goes dark.
		Invoke("DelayedLightsOut", 1F);
	}

	IEnumerator ChangeCamViewToFull()
	{
		DisableCamViewColliders();
		fullViewCam.gameObject.SetActive(true);
		fullViewCam.ForcedActivation();


		// Polled every 4 s, so the full view stays for at least one 4 s wait if the window is
		// still closed when this starts.
		while (!leftWindow.IsOpened)
			yield return new WaitForSeconds(4F);

		fullViewCam.DeActivateThis();
		fullViewCam.gameObject.SetActive(false);
		EnableCamViewColliders();

		yield return null;
	}

	void DelayedLightsOut()
	{
		// Putting out the torch and all three candles makes Update see darkness, which sets the
		// zombies attacking.
		Player.Instance.TorchLightOutTillNextUse();
		candleLight1.SetActive(false);
		candleLight2.SetActive(false);
		candleLight3.SetActive(false);

		if (!firstLightsOutHappened)
		{
			firstLightsOutHappened = true;
			candleLight1.SetActive(false);
			candleLight2.SetActive(false);
			candleLight3.SetActive(false);
		}
	}

	/// <summary>
	/// Sends every living zombie after the player. Sitting zombies stand up first and attack 2 s
	/// later; null entries are skipped.
	/// </summary>
	void AttackPlayer()
	{


		foreach (Zombie z in allZombies)
        {
            if (z != null && z.IsAlive)
            {
				z.IgnorePlayer = false;
                if (z.IsSitting)
                {
					z.StandUp();
					z.DelayedAttackPlayer(2F);
                }
                else
                {
					z.AttackPlayer();
				}
                
			}
				
		}
	}

	/// <summary>
	/// Makes living zombies ignore the player. Before the first lights-out they only ignore the
	/// player; after it, standing ones drop to biting on the floor, and seated ones stay seated.
	/// </summary>
	void FreezeZombies()
	{
		foreach (Zombie z in allZombies)
		{
			if (z != null && z.IsAlive)
			{
				z.IgnorePlayer = true;

				if (firstLightsOutHappened)
                {
                    if (!z.IsSitting)
                    {
						z.StartBitingOnFloor();
					}	
                }
			}
		}
	}

	public override void Update()
	{
		base.Update();

		// The room counts as lit if any candle burns or the player is using a light.
		if (candleLight1.activeSelf || candleLight2.activeSelf || candleLight3.activeSelf || Player.Instance.IsUsingLight())
		{
			if (!isLightOn)
			{
				isLightOn = true;
				GameManager.Instance.DeactivateCursorLight();

				// Light calms the zombies only while none has been hurt; after a hit, light also
				// triggers an attack.
				if (!anEnemyGotHit)
				{
					FreezeZombies();
				}
				else
				{
					AttackPlayer();
				}
			}

		}
		else
		{
			if (isLightOn)
			{
				isLightOn = false;
				GameManager.Instance.ActivateCursorLight();

			
				// Darkness always sends the zombies after the player.
				AttackPlayer();
			}
		}

		if (!isLightOn)
		{
			// The threshold is drawn again every frame, so after 6 s of darkness a flash becomes
			// more likely each frame and is certain after 9 s.
			if (Time.time - lastFlashTime > UnityEngine.Random.Range(6F, 9F))
			{
				lastFlashTime = Time.time;
				StartCoroutine(DoFlashing());
			}
		}
		else
		{
			// Resetting the timer while lit means a flash needs at least 6 s of unbroken darkness.
			lastFlashTime = Time.time;
		}

		// The main directional light comes on only when all three candles are lit.
		dirLight.SetActive(candleLight1.activeSelf && candleLight2.activeSelf && candleLight3.activeSelf);


		// The middle candle gets twice the intensity (3.2) only when both side candles are out, so
		// it lights the room alone.
		if(candleLight1.activeSelf || candleLight3.activeSelf)
        {
			middleCandleFoggyLight.PointLightIntensity = 1.6F;
		}
		else
        {
			middleCandleFoggyLight.PointLightIntensity = 3.2F;
		}

		if (!anEnemyGotHit)
		{
			foreach (Zombie z in allZombies)
			{

				// A zombie whose health differs from its starting value counts as hit; this check
				// stops after the first hit.
				if (z != null && z.Health != z.initialHealth)
				{
					anEnemyGotHit = true;
					AttackPlayer();
				}
			}
		}

		rainEffect.enabled = true;
		
		if(leftWindow.IsOpened)
        {
			// Lerp with rate × deltaTime eases toward the target by a share of the remaining gap
			// each frame. At 60 fps, rate 2 moves storm volume about 3.3% closer per frame. The
			// open-window targets are higher and, for sound, faster.
			rainEffect.Fade = Mathf.Lerp(rainEffect.Fade, 0.58F, 1.0F * Time.deltaTime);
			rainEffect.Intensity = Mathf.Lerp(rainEffect.Intensity, 0.33F, 1.0F * Time.deltaTime);

			stormSound.volume = Mathf.Lerp(stormSound.volume, 1F, 2.0F * Time.deltaTime);

			windSound.volume = Mathf.Lerp(windSound.volume, 1F, 3.0F * Time.deltaTime);
		}
		else
        {
			rainEffect.Fade = Mathf.Lerp(rainEffect.Fade, 0.4F, 1.0F * Time.deltaTime);
			rainEffect.Intensity = Mathf.Lerp(rainEffect.Intensity, 0.1F, 1.0F * Time.deltaTime);


			stormSound.volume = Mathf.Lerp(stormSound.volume, 0.4F, 1F * Time.deltaTime);

			windSound.volume = Mathf.Lerp(windSound.volume, 0.1F, 1F * Time.deltaTime);
		}

		if (!super8CapUsable.Deactivated)
		{
			// The Super 8 cap can be picked up only while the wardrobe blocks the windows, until
			// it is collected.
			super8CapUsable.CanBeUsed = IsWardrobeAtPositionToStopStorm();
		}

		// Runs once, when the wardrobe first crosses x=2; wardrobePusable needs at least two
		// entries.
		if (!isPlotSolved && IsWardrobeAtPositionToStopStorm())
        {
			isPlotSolved = true;
			wardrobePusable[0].SetActive(false);
			wardrobePusable[1].SetActive(false);
			// With the storm blocked, the window-close helper is switched off for good.
			windowCloseHelper.GetComponent<UsableObject>().Deactivated = true;
			AchievementUnlock("ACH_QUIET_DINNER");
		}
	}

	IEnumerator DoFlashing()
	{
		flashingDirLight.SetActive(true);
		yield return new WaitForSeconds(0.3F);
		flashingDirLight.SetActive(false);
		yield return new WaitForSeconds(0.2F);
		flashingDirLight.SetActive(true);
		yield return new WaitForSeconds(0.1F);
		flashingDirLight.SetActive(false);
	}

	public override void InspectOrUseObject(GameObject selectedObject)
	{
		base.InspectOrUseObject(selectedObject);

		// The branches are chained, so only the first match runs; candles light 1 s after use.
		if (selectedObject == candle1)
		{
			JacobGames.SuperInvoke.SuperInvoke.Run(() =>
			{
				candleLight1.SetActive(true);
			}, 1F);
		}
		else if (selectedObject == candle2)
		{
			JacobGames.SuperInvoke.SuperInvoke.Run(() =>
			{
				candleLight2.SetActive(true);
			}, 1F);
		}
		else if (selectedObject == candle3)
		{
			JacobGames.SuperInvoke.SuperInvoke.Run(() =>
			{
				candleLight3.SetActive(true);
			}, 1F);
		}
		else if (selectedObject == windowCloseHelper)
		{
			JacobGames.SuperInvoke.SuperInvoke.Run(() =>
			{
				// Checked again when the delay ends, so a click does nothing if the windows are
				// already shut by then.
				if (leftWindow.IsOpened)
				{
					leftWindow.Close();
					rightWindow.Close();

					// Starts the 40-second quiet period that Storm checks.
					lastWindowCloseTime = Time.time;


					windowCloseHelper.GetComponent<UsableObject>().CanBeUsed = false;
					PlayNarration("ItWasCold", 1F);
				}
			}, 1.5F);
		}
		else if (selectedObject == door1)
		{
			if (!disableDoorActions)
			{
				SuperInvoke.Run(() =>
				{
					if (!EntryDoor1_1.IsOpened)
					{
						disableDoorActions = true;
						EntryDoor1_1.Open();
						EntryDoor1_2.Open();
					}
					else
					{
						EntryDoor1_1.Close();
						EntryDoor1_2.Close();
					}
				}, 1.5F);
			}


		}
		else if (selectedObject == door2)
		{
			if (!disableDoorActions)
			{
				SuperInvoke.Run(() =>
				{
					if (!EntryDoor2_1.IsOpened)
					{
						disableDoorActions = true;
						EntryDoor2_1.Open();
						EntryDoor2_2.Open();
					}
					else
					{
						EntryDoor2_1.Close();
						EntryDoor2_2.Close();
					}
				}, 1.5F);
			}

		}
		else if (selectedObject == cabinet1Usable.gameObject)
		{
			SuperInvoke.Run(() =>
			{
				// Whether the player is alive and unhurt is checked when the delay ends; if that
				// fails, the cabinet stays active and can be searched again.
				if (!Player.Instance.IsBeingDamaged && Player.Instance.IsAlive)
				{
					cabinet1Usable.Deactivated = true;
					Player.Instance.FoundNewInventoryItem(ItemCode.Medicine);				
				}
			}, cabinet1Usable.UseDelay());
		}
		else if (selectedObject == ammoUsable.gameObject)
		{
			// Turned off at once so repeated clicks cannot queue a second pickup, and turned back
			// on if the pickup fails.
			ammoUsable.CanBeUsed = false;
			SuperInvoke.Run(() =>
			{
				if (!Player.Instance.IsBeingDamaged && Player.Instance.IsAlive)
				{
					ammoUsable.Deactivated = true;
					ammoObject.SetActive(false);
					Player.Instance.FoundNewInventoryItem(ItemCode.PistolBullet, 6);					
				}
				else
				{
					ammoUsable.CanBeUsed = true;
				}
			}, ammoUsable.UseDelay());
		}
		else if (selectedObject == cabinet2Usable.gameObject)
		{
			SuperInvoke.Run(() =>
			{
				if (!Player.Instance.IsBeingDamaged && Player.Instance.IsAlive)
				{
					PlayNarration("Nothing");
				}
			}, cabinet2Usable.UseDelay());
		}
		else if (selectedObject == super8CapUsable.gameObject)
		{
			// Unlike the cabinet and ammo, this pickup and the chicken do not check the player's
			// state before granting the item.
			super8CapUsable.CanBeUsed = false;
			SuperInvoke.Run(() =>
		{
			super8CapItem.SetActive(false);
			super8CapUsable.Deactivated = true;
			Player.Instance.FoundNewInventoryItem(ItemCode.Super8Cap, 1);
		}, super8CapUsable.UseDelay());
		}
		else if (selectedObject == chickenUsable.gameObject)
        {
			chickenUsable.CanBeUsed = false;
			SuperInvoke.Run(() =>
			{
				chickenItem.SetActive(false);
				chickenUsable.Deactivated = true;
				Player.Instance.FoundNewInventoryItem(ItemCode.Chicken, 1);
			}, chickenUsable.UseDelay());
		}
	}

	bool IsWardrobeAtPositionToStopStorm()
	{
		// A strict test on world x: a wardrobe at exactly 2 does not count.
		return wardrobe.transform.position.x > 2;
	}

	public override void LoadState()
	{
		base.LoadState();

		if (savedState != null)
		{
			// The keys must match those written in SaveStateToMemory, including the "PlotSovled"
			// spelling. The middle candle is not saved, so it keeps the state the scene gives it.
			candleLight1.SetActive((bool)savedState["Candle1"]);	
			candleLight3.SetActive((bool)savedState["Candle3"]);

			isPlotSolved = (bool)savedState["PlotSovled"];
		}
	} // load the state of this level

	public override void SaveStateToMemory()
	{
		base.SaveStateToMemory();

		currentState.Add("Candle1", candleLight1.activeSelf);
		currentState.Add("Candle3", candleLight3.activeSelf);
		currentState.Add("PlotSovled", isPlotSolved);	

		// Sends the collected state to GameState after the base class has added its own entries.
		GameState.SaveState(this.ObjectID, this.currentState);
	}

	public override void LeavingScene()
	{
		base.LeavingScene();
		CancelAdvisorBible();
	}

	void AchievementUnlock(string achievementID, float delay = 0)
	{
		StartCoroutine(DoAchievemenUnlock(delay, achievementID));
	}

	IEnumerator DoAchievemenUnlock(float delay, string achievementID)
	{
		yield return new WaitForSeconds(delay);

		// After the delay, the unlock waits until the current narration has finished.
		while (IsNarrationPlaying())
		{
			yield return null;
		}

		// Unlocks the achievement only if it is not already unlocked, so a repeat call does
		// nothing.
		if (!AchievementsManager.IsAchievementUnlocked(achievementID))
		{
			AchievementsManager.AchievementUnlocked(achievementID);
		}

		yield return null;
	}
}
