/*
 * Tests the purgatory scene, which offers saved games as mirrors after a death. Dead marks the
 * death counter as owned and counts deaths, and the number of deaths decides the outcome. A mirror
 * picked with the pad loads its save and removes the newer ones. More than fifteen deaths erase
 * every save and send the player through game over to the menu. At exactly fifteen, the four
 * newest saves are still offered, newest first.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class PurgatoryTests : GameTest {
        static string Active => SceneManager.GetActiveScene().name;

        /// <summary>
        /// Runs IncreaseDeathCounter once per death, so Dead(16) leaves the counter at 16.
        /// </summary>
        static void Dead(int deaths) {
            GameState.DeathCounterOwned();
            for (int i = 0; i < deaths; i++) GameState.IncreaseDeathCounter(true);
        }

        [Fact]
        public void PickingAMirrorLoadsItsSaveAndDropsTheNewerOnes() {
            // Each room entry autosaves, so the office save is newer than the hall save; Mirror1
            // holds the office and Mirror2 the hall.
            LoadScene("Map_Hall");
            LoadScene("Map_Office");
            Settings.IsControllerInput = true;
            ReInput.AttachJoystick("Pad");
            Rewired.Player pad = ReInput.players.GetPlayer(0);
            LoadScene("Purgatorium");
            Purgatorium purgatorium = Find<Purgatorium>();
            string office = purgatorium.Mirror1.SaveId;
            Assert.Equal("Map_Office", purgatorium.Mirror1.MapName);
            Assert.Equal("Map_Hall", purgatorium.Mirror2.MapName);

            // The first death hands over the death counter.
            Assert.True(Engine.RunUntil(() => purgatorium.inventoryPopupCamera.activeSelf, 1200));
            purgatorium.Take();
            Engine.RunSeconds(1);
            // Holding Move Left for 1.5 seconds moves the choice from Mirror1 to the hall's
            // mirror, and OK loads it.
            pad.PressButton("Move Left");
            Engine.RunSeconds(1.5f);
            pad.ReleaseButton("Move Left");
            pad.PressButton("OK");
            Assert.True(Engine.RunUntil(() => Active == "Map_Hall", 600));
            Engine.RunSeconds(1);

            // The office save was newer than the chosen one and is deleted; only the hall save
            // remains, and the player is back at health 100.
            Assert.False(GameState.SavedGameExists(office));
            Assert.Single(GameState.GetSavedGamesIds());
            Assert.True(GameState.HasPlayerDeathCounterItem());
            Assert.Equal(100, Player.Instance.Health);
            NoExceptions();
        }

        [Fact]
        public void PastFifteenDeathsEverySaveGoesAndTheGameIsOver() {
            LoadScene("Map_Hall");
            // Sixteen deaths is past the limit, so the saves are gone at once and the scene goes
            // to GameOverScene, then to MainMenu without a continue button.
            Dead(16);
            LoadScene("Purgatorium");

            Assert.False(GameState.IsThereAnySavedGames());
            Assert.True(Engine.RunUntil(() => Active == "GameOverScene", 1200));
            Assert.True(Engine.RunUntil(() => Active == "MainMenu", 1200));
            Engine.RunSeconds(1);
            Assert.False(Find<MainMenu>().continueGameButton.gameObject.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void AtFifteenDeathsTheFourNewestSavesAreStillOfferedNewestFirst() {
            LoadScene("Map_Hall");
            // These four saves and the hall's entry autosave make five.
            for (int i = 0; i < 4; i++) GameManager.Instance.SaveGameToDisk("Autosave", false);
            Dead(15);
            // Save keys sort by age, so ordering them descending and taking four gives the
            // mirrors' expected order.
            List<string> newest = GameState.GetSavedGamesIds().OrderByDescending(s => s.Key).Take(4).Select(s => s.Value).ToList();
            LoadScene("Purgatorium");
            Purgatorium purgatorium = Find<Purgatorium>();

            Assert.Equal(newest, new[] { purgatorium.Mirror1, purgatorium.Mirror2, purgatorium.Mirror3, purgatorium.Mirror4 }.Select(m => m.SaveId));
            Assert.True(purgatorium.Mirror4.IsSelectable);
            // Nothing is chosen for 15 seconds: the scene stays, Mirror1 keeps the selection, and
            // no save is removed.
            Engine.RunSeconds(15);
            Assert.Equal("Purgatorium", Active);
            Assert.True(purgatorium.Mirror1.IsSelected);
            Assert.Equal(5, GameState.GetSavedGamesIds().Count);
            NoExceptions();
        }
    }
}
