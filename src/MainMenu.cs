/*
 * Runs the main menu scene. Awake builds the click and music audio sources and makes sure a
 * StorageManager exists. It then loads Settings and fills the settings controls from it. Start
 * fades in the menu music and reveals the menu, unless the joystick chooser or the one-time
 * disclaimer opens first. Update drives the rain and light mood, the cursor in controller mode,
 * and controller shortcuts for whichever panel is open. Gamma, volume and sensitivity widgets
 * write to Settings as they change, but resolution, quality, controller type and language are
 * applied only when the settings panel closes, followed by one Settings.Save.
 */
using System;
using System.Collections;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using KetosGames.SceneTransition;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using JacobGames.SuperInvoke;

public class MainMenu : MonoBehaviour {
	[Header("Base")]
	public Text buildInfo;
	public GameObject canvas;
	public GameObject disclaimerCanvas;
	public CameraPathAnimator camPathAnimator;
	public Slider initGammaSlider;
	public MainMenu_Padre padre;
	public Texture2D padreCursor;
	public Texture2D normalCursor;
	public Image loadingMarker;
    public CanvasGroup fadingGroup;
	public GameObject joySelectorCanvas;
	public Light mainLight;
	/// <summary>
	/// Added in Awake and routed to the SFX mixer group, so button clicks follow the user's sound
	/// volume.
	/// </summary>
	AudioSource mouseClickOnButton;
	/// <summary>
	/// Looked up on the main camera in Awake; it may be absent, so every use checks it for null.
	/// </summary>
	CameraFilterPack_Film_ColorPerfection gammaCamImageEffect;
	CameraFilterPack_Atmosphere_Rain rainEffect;

    [Header("Main menu controls")]
	public GameObject mainMenuPanel;
	public Button startNewGameButton;
	public Button continueGameButton;
	public Button quitButton;
	public Button settingsButton;
	public GameObject[] objectsToReEnableWhenControllerIsChosen;

	[Header("Submenu Panels")]
	public GameObject settingsMenuPanel;
	public GameObject gammaSetPanel;
	public GameObject newGameConfirmationPanel;
	public GameObject loadingPanel;

	[Header("Settings - Graphics")]
	public TextMeshProUGUI gammaLabel;						
	public Slider gammaSlider;
	public TextMeshProUGUI resolutionLabel;			
	public TMP_Dropdown resolutionSelector;					
	public TextMeshProUGUI qualityLabel;					
	public TMP_Dropdown qualitySelector;						
	public TextMeshProUGUI fullScreenLabel;			
	public Toggle fullScreenToggle;
	
	[Header("Settings - Audio")]
	public TextMeshProUGUI musicVolLabel;
	public Slider musicVolumeSlider;
	public TextMeshProUGUI soundVolLabel;
	public Slider soundVolumeSlider;
	public TextMeshProUGUI masterVolLabel;
	public Slider masterVolumeSlider;

	[Header("Settings - Language")]
	public TextMeshProUGUI languageLabel;					
	public TMP_Dropdown languageSelector;
	public TextMeshProUGUI subtitlesLabel;
	public Toggle subtitlesToggle;

	[Header("Settings - Controls")]
	public TextMeshProUGUI controlTypeLabel;
	public TMP_Dropdown controlTypeSelector;
	public TextMeshProUGUI sensitvitiyLabel;
	public Slider sensitivitySlider;

	[Header("Music and Sound")]
	public AudioClip mouseClickSound;										
	public AudioClip mainmenuBGMusic;										
	public AudioMixer mixer;										
	public AudioMixerSnapshot mutedSnapshot;										
	public AudioMixerSnapshot mainmenuSnapshot;										
	public AudioMixerGroup musicAudioGroup;										
	public AudioMixerGroup sfxAudioGroup;
	AudioSource bgMusicPlayer;
	/// <summary>
	/// Screen modes at least 800 pixels wide, in the same order as the resolution dropdown entries,
	/// so a dropdown index can index this array directly.
	/// </summary>
	Resolution[] resolutions;									
	/// <summary>
	/// Camera gamma before any user setting; the saved gamma is added to it as an offset.
	/// </summary>
	float defaultGamma;										
	/// <summary>
	/// Dropdown index of the saved or last applied resolution; stays 0 when no entry matches the
	/// saved size, and is compared with the dropdown on close to detect a change.
	/// </summary>
	int resolutionIdx;										
	
