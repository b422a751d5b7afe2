/*
 * Loads the bathroom with its saved TentaclesDead flag set either way and checks the bath's player
 * detector. With dead tentacles, the detector is disabled after the room's first second and
 * entering it does not mark the player as near the bath. Otherwise, the detector stays enabled and
 * entering it does.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class DetectorTests : SceneTest {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheBathNoticesThePlayerUntilItsTentaclesAreDeadAndItsDetectorSwitchedOff(bool tentaclesDead) {
            // The flag is saved before loading, so the room finds it when it starts.
            GameState.SaveState("Map_Bathroom", new Dictionary<string, object> { { "TentaclesDead", tentaclesDead } });
            PlayerDetectorCollider detector = null;
            BathRoom bath = LoadRoom<BathRoom>(r => {
                r.prints = Host.Placeholders.Array<SpriteRenderer>(r.transform, "Print", 5);
                r.bathDetector.SetActive(true);
                detector = new GameObject("NearBath", typeof(BoxCollider), typeof(PlayerDetectorCollider)).GetComponent<PlayerDetectorCollider>();
                detector.transform.SetParent(r.bathDetector.transform);
                r.tentacle.AddComponent<Animator>();
                Host.Placeholders.Fill(r.tentacle.AddComponent<BathBloodTentacles>());
            });
            Engine.RunSeconds(1);
            Assert.Equal(tentaclesDead, !detector.enabled);

            Enter(detector);
            Assert.Equal(!tentaclesDead, bath.isPlayerNearBath);
            NoExceptions();
        }
    }
}
