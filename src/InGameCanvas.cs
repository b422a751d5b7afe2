/*
 * Drives the in-game HUD and its menus on a single canvas. Start wires the button listeners, and
 * each frame Update shows or hides the aiming reticle, the camera-switch and inventory buttons,
 * the selected-item icon, the weapon quick-select panels and the pause-menu stack, based on
 * GameManager mode, player state and the HUDDisabled flag. Mouse-and-keyboard play uses a bottom
 * combat panel whose slots are rebuilt every frame from owned weapons. Controller play uses a
 * separate weapon panel that freezes time while it is open and remembers the last melee and ranged
 * choices for quick switching. LateUpdate then places the controller use-icons over focused
 * objects, and the settings sliders write into Settings and the audio mixer.
 */
using UnityEngine;
using UnityEngine.UI;
using KetosGames.SceneTransition;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using JacobGames.SuperInvoke;
using EnergyBarToolkit;
public class InGameCanvas : MonoBehaviour
{
    public TextMeshProUGUI onelinerText;

    [Header("Game Over")]
    public GameObject gameOverPanel;
    public Button darkSoulsLoadLastSavedGameButton;
    public GameObject darkSoulsPanel;

    [Header("Selected Item Icon")]
    public Image currentSelectedItemIcon;
    public Text currentSelectedItemQuantity;
    public GameObject currentSelectedItemIconBg;
    public EnergyBarFollowObject currentSelecteItemIconCursorFollower;

    public Image currentSelectedItemIconController;
    public Text currentSelectedItemQuantityController;
    public GameObject currentSelectedItemIconBgController;
    public EnergyBarFollowObject currentSelecteItemIconCursorFollowerController;

    [Header("Aiming")]
    public Sprite aimingSpriteBelowMin;
    public Sprite aimingSpriteNormal;
    public Sprite aimingSpriteMax;

    public Image[] aimingImages;
    public GameObject aimingPanel;

    [Header("Fullscreen puzzle")]
    public GameObject fullscreenPuzzlePanel;
    public GameObject globeFullscreenPuzzlePanel;
    public GlobeRotateButton globeRotateLeftButton;
    public GlobeRotateButton globeRotateRightButton;
    public Button exitFromPuzzleButton;
    public Button hintsOnOffToggleButton;
    public Text hintsOnOffToggleButtonText;

    [Header("Bottom Panel - Weapons")]
    public GameObject bottomCombatPanel;
    public Button bottomCombatPanelWeaponBtn1;
    public Button bottomCombatPanelWeaponBtn2;
    public Button bottomCombatPanelWeaponBtn3;
    public Button bottomCombatPanelWeaponBtn4;
    public Button bottomCombatPanelWeaponBtn5;
    public Button bottomCombatPanelWeaponBtn6;
    public GameObject[] bottomCombatPanelBtnBGs;
    public GameObject[] bottomCombatPanelBtnActiveBGs;
    public Text[] bottomCombatPanelBtnQuantityLabels;

    [Header("Bottom Panel - Medicine")]
    public Button bottomMedicineBtn;
    public Text medicineQuantityLabel;
    public GameObject bottomCombatPanelMedicineBtnBg;

    [Header("Bottom Panel - Flask")]
    public Button bottomFlaskBtn;
    public Text flaskQuantityLabel;
    public GameObject bottomCombatPanelFlaskBtnBg;

    [Header("Bottom Panel - Advisor Bible")]
    public GameObject bottomAdvisorBiblePanel;

    public bool ShouldCurrentSelectedItemIconFollowCursor { get; set; }

    [Header("Controller Weapon Panel")]
    public GameObject controllerWeaponPanelRoot;
    public bool IsControllerWeaponPanelActive { get; private set; }

    public UnityEngine.UI.Selectable initSelectable;
    public GameObject controllerCurrentWeaponRoot;
    public Image controllerCurrentWeaponIcon;
    public Text controllerCurrentWeaponQuantityLabel;
    public bool IsControllerWeaponPanelDisabled { get; set; }

    [Header("Camera Switch")]
    public Button camSwitchButton;
    public GameObject camswithKeyShortcutLabel;
    public GameObject camswithControllerBtnIcon;

    [Header("Inventory")]
    public Button inventoryButton;
    public GameObject inventoryKeyShortcutLabel;
    public GameObject inventoryControllerBtnIcon;

    [Header("Pause Menu")]
    public GameObject pauseMenuPanel;
    public Button pauseMenuResumeBtn;
    public Button pauseMenuControlsBtn;
    public Button pauseMenuMainMenuBtn;
    public Button pauseMenuSettingsBtn;

    [Header("Controls panel")]
    public GameObject controlsInfoPanel;
    public Button controlsInfoPanelBackBtn;

    [Header("Confirm to MainMenu panel")]
    public GameObject confirmToMainMenuPanel;
    public Button goToMainMenuBtn;
    public Button cancelGoingToMenuBtn;

    [Header("Settings panel")]
    public GameObject settingsPanel;
    public Slider musicVolumeSlider;
    public Slider masterVolumeSlider;
    public Slider soundVolumeSlider;
    public Slider gammaSlider;
    public Slider sensitivitySlider;
    public GameObject sensitivityLabel;
    public Toggle substitlesToggle;
    public Button settingsPanelBackBtn;

    [Header("Use, Aim icons for Controller Input")]
    public Image useIconForControllerInput1;
    public Image useIconForControllerInput2;
    public Image useIconForControllerInput3;
    public Image useIconForControllerInput4;
    public Image controllerCrosshair;

    [Header("Defense ")]
    public GameObject blockingIndicator;

    [Header("Melee Attack Timer")]
    public GameObject meleeAttackIndicator;

    [Header("Misc")]
    public Text diedPanelText;

    public GameObject disabledPlayerInputIndicator;

    [Header("DEV")]
    public Image devIcon1;
    public Image devIcon2;
    public Text devText;
    public GameObject devMapSelector;
    public GameObject devItemSelector;
    public GameObject devButtonPrefab;

    /// <summary>
    /// Weapons shown on the bottom combat panel, rebuilt every frame by SetBottomCombatPanel in a
    /// fixed order. A slot index from a button or number key is looked up here, so index 0 means
    /// the first owned weapon, not a fixed weapon.
    /// </summary>
    List<ItemCode> combatPanelWeapons = new List<ItemCode>();
    List<Button> combatPanelWeaponButtons = new List<Button> { };
    /// <summary>
    /// Maps each of the six weapon codes to its icon; filled in Start and read both for bottom
    /// panel buttons and the controller current-weapon icon.
    /// </summary>
    Dictionary<ItemCode, Sprite> weaponButtonIcons = new Dictionary<ItemCode, Sprite>();

    /// <summary>
    /// Side length in pixels of the aiming reticle at the start of aiming; Update shrinks it from
    /// here as the aiming timer grows.
    /// </summary>
    float initialAimingRectWidth = 100;
    bool enableInventoryButtonOnEdges = true;
    /// <summary>
    /// Height in pixels of the strip along the top screen edge in which hovering reveals the
    /// inventory button.
    /// </summary>
    float inventoryButtonScreenEdgeDistanceToShow = 90.0f;

    /// <summary>
    /// Alpha applied to the inventory button image every frame; it is pinned to 1 while hovered and
    /// pulses between roughly 0.4 and 0.9 while on standby.
    /// </summary>
    float invButtonImageAlpha;
    /// <summary>
    /// True once the inventory button has slid back to its resting position; only then does the
    /// alpha pulse run.
    /// </summary>
    bool isInvButtonOnStandby = true;
    bool isInvButtonImageAlphaIncreasing;

    /// <summary>
    /// Screen position of the selected-item icon captured in Awake after the controller swap, used
    /// to put the icon back whenever it is not following the cursor or a focused usable.
    /// </summary>
    Vector3 currentSelectedItemIconDefaultPos;
    /// <summary>
    /// Blur effect on the main camera, enabled only while the aiming reticle is visible and centred
    /// on the aiming point.
    /// </summary>
    CameraFilterPack_Blur_Tilt_Shift_Hole camHoleTiltShiftEffect;
    RectTransform aimingPanelRT;

    RectTransform inventoryButtonRectT;
    /// <summary>
    /// Set while the pointer is over the revealed inventory button, cleared whenever the hover test
    /// fails.
    /// </summary>
    bool isMouseOnInventoryButton;

    /// <summary>
    /// When set, hides the selected-item icon, bottom panel, camera switch and inventory buttons,
    /// and stops the controller use-icons from being switched on.
    /// </summary>
    public bool HUDDisabled { get; set; }
    public bool HUDDisabledForBars { get; set; }