	float resetFullScreenCounter = 0;
	bool resetFullScreen = false;
	ControllerNavigationHelper controllerNavigationHelper;
	/// <summary>
	/// Time of the last joystick button press seen by Update; it lets the automatic switch to
	/// controller input accept a press from up to 0.1 seconds earlier.
	/// </summary>
	float lastControllerActionBtnPressed;
	AsyncOperation loadingOperation;
	/// <summary>
	/// Together with lastMousemovementTime, this tracks mouse movement so that in controller mode
	/// the cursor shows for five seconds after the mouse last moved.
	/// </summary>
	Vector3 lastMousePos;
	float lastMousemovementTime;
	/// <summary>
	/// Set by StartNewGame and ContinueGame so that repeated clicks or shortcuts start only one
	/// scene load.
	/// </summary>
	bool loading = false;

	
	void Awake() {
		// Restores normal time and unpauses audio, so the menu runs no matter what state it was
		// entered with.
		Time.timeScale = 1;
		AudioListener.pause = false;
		if (!Settings.IsControllerInput)
			Cursor.visible = true;
		
        controllerNavigationHelper = GetComponent<ControllerNavigationHelper>();
		ReInput.ControllerConnectedEvent += OnControllerConnected;
        ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
        // Destroys any existing Player instance so none exists while the menu runs.
        if (Player.Instance != null)
			Destroy(Player.Instance.gameObject);
		if(Settings.IS_DEMO)
			buildInfo.text = "Beta Demo - v" + Application.version;
		else
			buildInfo.text = "v" + Application.version;
        buildInfo.gameObject.SetActive(false);
		// Both sources are 2D (spatialBlend 0) and are sent to their mixer groups, so the user
		// volume parameters on those groups apply to them.
		mouseClickOnButton = gameObject.AddComponent<AudioSource>();
		mouseClickOnButton.clip = mouseClickSound;
		mouseClickOnButton.spatialBlend = 0;
		mouseClickOnButton.outputAudioMixerGroup = sfxAudioGroup;
		bgMusicPlayer = gameObject.AddComponent<AudioSource>();
		bgMusicPlayer.clip = mainmenuBGMusic;
		bgMusicPlayer.spatialBlend = 0;
		bgMusicPlayer.outputAudioMixerGroup = musicAudioGroup;
		bgMusicPlayer.loop = true;
		SetPadreCursor();
		// The canvas stays hidden until StartMenu shows it after its delay.
		canvas.SetActive(false);

		// A StorageManager must exist before the disclaimer check below, and it is created ahead
		// of Settings.Init. When none is present, a hidden cube is made to host one.
		if (StorageManager.Instance == null) {
			GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
			go.GetComponent<MeshRenderer>().enabled = false;
			go.name = "StorageManager";
			go.AddComponent<StorageManager>();
		}
		Settings.Init();
		
		// At most one overlay opens here, and the joystick chooser comes first. When the chooser
		// is shown, Update opens the disclaimer after a joystick is picked. Start reads these
		// canvases to decide whether to show the menu itself.
		if(IsJoySelectorNeeded()) {
            joySelectorCanvas.SetActive(true);
		}else if (!StorageManager.Instance.Exists("DisclaimerAccepted")) {
			disclaimerCanvas.SetActive(true);
		}
		// defaultGamma is captured before ApplyGammaSetting runs, so the saved gamma is added to
		// the camera's own value and not to one already adjusted.
		if (gammaCamImageEffect == null)
			gammaCamImageEffect = Camera.main.gameObject.GetComponent<CameraFilterPack_Film_ColorPerfection>();
		if (gammaCamImageEffect != null)
			defaultGamma = gammaCamImageEffect.Gamma;
		
		rainEffect = Camera.main.gameObject.GetComponent<CameraFilterPack_Atmosphere_Rain>();
			
		gammaSlider.value = Settings.Gamma;
		initGammaSlider.value = Settings.Gamma;
		musicVolumeSlider.value = Settings.MusicVolume;
		soundVolumeSlider.value = Settings.SoundVolume;
		masterVolumeSlider.value = Settings.MasterVolume;
		fullScreenToggle.isOn = Settings.IsFullScreen;
		
		ApplyGammaSetting();
		InitLangSelector();
		subtitlesToggle.isOn = Settings.IsSubtitlesOn;
		sensitivitySlider.value = Settings.ControllerAimingSensitivity;

		if(Settings.IsControllerInput) {
            controllerNavigationHelper.enabled = true;
        }
        Sprite padreSprite = ControllerIcons.Get(ControllerIcons.InputIcon.ActionBottom1);

		// Always uses the desktop layout, which fills the resolution, quality and controller-type
		// dropdowns.
		SetSettingsForDesktop();

		// Pushes the saved volumes to the mixer, because setting the sliders above does not itself
		// call ApplyUserSettingMusicVolume.
		ApplyUserSettingMusicVolume();

	
	}

	/// <summary>
	/// True only while the game is launching, controller input is set, and player 0 has more than
	/// one joystick, so the player has to pick which one to use.
	/// </summary>
	bool IsJoySelectorNeeded() { 
		if(GameState.IsGameLaunching == false)
			return false;
		if(Settings.IsControllerInput && ReInput.players != null && ReInput.players.playerCount > 0) {
            Rewired.Player playerControllerTest = ReInput.players.GetPlayer(0);
			if(playerControllerTest.controllers.joystickCount > 1) {
				return true;
			}
		}
        return false;
	}

