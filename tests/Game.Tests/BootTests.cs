/*
 * Boots the game from its first registered scene on an empty save folder and checks the main menu
 * it reaches: the storage manager exists and has written the settings, Continue is hidden, and the
 * disclaimer canvas is shown in place of the menu canvas.
 */
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class BootTests : GameTest {
        [Fact]
        public void TheStartReachesTheMainMenuWithContinueHiddenWhenThereIsNoSave() {
            LoadScene(Host.Scenes.First);

            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 600));
            Engine.RunSeconds(4);

            MainMenu menu = Find<MainMenu>();
            Assert.NotNull(StorageManager.Instance);
            Assert.True(StorageManager.Instance.Exists("Settings"));
            // No save exists here because GameTest gives each test a new, empty data folder.
            Assert.False(menu.continueGameButton.gameObject.activeSelf);
            // First launch: the disclaimer stands before the menu.
            Assert.True(menu.disclaimerCanvas.activeSelf);
            Assert.False(menu.canvas.activeSelf);
            NoExceptions();
        }
    }
}
