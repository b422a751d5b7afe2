/*
 * Tests how the player moves and what the cursor offers, in the room that PlayerRoomTest builds: a
 * click walks the NavMeshAgent to a point, a pad stick runs the player through its
 * CharacterController, a click on furniture walks to the stand spot and starts a push, and the
 * cursor state depends on what lies under the pointer. Each test first enters the room. Input goes
 * through helpers that turn world points into mouse positions through the top-down camera. The
 * engine is advanced by frames or seconds before the player, its Animator and GameManager are
 * checked, and every test ends with NoExceptions.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class MovementTests : PlayerRoomTest {
        [Fact]
        public void AClickOnTheFloorWalksThePlayerThere() {
            EnterRoom();
            var target = new Vector3(6, 0, 6);

            Click(target);
            Engine.RunSeconds(8);

            NavMeshAgent agent = Padre.GetComponent<NavMeshAgent>();
            // The agent's goal must be the clicked point within 0.01, and after eight seconds the
            // player must stand within the agent's stopping distance of it, plus 0.1 of slack.
            Assert.InRange(Vector3.Distance(agent.destination, target), 0, 0.01f);
            Assert.InRange(Vector3.Distance(Padre.transform.position, target), 0, agent.stoppingDistance + 0.1f);
            NoExceptions();
        }

        [Fact]
        public void APadStickTurnsThePlayerAndRunsItTowardTheStick() {
            // ChoosePad saves the controller setting and restarts the program, so it comes before
            // the pad is attached and the room is entered.
            ChoosePad();
            Rewired.ReInput.AttachJoystick("Pad");
            EnterRoom();
            Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);

            pad.SetAxis("MoveHorizontal", 1);
            Engine.RunSeconds(2);

            // With pad input the agent is off and the CharacterController carries the player
            // instead.
            Assert.False(Padre.GetComponent<NavMeshAgent>().enabled);
            Assert.True(Padre.GetComponent<CharacterController>().enabled);
            // The camera looks down the z axis, so the stick to the right turns the player to +x.
            Assert.InRange(Padre.transform.eulerAngles.y, 80, 100);
            // The move indicator is placed ahead of the player on the +x side, past x = 1.
            Assert.True(Padre.moveTargetIndicator.transform.position.x > 1);
            Assert.True(PadreAnimator.GetBool("IsRunning"));
            Assert.True(PadreAnimator.GetFloat("Speed") > 5);

            // Centering the stick must bring Speed to exactly 0 after a single frame.
            pad.SetAxis("MoveHorizontal", 0);
            Engine.Step();
            Assert.Equal(0, PadreAnimator.GetFloat("Speed"));
            NoExceptions();
        }
    

        [Fact]
        public void AClickOnFurnitureWalksToItsPushingSpotAndPushes() {
            EnterRoom();
            // The chest sits at x = 4 on the Pushable layer. Its stand spot at x = 2.5 faces +x,
            // so the expected yaw below is 90 ± 2.5.
            GameObject chest = Place("Chest", new Vector3(4, 0.5f, 0), "Pushable", typeof(PushableZone));
            PushableZone zone = chest.GetComponent<PushableZone>();
            zone.standPosition.SetPositionAndRotation(new Vector3(2.5f, 0, 0), Quaternion.LookRotation(Vector3.right));
            // One frame lets the placed chest wake and start, and lets the scene take its zone as
            // the focused one.
            Engine.Step();
            Assert.Same(zone, Padre.GetCurrentScene.FocusedPushableZone);

            Click(chest.transform.position);
            // RunUntil gives false if the Push trigger is not set within its limit of 600.
            Assert.True(Engine.RunUntil(() => PadreAnimator.IsTriggerSet("Push"), 600));

            Assert.InRange(Vector3.Distance(Padre.transform.position, zone.standPosition.position), 0, 1);
            Assert.InRange(Padre.transform.eulerAngles.y, 87.5f, 92.5f);
            Assert.Contains(Padre.GetComponents<AudioSource>(), a => a.clip == MusicManager.Instance.pushingFurnitureSound && a.isPlaying);
            // Enters the PushStart state as the animator would, after which IsPushing must be
            // true.
            Animate<PushStart>();
            Assert.True(Padre.IsPushing);
            NoExceptions();
        }

        [Fact]
        public void TheCursorShowsWhatAClickOnThePointedThingWouldDo() {
            EnterRoom();
            GameManager game = GameManager.Instance;
            // The zombie is ahead on +z, the chest on -x, the door on +x and the bell at (-4, 4),
            // so each spot points at only one thing.
            EnemyBase zombie = Enemy(new Vector3(0, 0, 6));
            GameObject chest = Place("Chest", new Vector3(-4, 0.5f, 0), "Pushable", typeof(PushableZone));
            UsableObject door = Place("Door", new Vector3(4, 0.5f, 0), "UsableObject", typeof(UsableObject)).GetComponent<UsableObject>();
            door.cursorMode = UsableObjectCursorMode.UseWhenSelectedItemEquals;
            door.singleItemToTriggerUse = ItemCode.Key1;
            UsableObject bell = Place("Bell", new Vector3(-4, 0.5f, 4), "UsableObject", typeof(UsableObject)).GetComponent<UsableObject>();
            bell.cursorMode = UsableObjectCursorMode.AlwaysUse;
            Engine.Step();

            // Points at the spot and runs two frames so GameManager recomputes the cursor before
            // it is read.
            CursorState Over(Vector3 spot) {
                PointAt(spot);
                Engine.Run(2);
                return game.GetCurrentCursor();
            }

            Assert.Equal(CursorState.Move, Over(new Vector3(2, 0, 2)));
            Assert.Same(game.moveCursor, Cursor.texture);
            // Holding the right button over open floor turns Move into MoveClick.
            Input.Press(KeyCode.Mouse1);
            Assert.Equal(CursorState.MoveClick, Over(new Vector3(2, 0, 2)));
            Input.Release(KeyCode.Mouse1);
            // With nothing in hand the enemy's body is Unavailable.
            Assert.Equal(CursorState.Unavailable, Over(Body(zombie)));
            Assert.Equal(CursorState.Push, Over(chest.transform.position));
            Assert.Equal(CursorState.Use, Over(bell.transform.position));
            Assert.Same(game.useCursor, Cursor.texture);
            // The door is for the key only; with the key chosen the key's icon follows the cursor.
            Assert.Equal(CursorState.Inspect, Over(door.transform.position));
            // Only once Key1 is held and selected does the door, which needs that single item,
            // offer Use.
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Key1, 1);
            Padre.Inventory.SelectItemByCode(ItemCode.Key1);
            Assert.Equal(CursorState.Use, Over(door.transform.position));
            Assert.True(game.GetInGameCanvas().ShouldCurrentSelectedItemIconFollowCursor);

            // With a crowbar the enemy can be attacked, and the right button blocks.
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Crowbar, 1);
            Padre.SwitchHandObject(ItemCode.Crowbar);
            Assert.Equal(CursorState.Attack, Over(Body(zombie)));
            Assert.True(game.IsMousePointingAtEnemy);
            Input.Press(KeyCode.Mouse1);
            Assert.Equal(CursorState.AttakPlusDefence, Over(Body(zombie)));
            Input.Release(KeyCode.Mouse1);

            // A room that limits how far a click may send the padre; and the HUD under the pointer.
            Engine.Step();
            // The limit is 5. (3, 0, 3) lies about 4.2 from the room's middle and stays Move,
            // while (-8, 0, -8) lies about 11.3 away and is Unavailable.
            Padre.ControlMaxDistanceOfMovement(5);
            Assert.Equal(CursorState.Move, Over(new Vector3(3, 0, 3)));
            Assert.Equal(CursorState.Unavailable, Over(new Vector3(-8, 0, -8)));
            // With the pointer over the UI, the cursor is Normal even above a reachable floor
            // spot.
            UnityEngine.EventSystems.EventSystem.PointerOverUI = true;
            Assert.Equal(CursorState.Normal, Over(new Vector3(3, 0, 3)));
            NoExceptions();
        }
    }
}