    /// <summary>
    /// Last melee and ranged weapons chosen on the controller; compared against ItemCode.None to
    /// mean nothing has been recorded yet, in which case the switch helpers fall back to the
    /// crowbar or pistol.
    /// </summary>
    ItemCode lastMeleeWeapon;
    ItemCode lastRangeWeapon;
    /// <summary>
    /// Reset each frame in FocusedUsablesHUD so only the first focused usable that needs the
    /// selected item can move the icon next to itself.
    /// </summary>
    bool currentSelectedItemIconPlaced;

    /// <summary>
    /// Resolves component references before any Start runs. Under controller input it hides the
    /// mouse icon set and redirects the four selected-item fields to their controller counterparts,
    /// so the rest of the class works on one set of references regardless of input mode.
    /// </summary>
    void Awake()
    {
        aimingPanelRT = aimingPanel.GetComponent<RectTransform>();

        // Reuses a blur already on the main camera or adds one; the numeric settings below are
        // applied once here, and Update only toggles the effect and moves its centre.
        camHoleTiltShiftEffect = Camera.main.GetComponent<CameraFilterPack_Blur_Tilt_Shift_Hole>();
        if (camHoleTiltShiftEffect == null)
        {
            camHoleTiltShiftEffect = Camera.main.gameObject.AddComponent<CameraFilterPack_Blur_Tilt_Shift_Hole>();
        }

        camHoleTiltShiftEffect.Size = 0.539f;
        camHoleTiltShiftEffect.FastFilter = 4;

        inventoryButtonRectT = inventoryButton.GetComponent<RectTransform>();
        // Starting alpha is taken from the button image as authored, so the pulse and hover logic
        // in Update begin from that value.
        invButtonImageAlpha = inventoryButton.image.color.a;

        if (Settings.IsControllerInput)
        {
            currentSelectedItemIcon.gameObject.SetActive(false);
            currentSelectedItemIconController.gameObject.SetActive(true);
            // The swap must happen before the default position is captured, otherwise the stored
            // position would belong to the hidden mouse icon.
            currentSelectedItemIcon = currentSelectedItemIconController;
            currentSelectedItemQuantity = currentSelectedItemQuantityController;
            currentSelectedItemIconBg = currentSelectedItemIconBgController;
            currentSelecteItemIconCursorFollower = currentSelecteItemIconCursorFollowerController;
        }

        currentSelectedItemIconDefaultPos = currentSelectedItemIcon.transform.position;

        // Button order here defines slot order: slot i of this list shows combatPanelWeapons[i]
        // and answers to number key i+1.
        combatPanelWeaponButtons = new List<Button>
        {
            bottomCombatPanelWeaponBtn1,
            bottomCombatPanelWeaponBtn2,
            bottomCombatPanelWeaponBtn3,
            bottomCombatPanelWeaponBtn4,
            bottomCombatPanelWeaponBtn5,
            bottomCombatPanelWeaponBtn6
        };

        weaponButtonIcons = new Dictionary<ItemCode, Sprite>();

        // The aiming sensitivity setting applies only to controller input, so its slider and label
        // are shown only in that mode.
        sensitivityLabel.SetActive(Settings.IsControllerInput);
        sensitivitySlider.gameObject.SetActive(Settings.IsControllerInput);
    }

