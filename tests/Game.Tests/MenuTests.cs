/*
 * Checks the main menu and the pad-aware menu helpers: the disclaimer, pad selection, settings
 * that survive a restart, quitting, the controls panel, language mapping, and pad versus mouse
 * navigation. Most tests load the MainMenu scene through OpenMenu and call its public fields and
 * handlers directly. Others build a bare panel inside Engine.Build with BuildPadMenu or
 * ShownControls. Persistence is tested by calling Restart and opening the menu again. Pads are
 * faked by attaching Rewired joysticks and pressing named actions on player 0.
 * Settings.IsControllerInput is set before the menu opens, as if chosen in an earlier run.
 */
using System;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class MenuTests : GameTest {
        /// <summary>
        /// Each call loads the scene anew, so tests call this again after Restart to get the fresh
        /// MainMenu instance.
        /// </summary>
        static MainMenu OpenMenu() {
            LoadScene("MainMenu");
            return Find<MainMenu>();
        }

        [Fact]
        public void AcceptingTheDisclaimerOpensTheMenuAndItIsNotShownOnTheNextBoot() {
            MainMenu menu = OpenMenu();
            Assert.True(menu.disclaimerCanvas.activeSelf);

            menu.AcceptDisplaimer();
            // After 3.5 s the disclaimer is expected gone, the main canvas shown and a
            // DisclaimerAccepted key written to storage.
            Engine.RunSeconds(3.5f);
            Assert.True(StorageManager.Instance.Exists("DisclaimerAccepted"));
            Assert.False(menu.disclaimerCanvas.activeSelf);
            Assert.True(menu.canvas.activeSelf);

            // After a restart, only the stored key can keep the disclaimer hidden; nothing in this
            // run accepts it again.
            Restart();
            menu = OpenMenu();
            Engine.RunSeconds(3.5f);
            Assert.False(menu.disclaimerCanvas.activeSelf);
            Assert.True(menu.canvas.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void WithTwoPadsThePadThatPressesOkIsTheOnlyOneLeftToPlayerZero() {
            Settings.IsControllerInput = true; // chosen in an earlier run
            ReInput.AttachJoystick("XBox One pad");
            Joystick second = ReInput.AttachJoystick("PS4 pad");
            MainMenu menu = OpenMenu();
            Assert.True(menu.joySelectorCanvas.activeSelf);
            Assert.False(menu.disclaimerCanvas.activeSelf);

            Rewired.Player pad = ReInput.players.GetPlayer(0);
            // Marking the second pad as last active makes the OK press count as coming from it.
            // Player 0 is then expected to hold only that pad, and the disclaimer follows the
            // selector.
            pad.controllers.SetLastActiveController(second);
            pad.PressButton("OK");
            Engine.Step();

            Assert.Equal(new[] { second }, pad.controllers.Joysticks);
            Assert.False(menu.joySelectorCanvas.activeSelf);
            Assert.True(menu.disclaimerCanvas.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void UnpluggingThePadTurnsPadNavigationOffAndClearsTheSelection() {
            Settings.IsControllerInput = true; // chosen in an earlier run
            Joystick pad = ReInput.AttachJoystick("XBox One pad");
            MainMenu menu = OpenMenu();
            menu.startNewGameButton.Select();

            // Unplugging while a button is selected is expected to disable the navigation helper
            // and leave nothing selected.
            ReInput.DetachJoystick(pad);
            Assert.False(menu.GetComponent<ControllerNavigationHelper>().enabled);
            Assert.Null(EventSystem.current.currentSelectedGameObject);
            NoExceptions();
        }

        [Fact]
        public void SettingsChosenInTheMenuAreBackAfterARestart() {
            MainMenu menu = OpenMenu();
            menu.AcceptDisplaimer();
            menu.OpenSettings();
            // Each slider is set and then its change handler is called explicitly. The resolution,
            // quality and fullscreen controls get no handler call, so their values are expected to
            // be stored by CloseSettings.
            menu.gammaSlider.value = 2.5f;
            menu.GammaSettingsChanged();
            menu.musicVolumeSlider.value = 0.4f;
            menu.MusicVolumeChanged();
            menu.soundVolumeSlider.value = 0.3f;
            menu.SoundVolumeChanged();
            menu.masterVolumeSlider.value = 0.6f;
            menu.MasterVolumeChanged();
            menu.resolutionSelector.value = 0; // 1280x720
            menu.qualitySelector.value = 2; // Low
            menu.fullScreenToggle.isOn = false;
            menu.languageSelector.value = 2; // DE
            menu.LangSelectorValueChanged();
            menu.controlTypeSelector.value = 1; // Controller
            menu.sensitivitySlider.value = 40;
            menu.SensitivityChanged();
            menu.CloseSettings();

            Restart();
            menu = OpenMenu();
            Assert.Equal((2.5f, 0.4f, 0.3f, 0.6f, 40f), (Settings.Gamma, Settings.MusicVolume, Settings.SoundVolume, Settings.MasterVolume, Settings.ControllerAimingSensitivity));
            // Subtitles are expected on although this test never sets them; controller input
            // follows controlTypeSelector value 1.
            Assert.Equal(("DE", true, true), (Settings.Lang, Settings.IsSubtitlesOn, Settings.IsControllerInput));
            Assert.Equal((1280, 720, false), (Screen.currentResolution.width, Screen.currentResolution.height, Screen.fullScreen));
            // Quality selector index 2 is expected to map to the level three below the count of
            // QualitySettings.names: with 6 names, level 3.
            Assert.Equal(QualitySettings.names.Length - 3, QualitySettings.GetQualityLevel());
            Assert.Equal((2.5f, 40f, false), (menu.gammaSlider.value, menu.sensitivitySlider.value, menu.fullScreenToggle.isOn));
            Assert.Equal((0, 2, 2, 1), (menu.resolutionSelector.value, menu.qualitySelector.value, menu.languageSelector.value, menu.controlTypeSelector.value));
            menu.mixer.GetFloat("MusicUserSettingVolume", out float musicDb);
            // The mixer holds decibels as 20 times the natural log: 20·ln(0.4) ≈ -18.326, compared
            // to three decimals.
            Assert.Equal(Mathf.Log(0.4f) * 20, musicDb, 3);
            NoExceptions();
        }

        [Fact]
        public void QuitEndsTheFrameLoopAndWritesTheFullScreenPreference() {
            MainMenu menu = OpenMenu();
            menu.OpenSettings();
            menu.fullScreenToggle.isOn = false;
            menu.CloseSettings();

            menu.Quit();
            Engine.Step();
            // Frames are counted after one step past Quit; requesting ten more frames must not
            // raise the count, so the frame loop has stopped.
            int frames = Engine.FramesRun;
            Engine.Run(10);
            Assert.True(Engine.HasQuit);
            Assert.Equal(frames, Engine.FramesRun);

            Restart();
            // The default of -1 tells a missing key from a stored 0; 0 means the fullscreen-off
            // choice was written.
            Assert.Equal(0, PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode", -1));
        }

        [Fact]
        public void TheControlsPanelShowsTheScreenForTheLanguageAndInputType() {
            // Seven languages times two input types give 14 cases. Each expects exactly one active
            // screen, named after the language with _Controller or _Mouse appended.
            foreach (string lang in new[] { "ENG", "IT", "FR", "DE", "SP", "RU", "PT" })
                foreach (bool pad in new[] { false, true }) {
                    Settings.Lang = lang;
                    Settings.IsControllerInput = pad;
                    Assert.Equal(new[] { lang + (pad ? "_Controller" : "_Mouse") }, ShownControls());
                }
        }

        /// <summary>Builds the controls panel, as a menu holds it, and names its screens that are shown.</summary>
        internal static string[] ShownControls() {
            ControlsMenu controls = null;
            // The component is built inside Engine.Build so that its start-up runs before the
            // fields are read.
            Engine.Build(() => Host.Placeholders.Fill(controls = new GameObject("Controls").AddComponent<ControlsMenu>()));
            // Every public field of ControlsMenu is cast to GameObject here, so this relies on all
            // of them being GameObjects.
            return typeof(ControlsMenu).GetFields().Where(f => ((GameObject)f.GetValue(controls)).activeSelf).Select(f => f.Name).ToArray();
        }

        /// <summary>
        /// Holds the pieces BuildPadMenu creates inside the build closure, so tests can reach them
        /// afterwards.
        /// </summary>
        class PadMenu {
            public ControllerNavigationHelper navigation;
            public Button resume;
            public Slider gamma;
            public Image mouseHint;
            public ControllerBtnIconOnUI padHint;
        }

        /// <summary>A menu panel as the game's menus hold one: a button over a slider, a mouse hint and a pad button icon.</summary>
        static PadMenu BuildPadMenu() {
            var m = new PadMenu();
            Engine.Build(() => {
                // The input manager and event system are created in the same build as the helpers
                // that read them.
                new GameObject("Rewired Input Manager").AddComponent<InputManager>();
                new GameObject("EventSystem").AddComponent<EventSystem>();
                m.navigation = new GameObject("Menu").AddComponent<ControllerNavigationHelper>();
                m.resume = UI<Button>("Resume", 50);
                m.gamma = UI<Slider>("Gamma", -50);
                m.gamma.gameObject.AddComponent<ControllerSliderHelper>();
                // Resume is listed first and sits at y 50, above the slider at -50. It is
                // therefore the expected default selection, and Move Down leads to the slider.
                m.navigation.defaultSelectedItems = new Selectable[] { m.resume, m.gamma };
                m.mouseHint = new GameObject("Mouse hint").AddComponent<BtnImageHideForControllerInput>().GetComponent<Image>();
                var hint = new GameObject("Pad hint");
                hint.AddComponent<Image>();
                m.padHint = hint.AddComponent<ControllerBtnIconOnUI>();
            });
            return m;
        }

        /// <summary>
        /// Creates a selectable at height y, with an Image to draw and a HighlightFix whose
        /// IsHighlightedNow the hover test reads.
        /// </summary>
        static T UI<T>(string name, float y) where T : Selectable {
            var go = new GameObject(name);
            go.transform.position = new Vector3(0, y, 0);
            go.AddComponent<Image>();
            T control = go.AddComponent<T>();
            go.AddComponent<HighlightFix>();
            return control;
        }

        /// <summary>The pointer enters the control: the event system tells each of its pointer-enter handlers.</summary>
        static void Hover(Selectable s) {
            // The event data passed is null; each pointer-enter handler on the object is called in
            // component order.
            foreach (IPointerEnterHandler h in s.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(null);
        }

        [Fact]
        public void APadMovesTheSelectionAndSlidersWhileAMouseHighlightsByHovering() {
            Settings.IsControllerInput = true;
            Host.Scenes.Register();
            ReInput.AttachJoystick("XBox One pad");
            PadMenu menu = BuildPadMenu();
            Rewired.Player pad = ReInput.players.GetPlayer(0);
            Engine.Step();
            Assert.Equal(menu.resume.gameObject, EventSystem.current.currentSelectedGameObject);
            Image icon = menu.padHint.GetComponent<Image>();
            Assert.True(icon.enabled);
            // With a pad attached under controller input, the icon is enabled and shows the
            // left-stick sprite for that pad.
            Assert.Equal("XboxOne_Left_Stick", icon.sprite.name);

            pad.PressButton("Move Down");
            Engine.Step();
            Assert.Equal(menu.gamma.gameObject, EventSystem.current.currentSelectedGameObject);
            pad.ReleaseButton("Move Down");
            Time.timeScale = 0; // a pause menu
            pad.PressButton("Move Right");
            // Scaled time is stopped, yet the held Move Right is expected to move the slider to
            // 0.5, within two decimals, over one second.
            Engine.RunSeconds(1);
            Assert.Equal(0.5f, menu.gamma.value, 2);

            // Hovering moves the selection, so the last hover wins: only Resume stays selected and
            // highlighted. The mouse hint hides and the pad hint stays.
            Hover(menu.gamma);
            Hover(menu.resume);
            Assert.Equal(menu.resume.gameObject, EventSystem.current.currentSelectedGameObject);
            Assert.True(menu.resume.IsHighlightedNow);
            Assert.False(menu.gamma.IsHighlightedNow);
            Assert.False(menu.mouseHint.enabled);
            Assert.True(menu.padHint.gameObject.activeSelf);
            // No errors are allowed here, unlike the no-pad case, where icon lookups log them.
            Assert.Empty(Engine.Errors);
            NoExceptions();
        }

        [Fact]
        public void UnderMouseInputThePadHelpersStandAside() {
            ReInput.AttachJoystick("XBox One pad");
            PadMenu menu = BuildPadMenu();
            Rewired.Player pad = ReInput.players.GetPlayer(0);
            // IsControllerInput is left false here, so OK is expected to read as not pressed and
            // the selected slider to ignore Move Right.
            pad.PressButton("OK");
            pad.PressButton("Move Right");
            Engine.Step();
            Assert.False(menu.navigation.GetInputAction("OK"));
            EventSystem.current.SetSelectedGameObject(menu.gamma.gameObject);
            Engine.RunSeconds(1);
            Assert.Equal(0f, menu.gamma.value);
            Assert.True(menu.mouseHint.enabled);
            Assert.False(menu.padHint.gameObject.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void WithoutAPadTheButtonIconsAreMissingAndLogged() {
            Settings.IsControllerInput = true;
            PadMenu menu = BuildPadMenu();
            Engine.Step();
            // With no joystick, the lookup returns null. Both the icon loading and the lookup log
            // an error, and the pad hint's Image is turned off.
            Assert.Null(ControllerIcons.Get(ControllerIcons.InputIcon.ActionBottom1));
            Assert.Contains("ControllerIcons.LoadIcons: Rewired Player (0) NO joystick registered", Engine.Errors);
            Assert.Contains("ControllerIcons.Get: icon NOT FOUND for ActionBottom1", Engine.Errors);
            Assert.False(menu.padHint.GetComponent<Image>().enabled);
        }

        [Fact]
        public void SettingsClampGammaAndKeepVolumesAboveSilenceSoTheMixerGetsAFiniteLevel() {
            // Assigning clamps gamma to the range -10 to 10 and master volume to at most 1.
            Settings.Gamma = 12;
            Assert.Equal(10f, Settings.Gamma);
            Settings.Gamma = -12;
            Assert.Equal(-10f, Settings.Gamma);
            Settings.MasterVolume = 2;
            Assert.Equal(1f, Settings.MasterVolume);

            MainMenu menu = OpenMenu();
            menu.OpenSettings();
            // Zero volumes are stored as 0.001, so the mixer gets 20·ln(0.001) ≈ -138.16 dB
            // instead of the negative infinity that ln(0) would give.
            menu.musicVolumeSlider.value = menu.soundVolumeSlider.value = menu.masterVolumeSlider.value = 0;
            menu.MusicVolumeChanged();
            menu.SoundVolumeChanged();
            menu.MasterVolumeChanged();
            Assert.Equal((0.001f, 0.001f, 0.001f), (Settings.MusicVolume, Settings.SoundVolume, Settings.MasterVolume));
            foreach (string level in new[] { "MusicUserSettingVolume", "SoundUserSettingVolume", "MasterVolume" }) {
                menu.mixer.GetFloat(level, out float db);
                Assert.Equal(Mathf.Log(0.001f) * 20, db);
            }
        }

        [Fact]
        public void SteamLanguagesAndTheMenuLanguageListMapToTheSameLanguageCodes() {
            // The two arrays are aligned by index. The codes' order is also the menu list's order,
            // which the check of languageSelector.value against i confirms.
            string[] codes = { "ENG", "IT", "DE", "SP", "RU", "FR", "PT" };
            string[] steam = { "english", "italian", "german", "spanish", "russian", "french", "portuguese-brazil" };
            try {
                for (int i = 0; i < codes.Length; i++) {
                    PlayerPrefs.DeleteAll(); // a first launch
                    // The restart comes before the variable is set, and the variable is set before
                    // the first scene loads, so the launch reads it with empty prefs.
                    Restart();
                    Environment.SetEnvironmentVariable("STEAM_LANGUAGE", steam[i]);
                    LoadScene(Host.Scenes.First);
                    Assert.True(Engine.RunUntil(() => Find<MainMenu>() != null, 600));
                    MainMenu menu = Find<MainMenu>();
                    Assert.Equal((codes[i], i), (Settings.Lang, menu.languageSelector.value));

                    menu.OpenSettings();
                    // (i + 1) % 7 picks the next language and wraps: for i = 6 it selects index 0,
                    // ENG. Closing settings must apply it.
                    menu.languageSelector.value = (i + 1) % codes.Length;
                    menu.CloseSettings();
                    Assert.Equal(codes[(i + 1) % codes.Length], Settings.Lang);
                }
            } finally {
                // Cleared in finally, so later tests start without a language override even if an
                // assertion failed.
                Environment.SetEnvironmentVariable("STEAM_LANGUAGE", null);
            }
        }

        [Fact]
        public void ThePadSelectorShowsOnlyAtLaunchUnderPadInputAndAKeyboardPressClosesItKeepingEveryPad() {
            ReInput.AttachJoystick("XBox One pad");
            ReInput.AttachJoystick("PS4 pad");
            // The selector is expected only when controller input is on and the game is launching;
            // each of these two loads misses one condition.
            Assert.False(OpenMenu().joySelectorCanvas.activeSelf); // mouse input
            Settings.IsControllerInput = true;
            GameState.IsGameLaunching = false; // back from a game
            Assert.False(OpenMenu().joySelectorCanvas.activeSelf);

            GameState.IsGameLaunching = true;
            MainMenu menu = OpenMenu();
            Assert.True(menu.joySelectorCanvas.activeSelf);
            Rewired.Player player = ReInput.players.GetPlayer(0);
            player.controllers.SetLastActiveController(null); // the press came from the keyboard
            player.PressButton("OK");
            Engine.Step();
            Assert.False(menu.joySelectorCanvas.activeSelf);
            // A keyboard OK closes the selector without taking pads away from player 0.
            Assert.Equal(2, player.controllers.joystickCount);
        }
    }
}
