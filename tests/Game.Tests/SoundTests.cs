using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class SoundTests : PlayerRoomTest {
        [Fact]
        public void TheMusicFollowsCombatPuzzlesTheMirrorWorldAndPurgatoryAtTheUsersVolume() {
            EnterRoom();
            MusicManager manager = MusicManager.Instance;
            AudioSource music = manager.GetComponents<AudioSource>()[0], combat = manager.GetComponents<AudioSource>()[2];
            Assert.True(music.isPlaying);
            Assert.Contains(music.clip, manager.ingameMusicThemes);

            // An enemy attacks: the combat theme takes over; when it is killed, the room's music is back.
            EnemyBase zombie = Enemy(new Vector3(0, 0, 8));
            zombie.AttackPlayer();
            Engine.RunSeconds(0.6f);
            Assert.True(manager.IsCombatThemePlaying());
            Assert.Contains(combat.clip, manager.enemyArrivedThemes);
            Assert.False(music.isPlaying);
            zombie.Die(Padre.transform.position);
            Engine.RunSeconds(2.2f);
            Assert.True(music.isPlaying);
            Assert.Contains(music.clip, manager.ingameMusicThemes);

            manager.PlayPuzzleMusic(true);
            Engine.RunSeconds(1);
            Assert.Contains(music.clip, manager.puzzleThemes);
            Assert.True(music.isPlaying);

            manager.SetMirrorWorld(true);
            Engine.RunSeconds(1.1f);
            Assert.True(manager.IsInMirrorWorld);
            Assert.Contains(music.clip, manager.mirrorWorldMusicThemes);

            manager.PlayPurgatoryMusic();
            Assert.Contains(music.clip, manager.purgatoryThemes);
            Assert.True(music.loop);

            // The music volume set in the pause menu's settings: half is about -13.9 dB.
            InGameCanvas hud = GameManager.Instance.GetInGameCanvas();
            hud.musicVolumeSlider.value = 0.5f;
            hud.settingsPanelBackBtn.onClick.Invoke();
            Assert.Equal(0.5f, Settings.MusicVolume);
            Assert.True(manager.masterAudioMixer.GetFloat("MusicUserSettingVolume", out float db));
            Assert.Equal(Mathf.Log(0.5f) * 20, db, 3);
            NoExceptions();
        }

        [Fact]
        public void VoiceLinesPlayOneAtATimeAndAPhraseWithoutAClipIsDropped() {
            EnterRoom();
            MusicManager manager = MusicManager.Instance;

            // Clips are spoken on the two voices, a third waits for neither.
            Assert.True(Padre.PlayPhrase(manager.potionDrink));
            Assert.True(Padre.PlayPhrase(manager.openingBible));
            Assert.False(Padre.PlayPhrase(manager.angelTearsSound));
            Engine.RunSeconds(1.1f);

            // Every code gives its clip, or none, in both voices.
            foreach (VoicePhraseCode code in System.Enum.GetValues(typeof(VoicePhraseCode))) {
                VoicePhrases.GetClipByCode(code, false);
                VoicePhrases.GetClipByCode(code, true);
            }
            Assert.Null(VoicePhrases.GetClipByCode(VoicePhraseCode.ItsLocked));
            Assert.False(Padre.PlayPhrase(VoicePhraseCode.ItsLocked));

            // Kill phrases are said at most once in six seconds; the ones between are swallowed.
            Padre.PlayPhrase(VoicePhraseCode.KillEventRandom);
            Assert.True(Padre.PlayPhrase(VoicePhraseCode.KillEventRandom));
            // The dead say nothing.
            Padre.Health = 0;
            Assert.False(Padre.PlayPhrase(VoicePhraseCode.KillEventRandom));
            NoExceptions();
        }
    }
}
