using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class AchievementTests : GameTest {
        /// <summary>The first scene's Steam manager, kept across scenes, then a room.</summary>
        static void StartWithSteamIn(string room) {
            // The tests that do not call this run without any SteamManager.
            Engine.Build(() => new GameObject("SteamManager").AddComponent<SteamManager>());
            LoadScene(room);
        }

        /// <summary>What each cellar and mirror room does when it loads.</summary>
        static void Visit(string achievement, string scene) {
            // A scene already stored for that achievement is not saved a second time.
            if (!ScenesVisitedAchievementHelper.IsSceneVisited(achievement, scene))
                ScenesVisitedAchievementHelper.SaveVisitedScene();
        }

        [Fact]
        public void UnlockedAchievementsAndTwoHeadShotsInARowReachSteam() {
            StartWithSteamIn("Map_Hall");
            AchievementsManager.Init();

            AchievementsManager.AchievementUnlocked("ACH_FIRST_ZOMBIEKILL");
            // A headshot, a reset to zero, then another headshot: the reset must break the run, so
            // ACH_DOUBLETAP may only arrive after a second headshot that follows directly.
            AchievementsManager.HeadShotCounter++;
            AchievementsManager.HeadShotCounter = 0;
            AchievementsManager.HeadShotCounter++;
            Assert.DoesNotContain("ACH_DOUBLETAP", SteamClient.Achievements);
            AchievementsManager.HeadShotCounter++;

            Assert.Contains("ACH_FIRST_ZOMBIEKILL", SteamClient.Achievements);
            Assert.Contains("ACH_DOUBLETAP", SteamClient.Achievements);
            Assert.True(AchievementsManager.IsAchievementUnlocked("ACH_DOUBLETAP"));
            NoExceptions();
        }

        [Fact]
        public void WithoutSteamNothingIsSentAndAllReadAsLocked() {
            // This entry is seeded as though Steam already held it, yet with no SteamManager it
            // must still read as locked.
            SteamClient.Achievements.Add("ACH_SINNER");
            LoadScene("Map_Hall");
            AchievementsManager.Init();

            AchievementsManager.AchievementUnlocked("ACH_FIRST_ZOMBIEKILL");

            Assert.False(AchievementsManager.IsAchievementUnlocked("ACH_FIRST_ZOMBIEKILL"));
            Assert.False(AchievementsManager.IsAchievementUnlocked("ACH_SINNER"));
            Assert.DoesNotContain("ACH_FIRST_ZOMBIEKILL", SteamClient.Achievements);
            NoExceptions();
        }

        [Theory]
        [InlineData("ACH_SINNER", 5)]
        [InlineData("ACH_LORE_MASTER", 3)]
        [InlineData("ACH_THE_PUNISHER", 5)]
        public void ProgressUnlocksOnItsCountedCallAcrossRestarts(string achievement, int count) {
            StartWithSteamIn("Map_Hall");
            // Makes count - 1 calls before the restart, for example 4 of 5 for ACH_SINNER. The
            // partial count has to persist so that the single call after the restart unlocks it.
            for (int i = 1; i < count; i++) AchievementsManager.ProgressAchievement(achievement);
            Restart();
            StartWithSteamIn("Map_Hall");
            // Lets a frame pass after loading, so an unlock from the stored count alone would have
            // shown up before the check.
            Engine.Step();
            Assert.DoesNotContain(achievement, SteamClient.Achievements);

            AchievementsManager.ProgressAchievement(achievement);
            Engine.Step();

            Assert.Contains(achievement, SteamClient.Achievements);
            NoExceptions();
        }

        [Fact]
        public void TheCellarsAndTheMirrorRoomsCountTheirVisitsAcrossRestarts() {
            StartWithSteamIn("Map_Hall");
            foreach (string cellar in new[] { "Map_CellarB", "Map_CellarC", "Map_CellarD", "Map_CellarE" }) Visit("ACH_JAILBIRD", cellar);
            // Map_MirrorWorld01 to 09 and then the limbo prison are enough for ACH_MIRROR_MIRROR,
            // while ACH_MIRROR_MASTER waits for Map_MirrorWorld10 after the restart.
            for (int i = 1; i <= 9; i++) Visit("ACH_MIRROR_MASTER", "Map_MirrorWorld0" + i);
            Visit("ACH_MIRROR_MASTER", "Map_MirrorWorldLimboPrison");
            Assert.Contains("ACH_MIRROR_MIRROR", SteamClient.Achievements);
            Restart();

            // Cellars B to E were saved before the restart, and loading Map_CellarA must complete
            // ACH_JAILBIRD from that saved set.
            StartWithSteamIn("Map_CellarA");
            Assert.Contains("ACH_JAILBIRD", SteamClient.Achievements);
            LoadScene("Map_MirrorWorld10");
            Assert.Contains("ACH_MIRROR_MASTER", SteamClient.Achievements);
            NoExceptions();
        }
    }
}
