/*
 * Tests saving and continuing. Continue restarts the program, opens the main menu and calls
 * ContinueGame. The tests show that the newest save comes back with the room's object states,
 * health, position, persistent memory and death count, and that a continue whose save file is
 * deleted starts a new game. They also show that many saves made in one frame keep their order,
 * and that only the ten newest remain after a continue.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class SaveTests : GameTest {
        static string Active => SceneManager.GetActiveScene().name;

        /// <summary>
        /// Callers ignore the returned menu and watch the active scene instead.
        /// </summary>
        static MainMenu Continue() {
            Restart();
            LoadScene("MainMenu");
            MainMenu menu = Find<MainMenu>();
            menu.ContinueGame();
            return menu;
        }

        [Fact]
        public void ContinueAfterARestartLoadsTheNewestSaveWithItsStates() {
            LoadScene("Map_Hall");
            LoadScene("Map_Office");
            Find<Office>().vase.SetActive(true);
            Player.Instance.Health = 37;
            Player.Instance.transform.position = new Vector3(1, 0, 2);
            Player.Instance.PushToPersistentMemory("Seen", true);
            GameState.DeathCounterOwned();
            GameState.IncreaseDeathCounter(true);
            // This explicit save comes after the changes, so it is newer than the office's entry
            // autosave and carries them.
            GameManager.Instance.SaveGameToDisk("Autosave", false);

            Continue();
            Assert.True(Engine.RunUntil(() => Active == "Map_Office", 600));
            Engine.RunSeconds(1);

            Assert.True(Find<Office>().vase.activeSelf);
            Assert.Equal(37, Player.Instance.Health);
            Assert.Equal(new Vector3(1, 0, 2), Player.Instance.transform.position);
            Assert.Equal(true, Player.Instance.GetFromPersistentMemory("Seen"));
            Assert.Equal(1, GameState.GetDeathCounter());
            NoExceptions();
        }

        [Fact]
        public void AContinueWhoseSaveIsLostStartsANewGame() {
            LoadScene("Map_Hall");
            // Hall entry leaves exactly one save; its file path is kept so it can be deleted under
            // the menu.
            string lost = GameState.GetSavedGamePath(GameState.GetSavedGamesIds().Values.Single());
            Restart();
            LoadScene("MainMenu");
            // The delete happens after the menu is loaded, so ContinueGame finds the save listed
            // but its file missing, and Intro_Dream follows.
            StorageManager.Instance.Delete(lost);

            Find<MainMenu>().ContinueGame();

            Assert.True(Engine.RunUntil(() => Active == "Intro_Dream", 600));
            NoExceptions();
        }

        [Fact]
        public void SavesInOneFrameKeepTheirOrderAndContinueKeepsTheTenNewest() {
            LoadScene("Map_Hall");
            // Twelve saves in one frame with health 51 to 62; with the entry autosave that makes
            // thirteen.
            for (int i = 1; i <= 12; i++) {
                Player.Instance.Health = 50 + i;
                GameManager.Instance.SaveGameToDisk("Autosave", false);
            }
            NoExceptions();
            // Ascending keys give the three oldest, which must be gone once only ten saves remain.
            List<string> oldest = GameState.GetSavedGamesIds().OrderBy(s => s.Key).Take(3).Select(s => s.Value).ToList();

            Continue();
            Assert.True(Engine.RunUntil(() => Active == "Map_Hall", 600));
            Engine.RunSeconds(1);

            // Health 62 comes from the twelfth save, so the last save of the frame sorts as the
            // newest.
            Assert.Equal(62, Player.Instance.Health);
            Assert.Equal(10, GameState.GetSavedGamesIds().Count);
            Assert.All(oldest, id => Assert.False(GameState.SavedGameExists(id)));
            NoExceptions();
        }
    }
}
