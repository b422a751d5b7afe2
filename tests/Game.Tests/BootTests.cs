using UnityEngine;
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
            Assert.True(menu.canvas.activeSelf);
            Assert.True(menu.mainMenuPanel.activeSelf);
            Assert.False(menu.continueGameButton.gameObject.activeSelf);
            Assert.True(menu.disclaimerCanvas.activeSelf == false || !StorageManager.Instance.Exists("DisclaimerAccepted"));
            NoErrors();
        }
    }
}
