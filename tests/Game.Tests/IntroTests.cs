/*
 * Drives the three intro scenes through the engine and checks their subtitles, their skip input
 * and where each one lands. Each test loads or registers a scene, advances simulated time with
 * RunSeconds or RunUntil, then asserts on the subtitle text component, on the active scene name
 * read through Active, and on the player. The subtitle setting is written before the intro scene
 * is entered. Every test ends with NoExceptions, so an exception thrown during the simulated
 * frames fails it.
 */
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class IntroTests : GameTest {
        /// <summary>
        /// This is re-read on every access, so the RunUntil predicates see a scene change on the
        /// frame it happens.
        /// </summary>
        static string Active => SceneManager.GetActiveScene().name;

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheDreamShowsItsSubtitlesOnlyWhenTheyAreOnAndSkipsToTheCell(bool subtitles) {
            // This is set before LoadScene, so the dream starts with the chosen setting; both
            // theory cases then run the same timeline.
            Settings.IsSubtitlesOn = subtitles;
            LoadScene("Intro_Dream");
            TextMeshProUGUI subtitle = Find<IntroDream>().subtitleCanvas.GetComponentInChildren<TextMeshProUGUI>();
            // The second line is narrated from 4.5 s on.
            Engine.RunSeconds(5);
            // With subtitles off, the same component is expected to hold an empty string, not the
            // narrated line.
            Assert.Equal(subtitles ? TextAssetsManager.GetText("INTRO_Dream_2") : "", subtitle.text);
            // Top alignment is expected only when subtitles show; in the false case this asserts
            // that the alignment is anything but Top.
            Assert.Equal(subtitles, subtitle.alignment == TextAlignmentOptions.Top);

            Input.Press(KeyCode.Escape);
            // RunUntil returns false if the cell is not active within the limit of 600, which
            // fails the assertion.
            Assert.True(Engine.RunUntil(() => Active == "Map_PadresCell", 600));
            NoExceptions();
        }

        [Fact]
        public void TheVideoShowsOnlyItsTitleWithoutSubtitlesAndAHeldOkStartsTheAtticOnce() {
            LoadScene("Map_PadresCell");
            Settings.IsSubtitlesOn = false;
            // The cell's door, once the letter is read and the key and the bible are held.
            Player.Instance.NavigateToScene("IntroVideo");
            Assert.True(Engine.RunUntil(() => Active == "IntroVideo", 600));
            TextMeshProUGUI subtitle = Find<IntroVideoManager>().subtitleCanvas.GetComponentInChildren<TextMeshProUGUI>();
            // The first line is narrated from 16.5 s on, the title shows from 26.5 s.
            Engine.RunSeconds(17);
            Assert.Equal(TextAlignmentOptions.TopLeft, subtitle.alignment);
            // 17 + 10 = 27 s is past the 26.5 s title start, where alignment turns to Center and
            // the text becomes the title.
            Engine.RunSeconds(10);
            Assert.Equal(TextAlignmentOptions.Center, subtitle.alignment);
            Assert.Equal(TextAssetsManager.GetText("INTRO_3"), subtitle.text);

            int attics = 0;
            // This counts each attic load. A held OK that were acted on over several frames would
            // show as a count above 1.
            SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Map_Attic") attics++; };
            ReInput.players.GetPlayer(0).PressButton("OK");
            Assert.True(Engine.RunUntil(() => Active == "Map_Attic", 600));
            // The extra two seconds give any repeated load time to happen before the count is
            // checked.
            Engine.RunSeconds(2);

            Assert.Equal(1, attics);
            NoExceptions();
        }

        [Fact]
        public void TheRoadIntroSkipsToANewGameInTheAttic() {
            LoadScene("MainMenu");
            // This registers a builder for IntroRoad that creates the MainCamera-tagged camera
            // with a shaker and the padre object the component is given. Placeholders.Fill
            // supplies its remaining references.
            Engine.RegisterScene("IntroRoad", () => {
                var camera = new GameObject("Main Camera", typeof(Camera), typeof(EZCameraShake.CameraShaker)) { tag = "MainCamera" };
                IntroRoad road = new GameObject("IntroRoad").AddComponent<IntroRoad>();
                road.mainCam = camera;
                road.padre = new GameObject("Padre", typeof(Animator));
                Host.Placeholders.Fill(road);
            });
            Engine.LoadScene("IntroRoad");
            Engine.RunSeconds(3);

            Input.Press(KeyCode.Escape);
            Assert.True(Engine.RunUntil(() => Active == "Map_Attic", 600));
            // One step after the attic becomes active, and before the player's position is read.
            Engine.Step();

            Assert.Equal(new Vector3(-5.330753f, 1.400002f, -8.861508f), Player.Instance.transform.position);
            // The skip must leave the game unpaused.
            Assert.Equal(1, Time.timeScale);
            NoExceptions();
        }
    }
}
