/*
 * Takes the player from the dining-room corridor into the mirror world and back, counting saved
 * games at each step. The corridor loads with a filled Spider component on its spider object. The
 * mirror usable is first used with no item, then with the empowered mirror given and selected.
 * GetSavedGamesIds is expected to hold one save on entry, still one inside the mirror world, and
 * two after returning.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class MirrorWorldTests : SceneTest {
        [Fact]
        public void TheEmpoweredMirrorOpensTheMirrorIntoTheMirrorWorldWhereNothingIsAutosaved() {
            CorridorToDiningRoom corridor = LoadRoom<CorridorToDiningRoom>(r => Host.Placeholders.Fill(r.spider.AddComponent<Spider>()));
            Engine.RunSeconds(1);
            Assert.Single(GameState.GetSavedGamesIds());

            // Without the empowered mirror, the mirror is only a mirror.
            corridor.InspectOrUseObject(corridor.mirrorPortalToMw10Usable.gameObject);
            Engine.RunSeconds(2);
            Assert.Equal("Map_CorridorToDiningRoom", SceneManager.GetActiveScene().name);

            Give(ItemCode.EmpoweredMirror);
            Select(ItemCode.EmpoweredMirror);
            // With the item selected, the first use is expected to open the mirror and the second,
            // 1.5 s later, to take the player through.
            corridor.InspectOrUseObject(corridor.mirrorPortalToMw10Usable.gameObject);
            Engine.RunSeconds(1.5f);
            corridor.InspectOrUseObject(corridor.mirrorPortalToMw10Usable.gameObject);
            Engine.RunSeconds(3);
            Assert.Equal("Map_MirrorWorld10", SceneManager.GetActiveScene().name);
            Assert.Equal(new Vector3(19.9f, -0.46f, -6.81f), Player.Instance.transform.position);
            MirrorWorld10 mirrorWorld = Find<MirrorWorld10>();
            Assert.True(mirrorWorld.IsMirrorWorldScene);
            // Entering the mirror world adds no save.
            Assert.Single(GameState.GetSavedGamesIds());

            // Inside, a switch turns the mirrors; a portal leads back, where the mirror stays open.
            mirrorWorld.InspectOrUseObject(mirrorWorld.switchUsable.gameObject);
            Engine.RunSeconds(1);
            Assert.True(mirrorWorld.rotatingMirrorsAnimator.GetBool("IsMirrorRotated"));
            mirrorWorld.InspectOrUseObject(mirrorWorld.portalUsableToCorrToDiningRoom.gameObject);
            Engine.RunSeconds(3);
            Assert.Equal("Map_CorridorToDiningRoom", SceneManager.GetActiveScene().name);
            // Returning to the corridor adds a second save.
            Assert.Equal(2, GameState.GetSavedGamesIds().Count);
            // Find is needed because the corridor scene was loaded again, so the earlier reference
            // belongs to the unloaded scene. A single use now enters, because the mirror stays
            // open.
            Find<CorridorToDiningRoom>().InspectOrUseObject(Find<CorridorToDiningRoom>().mirrorPortalToMw10Usable.gameObject);
            Engine.RunSeconds(3);
            Assert.Equal("Map_MirrorWorld10", SceneManager.GetActiveScene().name);
            NoExceptions();
        }
    }
}
