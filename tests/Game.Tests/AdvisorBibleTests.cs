using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class AdvisorBibleTests : SceneTest {
        /// <summary>The hint in the room's narration file.</summary>
        const string Hint = "The globe hides something. Turn it until it sounds right.";

        [Fact]
        public void TheBibleShowsTheRoomsHintOnceItIsActivatedAndCountsItReadWhenClosed() {
            StudyRoom study = LoadRoom<StudyRoom>();
            InGameCanvas canvas = GameManager.Instance.GetInGameCanvas();
            Engine.RunSeconds(1);
            Input.Press(KeyCode.Space);
            Engine.Step();
            Input.Release(KeyCode.Space);

            // Before the hint is given, the bible has only its general words.
            canvas.AdvisorBibleClicked();
            Assert.True(Player.Instance.bibleReadingPanel.activeSelf);
            Assert.NotEqual(Hint, Player.Instance.biblePanelTextUI.text);
            Player.Instance.CloseReading();

            // The globe tried, the room gives its hint; the bible's panel calls for reading it.
            study.InspectOrUseObject(study.globeUsable.gameObject);
            Engine.RunSeconds(2.1f);
            canvas.exitFromPuzzleButton.onClick.Invoke();
            Engine.Step();
            Assert.True(study.IsAdvisorBibleInfoActive);
            Assert.True(canvas.bottomAdvisorBiblePanel.activeSelf);
            canvas.AdvisorBibleClicked();
            Assert.Equal(Hint, Player.Instance.biblePanelTextUI.text);
            Player.Instance.CloseReading();
            Engine.Step();
            Assert.True(study.IsAdvisorBibleInfoAlreadyRead);
            Assert.False(canvas.bottomAdvisorBiblePanel.activeSelf);
            NoExceptions();
        }
    }
}
