/*
 * Drives the game in a hosted engine from outside: it presses keys, invokes canvas buttons and
 * steps time to check the pause menu, settings that outlive a restart, and pad vibration from
 * hits, shots, flashbacks and pushes. Most tests load the office map first. They read results from
 * the canvas, the Settings values, the time scale, the game mode or a joystick's motors.
 * EnterRoomAndPause is the shared way into the menu. Every call loads the room anew, so a canvas
 * it returned earlier is replaced. Most tests end with NoExceptions.
 */
using JacobGames.SuperInvoke;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class PauseMenuTests : GameTest {
        /// <summary>
        /// Loads the office, waits past the first second, and taps Escape: the key is held for a
        /// single step and then released, so one frame sees the press. Returns the canvas of that
        /// freshly loaded room, which callers expect to be showing the pause menu.
        /// </summary>
        static InGameCanvas EnterRoomAndPause() {
            LoadScene("Map_Office");
            Engine.RunSeconds(1.5f); // the pause menu is not offered in a room's first second
            Input.Press(KeyCode.Escape);
            Engine.Step();
            Input.Release(KeyCode.Escape);
            return Find<InGameCanvas>();
        }

        [Fact]
        public void PauseStopsTimeAndDelayedJobsResumeGoesOnAndTheMenuButtonLeavesForTheMainMenu() {
            bool delayedJobRan = false;
            InGameCanvas canvas = EnterRoomAndPause();
            // The job is queued after the pause. The second of running that follows is twice its
            // 0.5 s delay, yet the job must not have run, so its delay cannot advance while the
            // time scale is 0.
            SuperInvoke.Run(() => delayedJobRan = true, 0.5f);
            Assert.True(canvas.pauseMenuPanel.activeSelf);
            // The tuple form checks time scale and mode in one assertion, and a failure shows both
            // values.
            Assert.Equal((0f, GamePlayMode.Paused), (Time.timeScale, GameManager.Instance.CurrentMode));
            Engine.RunSeconds(1);
            Assert.False(delayedJobRan);

            // After Resume, the same delay can now run out within the next second.
            canvas.pauseMenuResumeBtn.onClick.Invoke();
            Engine.RunSeconds(1);
            Assert.True(delayedJobRan);
            Assert.False(canvas.pauseMenuPanel.activeSelf);
            Assert.Equal((1f, GamePlayMode.InGame), (Time.timeScale, GameManager.Instance.CurrentMode));

            // A second pause from a newly loaded room, so the canvas variable must be taken again
            // from this call.
            canvas = EnterRoomAndPause();
            // The main menu button only opens a confirmation panel; the scene changes on the
            // second button.
            canvas.pauseMenuMainMenuBtn.onClick.Invoke();
            Assert.True(canvas.confirmToMainMenuPanel.activeSelf);
            canvas.goToMainMenuBtn.onClick.Invoke();
            Engine.Step();
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            // Leaving from the pause must also give back a time scale of 1.
            Assert.Equal(1f, Time.timeScale);
            NoExceptions();
        }

        [Fact]
        public void SettingsChosenInThePauseMenuAreBackAfterARestart() {
            InGameCanvas canvas = EnterRoomAndPause();
            canvas.pauseMenuSettingsBtn.onClick.Invoke();
            // Each control is changed through its value, as the UI would change it; the Back
            // button then returns to the pause panel.
            canvas.gammaSlider.value = -3;
            canvas.musicVolumeSlider.value = 0.2f;
            canvas.masterVolumeSlider.value = 0.5f;
            canvas.soundVolumeSlider.value = 0.7f;
            canvas.sensitivitySlider.value = 10;
            canvas.substitlesToggle.isOn = true;
            canvas.settingsPanelBackBtn.onClick.Invoke();
            Assert.True(canvas.pauseMenuPanel.activeSelf);

            // The values are checked only after Restart and a new load of the room, through a
            // canvas found anew.
            Restart();
            LoadScene("Map_Office");
            canvas = Find<InGameCanvas>();
            // Settings are checked first, then the new canvas's controls, so a failure tells
            // whether the stored value or its control lost it.
            Assert.Equal((-3f, 0.2f, 0.5f, 0.7f, 10f, true), (Settings.Gamma, Settings.MusicVolume, Settings.MasterVolume, Settings.SoundVolume, Settings.ControllerAimingSensitivity, Settings.IsSubtitlesOn));
            Assert.Equal((-3f, 0.2f, 0.5f, 0.7f, 10f, true), (canvas.gammaSlider.value, canvas.musicVolumeSlider.value, canvas.masterVolumeSlider.value, canvas.soundVolumeSlider.value, canvas.sensitivitySlider.value, canvas.substitlesToggle.isOn));
            NoExceptions();
        }

        [Fact]
        public void AHitRumblesThePadByItsDamageForAMoment() {
            // Pad input is chosen and the pad attached before the scene loads. No motor count is
            // given, unlike the one-motor pad further down.
            Settings.IsControllerInput = true;
            Joystick pad = ReInput.AttachJoystick("XBox One pad");
            LoadScene("Map_Office");
            Engine.Step();

            Player.Instance.GetHit(20, true);
            // The motors are read with no step after GetHit, so the hit sets both at once: 0.4
            // each for a hit of 20.
            Assert.Equal((0.4f, 0.4f), (pad.VibrationOf(0), pad.VibrationOf(1)));
            Engine.RunSeconds(0.5f);
            // Half a second later both motors are back at 0.
            Assert.Equal((0f, 0f), (pad.VibrationOf(0), pad.VibrationOf(1)));
            NoExceptions();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)] // pad input chosen, but no pad attached
        public void APistolShotSpendsABulletWithoutAPad(bool padInput) {
            // Runs twice: without pad input, and with it but no joystick attached. Either way one
            // shot must spend a bullet.
            Settings.IsControllerInput = padInput;
            LoadScene("Map_Office");
            Player player = Player.Instance;
            // Two are given, so a count of exactly 1 proves one was spent.
            player.Inventory.AddItemWithoutPopup(ItemCode.Pistol, 2);
            player.SwitchHandObject(ItemCode.Pistol);

            // The firing state's behaviour is entered directly, with a default state info and
            // layer 0, so no animator transition is needed.
            new FireWithPistol().OnStateEnter(player.GetComponent<Animator>(), default, 0);
            Assert.Equal(1, player.Inventory.GetQuantityByCode(ItemCode.Pistol));
        }

        [Fact]
        public void WithPadInputButNoPadRifleAndCrossbowShotsAndAFlashbacksEndDoNotThrow() {
            Settings.IsControllerInput = true;
            LoadScene("Map_Office");
            Player player = Player.Instance;
            // Each weapon gets a quantity of 2 under its own code and must end at 1, apart from
            // the other weapon.
            foreach (ItemCode weapon in new[] { ItemCode.Rifle, ItemCode.Crossbow }) {
                player.Inventory.AddItemWithoutPopup(weapon, 2);
                player.SwitchHandObject(weapon);
                new FireWithRifleOrCrossbow().OnStateEnter(player.GetComponent<Animator>(), default, 0);
                Assert.Equal(1, player.Inventory.GetQuantityByCode(weapon));
            }
            // Ends a flashback with pad input and no pad. The second that follows lets any delayed
            // work run before NoExceptions checks.
            player.StopFlashbacking();
            Engine.RunSeconds(1);
            NoExceptions();
        }

        [Fact]
        public void ASingleMotorPadTakesTheSecondMotorsCrossbowPatternButNotADirectSecondMotorCall() {
            Settings.IsControllerInput = true;
            // A pad with a single vibration motor.
            Joystick pad = ReInput.AttachJoystick("Old pad", vibrationMotorCount: 1);
            LoadScene("Map_Office");
            Engine.Step();
            ControllerVibration rumble = Player.Instance.GetControllerVibration;

            // By the test's name this call goes to the second motor, so on this pad motor 0 must
            // stay at 0.
            rumble.DoVibration(false, true, 0.5f, 1);
            Assert.Equal(0f, pad.VibrationOf(0));
            rumble.CrossbowFireVibration();
            Engine.Step();
            // After one step the crossbow pattern shows on motor 0; the range allows for where the
            // pattern stands at that step.
            Assert.InRange(pad.VibrationOf(0), 0.4f, 0.5f);
            Engine.RunSeconds(0.5f);
            // Half a second later the pattern has ended.
            Assert.Equal(0f, pad.VibrationOf(0));
        }

        [Fact]
        public void AnEndedFlashbackOrAPushEndedWithinASecondLeavesThePadStill() {
            Settings.IsControllerInput = true;
            Joystick pad = ReInput.AttachJoystick("Pad");
            LoadScene("Map_Office");
            Engine.Step();
            Player player = Player.Instance;
            Animator animator = player.GetComponent<Animator>();

            // Flashback vibration uses motor 1, and ending the flashback must bring it to 0 within
            // half a second.
            player.GetControllerVibration.FlashbackStartedVibration();
            Engine.RunSeconds(0.5f);
            Assert.True(pad.VibrationOf(1) > 0);
            player.StopFlashbacking();
            Engine.RunSeconds(0.5f);
            Assert.Equal(0f, pad.VibrationOf(1));

            // PushStart is a state machine behaviour, so it is made with CreateInstance and driven
            // by hand: entered, then exited after half a second.
            var push = ScriptableObject.CreateInstance<PushStart>();
            push.OnStateEnter(animator, default, 0);
            Engine.RunSeconds(0.5f);
            push.OnStateExit(animator, default, 0);
            Engine.RunSeconds(1);
            // A push ended early must not leave motor 0 running a second later.
            Assert.Equal(0f, pad.VibrationOf(0));
            NoExceptions();
        }

        [Fact]
        public void EscapeLeavesThePauseMenusOnePanelAtATimeAndCommitsTheSettings() {
            InGameCanvas canvas = EnterRoomAndPause();
            canvas.pauseMenuSettingsBtn.onClick.Invoke();
            canvas.musicVolumeSlider.value = 0.25f;
            // Escape is used instead of the Back button. It must still commit the slider value and
            // close only the settings panel.
            Input.Press(KeyCode.Escape);
            Engine.Step();
            Input.Release(KeyCode.Escape);
            Assert.Equal(0.25f, Settings.MusicVolume);
            Assert.Equal((false, true), (canvas.settingsPanel.activeSelf, canvas.pauseMenuPanel.activeSelf));

            // A second Escape closes the pause menu itself and restores the time scale. The key is
            // not released, since the test ends here.
            Input.Press(KeyCode.Escape);
            Engine.Step();
            Assert.False(canvas.pauseMenuPanel.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            NoExceptions();
        }
    }
}
