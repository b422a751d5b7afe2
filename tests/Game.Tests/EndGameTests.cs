/*
 * Shows the end-game credits in Map_Hall with a pad attached. It checks that the credits replace
 * the in-game canvas and scroll down with the pad. It then checks that OK leads to the main menu
 * after saving a ch1end game that points at Map_Hall.
 */
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class EndGameTests : GameTest {
        [Fact]
        public void TheCreditsScrollWithThePadAndLeavingSavesTheChapterEnd() {
            Settings.IsControllerInput = true;
            ReInput.AttachJoystick("Pad");
            LoadScene("Map_Hall");
            Rewired.Player pad = ReInput.players.GetPlayer(0);
            EndGameUI credits = null;
            Engine.Build(() => {
                credits = new GameObject("EndGameUI").AddComponent<EndGameUI>();
                Host.Placeholders.Fill(credits);
                credits.scrollingValuePerControllerAction = 0.2f;
            });
            Engine.Step();
            Assert.StartsWith("<b><size=+5>Credits", credits.creditsText.text);
            Assert.False(GameManager.Instance.GetInGameCanvas().gameObject.activeSelf);
            Assert.Equal(1, credits.scrollbar.value);

            pad.PressButton("Move Down");
            Engine.RunSeconds(1);
            pad.ReleaseButton("Move Down");
            // The scrollbar starts at 1, the top. Holding Move Down for one second lowers it by
            // one step of 0.2, to about 0.8.
            Assert.InRange(credits.scrollbar.value, 0.78f, 0.82f);
            pad.PressButton("OK");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 600));

            Assert.Equal("Map_Hall", GameState.GetSceneNameFromSavedGame("ch1end"));
            NoExceptions();
        }
    }
}
