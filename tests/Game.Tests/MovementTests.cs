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
            Assert.InRange(Vector3.Distance(agent.destination, target), 0, 0.01f);
            Assert.InRange(Vector3.Distance(Padre.transform.position, target), 0, agent.stoppingDistance + 0.1f);
            NoExceptions();
        }

        [Fact]
        public void APadStickTurnsThePlayerAndRunsItTowardTheStick() {
            // The player chose the pad in the settings before this game started.
            EnterRoom();
            Settings.IsControllerInput = true;
            Settings.Save();
            Restart();
            Rewired.ReInput.AttachJoystick("Pad");
            EnterRoom();
            Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);

            pad.SetAxis("MoveHorizontal", 1);
            Engine.RunSeconds(2);

            Assert.False(Padre.GetComponent<NavMeshAgent>().enabled);
            Assert.True(Padre.GetComponent<CharacterController>().enabled);
            // The camera looks down the z axis, so the stick to the right turns the player to +x.
            Assert.InRange(Padre.transform.eulerAngles.y, 80, 100);
            Assert.True(Padre.moveTargetIndicator.transform.position.x > 1);
            Assert.True(PadreAnimator.GetBool("IsRunning"));
            Assert.True(PadreAnimator.GetFloat("Speed") > 5);

            pad.SetAxis("MoveHorizontal", 0);
            Engine.Step();
            Assert.Equal(0, PadreAnimator.GetFloat("Speed"));
            NoExceptions();
        }
    }
}
