/*
 * Drives the purgatory hub reached after death, where the player picks one of four mirrors, each
 * bound to a recent saved game, to resume from. Awake makes sure the storage and music managers
 * exist, sets resurrection health and removes any leftover player. Start either plays a pre-death
 * narration that ends by calling InitPurgatorium, or calls it directly. InitPurgatorium fills the
 * mirrors from the saves and starts Orbiting, which branches on the death counter into the first
 * pickup, game over, the last-life narration or free selection. The usercontrolEnabled flag,
 * cleared and set by these coroutines, gates all input handled in Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KetosGames.SceneTransition;

using System;

using BeautifulDissolves;

using Rewired;
using UnityEngine.SceneManagement;

using TMPro;

public class Purgatorium : MonoBehaviour {

	public GameObject controllerInputManagerPrefab;
	public GameObject padreCharacter;
	public Dissolve padreMeshDissolve;
	public SkinnedMeshRenderer padreMeshRenderer;

	public SIG_GlowMask_For_Renderer padreGlow;
	public GameObject padreTentacles;

	public PurgatoriumMirror Mirror1;
	public PurgatoriumMirror Mirror2;
	public PurgatoriumMirror Mirror3;
	public PurgatoriumMirror Mirror4;

	public CameraPathAnimator orbitingCampAnimator;

	public GameObject inventoryPopupCamera;
	public DeathCounterInventoryItem deathCounterInventoryItem;

	public Texture2D unavailableCursor;
	public Texture2D selectCursor;
	public GameObject musicManagerPrefab;

	Vector2 cursorCenter;

	bool usercontrolEnabled;

	PurgatoriumMirror[] mirrors;

	Animator charAnimator;


	public GameObject controllerInputCanvas;
	public GameObject mouseInputCanvas;
	public GameObject inputIndependentCanvas;

	public GameObject gameOverMessagePanel;
	public GameObject controllerAcceptBtn;

	public GameObject glassObjects;

	bool playerAlreadyHasDeathCounterItem;

	Rewired.Player controllerInput;

	public GameObject controllerDisabledInputMarker;

	void Awake () {

		// The cursor hotspot is the centre of the select cursor texture, so a 32×32 texture gives
		// (16, 16); the unavailable cursor uses the same hotspot.
		cursorCenter = new Vector2 (selectCursor.width / 2, selectCursor.height / 2);
		// A fallback StorageManager is hosted on a cube primitive with its renderer and collider
		// off, so it is invisible and cannot catch the mirror raycasts.
		if (StorageManager.Instance == null) {
			GameObject storageManager = GameObject.CreatePrimitive (PrimitiveType.Cube);
			storageManager.GetComponent<MeshRenderer> ().enabled = false;
			storageManager.GetComponent<BoxCollider> ().enabled = false;
			storageManager.name = "StorageManager";
			storageManager.AddComponent<StorageManager> ();
		}

		// This has to happen before narrationAudio is routed below, because that step reads
		// MusicManager.Instance.
		if (MusicManager.Instance == null) { // if we start from Purga scene, we need this
			GameObject obj = Instantiate (musicManagerPrefab, Vector3.zero, Quaternion.identity);
			obj.name = "MusicManager";
		}

		narrationAudio = gameObject.AddComponent<AudioSource> ();
		narrationAudio.spatialBlend = 0;
		narrationAudio.outputAudioMixerGroup = MusicManager.Instance.voiceoverAudioGroup;
		narrationAudio.playOnAwake = false;

		mirrors = new PurgatoriumMirror[] { Mirror1, Mirror2, Mirror3, Mirror4 };

		charAnimator = padreCharacter.GetComponent<Animator> ();

		// The tentacles show only after a death in demon mode, which also lowers resurrection
		// health to 25 instead of 100.
		padreTentacles.SetActive (GameState.PlayerDiedInDemonMode);

		if (GameState.PlayerDiedInDemonMode) 
			GameState.PlayerHealthAfterResurrection = 25;
		else 
			GameState.PlayerHealthAfterResurrection = 100;

		CameraFilterPack_Film_ColorPerfection colorPerfection = Camera.main.gameObject.GetComponent<CameraFilterPack_Film_ColorPerfection>();
		if (colorPerfection != null) {
			// Settings.Init runs before Gamma is read, and the saved gamma is added on top of the
			// filter's own value.
			Settings.Init ();
			colorPerfection.Gamma += Settings.Gamma;
		}

		if (Player.Instance != null) // if for some reason the player still exists, kill it
			Player.Instance.DestroyPlayer ();

		// A controller input manager is created only in controller mode and only when none exists,
		// so a carried-over instance is not duplicated.
		if (Settings.IsControllerInput && FindObjectOfType<InputManager> () == null)
			Instantiate (controllerInputManagerPrefab, Vector3.zero, Quaternion.identity);
	}

	// Use this for initialization
	void Start () {
		// Three of the four death cases play a graveyard narration that calls InitPurgatorium when
		// it ends; an ordinary death in the real world starts it at once.
		if (GameState.PlayerDiedInMirrorWorld) {
			if (GameState.PlayerDiedInDemonMode) {
				StartCoroutine (PlayPreDeathNarration ("ICannotBelieve"));
			} else {
				StartCoroutine (PlayPreDeathNarration ("FinallyImHere"));
			}

		} else {  // player died in real world

			if (GameState.PlayerDiedInDemonMode) {
				StartCoroutine (PlayPreDeathNarration ("IFeelWeak"));
			} else { // died as himself
				InitPurgatorium ();
			}

		}
	}


	void InitPurgatorium () {
		StartCoroutine (Orbiting ());

		// Up to 15 deaths the mirrors are filled from saves. Above that, all saves are deleted,
		// and Orbiting then runs the game-over sequence.
		if (GameState.GetDeathCounter () <= 15) {
			GetLastSavedGames ();
		} else {
			GameState.DeleteAllSavedGames ();
		}

		Mirror4.Init ();
		Mirror3.Init ();
		Mirror2.Init ();
		Mirror1.Init ();

		Debug.Log ("Death Counter: " + GameState.GetDeathCounter ().ToString ());
	}

	IEnumerator Orbiting () {
		controllerInputCanvas.SetActive (false);
		mouseInputCanvas.SetActive (false);
		inputIndependentCanvas.SetActive (false);
		orbitingCampAnimator.Play ();

		// Control is forced off on every frame while the camera path plays.
		while (orbitingCampAnimator.isPlaying) {
			usercontrolEnabled = false;
			yield return new WaitForEndOfFrame ();
		}

		bool firstTime = false;
		bool lastTime = false;

		// On the first visit, the death counter item is picked up. Orbiting then waits until the
		// popup is hidden by Take, and the narration runs in parallel, keeping control off until
		// its last clip ends.
		if (!GameState.HasPlayerDeathCounterItem ()) { // First time playing, need to pick up the item
			firstTime = true;
			charAnimator.SetTrigger ("Pickup");
			yield return new WaitForSeconds (1.5f);
			deathCounterInventoryItem.SetToDeathCounter ();
			inventoryPopupCamera.SetActive (true);

			while (inventoryPopupCamera.activeSelf) {
				yield return null;
			}
			StartCoroutine (PlayFirstTimeDeathNarration ());
		} 


		// The counter is checked after the optional pickup: above 15 ends the game, exactly 15
		// plays the last-life narration, and lower values allow selection.
		if (GameState.GetDeathCounter () > 15) {
			// start game over sequence
			glassObjects.SetActive (false);
			Mirror1.DeActivatePortal ();
			Mirror2.DeActivatePortal ();
			Mirror3.DeActivatePortal ();
			Mirror4.DeActivatePortal ();

			yield return new WaitForSeconds (1);
			charAnimator.SetTrigger ("Knee");
			yield return new WaitForSeconds (2);
			inputIndependentCanvas.SetActive (true);
			gameOverMessagePanel.SetActive (true);
			yield return new WaitForSeconds (2);
			SceneLoader.LoadScene ("GameOverScene");

		} else if (GameState.GetDeathCounter () == 15) { // narration segment about the last reincarnation
			lastTime = true;
			StartCoroutine (PlayLastTimeDeathNarration ());
		} else {
			
			// Here lastTime is still false; when firstTime is set, control is left off for
			// PlayFirstTimeDeathNarration to enable.
			if (!firstTime && !lastTime)
				usercontrolEnabled = true;

			// Mirror1 holds the newest save and starts selected. Parenting the camera to the
			// character makes it follow the turns in SelectMirror.
			Mirror1.IsSelected = true;
			Mirror1.DisplayMapIcon ();
			Camera.main.gameObject.transform.SetParent (padreCharacter.transform);
		}
	}

	/// <summary>
	/// Steps through the mirrors array with wrap-around: left goes to i+1 and right to i-1. With
	/// four mirrors and the last one selected, left returns mirrors[0]. It returns null when
	/// nothing is selected.
	/// </summary>
	PurgatoriumMirror GetNextMirror (bool left) {
		for (int i = 0; i < mirrors.Length; i++) {
			if (mirrors [i].IsSelected) {
				if (left) {
					if (i == (mirrors.Length - 1))
						return mirrors [0];
					else
						return mirrors [i + 1];
				} else {
					if (i == 0)
						return mirrors [mirrors.Length - 1];
					else
						return mirrors [i - 1];
				}
			}
		}

		return null;
	}

	void Update () {

		// The Rewired player is fetched lazily once ReInput is ready, and only in controller mode.
		if (Settings.IsControllerInput && controllerInput == null && ReInput.isReady) {
			controllerInput = ReInput.players.GetPlayer (0);
		}

		// The marker shows whenever controller mode is on and input is blocked.
		controllerDisabledInputMarker.SetActive (Settings.IsControllerInput && !usercontrolEnabled);
		
		if (usercontrolEnabled) {

			if (Settings.IsControllerInput && controllerInput != null) {
				controllerInputCanvas.SetActive (true);

				PurgatoriumMirror selectedMirror = GetSelectedMirror ();
				if (selectedMirror != null && selectedMirror.IsSelectable) {
					controllerAcceptBtn.SetActive (true);
					if (controllerInput.GetButtonDown ("OK")) {
						usercontrolEnabled = false;
						StartCoroutine (LoadSavedGame (selectedMirror));
					}
				} else {
					controllerAcceptBtn.SetActive (false);
				}
				
				// A turn disables control until SelectMirror finishes its one-second rotation.
				if (controllerInput.GetButtonDown ("Move Left")) {
					PurgatoriumMirror nextMirror = GetNextMirror (true);
					if (nextMirror != null) {
						usercontrolEnabled = false;
						StartCoroutine (SelectMirror (nextMirror));
					}
				} else if (controllerInput.GetButtonDown ("Move Right")) {
					PurgatoriumMirror nextMirror = GetNextMirror (false);
					if (nextMirror != null) {
						usercontrolEnabled = false;
						StartCoroutine (SelectMirror (nextMirror));
					}
				}
			} else {
				Cursor.visible = true;

				PurgatoriumMirror mirrorAtPointer = GetMirrorAtPointer ();

				if (mirrorAtPointer == null) {
					Cursor.SetCursor (unavailableCursor, cursorCenter, CursorMode.Auto);
				} else {
					Cursor.SetCursor (selectCursor, cursorCenter, CursorMode.Auto);

					// Clicking a different mirror turns to it; clicking the already selected
					// mirror enters it, provided it is selectable.
					if (Input.GetMouseButtonDown (0)) {
						if (mirrorAtPointer.IsSelected && mirrorAtPointer.IsSelectable) {
							// do enter the saved world
							usercontrolEnabled = false;
							StartCoroutine (LoadSavedGame (mirrorAtPointer));
						} else {
							if (!mirrorAtPointer.IsSelected) { // move to the clicked mirror
								StartCoroutine (SelectMirror (mirrorAtPointer));
							}
						}
					}
				}
			}
		} else {
			// While control is off, the only input handled is OK on the pickup popup, which calls
			// Take.
			if (inventoryPopupCamera.activeSelf) {
				if (controllerInput != null && controllerInput.GetButtonDown ("OK")) {
					this.Take ();
				}
			} else {
				controllerInputCanvas.SetActive (false);
			}
		}
	}

	IEnumerator LoadSavedGame (PurgatoriumMirror mirror) {
		charAnimator.SetTrigger ("WalkStart");
		// The camera is detached so it stays in place while the character rises and dissolves into
		// the mirror.
		Camera.main.gameObject.transform.SetParent (null);
		LeanTween.moveY (padreCharacter, 12.55f, 1f).setDelay (1.4f);
		mirror.SetGlowAlpha (0.3f, 1, 0);
		padreMeshDissolve.TriggerDissolve ();
		StartCoroutine (DoPadreOpaque (1, 1));
		StartCoroutine (SetGlowA (0, 1, 0));

		// The glow fades out after one second, and the walk stops 2.8 s after the start.
		yield return new WaitForSeconds (1);
		mirror.SetGlowAlpha (0f, 1, 0);
		yield return new WaitForSeconds (1.8f);
		charAnimator.SetTrigger ("WalkStop");

		yield return null;

		// The rest runs only when LoadFromDisk returns true.
		bool loaded = GameState.LoadFromDisk (GameState.GetSavedGamePath (mirror.SaveId));

		if (loaded) {

			// Saves bound to mirrors with a lower index than the chosen one are deleted, one per
			// frame.
			foreach (PurgatoriumMirror m in mirrors) { // delete the worlds which ended up before the world which was just opened
				if (m.index < mirror.index) {
					GameState.DeleteSavedGame (m.SavedTimeId, m.SaveId);
					yield return null;
				}
			}

			MusicManager.Instance.FadeOutAndStopMusic ();
			yield return new WaitForSeconds (0.1f);
			GameState.DeleteTooOldSavedGames ();
			SceneLoader.LoadScene (GameState.GetCurrentScene ());

		}
	}

	/// <summary>
	/// The per-second rate spans the remaining alpha over the given time: starting at 0.2 with time
	/// 1 gives 0.8 per second, so full opacity is reached in about a second after the delay. If
	/// alpha starts at 1, the loop never runs.
	/// </summary>
	IEnumerator DoPadreOpaque ( float time, float delay) {
		float a = padreMeshRenderer.material.color.a;
		float rate = (1 - a) / time;

		if (delay > 0)
			yield return new WaitForSeconds (delay);
			

		while (a < 1f) {
			Color c = padreMeshRenderer.material.color;
			c.a = a;
			padreMeshRenderer.material.color = c;

			a += Time.deltaTime * rate;
			yield return null;
		}
	}

	/// <summary>
	/// Rate is the distance divided by time, and MoveTowards takes its absolute value as a step
	/// size. The loop stops once alpha is within 0.1 of the target, so the last value written is
	/// not the target itself.
	/// </summary>
	IEnumerator SetGlowA (float target, float time, float delay) {
		if (delay > 0)
			yield return new WaitForSeconds (delay);

		Color currentColor = padreGlow.glowMasks [0].glowTint;
		float currentA = currentColor.a;

		float rate = (target - currentA) / time;

		while (Mathf.Abs(currentA - target) > 0.1f) {
			currentColor = padreGlow.glowMasks [0].glowTint;
			currentColor.a = currentA;
			padreGlow.glowMasks [0].glowTint = currentColor;
			currentA = Mathf.MoveTowards (currentA, target, Time.deltaTime * Mathf.Abs (rate));
			yield return null;
		}
	}


	/// <summary>
	/// The target yaw is index × -90, so index 2 gives -180; index 4 is mapped to 0 instead.
	/// </summary>
	IEnumerator SelectMirror (PurgatoriumMirror newSelected) {
		float targetYRot = newSelected.index * -90;
		if (newSelected.index == 4) // special case for the better looking fully demonized one
			targetYRot = 0;

		LeanTween.rotateY (padreCharacter, targetYRot, 1);

		newSelected.DisplayMapIcon ();

		// This wait matches the one-second rotation. The selection flag moves only afterwards, so
		// the previous mirror stays selected during the turn, although the new map icon appears at
		// once.
		yield return new WaitForSeconds (1f);
		usercontrolEnabled = true;
		DeSelectAllMirrors ();
		newSelected.IsSelected = true;
	}

	PurgatoriumMirror GetMirrorAtPointer () {
		Ray ray = Camera.main.ScreenPointToRay (new Vector2 (Input.mousePosition.x, Input.mousePosition.y) );
		RaycastHit hit;

		// Only hits within 100 units on the usable layer count, and the result is still null if
		// the hit object has no PurgatoriumMirror.
		if (Physics.Raycast (ray, out hit, 100) && hit.collider.gameObject.layer == LayerHelper.UsableLayer) {
			return hit.collider.gameObject.GetComponent<PurgatoriumMirror> ();
		} else {
			return null;
		}
	}


	/// <summary>
	/// Only the mirror that is currently selected gets its map icon hidden.
	/// </summary>
	void DeSelectAllMirrors () {
		if (Mirror1.IsSelected) {
			Mirror1.HideMapIcon ();
			Mirror1.IsSelected = false;
		}

		if (Mirror2.IsSelected) {
			Mirror2.HideMapIcon ();
			Mirror2.IsSelected = false;
		}

		if (Mirror3.IsSelected) {
			Mirror3.HideMapIcon ();
			Mirror3.IsSelected = false;
		}

		if (Mirror4.IsSelected) {
			Mirror4.HideMapIcon ();
			Mirror4.IsSelected = false;
		}
		
	}

	/// <summary>
	/// Returns the first selected mirror in array order, or null.
	/// </summary>
	PurgatoriumMirror GetSelectedMirror () {
		foreach (PurgatoriumMirror m in mirrors) {
			if (m.IsSelected)
				return m;
		}

		return null;
	}

	void GetLastSavedGames () {
		if (!GameState.IsThereAnySavedGames ()) {
			Debug.LogError ("Purgatorium: NO savedgames found! 'SavedGameIds' not exists");
			SceneManager.LoadScene ("MainMenu");
			return;
		}

		// Either missing-save case logs an error and loads the main menu instead of filling the
		// mirrors.
		Dictionary<long, string> saveGameIds = GameState.GetSavedGamesIds ();

		if (saveGameIds.Count <= 0) {
			Debug.LogError ("Purgatorium: NO savedgames found! 'SavedGameIds' counts 0");
			SceneManager.LoadScene ("MainMenu");
			return;
		}

		// The long keys are sorted ascending, so the newest save comes last.
		SortedDictionary<long, string> sorteDict = new SortedDictionary<long, string> (saveGameIds);

		int i = 0;
		foreach (long key in sorteDict.Keys) {
			
			// The last four keys map to Mirror4 down to Mirror1. With six saves, i = 2..5 fill
			// Mirror4, Mirror3, Mirror2 and Mirror1. With two saves only Mirror2 and Mirror1
			// match. A key whose save file no longer exists leaves its mirror unassigned.
			if (i == (sorteDict.Count - 4) && GameState.SavedGameExists(sorteDict[key]) ) {
				Mirror4.SavedTimeId = key;
				Mirror4.SaveId = sorteDict [key];
				Mirror4.MapName = GameState.GetSceneNameFromSavedGame (GameState.GetSavedGamePath( sorteDict [key] ) );
			}
			if (i == (sorteDict.Count - 3) && GameState.SavedGameExists(sorteDict[key]) ) {
				Mirror3.SavedTimeId = key;
				Mirror3.SaveId = sorteDict [key];
				Mirror3.MapName = GameState.GetSceneNameFromSavedGame (GameState.GetSavedGamePath( sorteDict [key] ) );
			} 
			if (i == (sorteDict.Count - 2) && GameState.SavedGameExists(sorteDict[key]) ) {
				Mirror2.SavedTimeId = key;
				Mirror2.SaveId = sorteDict [key];
				Mirror2.MapName = GameState.GetSceneNameFromSavedGame (GameState.GetSavedGamePath( sorteDict [key] ) );
			} 
			if (i == (sorteDict.Count - 1) && GameState.SavedGameExists(sorteDict[key]) ) {
				Mirror1.SavedTimeId = key;
				Mirror1.SaveId = sorteDict [key];
				Mirror1.MapName = GameState.GetSceneNameFromSavedGame (GameState.GetSavedGamePath( sorteDict [key] ) );
			}


			i++;
		}
	}

	/// <summary>
	/// Hiding the popup is what lets Orbiting continue past its wait loop.
	/// </summary>
	public void Take () {
		MusicManager.Instance.PlayButtonClickEffect ();
		GameState.DeathCounterOwned ();
		inventoryPopupCamera.SetActive (false);
	}


	public GameObject graveyardImagePanel;  


	/// <summary>
	/// The four clips play back to back, each one starting only after the previous one stops;
	/// afterwards the subtitle is cleared and control is handed back.
	/// </summary>
	IEnumerator PlayFirstTimeDeathNarration() {
		PlayAudioClip ("FirstTimeDeathSeq1");
		DisPlayPreDeathNarrationText ("FirstTimeDeathSeq1");

		while (narrationAudio.isPlaying) {
			yield return null;
		}


		PlayAudioClip ("FirstTimeDeathSeq2");
		DisPlayPreDeathNarrationText ("FirstTimeDeathSeq2");

		while (narrationAudio.isPlaying) {
			yield return null;
		}

		PlayAudioClip ("FirstTimeDeathSeq3");
		DisPlayPreDeathNarrationText ("FirstTimeDeathSeq3");

		while (narrationAudio.isPlaying) {
			yield return null;
		}

		PlayAudioClip ("FirstTimeDeathSeq4");
		DisPlayPreDeathNarrationText ("FirstTimeDeathSeq4");

		while (narrationAudio.isPlaying) {
			yield return null;
		}
		oneLinerLabel.text = string.Empty;
		usercontrolEnabled = true;
	}

	IEnumerator PlayLastTimeDeathNarration() {
		PlayAudioClip ("LastTimeDeathPurgatoryNarration");
		DisPlayPreDeathNarrationText ("LastTimeDeathPurgatoryNarration");

		while (narrationAudio.isPlaying) {
			yield return null;
		}
		oneLinerLabel.text = string.Empty;

		// After the narration, this sets up the same selection state as the free-selection branch
		// of Orbiting.
		usercontrolEnabled = true;
		Mirror1.IsSelected = true;
		Mirror1.DisplayMapIcon ();
		Camera.main.gameObject.transform.SetParent (padreCharacter.transform);
	}

	IEnumerator PlayPreDeathNarration(string id) {
		Debug.Log ("Playing Purga Death narration: " + id);
		graveyardImagePanel.SetActive (true);
		PlayAudioClip (id);
		DisPlayPreDeathNarrationText (id);

		while (narrationAudio.isPlaying) {
			yield return null;
		}

		// The fade to black and back hides the switch from the graveyard panel to the purgatory
		// scene.
		SceneLoader.Instance.BeginFadeOut ();
		yield return new WaitForSeconds (1f);
		SceneLoader.Instance.BeginFadeIn ();
		graveyardImagePanel.SetActive (false);
		InitPurgatorium ();
		oneLinerLabel.text = string.Empty;

		yield return null;
	}

	AudioSource narrationAudio;
	float currentNarrationAudioLength;
	public TextMeshProUGUI oneLinerLabel;

	void PlayAudioClip (string id) {
		// Clips are loaded by id from Resources under Narration/Audio.
		narrationAudio.clip = Resources.Load (string.Format ("Narration/Audio/{0}", id)) as AudioClip;
		narrationAudio.Play ();
	}

	void DisPlayPreDeathNarrationText (string id) {
		// Text appears only with subtitles on, except for the last-life narration, which is always
		// shown.
		if (Settings.IsSubtitlesOn || id == "LastTimeDeathPurgatoryNarration") {
			oneLinerLabel.text = string.Empty;
			oneLinerLabel.alignment = TextAlignmentOptions.Top;
			oneLinerLabel.fontSize = 20f;
			oneLinerLabel.text = TextAssetsManager.GetText (id);
		}

	}

}