    // Use this for initialization
    void Start()
    {
        // Listeners are attached once here; several handlers are also invoked directly from Update
        // through onClick.Invoke for controller input, so their bodies run for both click and
        // gamepad paths.
        inventoryButton.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            GameManager.Instance.InventoryPressed();
        });

        // Stops every pending SuperInvoke call before leaving the scene, so delayed actions from
        // this level do not fire during the load of the purgatory scene.
        darkSoulsLoadLastSavedGameButton.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            SuperInvoke.KillAll();
            NavigateToPurgatory();
        });

        exitFromPuzzleButton.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            GameManager.Instance.EndFullScreenPuzzle();
        });

        hintsOnOffToggleButton.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            GameManager.Instance.ToggleFullscreenHintSetting();
            // The label is refreshed after the toggle so it shows the new state read back from
            // GameManager.
            hintsOnOffToggleButtonText.text = GameManager.Instance.IsFullscreenPuzzleHintOn ? TextAssetsManager.GetText("HintsON") : TextAssetsManager.GetText("HintsOFF");
        });

        camSwitchButton.onClick.AddListener(() =>
        {
            Player.Instance.GetCurrentScene.SwitchView();
        });

        // Returns from the controls panel to the pause menu; of the two Select calls the later one
        // wins, leaving the controls button selected for gamepad navigation.
        controlsInfoPanelBackBtn.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            controlsInfoPanel.SetActive(false);
            pauseMenuPanel.SetActive(true);
            pauseMenuSettingsBtn.Select();
            pauseMenuControlsBtn.Select();
        });

        pauseMenuControlsBtn.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            controlsInfoPanel.SetActive(true);
            pauseMenuPanel.SetActive(false);
        });

        pauseMenuResumeBtn.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            GameManager.Instance.PauseMenuClosed();
        });

        pauseMenuMainMenuBtn.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            confirmToMainMenuPanel.SetActive(true);
            pauseMenuPanel.SetActive(false); 
        });

        // Leaving for the main menu fades the combat music, cancels pending SuperInvoke calls and
        // resets timeScale to 1, since the pause menu or controller weapon panel may have set it
        // to 0.
        goToMainMenuBtn.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            MusicManager.Instance.FadeOutAndStopCombatThemeMusic();
            JacobGames.SuperInvoke.SuperInvoke.KillAll();
            MusicManager.Instance.PlayButtonClickEffect();
            Time.timeScale = 1;
            SceneLoader.LoadScene("MainMenu");
        });

        // Cancelling reopens the pause panel and then asks GameManager to close the pause menu, so
        // the result depends on what PauseMenuClosed does with the panel just activated.
        cancelGoingToMenuBtn.onClick.AddListener(() =>
        {
            confirmToMainMenuPanel.SetActive(false);
            pauseMenuPanel.SetActive(true);
            GameManager.Instance.PauseMenuClosed();
        });

        pauseMenuSettingsBtn.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            settingsPanel.SetActive(true);
            pauseMenuPanel.SetActive(false);
            gammaSlider.Select();
        });

        // Commits every settings control into Settings in one step and saves; the volume slider
        // handlers below only update Settings and the mixer live, so this is the point where
        // values are persisted.
        settingsPanelBackBtn.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            Settings.ControllerAimingSensitivity = sensitivitySlider.value;
            Settings.IsSubtitlesOn = substitlesToggle.isOn;
            Settings.Gamma = gammaSlider.value;
            Settings.MusicVolume = musicVolumeSlider.value;
            Settings.MasterVolume = masterVolumeSlider.value;
            Settings.SoundVolume = soundVolumeSlider.value;
            Settings.Save();

            MusicManager.Instance.MusicVolumeUserSettingChanged();
            settingsPanel.SetActive(false);
            pauseMenuPanel.SetActive(true);
            pauseMenuSettingsBtn.Select();
        });

        // Each bottom button passes its slot index, which is resolved against the weapon list
        // rebuilt each frame rather than a fixed weapon.
        bottomCombatPanelWeaponBtn1.onClick.AddListener(() =>
        {
            CombatPanelWeaponButtonPressed(0);
        });

        bottomCombatPanelWeaponBtn2.onClick.AddListener(() =>
        {
            CombatPanelWeaponButtonPressed(1);
        });

        bottomCombatPanelWeaponBtn3.onClick.AddListener(() =>
        {
            CombatPanelWeaponButtonPressed(2);
        });

        bottomCombatPanelWeaponBtn4.onClick.AddListener(() =>
        {
            CombatPanelWeaponButtonPressed(3);
        });

        bottomCombatPanelWeaponBtn5.onClick.AddListener(() =>
        {
            CombatPanelWeaponButtonPressed(4);
        });

        bottomCombatPanelWeaponBtn6.onClick.AddListener(() =>
        {
            CombatPanelWeaponButtonPressed(5);
        });

        bottomMedicineBtn.onClick.AddListener(() =>
        {
            CombatPanelMedicineButtonPressed();
        });

        bottomFlaskBtn.onClick.AddListener(() =>
        {
            CombatPanelFlaskButtonPressed();
        });

        aimingPanel.SetActive(false);

        // Dictionary.Add throws on a duplicate key, so this registration relies on Start running
        // once per component.
        weaponButtonIcons.Add(ItemCode.Crowbar, Player.Instance.Inventory.crowbarItemIcon);
        weaponButtonIcons.Add(ItemCode.Pistol, Player.Instance.Inventory.pistolItemIcon);
        weaponButtonIcons.Add(ItemCode.Torch, Player.Instance.Inventory.torchItemIcon);
        weaponButtonIcons.Add(ItemCode.Machete, Player.Instance.Inventory.macheteItemIcon);
        weaponButtonIcons.Add(ItemCode.Rifle, Player.Instance.Inventory.rifleItemIcon);
        weaponButtonIcons.Add(ItemCode.Crossbow, Player.Instance.Inventory.crossbowItemIcon);

        // Medicine and flask buttons start hidden unless the persistent memory flag says the item
        // was obtained earlier; later pickups enable them through the public Set...Available
        // methods.
        if (Player.Instance != null && Player.Instance.GetFromPersistentMemory("Medicine", false))
        {
            SetMedicineButtonOnCombatPanelAvailable();
        }

        if (Player.Instance != null && Player.Instance.GetFromPersistentMemory("FilledFlask", false))
        {
            SetFlaskButtonOnCombatPanelAvailable();
        }

        // Sliders are loaded from Settings here, after listeners are attached; the first back
        // press then writes the same values back.
        musicVolumeSlider.value = Settings.MusicVolume;
        masterVolumeSlider.value = Settings.MasterVolume;
        soundVolumeSlider.value = Settings.SoundVolume;
        gammaSlider.value = Settings.Gamma;
        substitlesToggle.isOn = Settings.IsSubtitlesOn;

        sensitivitySlider.value = Settings.ControllerAimingSensitivity;
    }

    /// <summary>
    /// Handles a bottom-panel slot press from a click or number key. An index past the owned
    /// weapons is ignored. Pressing the slot of the weapon already in hand empties the hands and
    /// cancels aiming. Any other weapon empties the hands now and equips the new one through
    /// SwitchHandObjectInNextFrame. Example: owning only Pistol and Machete, slot 1 is Machete, so
    /// key 2 empties the hands and later equips the machete.
    /// </summary>
    void CombatPanelWeaponButtonPressed(int idx)
    {
        if (combatPanelWeapons.Count > idx)
        {
            ItemCode code = combatPanelWeapons[idx];

            // Ownership is checked again because the list could be stale between the frame it was
            // built and this press.
            if (Player.Instance.HasPlayerItem(code))
            {
                if (Player.Instance.ItemInHand == code)
                {
                    Player.Instance.SwitchHandObject(ItemCode.None);
                    Player.Instance.SetHandObjects();

                    // cancel aiming
                    Player.Instance.CancelAiming();
                }
                else
                {
                    // Hands are emptied first so the animator can return to idle; the coroutine
                    // then equips the requested weapon once that has happened.
                    Player.Instance.SwitchHandObject(ItemCode.None);
                    Player.Instance.SetHandObjects();

                    StartCoroutine( SwitchHandObjectInNextFrame(code) );

                    // Ranged weapons keep the current aim so switching between them does not drop
                    // out of aiming; anything else cancels it.
                    if (code != ItemCode.Pistol && code != ItemCode.Rifle && code != ItemCode.Crossbow)
                    {
                        // cancel aiming
                        Player.Instance.CancelAiming();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses one medicine from the inventory if any is left. The hands are emptied first, then the
    /// item is selected and used through the same inventory path as a manual selection. Nothing
    /// happens at a quantity of zero.
    /// </summary>
    void CombatPanelMedicineButtonPressed()
    {
        if (Player.Instance.Inventory.GetQuantityByCode(ItemCode.Medicine) > 0)
        {
            Player.Instance.SwitchHandObject(ItemCode.None);
            Player.Instance.Inventory.SelectItemByCode(ItemCode.Medicine);
            Player.Instance.Inventory.UseSelectedItem();
        }
    }

    /// <summary>
    /// Same flow as the medicine button, but for a filled flask; nothing happens when the quantity
    /// is zero.
    /// </summary>
    void CombatPanelFlaskButtonPressed()
    {
        if (Player.Instance.Inventory.GetQuantityByCode(ItemCode.FilledFlask) > 0)
        {
            Player.Instance.SwitchHandObject(ItemCode.None);
            Player.Instance.Inventory.SelectItemByCode(ItemCode.FilledFlask);
            Player.Instance.Inventory.UseSelectedItem();
        }
    }

    /// <summary>
    /// Acts on the item chosen in the controller weapon panel, then closes the panel. Medicine
    /// triggers the drinking animation rather than the inventory use path. A flask is used through
    /// the inventory. Choosing the weapon in hand empties the hands. Any other item is equipped on
    /// a later frame and recorded as the last melee or ranged weapon. The panel is closed and
    /// timeScale set back to 1 whenever wpi is non-null, even if the player does not own the item.
    /// </summary>
    void ControllerCombatPanelItemActivated(WeaponPanelItem wpi)
    {
        if (wpi != null)
        {
            if (Player.Instance.HasPlayerItem(wpi.itemCode))
            {
                if (wpi.itemCode == ItemCode.Medicine)
                {
                    if (Player.Instance.Inventory.GetQuantityByCode(ItemCode.Medicine) > 0)
                    {
                        Player.Instance.SwitchHandObject(ItemCode.None);
                        // Medicine is consumed by the animator trigger here, not by
                        // Inventory.UseSelectedItem as on the mouse panel.
                        Player.Instance.FireAnimatorTrigger("Drinking");
                    }
                }
                else if (wpi.itemCode == ItemCode.FilledFlask)
                {
                    if (Player.Instance.Inventory.GetQuantityByCode(ItemCode.FilledFlask) > 0)
                    {
                        Player.Instance.SwitchHandObject(ItemCode.None);
                        Player.Instance.Inventory.SelectItemByCode(ItemCode.FilledFlask);
                        Player.Instance.Inventory.UseSelectedItem();
                    }
                }
                else if (Player.Instance.ItemInHand == wpi.itemCode )
                {
                    Player.Instance.SwitchHandObject(ItemCode.None);
                    Player.Instance.SetHandObjects();
                }
                else
                {
                    Player.Instance.SwitchHandObject(ItemCode.None);
                    Player.Instance.SetHandObjects();

                    StartCoroutine(SwitchHandObjectInNextFrame(wpi.itemCode));

                    // Only crowbar and machete count as melee and only pistol, rifle and crossbow
                    // as ranged; a torch is equipped but leaves both memories unchanged.
                    if (wpi.itemCode == ItemCode.Crowbar || wpi.itemCode == ItemCode.Machete)
                    {
                        lastMeleeWeapon = wpi.itemCode;
                    }
                    else if (wpi.itemCode == ItemCode.Pistol || wpi.itemCode == ItemCode.Rifle || wpi.itemCode == ItemCode.Crossbow)
                    {
                        lastRangeWeapon = wpi.itemCode;
                    }
                }
            }

            IsControllerWeaponPanelActive = false;
            controllerWeaponPanelRoot.SetActive(false);
            Time.timeScale = 1;
        }
    }

    // Give state machine some time to reset.
    // Waits until the player is back in the normal idle layer before switching the hand object.
    IEnumerator SwitchHandObjectInNextFrame(ItemCode code)
    {
        // WaitForEndOfFrame is not scaled by Time.timeScale, so this coroutine still advances
        // while the controller weapon panel has time frozen. It polls every frame until the player
        // reports the normal idle layer, so an animation that never returns to idle delays the
        // equip indefinitely.
        yield return new WaitForEndOfFrame();

        while (Player.Instance.IsInNormalIdleLayer == false)
        {
            yield return new WaitForEndOfFrame();
        }

        Player.Instance.SwitchHandObject(code);
        // Only the melee weapons get an extra SetHandObjects call after the switch; other items
        // rely on SwitchHandObject alone.
        if (code == ItemCode.Crowbar || code == ItemCode.Machete)
        {
            Player.Instance.SetHandObjects();
        }
    }

    /// <summary>
    /// Equips the remembered melee weapon when the hands hold neither crowbar nor machete. With
    /// nothing remembered it defaults to the crowbar if owned; with no crowbar and no memory it
    /// does nothing.
    /// </summary>
    void SwitchToLastMeleeWeapon()
    {
        if (Player.Instance == null)
            return;

        if (lastMeleeWeapon == ItemCode.None && Player.Instance.HasPlayerItem(ItemCode.Crowbar))
        {
            lastMeleeWeapon = ItemCode.Crowbar;
        }

        // Holding a melee weapon already means no switch happens; toggling between the two melee
        // weapons is handled in Update.
        if (lastMeleeWeapon != ItemCode.None && Player.Instance.ItemInHand != ItemCode.Crowbar && Player.Instance.ItemInHand != ItemCode.Machete)
        {
            Player.Instance.SwitchHandObject(ItemCode.None);
            Player.Instance.SetHandObjects();
            StartCoroutine(SwitchHandObjectInNextFrame(lastMeleeWeapon));
        }
    }

    /// <summary>
    /// Ranged counterpart of SwitchToLastMeleeWeapon: defaults to the pistol if nothing is
    /// remembered, and does nothing while a pistol, rifle or crossbow is already in hand.
    /// </summary>
    void SwitchToLastRangeWeapon()
    {
        if (Player.Instance == null)
            return;

        if (lastRangeWeapon == ItemCode.None)
        {
            if (Player.Instance.HasPlayerItem(ItemCode.Pistol))
            {
                lastRangeWeapon = ItemCode.Pistol;
            }
        }

        if (lastRangeWeapon != ItemCode.None && Player.Instance.ItemInHand != ItemCode.Pistol && Player.Instance.ItemInHand != ItemCode.Rifle && Player.Instance.ItemInHand != ItemCode.Crossbow)
        {
            Player.Instance.SwitchHandObject(ItemCode.None);
            Player.Instance.SetHandObjects();
            StartCoroutine(SwitchHandObjectInNextFrame(lastRangeWeapon));
        }
    }

    /// <summary>
    /// Loads the purgatory scene through SceneLoader; the game-over button kills pending
    /// SuperInvoke calls before calling this.
    /// </summary>
    void NavigateToPurgatory()
    {
        SceneLoader.LoadScene("Purgatorium");
    }

    // Update is called once per frame
    void Update()
    {
        // Everything that reads player state is inside this check; with no player only the
        // selected-item icon is cleared.
        if (Player.Instance != null)
        {
            // The reticle is a mouse-only element; with controller input the crosshair image is
            // used instead and this panel stays hidden.
            if (Player.Instance.IsAiming && (Settings.IsControllerInput == false))
            {
                // On the first aiming frame the panel is reset to full size and upright before the
                // shrink below applies.
                if (aimingPanel.activeSelf == false)
                {
                    aimingPanel.SetActive(true);
                    aimingPanelRT.sizeDelta = new Vector2(initialAimingRectWidth, initialAimingRectWidth);
                    aimingPanel.transform.rotation = Quaternion.identity;
                }

                // Shrinks the reticle by 25 pixels per second of aiming, with a floor of 50.
                // Example: timer 1.0 gives 100 - 25 = 75; timer 2.0 gives 50; timer 3.0 gives 25,
                // clamped to 50.
                float currentPanelWidth = initialAimingRectWidth - Player.Instance.AimingSuccessTimer * 25.0f;
                if (currentPanelWidth <= 50)
                {
                    currentPanelWidth = 50;
                }

                aimingPanelRT.sizeDelta = new Vector2(currentPanelWidth, currentPanelWidth);

                Sprite curSprite = aimingSpriteNormal;

                // Chooses the sprite by comparing the timer with the weapon thresholds. At or
                // below the first threshold the below-minimum sprite shows, up to the second the
                // normal one, and beyond that the max sprite. This assumes the certain-hit time is
                // not larger than the max-hit time.
                if (Player.Instance.AimingSuccessTimer <= Player.Instance.GetCurrentWeaponAimingTimeForCertainHit()) 
                {
                    curSprite = aimingSpriteBelowMin;
                }
                else if (Player.Instance.AimingSuccessTimer <= Player.Instance.GetCurrentWeaponAimingTimeForMaxHit())
                {
                    curSprite = aimingSpriteNormal;
                }
                else
                {
                    curSprite = aimingSpriteMax;
                }

                foreach (Image img in aimingImages)
                {
                    img.sprite = curSprite;
                }
            }
            else if (aimingPanel.activeSelf)
            {
                aimingPanel.SetActive(false);
            }

            // The blur follows the reticle: enabled only while the aiming panel is active, and
            // switched off with zero strength otherwise.
            if (camHoleTiltShiftEffect != null)
            {
                if (aimingPanel.activeSelf)
                {
                    camHoleTiltShiftEffect.enabled = true;
                    // Blur strength grows with aiming time starting at 1. The centre is the aiming
                    // point in 0–1 viewport fractions: a point at (960, 540) on a 1920x1080 screen
                    // gives 0.5, 0.5.
                    camHoleTiltShiftEffect.Amount = Player.Instance.AimingSuccessTimer + 1;


                    Vector2 aimingScreenPoint = Player.Instance.GetAimingScreenPoint();

                    camHoleTiltShiftEffect.PositionX = aimingScreenPoint.x / Screen.width;
                    camHoleTiltShiftEffect.PositionY = aimingScreenPoint.y / Screen.height;
                }
                else
                {
                    camHoleTiltShiftEffect.Amount = 0.0f;
                    camHoleTiltShiftEffect.enabled = false;
                }
            }

            // The camera switch button is shown only when the scene offers a switch and no pause,
            // puzzle, disabled HUD, disabled control or open controller panel blocks it; the edge
            // logic below reads this state when testing the hover zone.
            camSwitchButton.gameObject.SetActive(Player.Instance.GetCurrentScene.IsCamSwitchAvailable() && GameManager.Instance.CurrentMode != GamePlayMode.Paused && GameManager.Instance.CurrentMode != GamePlayMode.Puzzle && HUDDisabled == false && GameManager.Instance.UserControlDisabled == false && IsControllerWeaponPanelActive == false);

            // inventory button on screen edges
            if (enableInventoryButtonOnEdges && Player.Instance.IsAiming == false && GameManager.Instance.UserControlDisabled == false && GameManager.Instance.CurrentMode != GamePlayMode.Paused && HUDDisabled == false && IsControllerWeaponPanelActive == false && GameManager.Instance.CurrentMode != GamePlayMode.Inventory)
            {
                // Inside this branch the inventory button is live and the inventory and
                // camera-switch shortcuts are read; outside it the button and advisor panel are
                // hidden.
                inventoryButton.gameObject.SetActive(true);

                if ( Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt) || Input.GetKeyDown(KeyCode.I) || Player.Instance.GetInputAction("Open Inventory"))
                {
                    MusicManager.Instance.PlayButtonClickEffect();
                    GameManager.Instance.InventoryPressed();
                }

                // The camera switch shortcut is read only in this branch, so it is ignored while
                // aiming, paused, in the inventory or with the controller weapon panel open.
                if (Input.GetKeyDown(KeyCode.Space) || Player.Instance.GetInputAction("Camera Switch"))
                {
                    if (Player.Instance.GetCurrentScene.IsCamSwitchAvailable())
                    {
                        Player.Instance.GetCurrentScene.SwitchView();
                    }
                }

                float invButtonPosX = (inventoryButtonRectT.position).x;
                float invButtonPosY = (inventoryButtonRectT.position).y;

                bool shouldShowInventoryButton = false;
                // The button is revealed only when the pointer is within the top strip and also
                // over the button rectangle. When the camera switch button is visible, a pointer
                // at x of 100 or less does not count.
                if (Input.mousePosition.y > (Screen.height - inventoryButtonScreenEdgeDistanceToShow ) && RectTransformUtility.RectangleContainsScreenPoint(inventoryButtonRectT, Input.mousePosition))
                {
                    if (camSwitchButton.gameObject.activeSelf == false || Input.mousePosition.x > 100.0f)
                    {
                        shouldShowInventoryButton = true;
                        if (invButtonImageAlpha < 1)
                        {
                            invButtonImageAlpha += 0.1f * Time.deltaTime;
                        }
                    }
                    else
                    {
                        isMouseOnInventoryButton = false;
                    }
                }
                else
                {
                    isMouseOnInventoryButton = false;
                }

                // Hover target is 31 pixels below the top edge; each frame moves 15*deltaTime of
                // the remaining gap. At 60 fps that is about a quarter per frame, stopping within
                // 0.1 pixel.
                if (shouldShowInventoryButton)
                { 
                    invButtonPosX = Screen.width - 96;
                    invButtonImageAlpha = 1;
                    isMouseOnInventoryButton = true;
                    isInvButtonOnStandby = false;

                    invButtonPosY = Screen.height - 31;

                    if (Mathf.Abs(inventoryButtonRectT.position.y - invButtonPosY) > 0.1f)
                    {
                        inventoryButtonRectT.position = new Vector3(inventoryButtonRectT.position.x, Mathf.Lerp(inventoryButtonRectT.position.y, invButtonPosY, 15.0f * Time.deltaTime), 0);
                    }
                }
                else if (isInvButtonOnStandby == false)
                {
                    // Leaving hover slides the button to 31 pixels above the top edge, off screen.
                    // Once vertical travel settles within 0.1 it slides horizontally to 96 pixels
                    // from the right edge, then standby starts.
                    invButtonPosX = Screen.width - 96;
                    invButtonPosY = Screen.height + 31;

                    if (Mathf.Abs(inventoryButtonRectT.position.y - invButtonPosY) > 0.1f)
                    {
                        inventoryButtonRectT.position = new Vector3(inventoryButtonRectT.position.x, Mathf.Lerp(inventoryButtonRectT.position.y, invButtonPosY, 15.0f * Time.deltaTime), 0);
                    }
                    else if (Mathf.Abs(inventoryButtonRectT.position.x - invButtonPosX) > 0.1f)
                    {
                        inventoryButtonRectT.position = new Vector3(Mathf.Lerp(inventoryButtonRectT.position.x, invButtonPosX, 15.0f * Time.deltaTime), inventoryButtonRectT.position.y, 0);
                    }
                    else
                    {
                        isInvButtonOnStandby = true;
                    }
                }
                else if (isInvButtonOnStandby)
                {
                    // Standby pulse: alpha rises at 0.15 per second until above 0.9, then falls at
                    // 0.3 per second until below 0.4. One fall takes about 1.7 seconds and one
                    // rise about 3.3 seconds.
                    if (isInvButtonImageAlphaIncreasing)
                    {
                        invButtonImageAlpha += 0.15f * Time.deltaTime;
                        if (invButtonImageAlpha > 0.9f)
                        {
                            isInvButtonImageAlphaIncreasing = false;
                        }
                    }
                    else
                    {
                        invButtonImageAlpha -= 0.3f * Time.deltaTime;
                        if (invButtonImageAlpha < 0.4f)
                        {
                            isInvButtonImageAlphaIncreasing = true;
                        }
                    }
                }


                // The computed alpha is written back every frame, which overrides any alpha change
                // from the button's own transition.
                Color curColor = inventoryButton.image.color;
                curColor.a = invButtonImageAlpha;
                inventoryButton.image.color = curColor;

                // The advisor bible hint appears only while the scene marks it active and not yet
                // read; on a controller, Move Down opens it.
                bottomAdvisorBiblePanel.SetActive(Player.Instance.GetCurrentScene.IsAdvisorBibleInfoActive && Player.Instance.GetCurrentScene.IsAdvisorBibleInfoAlreadyRead == false);

                if (Settings.IsControllerInput)
                {
                    if (bottomAdvisorBiblePanel.activeSelf && Player.Instance.GetInputAction("Move Down"))
                    {
                        AdvisorBibleClicked();
                    }
                }
            }
            else
            {
                inventoryButton.gameObject.SetActive(false);
                bottomAdvisorBiblePanel.SetActive(false);
            }

            // The icon is refreshed from the inventory every frame; a null sprite counts as no
            // selection and hides the icon, count and background.
            currentSelectedItemIcon.sprite = Player.Instance.Inventory.GetCurrentItemIcon();

            if (currentSelectedItemIcon.sprite == null || GameManager.Instance.CurrentMode == GamePlayMode.Paused || HUDDisabled == true || IsControllerWeaponPanelActive == true)
            {
                currentSelectedItemIcon.enabled = false;
                currentSelecteItemIconCursorFollower.enabled = false;
                currentSelectedItemQuantity.text = string.Empty;
                currentSelectedItemIconBg.SetActive(false);
            }
            else
            {
                currentSelectedItemIcon.enabled = true;

                currentSelectedItemQuantity.text = Player.Instance.Inventory.GetCurrentSelectedItemQuantityString();

                // While following the cursor the icon moves by its follower and hides its
                // background. Otherwise it is snapped to its default spot each frame, and on a
                // controller FocusedUsablesHUD may move it again in LateUpdate.
                if (ShouldCurrentSelectedItemIconFollowCursor)
                {
                    currentSelecteItemIconCursorFollower.enabled = true;
                    currentSelectedItemIconBg.SetActive(false);
                }
                else
                {
                    currentSelecteItemIconCursorFollower.enabled = false;
                    currentSelectedItemIcon.transform.position = currentSelectedItemIconDefaultPos;
                    currentSelectedItemIconBg.SetActive(true);
                }
            }
        }
        else
        {
            currentSelectedItemIcon.enabled = false;
            currentSelectedItemQuantity.text = string.Empty;
            currentSelectedItemIconBg.SetActive(false);
        }

        // Disabled user control during normal play hides the selected-item icon even if the branch
        // above had shown it.
        if (GameManager.Instance.UserControlDisabled && GameManager.Instance.CurrentMode == GamePlayMode.InGame)
        {
            currentSelectedItemIcon.enabled = false;
            currentSelectedItemIconBg.SetActive(false);
            currentSelectedItemQuantity.text = string.Empty;
        }

        // Mouse input gets the bottom combat panel; controller input gets the quick-switch buttons
        // and the controller weapon panel instead.
        if (Settings.IsControllerInput == false)
        {
            SetBottomCombatPanel();
        }
        else
        {
            // All of these conditions must hold for the controller weapon shortcuts to be read; if
            // any fails, the else branch force-closes the panel.
            if (Player.Instance != null && Player.Instance.IsAlive && 
                fullscreenPuzzlePanel.activeSelf == false && 
                GameManager.Instance.CurrentMode != GamePlayMode.Puzzle && 
                HUDDisabled == false && 
                GameManager.Instance.UserControlDisabled == false && 
                Player.Instance.IsBeingDamaged == false &&
                GameManager.Instance.CurrentMode != GamePlayMode.Paused && 
                IsControllerWeaponPanelDisabled == false &&
                Player.Instance.IsAiming == false)
            {
                if (IsControllerWeaponPanelActive == false)
                {
                    if (Player.Instance.GetInputAction("OpenWeaponPanel"))
                    {
                        // Opening the panel freezes time and returns at once, so the rest of this
                        // frame's Update is skipped, including pause handling and the input
                        // markers. The panel root is activated on the next frame.
                        Time.timeScale = 0;
                        IsControllerWeaponPanelActive = true;
                        return;
                    }
                    else if (Player.Instance.GetInputAction("LastMeleeWeapon"))
                    {
                        // The melee shortcut toggles between machete and crowbar when one is in
                        // hand and the other is owned. Otherwise it equips the remembered melee
                        // weapon if the player allows a melee switch.
                        if (Player.Instance.ItemInHand == ItemCode.Machete)
                        {
                            if (Player.Instance.HasPlayerItem(ItemCode.Crowbar))
                            {
                                Player.Instance.SwitchHandObject(ItemCode.None);
                                Player.Instance.SetHandObjects();
                                StartCoroutine(SwitchHandObjectInNextFrame(ItemCode.Crowbar));
                                lastMeleeWeapon = ItemCode.Crowbar;
                            }
                        }
                        else if (Player.Instance.ItemInHand == ItemCode.Crowbar)
                        {
                            // Unlike the crowbar case, the machete is passed to SwitchHandObject
                            // directly here before the coroutine also requests it.
                            if (Player.Instance.HasPlayerItem(ItemCode.Machete))
                            {
                                Player.Instance.SwitchHandObject(ItemCode.Machete);
                                Player.Instance.SetHandObjects();
                                StartCoroutine(SwitchHandObjectInNextFrame(ItemCode.Machete));
                                lastMeleeWeapon = ItemCode.Machete;
                            }
                        }
                        else if (Player.Instance.CanSwitchToMeleeWeapon())
                        {
                            SwitchToLastMeleeWeapon();
                        }

                    }
                    else if (Player.Instance.GetInputAction("LastRangeWeapon"))
                    {
                        // When a ranged switch is allowed it equips the remembered ranged weapon;
                        // with a ranged weapon already in hand the shortcut cycles instead.
                        if (Player.Instance.CanSwitchToRangeWeapon())
                        {
                            SwitchToLastRangeWeapon();
                        }
                        else if (Player.Instance.IsRangeWeaponInHand())
                        {
                            bool switched = false;

                            // Cycles pistol, rifle, crossbow and back to pistol, skipping unowned
                            // weapons. Example: holding the rifle, owning the pistol but no
                            // crossbow, gives the pistol. Owning no other ranged weapon leaves
                            // switched false, so nothing changes.
                            switch(Player.Instance.ItemInHand)
                            {
                                case ItemCode.Pistol:
                                    if (Player.Instance.HasPlayerItem(ItemCode.Rifle))
                                    {
                                        switched = true;
                                        lastRangeWeapon = ItemCode.Rifle;
                                    }
                                    else if (Player.Instance.HasPlayerItem(ItemCode.Crossbow))
                                    {
                                        switched = true;
                                        lastRangeWeapon = ItemCode.Crossbow;
                                    }
                                    break;
                                case ItemCode.Rifle:
                                    if (Player.Instance.HasPlayerItem(ItemCode.Crossbow))
                                    {
                                        switched = true;
                                        lastRangeWeapon = ItemCode.Crossbow;
                                    }
                                    else if (Player.Instance.HasPlayerItem(ItemCode.Pistol))
                                    {
                                        switched = true;
                                        lastRangeWeapon = ItemCode.Pistol;
                                    }
                                    break;
                                case ItemCode.Crossbow:
                                    if (Player.Instance.HasPlayerItem(ItemCode.Pistol))
                                    {
                                        switched = true;
                                        lastRangeWeapon = ItemCode.Pistol;
                                    }
                                    else if (Player.Instance.HasPlayerItem(ItemCode.Rifle))
                                    {
                                        switched = true;
                                        lastRangeWeapon = ItemCode.Rifle;
                                    }
                                    break;
                            }

                            if (switched)
                            {
                                Player.Instance.SwitchHandObject(ItemCode.None);
                                Player.Instance.SetHandObjects();
                                StartCoroutine(SwitchHandObjectInNextFrame(lastRangeWeapon));
                            }
                        }
                    }
                }
            }
            else
            {
                // Time is restored only outside pause and inventory, which set their own
                // timeScale; the panel flag is cleared either way.
                if (GameManager.Instance.CurrentMode != GamePlayMode.Paused && GameManager.Instance.CurrentMode != GamePlayMode.Inventory)
                {
                    Time.timeScale = 1;
                }

                IsControllerWeaponPanelActive = false;
            }

            // While active, SetControllerCombatPanel runs every frame to read navigation and
            // confirm input.
            if (IsControllerWeaponPanelActive)
            {
                controllerWeaponPanelRoot.SetActive(true);
                SetControllerCombatPanel();
            }
            else
            {
                controllerWeaponPanelRoot.SetActive(false);
            }

            // set current weapon UI
            controllerCurrentWeaponRoot.SetActive(Player.Instance != null && Player.Instance.IsAlive &&
                fullscreenPuzzlePanel.activeSelf == false &&
                GameManager.Instance.CurrentMode != GamePlayMode.Puzzle &&
                HUDDisabled == false &&
                GameManager.Instance.UserControlDisabled == false &&
                GameManager.Instance.CurrentMode != GamePlayMode.Paused &&
                Player.Instance.IsWeaponInHand());

            if (controllerCurrentWeaponRoot.activeSelf)
            { 
                // The indexer throws if the held item is not one of the six codes registered in
                // Start, so this relies on IsWeaponInHand holding only for those codes.
                controllerCurrentWeaponIcon.sprite = weaponButtonIcons[Player.Instance.ItemInHand];
                controllerCurrentWeaponQuantityLabel.text = Player.Instance.Inventory.GetDisplayQuantityByCode(Player.Instance.ItemInHand);
            }
        }

        // Pause handling: Escape or the controller pause action steps back one level, and other
        // input navigates the pause UI.
        if (GameManager.Instance.CurrentMode == GamePlayMode.Paused)
        {
            if (Settings.IsControllerInput)
            {
                // With controller input but no joystick connected, the mouse cursor is shown so
                // the pause menu remains usable.
                if (Rewired.ReInput.players.GetPlayer(0).controllers.joystickCount == 0)
                {
                    Cursor.visible = true;
                }
            }

            // The back order is confirm dialog, then controls panel, then settings panel, then the
            // pause menu itself. Only one level closes per press.
            if (Input.GetKeyDown(KeyCode.Escape) || (Settings.IsControllerInput && Player.Instance.GetInputAction("PauseMenu")))
            {
                MusicManager.Instance.PlayButtonClickEffect();
             
                if (confirmToMainMenuPanel.activeSelf)
                {
                    confirmToMainMenuPanel.SetActive(false);
                    pauseMenuPanel.SetActive(true);
                }
                else if (controlsInfoPanel.activeSelf)
                {
                    controlsInfoPanel.SetActive(false);
                    pauseMenuPanel.SetActive(true);
                }
                else if (settingsPanel.activeSelf)
                {
                    // Invoking the back button also saves settings and reopens the pause panel, so
                    // the two lines after it repeat that end state.
                    settingsPanelBackBtn.onClick.Invoke();
                    settingsPanel.SetActive(false);
                    pauseMenuPanel.SetActive(true);
                }
                else
                {
                    GameManager.Instance.PauseMenuClosed();
                }
            }
            else
            {
                // Vertical gamepad navigation moves between selectables using their configured
                // navigation. If Up and Down both fire in one frame, Up wins because it is checked
                // last.
                GameObject go = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
                if(go != null && go.activeInHierarchy)
                {
                    Selectable selectable = go.GetComponent<UnityEngine.UI.Selectable>();
                    if (selectable != null)
                    {
                        Selectable newSelectable = null;

                        if (Player.Instance.GetInputAction("Move Down"))
                        {
                            newSelectable = go.GetComponent<Selectable>().FindSelectableOnDown();
                        }

                        if (Player.Instance.GetInputAction("Move Up"))
                        {
                            newSelectable = go.GetComponent<Selectable>().FindSelectableOnUp();
                        }

                        if (newSelectable != null)
                        {
                            newSelectable.Select();
                        }
                    }
                }

                // On a controller, Back from the controls or settings panel runs the panel's back
                // button and then reselects its pause menu entry.
                if (controlsInfoPanel.activeSelf)
                {
                    if (Settings.IsControllerInput && Player.Instance.GetInputAction("Back"))
                    {
                        controlsInfoPanelBackBtn.onClick.Invoke();

                        pauseMenuControlsBtn.Select();
                    }
                }

                if (settingsPanel.activeSelf)
                {
                    if (Settings.IsControllerInput && Player.Instance.GetInputAction("Back"))
                    {
                        settingsPanelBackBtn.onClick.Invoke();

                        pauseMenuSettingsBtn.Select();
                    }
                }

                // In the confirm dialog, Use2 confirms leaving for the main menu and Back cancels.
                if (confirmToMainMenuPanel.activeSelf && Settings.IsControllerInput)
                {
                    if (Player.Instance.GetInputAction("Use2"))
                    {
                        goToMainMenuBtn.onClick.Invoke();
                    }
                    else if (Player.Instance.GetInputAction("Back"))
                    {
                        cancelGoingToMenuBtn.onClick.Invoke();
                    }
                }
            }
            // ESC in pause
        }
        else
        {
            // Outside pause, the pause shortcut works only in normal play, not in puzzle or
            // inventory modes.
            if (GameManager.Instance.CurrentMode == GamePlayMode.InGame && (Input.GetKeyDown(KeyCode.Escape) || (Settings.IsControllerInput && Player.Instance.GetInputAction("PauseMenu"))))
            {
                // do not show the pause menu right after the level starts
                if (Time.timeSinceLevelLoad > 1.0f)
                {
                    MusicManager.Instance.PlayButtonClickEffect();
                    GameManager.Instance.PauseMenuOpen();

                    // The resume button is selected so gamepad navigation has a starting point in
                    // the pause menu.
                    if (Settings.IsControllerInput)
                    {                   
                        pauseMenuResumeBtn.Select();
                    }
                }
            }
            else if (GameManager.Instance.CurrentMode == GamePlayMode.Puzzle)
            {
                // In puzzle mode a controller uses Back to leave the puzzle and Use2 to flip
                // hints, but the hint toggle responds only while its button is active and enabled.
                if (Settings.IsControllerInput)
                {
                    if (Player.Instance.GetInputAction("Back"))
                    {
                        exitFromPuzzleButton.onClick.Invoke();
                    }
                    if (hintsOnOffToggleButton.isActiveAndEnabled && Player.Instance.GetInputAction("Use2"))
                    {
                        hintsOnOffToggleButton.onClick.Invoke();
                    }
                }
            }
        }

        // Runs at the end of every Update unless the controller panel opened this frame and
        // returned early.
        SetControllerUserInputMarkers();
    }

    /// <summary>
    /// Controller-only indicators for disabled input and blocking. Both hide while paused, with the
    /// HUD disabled, or while the weapon panel is open.
    /// </summary>
    void SetControllerUserInputMarkers()
    {
        if (Settings.IsControllerInput)
        {
            disabledPlayerInputIndicator.SetActive(GameManager.Instance.UserControlDisabled && GameManager.Instance.CurrentMode != GamePlayMode.Paused && HUDDisabled == false && IsControllerWeaponPanelActive == false);
            blockingIndicator.SetActive(Player.Instance.IsBlockingState && GameManager.Instance.CurrentMode != GamePlayMode.Paused && HUDDisabled == false && IsControllerWeaponPanelActive == false);        
        }
    }

    /// <summary>
    /// Runs after every Update, so the use-icon positions and any icon placement near a focused
    /// usable override the default position Update just set.
    /// </summary>
    void LateUpdate()
    {
        FocusedUsablesHUD();

        // Hides the background whenever the icon is inactive, disabled or has no sprite, whatever
        // the earlier steps decided this frame.
        if (currentSelectedItemIcon.isActiveAndEnabled == false || currentSelectedItemIcon.sprite == null)
        {
            currentSelectedItemIconBg.SetActive(false);
        }
    }

    /// <summary>
    /// Controller-only placement of up to four use-icons over focused scene objects. Slots 1–3
    /// follow the first three focused usables. Slot 4 shows, in priority order, the active scene
    /// changer, a focused pushable zone, or the fourth focused usable. Any failed condition falls
    /// through to hiding all four icons; mouse input leaves them untouched.
    /// </summary>
    void FocusedUsablesHUD()
    {
        if (Settings.IsControllerInput)
        {
            if (GameManager.Instance.CurrentMode == GamePlayMode.InGame || GameManager.Instance.CurrentMode == GamePlayMode.Puzzle)
            {
                if (Player.Instance.IsUsingIconsAllowed() && IsControllerWeaponPanelActive == false)
                {
                    // In puzzle mode the icons are placed even while user control is disabled.
                    if (GameManager.Instance.UserControlDisabled == false || GameManager.Instance.CurrentMode == GamePlayMode.Puzzle)
                    {
                        // Cleared before the slots are processed so the first usable that needs
                        // the selected item claims the icon.
                        currentSelectedItemIconPlaced = false;
                        SetFocusedUsableIcon(Player.Instance.GetCurrentScene.FocusedUsableObject, useIconForControllerInput1);
                        SetFocusedUsableIcon(Player.Instance.GetCurrentScene.FocusedUsableObject2, useIconForControllerInput2);
                        SetFocusedUsableIcon(Player.Instance.GetCurrentScene.FocusedUsableObject3, useIconForControllerInput3);

                        // A scene changer takes slot 4 only while scene changing is allowed and
                        // control is enabled; it also highlights its stone each frame.
                        if(Player.Instance.GetCurrentScene.ActiveSceneChanger != null && Player.Instance.IsSceneChangeDisabled == false && GameManager.Instance.UserControlDisabled == false)
                        {
                            useIconForControllerInput4.transform.position = Camera.main.WorldToScreenPoint(Player.Instance.GetCurrentScene.ActiveSceneChanger.confirmToLeave.gameObject.transform.position);

                            if (HUDDisabled == false)
                            {
                                useIconForControllerInput4.gameObject.SetActive(true);
                            }

                            Player.Instance.GetCurrentScene.ActiveSceneChanger.HighlightStone();
                        }
                        else if (Player.Instance.GetCurrentScene.FocusedPushableZone != null && Player.Instance.GetCurrentScene.FocusedPushableZone.isActiveAndEnabled)
                        {
                            // A focused pushable zone hides slot 4 while control is disabled;
                            // otherwise it places the icon and highlights the zone.
                            if (GameManager.Instance.UserControlDisabled)
                            {
                                useIconForControllerInput4.gameObject.SetActive(false);
                            }
                            else
                            {
                                useIconForControllerInput4.transform.position = Camera.main.WorldToScreenPoint(Player.Instance.GetCurrentScene.FocusedPushableZone.gameObject.transform.position);

                                if (HUDDisabled == false)
                                {
                                    useIconForControllerInput4.gameObject.SetActive(true);
                                }

                                Player.Instance.GetCurrentScene.FocusedPushableZone.SetUsableHighlightON();
                            }
                        }
                        else
                        {
                            SetFocusedUsableIcon(Player.Instance.GetCurrentScene.FocusedUsableObject4, useIconForControllerInput4);
                        }

                        // Returning here skips the block below that hides all four icons.
                        return;
                    }
                }
            }

            useIconForControllerInput1.gameObject.SetActive(false);
            useIconForControllerInput2.gameObject.SetActive(false);
            useIconForControllerInput3.gameObject.SetActive(false);
            useIconForControllerInput4.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Places one use-icon over a focused usable, or hides it when there is none or control is
    /// disabled. The first usable in a frame that needs the selected item also moves the
    /// selected-item icon next to its use-icon. Other cases return the icon to its default spot
    /// with its background.
    /// </summary>
    void SetFocusedUsableIcon(UsableObject focusedUsable, Image icon)
    {
        if (focusedUsable == null || GameManager.Instance.UserControlDisabled)
        {
            icon.gameObject.SetActive(false);
        }
        else
        {
            // World position plus the object's vertical offset is projected through the main
            // camera to screen pixels for the UI icon.
            icon.transform.position = Camera.main.WorldToScreenPoint(focusedUsable.gameObject.transform.position + focusedUsable.useIconDisplayVerticalOffset);

            // With the HUD disabled the icon is still positioned but not switched on; an icon that
            // is already active is left as it is.
            if(HUDDisabled == false)
            {
                icon.gameObject.SetActive(true);
            }

            focusedUsable.SetUsableHighlightON();

            if (!currentSelectedItemIconPlaced)
            {
                if (Player.Instance.Inventory.SelectedItem != null)
                {
                    // The icon is placed beside the usable when it either needs one specific item
                    // that is selected, or the scene reports that its specific trigger needs the
                    // use cursor.
                    if ((focusedUsable.cursorMode == UsableObjectCursorMode.UseWhenSelectedItemEquals && Player.Instance.IsSelectedItemCodeEquals(focusedUsable.singleItemToTriggerUse)) ||
                        (focusedUsable.cursorMode == UsableObjectCursorMode.UseBySpecificTrigger && Player.Instance.GetCurrentScene != null && Player.Instance.GetCurrentScene.IsUsableItemNeededUseCursor(focusedUsable)))
                    {
                        currentSelectedItemIconBg.SetActive(false);
                        // Offset is 5 pixels right and 50 pixels up from the use-icon, in screen
                        // space.
                        currentSelectedItemIcon.transform.position = icon.transform.position + new UnityEngine.Vector3(5, 50, 0);
                        currentSelectedItemIconPlaced = true;
                    }
                    else
                    {
                        if (HUDDisabled == false)
                        {
                            currentSelectedItemIconBg.SetActive(true);
                        }

                        currentSelectedItemIcon.transform.position = currentSelectedItemIconDefaultPos;
                    }
                }
                else
                {
                    currentSelectedItemIconBg.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Shows the game-over panel and turns the inventory edge button off until re-enabled. On the
    /// training map the panel text is replaced with a resurrect prompt.
    /// </summary>
    public void ShowGameOverMenu()
    {
        enableInventoryButtonOnEdges = false;
        inventoryButton.gameObject.SetActive(false);
        gameOverPanel.SetActive(true);

        if (GameManager.Instance.isTrainingMap)
        {
            diedPanelText.text = "You died!\r\nDo you want to resurrect?";
        }
    }

    /// <summary>
    /// Returns to the main menu with time unfrozen and pending SuperInvoke calls killed. Game state
    /// is reset through GameState.StartNewGame, and the scene loads through SceneManager directly
    /// rather than SceneLoader.
    /// </summary>
    public void LoadMainMenu()
    {
        Time.timeScale = 1;
        SuperInvoke.KillAll();
        GameState.StartNewGame();
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Swaps the game-over panel for the dark souls panel, whose button leads to the purgatory
    /// scene, and disables the inventory edge button.
    /// </summary>
    public void ShowDarkSoulsPanel()
    {
        enableInventoryButtonOnEdges = false;
        inventoryButton.gameObject.SetActive(false);
        gameOverPanel.SetActive(false);
        darkSoulsPanel.SetActive(true);
    }

    /// <summary>
    /// Despite the name, it returns whether the pointer is over any UI object the current event
    /// system tracks, and false when no event system exists.
    /// </summary>
    public bool IsInventoryButtonActive()
    {
        bool ret = false;
        if (UnityEngine.EventSystems.EventSystem.current != null)
        {
            ret = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
        }

        return ret;
    }

    /// <summary>
    /// Only clears the flag; Update hides the button on its next frame through the else branch of
    /// the edge logic.
    /// </summary>
    public void DisbleInventoryButton()
    {
        enableInventoryButtonOnEdges = false;
    }

    public void EnableInventoryButton()
    {
        enableInventoryButtonOnEdges = true;
    }

    /// <summary>
    /// Rebuilds the mouse combat panel each frame while the player is alive and no puzzle, pause,
    /// disabled HUD or disabled control blocks it. Owned weapons fill slots in the fixed order
    /// crowbar, pistol, torch, machete, rifle, crossbow. Unused slots are hidden, and number keys
    /// 1–6 press the matching slot.
    /// </summary>
    void SetBottomCombatPanel()
    {
        if (Player.Instance != null && Player.Instance.IsAlive &&
                fullscreenPuzzlePanel.activeSelf == false &&
                GameManager.Instance.CurrentMode != GamePlayMode.Puzzle &&
                HUDDisabled == false &&
                GameManager.Instance.UserControlDisabled == false &&
                GameManager.Instance.CurrentMode != GamePlayMode.Paused)
        {
            bottomCombatPanel.SetActive(true);

            // Clearing and refilling each frame keeps slot indices in step with the current
            // inventory. A weapon gained or lost shifts every later slot by one.
            combatPanelWeapons.Clear();

            if (Player.Instance.HasPlayerItem(ItemCode.Crowbar))
            {
                combatPanelWeapons.Add(ItemCode.Crowbar);
            }

            if (Player.Instance.HasPlayerItem(ItemCode.Pistol))
            {
               combatPanelWeapons.Add(ItemCode.Pistol);
            }

            if (Player.Instance.HasPlayerItem(ItemCode.Torch))
            {
                combatPanelWeapons.Add(ItemCode.Torch);
            }

            if (Player.Instance.HasPlayerItem(ItemCode.Machete))
            {
                combatPanelWeapons.Add(ItemCode.Machete);
            }

            if (Player.Instance.HasPlayerItem(ItemCode.Rifle))
            {
                combatPanelWeapons.Add(ItemCode.Rifle);
            }

            if (Player.Instance.HasPlayerItem(ItemCode.Crossbow))
            {
                combatPanelWeapons.Add(ItemCode.Crossbow);
            }

            // The three BG and label arrays are indexed alongside the six buttons, so each needs
            // at least six entries.
            for (int i = 0; i < combatPanelWeaponButtons.Count; i++)
            {
                if (combatPanelWeapons.Count > i)
                {
                    combatPanelWeaponButtons[i].image.enabled = true;
                    combatPanelWeaponButtons[i].image.sprite = weaponButtonIcons[combatPanelWeapons[i]];
                    combatPanelWeaponButtons[i].enabled = true;
                    combatPanelWeaponButtons[i].gameObject.SetActive(true);

                    bottomCombatPanelBtnBGs[i].SetActive(true);

                    // Only ranged weapons show a count; melee weapons and the torch show an empty
                    // label.
                    if (combatPanelWeapons[i] == ItemCode.Pistol || combatPanelWeapons[i] == ItemCode.Rifle || combatPanelWeapons[i] == ItemCode.Crossbow)
                    {
                        bottomCombatPanelBtnQuantityLabels[i].text = Player.Instance.Inventory.GetQuantityByCode(combatPanelWeapons[i]).ToString();
                    }
                    else
                    {
                        bottomCombatPanelBtnQuantityLabels[i].text = string.Empty;
                    }

                    // The active background marks the slot whose weapon is in hand.
                    bottomCombatPanelBtnActiveBGs[i].SetActive(combatPanelWeapons[i] == Player.Instance.ItemInHand);
                }
                else
                {
                    combatPanelWeaponButtons[i].image.enabled = false;
                    combatPanelWeaponButtons[i].enabled = false;
                    combatPanelWeaponButtons[i].gameObject.SetActive(false);

                    bottomCombatPanelBtnBGs[i].SetActive(false);
                    bottomCombatPanelBtnQuantityLabels[i].text = string.Empty;
                    bottomCombatPanelBtnActiveBGs[i].SetActive(false);
                }
            }

            // Counts are written even while the medicine or flask button is hidden.
            medicineQuantityLabel.text = Player.Instance.Inventory.GetQuantityByCode(ItemCode.Medicine).ToString();
            flaskQuantityLabel.text = Player.Instance.Inventory.GetQuantityByCode(ItemCode.FilledFlask).ToString();


        // Only the first pressed key among 1–6 is handled per frame. Keys are read only while the
        // panel is shown.
        if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                CombatPanelWeaponButtonPressed(0);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                CombatPanelWeaponButtonPressed(1);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                CombatPanelWeaponButtonPressed(2);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                CombatPanelWeaponButtonPressed(3);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                CombatPanelWeaponButtonPressed(4);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                CombatPanelWeaponButtonPressed(5);
            }

        }
        else
        {
            bottomCombatPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Handles gamepad input inside the open weapon panel. With no selection, or a selection that
    /// is not a WeaponPanelItem, navigation starts from initSelectable. A move selects the
    /// neighbouring item and deselects the previous one. Back closes the panel and restores time;
    /// OK activates the current item. A successful move takes priority, so Back and OK are not read
    /// on that frame.
    /// </summary>
    void SetControllerCombatPanel()
    {
        // controller current weapon menu buttons navigation
        GameObject go = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        Selectable selectable = null;
        WeaponPanelItem wpi = null;

        if (go == null)
        {
            initSelectable.enabled = true; // for initial selection we make it active temporarily
            selectable = initSelectable;
        }
        else
        {
            wpi = go.GetComponent<WeaponPanelItem>();

            if (wpi == null)
            {
                initSelectable.enabled = true; // for initial selection we make it active temporarily
                selectable = initSelectable;
            }
            else
            {
                selectable = go.GetComponent<UnityEngine.UI.Selectable>();
                wpi.Select();
                // Once a real panel item is selected, the initial selectable is disabled again so
                // it cannot be navigated to.
                initSelectable.enabled = false;
            }
        }

        UnityEngine.UI.Selectable newSel = null;

        // Only one direction is read per frame, in the order right, left, up, down.
        if (Player.Instance.GetInputAction("Move Right"))
        {
            newSel = selectable.FindSelectableOnRight();
        }
        else if (Player.Instance.GetInputAction("Move Left"))
        {
            newSel = selectable.FindSelectableOnLeft();
        }
        else if (Player.Instance.GetInputAction("Move Up"))
        {
            newSel = selectable.FindSelectableOnUp();
        }
        else if (Player.Instance.GetInputAction("Move Down"))
        {
            newSel = selectable.FindSelectableOnDown();
        }

        // A neighbour without a WeaponPanelItem is ignored, leaving the current selection
        // unchanged.
        if (newSel != null)
        {
            WeaponPanelItem wpi1 = newSel.gameObject.GetComponent<WeaponPanelItem>();

            if (wpi1 != null)
            {
                wpi1.Select();

                if (wpi != null)
                {
                    wpi.DeSelect();
                }
            }
        }
        else if (Player.Instance.GetInputAction("Back"))
        {
            Time.timeScale = 1;
            IsControllerWeaponPanelActive = false;
            controllerWeaponPanelRoot.SetActive(false);
        }
        else if (Player.Instance.GetInputAction("OK"))
        {
            // OK with no panel item selected does nothing and the panel stays open.
            if (wpi != null)
            {
                ControllerCombatPanelItemActivated(wpi);
            }
        }

    }

    /// <summary>
    /// Reveals the medicine button and its background; called from Start when the persistent flag
    /// is set.
    /// </summary>
    public void SetMedicineButtonOnCombatPanelAvailable()
    {
        bottomMedicineBtn.gameObject.SetActive(true);
        bottomCombatPanelMedicineBtnBg.SetActive(true);
    }

    public void SetFlaskButtonOnCombatPanelAvailable()
    {
        bottomFlaskBtn.gameObject.SetActive(true);
        bottomCombatPanelFlaskBtnBg.SetActive(true);
    }

    /// <summary>
    /// Live handler for the music slider: stores the value and sets the mixer parameter in decibels
    /// as 20 times the natural log of the slider value. Example: 1 gives 0 dB; 0.5 gives about
    /// -13.9 dB. Saving to disk happens only through the settings back button.
    /// </summary>
    public void MusicVolumeChanged()
    {
        Settings.MusicVolume = musicVolumeSlider.value;

        if (MusicManager.Instance != null)
        {
            MusicManager.Instance.masterAudioMixer.SetFloat("MusicUserSettingVolume", Mathf.Log(Settings.MusicVolume) * 20);
            MusicManager.Instance.MusicVolumeUserSettingChanged();
        }
    }

    /// <summary>
    /// Same decibel mapping for the master mixer parameter; unlike the music handler it makes no
    /// extra call to the music manager.
    /// </summary>
    public void MasterVolumeChanged()
    {
        Settings.MasterVolume = masterVolumeSlider.value;

        if (MusicManager.Instance != null)
        {
            MusicManager.Instance.masterAudioMixer.SetFloat("MasterVolume", Mathf.Log(Settings.MasterVolume) * 20);
        }
    }

    /// <summary>
    /// Same decibel mapping for the sound effects mixer parameter.
    /// </summary>
    public void SoundVolumeChanged()
    {
        Settings.SoundVolume = soundVolumeSlider.value;

        if (MusicManager.Instance != null)
        {
            MusicManager.Instance.masterAudioMixer.SetFloat("SoundUserSettingVolume", Mathf.Log(Settings.SoundVolume) * 20);
        }
    }
    /// <summary>
    /// Stores the gamma value and applies it to the scene cameras and the inventory cameras. If
    /// there is no player or current scene, it is only stored in Settings.
    /// </summary>
    public void GammaChanged()
    {
        Settings.Gamma = gammaSlider.value;

        if (Player.Instance != null)
        {
            if (Player.Instance.GetCurrentScene != null)
            {
                Player.Instance.GetCurrentScene.ApplyCameraGammaSetting();
                Player.Instance.ApplyGammaSettingOnInventoryCameras();
            }
        }
    }

    /// <summary>
    /// Shows the puzzle hint toggle; in puzzle mode the controller Use2 shortcut works only while
    /// this button is active and enabled.
    /// </summary>
    public void EnableHintOnOffToggleButton()
    {
        hintsOnOffToggleButton.gameObject.SetActive(true);
    }

    public void DisableHintOnOffToggleButton()
    {
        hintsOnOffToggleButton.gameObject.SetActive(false);
    }
    /// <summary>
    /// Opens the advisor bible, first notifying GameManager and then having the player read the
    /// item. It is also called from Update when a controller presses Move Down while the advisor
    /// panel is shown.
    /// </summary>
    public void AdvisorBibleClicked()
    {
        GameManager.Instance.AdvisorBibleOpenedFromIngame();
        Player.Instance.ReadItem(ItemCode.AdvisorBible);
    }
}
