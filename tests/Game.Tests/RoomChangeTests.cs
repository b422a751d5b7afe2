/*
 * These tests load whole rooms into the simulated engine and check the ways a player leaves one: a
 * door, a scene-change trigger, a scene-changer stone and NavigateToScene. After each change they
 * assert the active scene name, the player's pose and the saved room state. Each test may patch
 * the room's fields in the LoadRoom callback before play starts, then advances time with
 * Engine.RunSeconds or Engine.RunUntil between actions. The assertions depend on those waits.
 * Every test ends by checking that no exception was raised.
 */
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class RoomChangeTests : SceneTest {
        [Fact]
        public void ADoorATriggerAndAStoneLeaveTheRoomWithItsStateSavedAndThePlayerAtTheStartPose() {
            // The callback gives the corridor two placeholder doors under its own transform, since
            // both index 0 and index 1 are checked below.
            CorridorToWC corridor = LoadRoom<CorridorToWC>(r => r.doorToGreenhouse = Placeholders.Array<Door>(r.transform, "doorToGreenhouse", 2));
            Engine.RunSeconds(1);

            // A door: both greenhouse doors open, then the greenhouse loads with the player at its door.
            corridor.InspectOrUseObject(corridor.greenhouseDoorUsable.gameObject);
            // The doors are checked after 2 s, but the scene only after a further 1.5 s, so the
            // opening finishes before the load.
            Engine.RunSeconds(2);
            Assert.True(corridor.doorToGreenhouse[0].IsOpened && corridor.doorToGreenhouse[1].IsOpened);
            Engine.RunSeconds(1.5f);
            Assert.Equal("Map_Greenhouse", SceneManager.GetActiveScene().name);
            // The corridor's greenhouse door sets this exact pose: position (0, 5.82, 7.31) facing
            // yaw 180.
            Assert.Equal(new Vector3(0f, 5.82f, 7.31f), Player.Instance.transform.position);
            Assert.Equal(180f, Player.Instance.transform.eulerAngles.y, 3);
            // By the time the greenhouse is active, the corridor's state must be saved under its
            // ObjectID.
            Assert.NotNull(GameState.LoadState(corridor.ObjectID));
            // The ID is captured now because the greenhouse is unloaded by the next change, and
            // its saved state is read through this ID afterwards.
            string greenhouse = Find<Greenhouse>().ObjectID;

            // A trigger, armed 2 s after the load: back in the corridor, the greenhouse doors stand open.
            SceneChangeTrigger trigger = null;
            Engine.Build(() => {
                trigger = new GameObject("TriggerToCorridor").AddComponent<SceneChangeTrigger>();
                trigger.gameObject.AddComponent<BoxCollider>().enabled = false;
                trigger.targetScene = "Map_CorridorToWC";
                trigger.playerStartPosition = new Vector3(1f, 0f, 1f);
                trigger.playerStartRotation = 90f;
            });
            // 2.1 s is just past the 2 s arming delay.
            Engine.RunSeconds(2.1f);
            Assert.True(trigger.GetComponent<Collider>().enabled);
            Enter(trigger);
            Engine.RunSeconds(0.5f);
            Assert.Equal("Map_CorridorToWC", SceneManager.GetActiveScene().name);
            Assert.Equal(new Vector3(1f, 0f, 1f), Player.Instance.transform.position);
            // The corridor is looked up again because the scene was loaded anew. Its door being
            // open shows the saved state was restored.
            Assert.True(Find<CorridorToWC>().doorToGreenhouse[0].IsOpened);
            // The SceneSaveTime key shows the greenhouse saved its state on the way out.
            Assert.True(GameState.LoadState(greenhouse).ContainsKey("SceneSaveTime"));

            // A scene-changer stone: the player steps into its trigger, the stone rises, a click on it leaves.
            SceneChanger stone = null;
            Engine.Build(() => {
                stone = new GameObject("SceneChanger").AddComponent<SceneChanger>();
                // The stone has a renderer and a collider on the leave-confirm layer so that a
                // click can hit it.
                stone.confirmToLeave = new GameObject("Stone", typeof(MeshRenderer), typeof(BoxCollider)) { layer = LayerHelper.SceneLeaveConfirmLayer };
                stone.confirmToLeave.transform.SetParent(stone.transform);
                stone.confirmToLeave.transform.position = new Vector3(0f, 1f, 8f);
                stone.triggerToShow = new GameObject("Trigger", typeof(BoxCollider));
                stone.triggerToShow.AddComponent<TriggerToActivateSceneChanger>().sceneChanger = stone;
                stone.targetSceneName = "Map_Greenhouse";
                stone.targetScenePlayerPosition = new Vector3(2f, 0f, 3f);
                stone.targetScenePlayerYRotation = 45f;
            });
            // One step lets the built objects start before the player enters the trigger.
            Engine.Step();
            Enter(stone.triggerToShow.transform);
            Engine.RunSeconds(1);
            // Entering the trigger makes this stone the current scene's active scene changer,
            // which the click then uses.
            Assert.Same(stone, Player.Instance.GetCurrentScene.ActiveSceneChanger);
            // The camera is moved to (0, 2, -6), putting the stone at (0, 1, 8) 14 units ahead of
            // it along z for the click.
            Camera.main.transform.position = new Vector3(0f, 2f, -6f);
            Click(stone.confirmToLeave);
            Engine.RunSeconds(0.5f);
            Assert.Equal("Map_Greenhouse", SceneManager.GetActiveScene().name);
            Assert.Equal(new Vector3(2f, 0f, 3f), Player.Instance.transform.position);
            Assert.Equal(45f, Player.Instance.transform.eulerAngles.y, 3);
            Assert.Contains("SceneSaveTime", Find<Greenhouse>().PrintSavedState());
            NoExceptions();
        }

        [Fact]
        public void TheSecretRoomsLetterTakenWithTheBulletsIsGoneOnComingBackAndTheRifleLeftStays() {
            SecretRoom room = LoadRoom<SecretRoom>(r => {
                // The rifle, the bullets and the letter are all shown at setup, so the later check
                // sees what changed.
                foreach (GameObject shown in new[] { r.rifleObject, r.rifleBulletsObject, r.letterObject }) shown.SetActive(true);
            });
            Engine.RunSeconds(1);
            room.InspectOrUseObject(room.rifleBulletsUsable.gameObject);
            Engine.RunSeconds(3);
            // The popup is closed, then one more second passes before the letter is checked.
            // Taking the bullets also gives the letter.
            Player.Instance.Inventory.PopupClosed();
            Engine.RunSeconds(1);
            Assert.True(Player.Instance.HasPlayerItem(ItemCode.SecretRoomLetter));

            Player.Instance.NavigateToScene("Map_Office");
            // RunUntil returns false if the scene is not reached within 120, so a stuck navigation
            // fails here.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Map_Office", 120));
            Player.Instance.NavigateToScene("Map_SecretRoom");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Map_SecretRoom", 120));
            Engine.Run(2);
            room = Find<SecretRoom>();
            // On return, the bullets and the letter stay hidden while the rifle is still shown.
            Assert.Equal((false, false, true), (room.rifleBulletsObject.activeSelf, room.letterObject.activeSelf, room.rifleObject.activeSelf));
            NoExceptions();
        }

        [Fact]
        public void OnlyTheCageKeyOpensTheCageAndIsSpent() {
            CellarA cellar = LoadRoom<CellarA>();
            Give(ItemCode.Key1);
            Give(ItemCode.Key4);
            Engine.RunSeconds(1);

            // Key1 is the wrong key. The door stays shut and the key is kept.
            Select(ItemCode.Key1);
            cellar.InspectOrUseObject(cellar.cageDoorUsable.gameObject);
            Engine.RunSeconds(3);
            Assert.False(cellar.cageDoor.IsOpened);
            Assert.True(Player.Instance.HasPlayerItem(ItemCode.Key1));

            Select(ItemCode.Key4);
            cellar.InspectOrUseObject(cellar.cageDoorUsable.gameObject);
            Engine.RunSeconds(3);
            Assert.True(cellar.cageDoor.IsOpened);
            Assert.False(Player.Instance.HasPlayerItem(ItemCode.Key4));
            // The right key opens the door, is removed from the inventory and deactivates the
            // usable.
            Assert.True(cellar.cageDoorUsable.Deactivated);
            NoExceptions();
        }

        [Fact]
        public void TheRopeInTheOpenedFountainStillLeadsDownWhenThePlayerComesBackToTheMaze() {
            MazeFull maze = LoadRoom<MazeFull>(r => {
                // The camera is activated and given the shake and fog components, and the water a
                // renderer, for the fountain sequence below.
                r.normalCam.SetActive(true);
                r.normalCam.AddComponent<RFX4_CameraShake>();
                r.normalCam.AddComponent<FoW.FogOfWar>();
                r.fountainBotWater.AddComponent<MeshRenderer>();
            });
            Engine.RunSeconds(1);
            Give(ItemCode.Coin);
            Select(ItemCode.Coin);
            maze.InspectOrUseObject(maze.fountainUsableObject.gameObject);
            // The coin opens the fountain, and 15 s lets that finish before the rope is used.
            Engine.RunSeconds(15);
            Give(ItemCode.Rope);
            Select(ItemCode.Rope);
            maze.InspectOrUseObject(maze.fountainEntranceUsableObject.gameObject);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Map_UnderGarden", 600));
            Engine.RunSeconds(1);

            // The rope is spent; back in the maze the way down is the scene changer.
            Player.Instance.NavigateToScene("Map_MazeFull");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Map_MazeFull", 600));
            // Back in the maze, the scene changer to the Under Garden is active instead of the
            // spent rope.
            Assert.True(Find<MazeFull>().sceneChangerToUnderGarden.activeSelf);
            NoExceptions();
        }
    }
}