	void SetSettingsForDesktop() {
		Debug.Log("Settings applying for Desktop");
		InitResolution();
		SetQualityLevelNamesInDropdown();
        SetControllerTypeNames();
		InitQuality();
        InitControllerTypeSelector();
	}

	/// <summary>
	/// Hides the rows that apply only on desktop and moves the sensitivity label and slider into
	/// the freed controller-type row, then hides the quit button and the cursor.
	/// </summary>
	void SetSettingsForConsole() {
		Debug.Log("Settings applying for Console");
		resolutionLabel.gameObject.SetActive(false);
		resolutionSelector.gameObject.SetActive(false);
		qualityLabel.gameObject.SetActive(false);
		qualitySelector.gameObject.SetActive(false);
		controlTypeLabel.gameObject.SetActive(false);
		controlTypeSelector.gameObject.SetActive(false);
		fullScreenLabel.gameObject.SetActive(false);
		fullScreenToggle.gameObject.SetActive(false);
        sensitvitiyLabel.gameObject.GetComponent<RectTransform>().anchoredPosition = controlTypeLabel.gameObject.GetComponent<RectTransform>().anchoredPosition;
        sensitivitySlider.gameObject.GetComponent<RectTransform>().anchoredPosition = controlTypeSelector.gameObject.GetComponent<RectTransform>().anchoredPosition;
        sensitvitiyLabel.gameObject.SetActive(true);
		sensitivitySlider.gameObject.SetActive(true);
		quitButton.gameObject.SetActive(false);
        Cursor.visible = false;
    }

