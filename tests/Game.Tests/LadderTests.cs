using UnityEngine;
using UnityEngine.AI;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class LadderTests : SceneTest {
        /// <summary>The roof room with a ladder 5 units high in front of the player and a zombie spawn point far off.</summary>
        static LadderToRoof LoadRoof() => LoadRoom<LadderToRoof>(r => {
            r.zombiePrefabs = new[] { Host.Prefabs.Make("Zombie", typeof(Zombie)) };
            r.zombieSpawnPoints = Host.Placeholders.Array<Transform>(r.transform, "ZombieSpawnPoint", 1);
            r.zombieSpawnPoints[0].position = new Vector3(20f, 0f, 20f);
            r.ladder.transform.position = new Vector3(0f, 0f, 2f);
            r.ladder.ledderPos.position = r.ladder.ledderStartCollider.transform.position = new Vector3(0f, 0f, 1.5f);
            r.ladder.ledderPosTop.position = new Vector3(0f, 6f, 2.5f);
            r.ladder.ledderEndCollider.transform.position = new Vector3(0f, 5f, 2f);
        });

        [Fact]
        public void ThePlayerClimbsTheLadderToTheTopAndWalksTheStairs() {
            LadderToRoof roof = LoadRoof();
            Player padre = Player.Instance;
            NavMeshAgent agent = padre.GetAgent();
            Engine.RunSeconds(0.5f);

            // Used, the ladder walks the player from its foot trigger onto the climbing point and takes the control.
            roof.InspectOrUseObject(roof.ladderUsable.gameObject);
            Enter(roof.ladder.ledderStartCollider);
            Assert.True(Engine.RunUntil(() => padre.IsClimbingOnLadder, 120));
            Assert.False(agent.enabled);
            Assert.True(GameManager.Instance.UserControlDisabled);
            Engine.RunSeconds(1.5f);
            Assert.Equal(roof.ladder.ledderPos.position, padre.transform.position);

            // The climbing animation carries the player up into the top trigger: off the ladder, walking again.
            padre.transform.position += new Vector3(0f, 4.5f, 0f);
            Enter(roof.ladder.ledderEndCollider);
            Assert.False(padre.IsClimbingOnLadder);
            Engine.RunSeconds(3);
            Assert.True(agent.enabled);

            CorridorToWC corridor = LoadRoom<CorridorToWC>();
            Stay(corridor.stairsCollider);
            Assert.True(padre.IsWalkOnStairs);
            Exit(corridor.stairsCollider);
            Assert.False(padre.IsWalkOnStairs);
            NoExceptions();
        }

        [Fact]
        public void ASecondClimbSoonAfterAShortOneIsNotCancelledAsStuck() {
            LadderToRoof roof = LoadRoof();
            Player padre = Player.Instance;
            Engine.RunSeconds(0.5f);

            // Each climb takes 3.2 s, less than the 3.7 s after which a climb still at its starting height counts as stuck.
            for (int climb = 0; climb < 2; climb++) {
                roof.InspectOrUseObject(roof.ladderUsable.gameObject);
                Enter(roof.ladder.ledderStartCollider);
                Assert.True(Engine.RunUntil(() => padre.IsClimbingOnLadder, 120));
                Engine.RunSeconds(3.2f);
                Assert.True(padre.IsClimbingOnLadder);
                padre.transform.position += new Vector3(0f, 4.5f, 0f);
                Enter(roof.ladder.ledderEndCollider);
                Engine.RunSeconds(4);
                padre.transform.position = new Vector3(0f, 0f, 0.5f);
            }
            NoExceptions();
        }
    }
}