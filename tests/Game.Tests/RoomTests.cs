/*
 * Tests entering a room. A start pose is set before loading, and the test checks that the player,
 * the in-game canvas and the music come up in play mode and that one autosave names the room. It
 * also checks persistent memory: values pushed through the player survive a scene change and a
 * restart followed by a continue. It covers both the untyped lookup, which returns null for a
 * missing key, and the typed lookup with a default.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class RoomTests : PlayerRoomTest {
        [Fact]
        public void EnteringARoomSpawnsThePlayerCanvasAndMusicAtTheStartPoseAndAutosaves() {
            // The target start pose must be set before the load, since the spawned player takes it
            // on entry.
            PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(3, 0, 4);
            PersistentStateHelper.TargetScenePlayerStartYRotation = 90;

            LoadScene("Map_WC");
            Engine.RunSeconds(1);

            Assert.Equal(new Vector3(3, 0, 4), Padre.transform.position);
            // The yaw is compared to one decimal place, to allow for float error in eulerAngles.
            Assert.Equal(90, Padre.transform.eulerAngles.y, 1);
            Assert.True(Padre.IsStateLoaded);
            Assert.Same(Find<SceneBase>(), Padre.GetCurrentScene);
            Assert.True(Padre.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
            Assert.True(Padre.HasPlayerItem(ItemCode.AdvisorBible));
            Assert.Equal(GamePlayMode.InGame, GameManager.Instance.CurrentMode);
            Assert.False(GameManager.Instance.UserControlDisabled);
            Assert.True(GameManager.Instance.GetInGameCanvas().gameObject.activeInHierarchy);
            AudioSource music = MusicManager.Instance.GetComponents<AudioSource>()[0];
            Assert.True(music.isPlaying);
            Assert.Contains(music.clip, MusicManager.Instance.ingameMusicThemes);
            // The autosave holds this room.
            string save = GameState.GetSavedGamesIds().Values.Single();
            Assert.Equal("Map_WC", GameState.GetSceneNameFromSavedGame(GameState.GetSavedGamePath(save)));
            NoExceptions();
        }

        [Fact]
        public void PersistentMemorySurvivesASceneChangeAndASaveAndLoad() {
            EnterRoom();
            Padre.PushToPersistentMemory("CandleLit", true);
            Padre.PushToPersistentMemory("Visits", 2);
            // A second push to the same key overwrites it, so Visits reads 3.
            Padre.PushToPersistentMemory("Visits", 3);

            Padre.NavigateToScene("Map_Office");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Map_Office", 120));
            Engine.RunSeconds(1);
            Assert.True(Padre.IsExistsInPersistentMemory("CandleLit"));
            Assert.Equal(3, Padre.GetFromPersistentMemory("Visits"));

            // The office autosaved on entry; a new program continues that game from the menu.
            Restart();
            LoadScene("MainMenu");
            Engine.RunSeconds(4);
            Find<MainMenu>().ContinueGame();
            // Waits for the player to exist and have its state loaded before memory is read, up to
            // 1200.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Map_Office" && Padre != null && Padre.IsStateLoaded, 1200));

            Assert.True((bool)Padre.GetFromPersistentMemory("CandleLit"));
            Assert.True(Padre.GetFromPersistentMemory("CandleLit", false));
            Assert.Equal(3, Padre.GetFromPersistentMemory("Visits"));
            Assert.False(Padre.IsExistsInPersistentMemory("Never"));
            // A key never pushed gives null from the untyped lookup and the given default from the
            // typed one.
            Assert.Null(Padre.GetFromPersistentMemory("Never"));
            Assert.False(Padre.GetFromPersistentMemory("Never", false));
            NoExceptions();
        }
    }
}