    void OnControllerConnected(ControllerStatusChangedEventArgs args) {
        Debug.Log("A controller was connected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
        // Enabling the navigation helper lets a newly connected pad move between buttons at once.
        controllerNavigationHelper.enabled = true;
    }

	void OnControllerDisconnected(ControllerStatusChangedEventArgs args) {
        Debug.Log("A controller was disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
        controllerNavigationHelper.enabled = false;

        // Clears the UI selection as navigation is turned off, so no button stays highlighted for
        // mouse use.
        if(EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null) {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }


    void SetPadreCursor() {
		// The hotspot is the texture centre, e.g. a 64x64 cursor gets (32, 32); the normal cursor
		// instead uses the top-left corner.
		Cursor.SetCursor(padreCursor, new Vector2(padreCursor.width / 2, padreCursor.height / 2), CursorMode.Auto);
	}

	void SetNormalCursor() {
		Cursor.SetCursor(normalCursor, new Vector2(0, 0), CursorMode.Auto);
	}
	
	
	void InitResolution() {
		Debug.Log("InitResolution started");
		var resolutionsList = new List<Resolution>();
		foreach (Resolution res in Screen.resolutions) {
			// Only modes at least 800 pixels wide are offered.
			if (res.width >= 800) {
				resolutionsList.Add(res);
			}
		}
		resolutions = resolutionsList.ToArray();

		Debug.Log(string.Format("Setting resolution: {0}x{1}", Settings.ResolutionWidth, Settings.ResolutionHeight));
		// A saved size of 0 in either dimension counts as no saved resolution, so the screen is
		// left alone; an unsupported saved size is logged and also not applied.
		if (Settings.ResolutionHeight != 0 && Settings.ResolutionWidth != 0) {
			if (IsResolutionIsSupported(Settings.ResolutionWidth, Settings.ResolutionHeight)) {
				if(Screen.currentResolution.width != Settings.ResolutionWidth || Screen.currentResolution.height != Settings.ResolutionHeight) {
					Debug.Log(string.Format("Current resolution: {0}, setting to: {1}x{2}", Screen.currentResolution, Settings.ResolutionWidth, Settings.ResolutionHeight));
					Screen.SetResolution(Settings.ResolutionWidth, Settings.ResolutionHeight, Settings.IsFullScreen);
                } else {
					Debug.Log("No need to apply new resolution");
				}
            } else {
				Debug.Log(string.Format("Saved Resolution ({0}x{1}) NOT supported!", Settings.ResolutionWidth, Settings.ResolutionHeight));
			}
		}
		// i counts dropdown entries, so resolutionIdx is the saved size's position in the filtered
		// list. For example, with filtered modes 800x600, 1280x720 and 1920x1080 and a saved
		// 1280x720, resolutionIdx becomes 1.
		int i = 0;
		foreach (Resolution res in resolutions) {
			if (res.width >= 800) {
				resolutionSelector.options.Add(new TMP_Dropdown.OptionData(string.Format("{0}x{1}", res.width, res.height)));
				if (Settings.ResolutionWidth == res.width && Settings.ResolutionHeight == res.height) {
					resolutionIdx = i;
				}
				i++;
			}
		}
		resolutionSelector.value = resolutionIdx;

		Debug.Log("InitResolution finished"	);
	}

	void SetControllerTypeNames() {
		// Relabels existing options in place, so the dropdown must already hold index 0 for mouse
		// and index 1 for controller.
		controlTypeSelector.options[0].text = TextAssetsManager.GetText("Mouse");
		controlTypeSelector.options[1].text = TextAssetsManager.GetText("Controller");
		controlTypeSelector.RefreshShownValue();
	}

	void SetQualityLevelNamesInDropdown() {
		// Relabels the three existing options in place, in the order high, medium, low.
		qualitySelector.options[0].text = TextAssetsManager.GetText("Quality_High");
		qualitySelector.options[1].text = TextAssetsManager.GetText("Quality_Medium");
		qualitySelector.options[2].text = TextAssetsManager.GetText("Quality_Low");
		qualitySelector.RefreshShownValue();
	}

	/// <summary>
	/// Dropdown indexes count from the highest quality, while Unity levels count from the lowest,
	/// so the level is names.Length - 1 - idx. With six levels, index 0 (High) gives level 5 and
	/// index 2 (Low) gives level 3. Unity's level is set only when it differs.
	/// </summary>
	void InitQuality() {
		string[] names = QualitySettings.names;
		int idx = Settings.QualityLevel;
		int realIdx = QualitySettings.GetQualityLevel();
		if(realIdx != names.Length-1 - idx) { 
			Debug.Log(string.Format("Current quality level: {0}, setting to: {1}", realIdx, names.Length -1 - idx));
			QualitySettings.SetQualityLevel(names.Length - 1 - idx);
		}
		qualitySelector.value = idx;
		qualitySelector.RefreshShownValue();
	}

	void InitLangSelector() {
		// Maps the saved language code to its dropdown index; this table must match the one in
		// ApplySelectedLang. An unknown code leaves the dropdown at its current value.
		switch (Settings.Lang) {
			case "ENG":
				languageSelector.value = 0;
				break;
			case "IT":
				languageSelector.value = 1;
				break;
			case "DE":
				languageSelector.value = 2;
				break;
			case "SP":
				languageSelector.value = 3;
				break;
			case "RU":
				languageSelector.value = 4;
				break;
			case "FR":
				languageSelector.value = 5;
				break;
			case "PT":
				languageSelector.value = 6;
				break;
		}
	}

    void InitControllerTypeSelector() { 
		if(Settings.IsControllerInput) {
			controlTypeSelector.value = 1;
			// Navigation is turned on here only when Rewired is ready; Awake has already enabled
			// it for controller input in any case.
			if(ReInput.isReady) {
				controllerNavigationHelper.enabled = true;
			}
        } else {
			controlTypeSelector.value = 0;
		}
    }

    bool IsResolutionIsSupported(int w, int h) {
		foreach (Resolution res in Screen.resolutions) {
			// Checks every screen mode but rejects widths under 800, matching the filter used to
			// build the dropdown.
			if (res.width == w && res.height == h && w >= 800) {
				return true;
			}
		}
		return false;
	}


	void ApplyGammaSetting() {
		if(gammaCamImageEffect != null)
			gammaCamImageEffect.Gamma = defaultGamma + Settings.Gamma;
	}

	void Start() {
		// Fades out anything the MusicManager is playing before the menu track starts.
		if (MusicManager.Instance != null) {
			MusicManager.Instance.FadeOutAndStopMusic();
		}
        // Requests a short transition to the muted snapshot, then a one-second transition to the
        // menu snapshot.
        mutedSnapshot.TransitionTo(0.1f);
		mainmenuSnapshot.TransitionTo(1f);
		bgMusicPlayer.Play();
		// When the chooser or the disclaimer is open, StartMenu is called later from Update or
		// AcceptDisplaimer instead. Returning from a game shows the menu at once; a fresh launch
		// waits three seconds and also initialises achievements.
		if (!disclaimerCanvas.activeSelf && !joySelectorCanvas.activeSelf) {
			if(GameState.IsGameLaunching == false) { 

				StartMenu(0);
			} else {
				StartMenu(3f);
				AchievementsManager.Init();
			}
		}

		// Continue is hidden when there is no save to load.
		if (!GameState.IsThereAnySavedGames()) {
			continueGameButton.gameObject.SetActive(false);
		}
		
    }

	void StartMenu(float delayToCanvas) {
		// The launch flag is cleared first, so later visits skip the joystick chooser and the
		// delay. The camera path starts now, while the canvas and padre's normal mode follow after
		// delayToCanvas seconds through SuperInvoke.
		GameState.IsGameLaunching = false;
		SuperInvoke.Run(() => {
			canvas.SetActive(true);
			gammaSetPanel.SetActive(false);
			mainMenuPanel.SetActive(true);
			padre.StartNormalMode();

			if (ReInput.isReady && ReInput.players.GetPlayer(0) != null && ReInput.controllers.joystickCount > 0) {
            }
        }, delayToCanvas);
		camPathAnimator.Play();
    }

	public void AcceptDisplaimer() {
		// Stores the acceptance so Awake and Update skip the disclaimer on later runs, then shows
		// the menu after three seconds.
		StorageManager.Instance.Save("DisclaimerAccepted", 1);
		disclaimerCanvas.SetActive(false);
		StartMenu(3);
	}

	void Update() {
		// While the gamma or settings panel is open, the rain fades out and storm flashes stop;
		// otherwise the rain eases toward 0.5 with flashes on. A Lerp with a deltaTime factor
		// closes part of the remaining gap each frame, so the values approach their targets
		// gradually.
		if(gammaSetPanel.activeSelf || settingsMenuPanel.activeSelf) {
			rainEffect.Intensity = Mathf.Lerp(rainEffect.Intensity, 0, 1f * Time.deltaTime);
			rainEffect.StormFlashOnOff = 0;
		} else {
			rainEffect.Intensity = Mathf.Lerp(rainEffect.Intensity, 0.5f, 0.5f * Time.deltaTime);
			rainEffect.StormFlashOnOff = 1;
		}

		// The gamma panel moves the main light quickly toward 1; elsewhere the light returns
		// slowly to 1.6.
		if (gammaSetPanel.activeSelf) {
			mainLight.intensity = Mathf.Lerp(mainLight.intensity, 1, 10 * Time.deltaTime);
		} else {
			mainLight.intensity = Mathf.Lerp(mainLight.intensity, 1.6f, 1f * Time.deltaTime);
		}

        // In controller mode with a mouse present, the cursor shows while the mouse has moved
        // within the last five seconds.
        if (Settings.IsControllerInput) {
			if(Input.mousePresent) {
				if (Input.mousePosition != lastMousePos) {
					lastMousePos = Input.mousePosition;
					lastMousemovementTime = Time.time;
				}

				if (Time.time - lastMousemovementTime < 5) {
					Cursor.visible = true;
				} else {
					Cursor.visible = false;
				}
			}
			
		}
        // The first button press by player 0 picks the device. If it came from a joystick, every
        // other joystick is removed from player 0; a keyboard or mouse press keeps them all. Icons
        // are then reloaded and the disclaimer or the menu follows.
        if (joySelectorCanvas.activeSelf) {
			if(ReInput.isReady) {
				if (ReInput.players.playerCount > 0) {
					Rewired.Player playerControllerTest = ReInput.players.GetPlayer(0);

					if (playerControllerTest != null && playerControllerTest.GetAnyButtonDown()) {
						Rewired.Controller lastActiveController = playerControllerTest.controllers.GetLastActiveController();
						if (lastActiveController != null && lastActiveController.type == ControllerType.Joystick) {
							// Ids are collected first and removed afterwards, so the Joysticks
							// collection is not changed while it is being enumerated.
							List<int> keysToRemove = new List<int>();
							foreach (Rewired.Joystick joyStick in playerControllerTest.controllers.Joysticks) {
								if (joyStick != lastActiveController) {
									keysToRemove.Add(joyStick.id);
								}
							}
							foreach (int key in keysToRemove) {
								playerControllerTest.controllers.RemoveController<Joystick>(key);
							}
						}

						ControllerIcons.LoadIcons();
						joySelectorCanvas.SetActive(false);
						if (!StorageManager.Instance.Exists("DisclaimerAccepted")) {
							disclaimerCanvas.SetActive(true);
						} else {
							StartMenu(3f);
						}
					}
				}
			}
			
		} else if (gammaSetPanel.activeSelf) {
            if (controllerNavigationHelper.GetInputAction("OK")) {
                CloseGammaPanel();
            }
		} else if (disclaimerCanvas.activeSelf) {
			if (controllerNavigationHelper.GetInputAction("OK")) {
				AcceptDisplaimer();
			}
		}

		if (settingsMenuPanel.activeSelf) {
			if (controllerNavigationHelper.GetInputAction("Back")) {
				CloseSettings();
			}        
            // The sensitivity row follows the dropdown live and shows only for index 1
            // (controller), even before the choice is applied on close.
            sensitvitiyLabel.gameObject.SetActive(controlTypeSelector.value == 1);
			sensitivitySlider.gameObject.SetActive(controlTypeSelector.value == 1);
		}

		// These confirmation shortcuts work only in controller mode. Back returns to the main menu
		// and reselects the new-game button; Use2 confirms the new game.
		if(newGameConfirmationPanel.activeSelf && Settings.IsControllerInput) {
			if (controllerNavigationHelper.GetInputAction("Back")) {
				BackFromConfirmationPanel();
				settingsButton.Select();
				startNewGameButton.Select();
			}
			if (controllerNavigationHelper.GetInputAction("Use2")) {
				StartNewGame();
			}
		}

		// Records every joystick press for AutoSwitchToControllerIfBeingUsed.
		if(ReInput.isReady && ReInput.players.GetPlayer(0) != null && ReInput.controllers.joystickCount > 0 && ReInput.players.GetPlayer(0).GetAnyButtonDown()) {
			lastControllerActionBtnPressed = Time.time;
		}
	}
	
	/// <summary>
	/// Falls back to mouse input when controller input is set but player 0 or any joystick is
	/// missing.
	/// </summary>
	void CheckMissingController() {
		if(Settings.IsControllerInput) {
			if(ReInput.players.GetPlayer(0) == null || ReInput.controllers.joystickCount == 0) {
				Settings.IsControllerInput = false;
            }
		}
	}
	
	/// <summary>
	/// Switches to controller input if a joystick is present and a button was pressed this frame or
	/// within the last 0.1 seconds. For example, a press at 10.00 s still counts when checked at
	/// 10.05 s.
	/// </summary>
	void AutoSwitchToControllerIfBeingUsed() {
		if(Settings.IsControllerInput == false) { 
			if(ReInput.isReady && ReInput.players.GetPlayer(0) != null && ReInput.controllers.joystickCount > 0) {
				if(Time.time - lastControllerActionBtnPressed < 0.1f || ReInput.players.GetPlayer(0).GetAnyButtonDown()) {
					Settings.IsControllerInput = true;
					Debug.Log("Using controller automatically");
				}
			}
		}
	}

	/// <summary>
	/// The input mode is settled before anything else. With existing saves, the confirmation panel
	/// asks first; otherwise the new game starts at once.
	/// </summary>
	public void TryToStartNewGame() {
		CheckMissingController();
		AutoSwitchToControllerIfBeingUsed();
		if(GameState.IsThereAnySavedGames()) {
			mouseClickOnButton.Play();
			newGameConfirmationPanel.SetActive(true);
			mainMenuPanel.SetActive(false);
		} else {
			mouseClickOnButton.Play();
			StartNewGame();
		}
	}

	public void BackFromConfirmationPanel() {
		mouseClickOnButton.Play();
		newGameConfirmationPanel.SetActive(false);
		mainMenuPanel.SetActive(true);
	}

	public void StartNewGame() {
		if (loading)
			return;

		loading = true;
		newGameConfirmationPanel.SetActive(false);
        // The loading panel appears only on the long-load path, when no MusicManager exists.
        if (MusicManager.Instance == null) { 
			loadingPanel.SetActive(true);
		}
		Cursor.visible = false;
		// One coroutine loads the scene and the other animates the loading marker.
		StartCoroutine(StartNewGameAsync());
        StartCoroutine(LoadinProgress());
    }

	IEnumerator StartNewGameAsync() {
		// Waits for the end of the frame so the panel changes render before loading begins.
		yield return new WaitForEndOfFrame();
		mutedSnapshot.TransitionTo(1);
		// Resets game state and sets the player spawn for the intro scene before loading it.
		GameState.StartNewGame();

		PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(0f, 0f, -1.73f);
		PersistentStateHelper.TargetScenePlayerStartYRotation = 0f;
		// Without a MusicManager, the scene loads asynchronously with activation held. Unity
		// reports progress 0.9 once such a load is ready, so the loop waits for that value, then
		// the fade runs, and only then is activation allowed.
		if (MusicManager.Instance == null) {
			loadingOperation = SceneManager.LoadSceneAsync("Intro_Dream", LoadSceneMode.Single);
			loadingOperation.allowSceneActivation = false;
			while (loadingOperation.progress < 0.9f) {
				yield return null;
			}

			float elapsedtimeToFadeOut = 0;
			while (elapsedtimeToFadeOut < 1) {
                // Each frame alpha is 1 minus the elapsed time, e.g. after 0.4 seconds the alpha
                // is 0.6, reaching about 0 after one second.
                fadingGroup.alpha = (1 - elapsedtimeToFadeOut);
                elapsedtimeToFadeOut += Time.deltaTime;
                yield return null;
            }

			loadingOperation.allowSceneActivation = true;

		}else {
            // With a MusicManager present, the scene load goes through SceneLoader after a
            // 0.75-second mute transition.
            mutedSnapshot.TransitionTo(0.75f);
            SceneLoader.LoadScene("Intro_Dream");
        }
    }

	/// <summary>
	/// Works like StartNewGame, but plays the click sound and hides the cursor only after the
	/// coroutines start.
	/// </summary>
	public void ContinueGame() {
		if (loading)
			return;

		loading = true;

		mouseClickOnButton.Play();
		newGameConfirmationPanel.SetActive(false);
		if (MusicManager.Instance == null) { 
			loadingPanel.SetActive(true);
		}
        StartCoroutine(ContinueGameAsync());
        StartCoroutine(LoadinProgress());
        Cursor.visible = false;
	}

	IEnumerator ContinueGameAsync() {
        yield return new WaitForEndOfFrame();
        // Uses the same held load and fade as StartNewGameAsync, aimed at the scene stored in the
        // save; old saves are deleted while that load runs.
        mainMenuPanel.SetActive(false);
		mutedSnapshot.TransitionTo(0.75f);

        CheckMissingController();
		AutoSwitchToControllerIfBeingUsed();

		if (LoadLastSavedGame()) {
			if (MusicManager.Instance == null) {
                loadingOperation = SceneManager.LoadSceneAsync(GameState.GetCurrentScene(), LoadSceneMode.Single);
                loadingOperation.allowSceneActivation = false;
                GameState.DeleteTooOldSavedGames();

                while (loadingOperation.progress < 0.9f) {
                    yield return null;
                }

                float elapsedtimeToFadeOut = 0;
                while (elapsedtimeToFadeOut < 1) {
                    fadingGroup.alpha = (1 - elapsedtimeToFadeOut);
                    elapsedtimeToFadeOut += Time.deltaTime;
                    yield return null;
                }

                loadingOperation.allowSceneActivation = true;
            }else {
                SceneLoader.LoadScene(GameState.GetCurrentScene());
            }
			
		} else {
			// If loading the save fails, the flow falls back to a new game; the loading flag is
			// cleared first, or StartNewGame would return at once.
			loading = false;
			StartNewGame();
		}

	}

    bool LongLoadingExpected() { 
		// True when no MusicManager exists, the same condition the load paths use to choose the
		// long async load.
		return MusicManager.Instance == null;
	}

	/// <summary>
	/// Loops until the component is destroyed by the scene change. The fill amount is elapsed
	/// seconds divided by three, e.g. 1.5 seconds gives 0.5.
	/// </summary>
	IEnumerator LoadinProgress() {
		float elapsedTime = 0;

		while (true) {
			elapsedTime += Time.deltaTime;
			loadingMarker.fillAmount = elapsedTime / 3;
            if (loadingMarker.fillAmount > 1) {
				loadingMarker.fillAmount = 0;
				elapsedTime = 0;
			}
            yield return null;
        }		
	}	

	/// <summary>
	/// Passes on the result of GameState.LoadLastSavedGame; false sends ContinueGameAsync to a new
	/// game.
	/// </summary>
	bool LoadLastSavedGame() {
		if (GameState.LoadLastSavedGame()) {
			return true;
		}
		return false;
	}

	public void Quit() {
		mouseClickOnButton.Play();
		Application.Quit();
	}

	public void GammaSettingsChanged() {
		// Reads from whichever gamma slider's panel is open, since the settings panel and the
		// first-run gamma panel each have one; with neither open, the stored gamma is just
		// reapplied.
		if(settingsMenuPanel.activeSelf) { 
			Settings.Gamma = gammaSlider.value;
		} else if(gammaSetPanel.activeSelf) {
			Settings.Gamma = initGammaSlider.value;
		}
		
		ApplyGammaSetting();
	}

	/// <summary>
	/// Each volume handler stores its slider value, notifies the MusicManager when one exists, and
	/// rewrites all three mixer parameters.
	/// </summary>
	public void MusicVolumeChanged() {
		Settings.MusicVolume = musicVolumeSlider.value;
		if (MusicManager.Instance != null) {
			MusicManager.Instance.MusicVolumeUserSettingChanged();
		}
		ApplyUserSettingMusicVolume();
	}

	public void SoundVolumeChanged() {
		Settings.SoundVolume = soundVolumeSlider.value;
		if (MusicManager.Instance != null) {
			MusicManager.Instance.MusicVolumeUserSettingChanged();
		}
		ApplyUserSettingMusicVolume();
	}

	public void MasterVolumeChanged() {
		Settings.MasterVolume = masterVolumeSlider.value;
		if (MusicManager.Instance != null) {
			MusicManager.Instance.MusicVolumeUserSettingChanged();
		}
		ApplyUserSettingMusicVolume();
	}

	void ApplyUserSettingMusicVolume() {
		// Each mixer parameter gets 20 times the natural log of its setting: a setting of 1 gives
		// 0, and 0.5 gives about -13.9.
		mixer.SetFloat("MusicUserSettingVolume", Mathf.Log(Settings.MusicVolume) * 20);
		mixer.SetFloat("MasterVolume", Mathf.Log(Settings.MasterVolume) * 20);
		mixer.SetFloat("SoundUserSettingVolume", Mathf.Log(Settings.SoundVolume) * 20);
	}
	
	public void SensitivityChanged() {
		Settings.ControllerAimingSensitivity = sensitivitySlider.value;
	}

	/// <summary>
	/// Syncs both gamma sliders from Settings so the panel shows the current value, and switches to
	/// the normal cursor while settings are open.
	/// </summary>
	public void OpenSettings() {
		mouseClickOnButton.Play();
		SetNormalCursor();
		gammaSlider.value = Settings.Gamma;
		initGammaSlider.value = Settings.Gamma;
		mainMenuPanel.SetActive(false);
		settingsMenuPanel.SetActive(true);
		gammaSetPanel.SetActive(false);
	}

	/// <summary>
	/// Applies the deferred choices in order and saves once at the end. The objects in
	/// objectsToReEnableWhenControllerIsChosen are reactivated only when controller input ends up
	/// chosen.
	/// </summary>
	public void CloseSettings() {
		mouseClickOnButton.Play();
		SetPadreCursor();
		mainMenuPanel.SetActive(true);
		settingsMenuPanel.SetActive(false);
		gammaSetPanel.SetActive(false);
		ApplySelectedResolution();
		ApplySelectedQuality();
		ApplySelectedControllerType();
        if (Settings.IsControllerInput) {
            ControllerIcons.LoadIcons();
			if(objectsToReEnableWhenControllerIsChosen != null) { 
				foreach(var obj in objectsToReEnableWhenControllerIsChosen) { 
					obj.SetActive(true);
				}
			}
        }
        ApplySelectedLang();
        Settings.Save();
	}

	void ApplySelectedControllerType() { 
		// Index 1 means controller input; any other index means mouse.
		Settings.IsControllerInput = controlTypeSelector.value == 1;
	}

	void ApplySelectedResolution() {
		// The fullscreen change is measured before Settings is overwritten. Either a new dropdown
		// index or a changed toggle reapplies the resolution, taken from resolutions at the
		// dropdown's index.
		bool fullScreenChanged = Settings.IsFullScreen != fullScreenToggle.isOn;
		Settings.IsFullScreen = fullScreenToggle.isOn;
		if (resolutionIdx != resolutionSelector.value || fullScreenChanged) {
			Resolution selectedResolution = resolutions[resolutionSelector.value];
			Debug.Log(string.Format("Applying resolution: {0}, fullscreen: {1}", selectedResolution, Settings.IsFullScreen));
			Screen.SetResolution(selectedResolution.width, selectedResolution.height, Settings.IsFullScreen);
			resolutionIdx = resolutionSelector.value;
			Settings.ResolutionWidth = selectedResolution.width;
			Settings.ResolutionHeight = selectedResolution.height;
		}
	}

	/// <summary>
	/// Uses the same reversed mapping as InitQuality and acts only when the dropdown differs from
	/// the saved index.
	/// </summary>
	void ApplySelectedQuality() {
		string[] names = QualitySettings.names;
		int idx = Settings.QualityLevel;
		if (idx != qualitySelector.value) {
			Debug.Log(string.Format("Current quality level: {0}, setting to: {1}", QualitySettings.GetQualityLevel(), names.Length - 1 - qualitySelector.value));
			QualitySettings.SetQualityLevel(names.Length - 1 - qualitySelector.value);
			Settings.QualityLevel = qualitySelector.value;
		}
	}

	void ApplySelectedLang() {
		// The previous code is kept so that relocalisation runs only on an actual change; the
		// subtitles choice is saved either way.
		string lang = Settings.Lang;
		switch (languageSelector.value) {
			case 0:
				Settings.Lang = "ENG";
				break;
			case 1:
				Settings.Lang = "IT";
				break;
			case 2:
				Settings.Lang = "DE";
				break;
			case 3:
				Settings.Lang = "SP";
				break;
			case 4:
				Settings.Lang = "RU";
				break;
			case 5:
				Settings.Lang = "FR";
				break;
			case 6:
				Settings.Lang = "PT";
				break;
		}
		Settings.IsSubtitlesOn = subtitlesToggle.isOn;
		if (lang != Settings.Lang) {
			TextAssetsManager.LangChanged();
			// The true argument includes inactive children, so hidden panels are relocalised too.
			// The quality and controller names are set again afterwards because code assigns them,
			// not localizer components.
			foreach (TMPLocalizer tmpText in canvas.GetComponentsInChildren<TMPLocalizer>(true)) {
				tmpText.SetLocalizedText();
			}

			foreach (UITextLocalizer tmpText in canvas.GetComponentsInChildren<UITextLocalizer>(true)) {
                tmpText.SetLocalizedText();
            }

			foreach (FontAssetChanger fontChanger in canvas.GetComponentsInChildren<FontAssetChanger>(true)) {
				fontChanger.SetFont();
			}

			foreach (FontAssetChangerForUnityText fontChanger in canvas.GetComponentsInChildren<FontAssetChangerForUnityText>(true)) {
				fontChanger.SetFont();
			}

			SetQualityLevelNamesInDropdown();
			SetControllerTypeNames();
		}
	}

	public void CloseGammaPanel() {
		mouseClickOnButton.Play();
		mainMenuPanel.SetActive(true);
		settingsMenuPanel.SetActive(false);
		gammaSetPanel.SetActive(false);
		// Marks the first gamma setup as done and saves at once, then returns padre to normal
		// mode.
		Settings.FirstGammaSet = true;
		Settings.Save();
		padre.StartNormalMode();
	}
	
	private void OnDestroy() {
		// The ReInput events are static, so the handlers are removed here to stop callbacks into a
		// destroyed menu.
		ReInput.ControllerConnectedEvent -= OnControllerConnected;
		ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
	}

	public void LangSelectorValueChanged() {

		// Choosing any language other than the first turns subtitles on; choosing the first leaves
		// the toggle as it is.
		if (languageSelector.value != 0) {
			subtitlesToggle.isOn = true;
		}
	}
}
