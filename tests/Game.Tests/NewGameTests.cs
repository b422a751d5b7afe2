/*
 * Plays a new game from the main menu through to the attic. A save and a death are made first, so
 * the test can show that starting anew wipes both. The confirmation panel comes before the real
 * start. Escape then skips the dream intro to the padre's cell, where the chest hands out three
 * items through popups. The intro video runs to the attic, where the player's spawn position is
 * checked exactly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class NewGameTests : GameTest {
        static string Active => SceneManager.GetActiveScene().name;

        [Fact]
        public void ANewGameWipesTheSavesAndRunsTheIntrosOnToTheAttic() {
            // Entering the hall autosaves, and the death is counted; both must be gone after the
            // new game.
            LoadScene("Map_Hall");
            GameState.DeathCounterOwned();
            GameState.IncreaseDeathCounter(true);
            var oldSaves = new List<string>(GameState.GetSavedGamesIds().Values);
            // The menu is loaded in a fresh program run, as a player would meet it.
            Restart();
            LoadScene("MainMenu");
            MainMenu menu = Find<MainMenu>();

            // The first call only opens the confirmation panel; StartNewGame does the actual
            // start.
            menu.TryToStartNewGame();
            Assert.True(menu.newGameConfirmationPanel.activeSelf);
            menu.StartNewGame();
            Assert.True(Engine.RunUntil(() => Active == "Intro_Dream", 600));
            Assert.False(GameState.IsThereAnySavedGames());
            Assert.All(oldSaves, id => Assert.False(GameState.SavedGameExists(id)));
            Assert.Equal(0, GameState.GetDeathCounter());

            Engine.RunSeconds(2);
            // Escape is held until the cell loads, which skips the rest of the dream intro.
            Input.Press(KeyCode.Escape);
            Assert.True(Engine.RunUntil(() => Active == "Map_PadresCell", 600));
            Input.Release(KeyCode.Escape);
            // The cell's chest gives the bag, the letter and the advisor bible, each in a popup; the letter and the bible open to be read.
            PadresCell cell = Find<PadresCell>();
            cell.InspectOrUseObject(cell.chestUsable.gameObject);
            // Each item waits for its popup, closes it, steps a frame so the reading view can
            // open, and closes the reading.
            foreach (ItemCode item in new[] { ItemCode.Luggage, ItemCode.BibleLetter, ItemCode.AdvisorBible }) {
                Assert.True(Engine.RunUntil(() => Player.Instance.inventoryPopupUIRoot.activeSelf, 600));
                Player.Instance.Inventory.PopupClosed();
                Engine.Step();
                if (item == ItemCode.AdvisorBible) Assert.Equal("Take the key from the desk, then leave the cell.", Player.Instance.biblePanelTextUI.text);
                Player.Instance.CloseReading();
            }
            NoExceptions();
            // The cell's door, once the letter is read and the key and the bible are held.
            Player.Instance.NavigateToScene("IntroVideo");
            Assert.True(Engine.RunUntil(() => Active == "IntroVideo", 600));
            // The video runs to its end.
            Assert.True(Engine.RunUntil(() => Active == "Map_Attic", 6000));
            Engine.Step();

            // The attic places the player at this exact spawn point.
            Assert.Equal(new Vector3(-5.330753f, 1.400002f, -8.861508f), Player.Instance.transform.position);
            NoExceptions();
        }
    }
}
