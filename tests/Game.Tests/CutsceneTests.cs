using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class CutsceneTests : SceneTest {
        [Fact]
        public void AFirstVisitCutSceneTakesTheControlUntilItEndsOrIsSkipped() {
            // Played to its end: the camera's animation runs seven seconds without the player's control.
            LoadRoom<StudyRoom>();
            Engine.Step();
            Assert.True(GameManager.Instance.UserControlDisabled);
            Assert.NotNull(Camera.main.GetComponent<Animator>());
            Engine.RunSeconds(6.5f);
            Assert.True(GameManager.Instance.UserControlDisabled);
            Engine.RunSeconds(0.6f);
            Assert.False(GameManager.Instance.UserControlDisabled);
            Assert.Null(Camera.main.GetComponent<Animator>());

            // Skipped, on a new start: the control comes back at once.
            Restart();
            LoadRoom<StudyRoom>();
            Engine.RunSeconds(1);
            Assert.True(GameManager.Instance.UserControlDisabled);
            Input.Press(KeyCode.Space);
            Engine.Step();
            Input.Release(KeyCode.Space);
            Engine.Step();
            Assert.False(GameManager.Instance.UserControlDisabled);
            Assert.Null(Camera.main.GetComponent<Animator>());
            NoExceptions();
        }
    }
}
