/*
 * Loads rooms whose arrival cut-scenes take the player's control away, and checks when the control
 * comes back: at the end of the camera's animation, at once on a Space skip, not again on a later
 * visit, and not early when Space is pressed during a later cut-scene started by using an object.
 * UserControlDisabled and the camera's Animator component show whether a cut-scene is still
 * running.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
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
            // The runs of 6.5 s and then 0.6 s bracket the seven-second animation, so the control
            // must still be off just before its end and back just after it.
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
            // One more frame after the release lets the skip take effect before the control is
            // checked.
            Engine.Step();
            Assert.False(GameManager.Instance.UserControlDisabled);
            Assert.Null(Camera.main.GetComponent<Animator>());
            NoExceptions();
        }

        [Fact]
        public void TheCrawlerComesOutOfTheMirrorOnTheFirstVisitOnly() {
            LoadRoom<Creatures>(room => {
                room.crawler.initialHealth = 100;
                room.crawler.transform.position = new Vector3(0, 0, 20);
            });
            Engine.RunSeconds(1);
            Assert.True(GameManager.Instance.UserControlDisabled);
            // The runs of 1 s and then 11.5 s mean the mirror cut-scene must give the control back
            // within 12.5 s of the room loading.
            Engine.RunSeconds(11.5f);
            Assert.False(GameManager.Instance.UserControlDisabled);

            // Back in the room: the crawler is put back, and the player keeps his control.
            Player.Instance.NavigateToScene("Map_Office");
            // Going to the office and back loads the room again, and this second arrival must
            // leave the control with the player.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Map_Office", 60));
            Player.Instance.NavigateToScene("Map_Creatures");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Map_Creatures", 60));
            Engine.RunSeconds(1);
            Assert.False(GameManager.Instance.UserControlDisabled);
            NoExceptions();
        }

        [Fact]
        public void ASkipPressedAfterTheFirstVisitCutSceneLeavesALaterCutSceneAlone() {
            SecretLab lab = LoadRoom<SecretLab>();
            // The 10.5 s run lets the lab's own arrival cut-scene finish before the stone is used.
            Engine.RunSeconds(10.5f);
            Assert.False(GameManager.Instance.UserControlDisabled);

            lab.InspectOrUseObject(lab.stoneUsabe.gameObject);
            // Waiting UseDelay plus 0.2 s gives the stone's use time to start its cut-scene.
            Engine.RunSeconds(lab.stoneUsabe.UseDelay() + 0.2f);
            Assert.True(GameManager.Instance.UserControlDisabled);
            Input.Press(KeyCode.Space);
            Engine.Step();
            Input.Release(KeyCode.Space);
            Engine.Step();
            // The control is still off after the Space press, because this cut-scene is not
            // skipped by it.
            Assert.True(GameManager.Instance.UserControlDisabled);
            NoExceptions();
        }
    }
}
