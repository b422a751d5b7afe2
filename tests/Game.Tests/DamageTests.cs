/*
 * Puts the padre in a room with enemies and hazards and checks how hits, blasts, blocks and
 * ladders change his health. It also checks how death switches the game to GameOver and then to
 * the Purgatorium scene, with the keyboard and with a chosen but unplugged pad. The inherited
 * helpers place enemies and objects and drive the animator, and BlastDamageAt builds a fresh
 * damage sphere for each measurement.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class DamageTests : PlayerRoomTest {
        [Fact]
        public void EnemyHitsTakeHealthUntilThePadreDiesAndGoesToPurgatory() {
            EnterRoom();
            GiveDeathCounter();
            EnemyBase zombie = Enemy(new Vector3(0, 0, 2));

            zombie.ApplyAttackOnPadre();
            // Each front hit takes 30: one hit takes 100 to 70, two more take it to 10, and the
            // fourth kills.
            Assert.Equal(70, Padre.Health);
            Assert.True(PadreAnimator.IsTriggerSet("HitFront"));
            zombie.ApplyAttackOnPadre();
            zombie.ApplyAttackOnPadre();
            Assert.Equal(10, Padre.Health);
            zombie.ApplyAttackOnPadre();

            Assert.False(Padre.IsAlive);
            Assert.True(PadreAnimator.IsTriggerSet("Die"));
            Assert.Equal(GamePlayMode.GameOver, GameManager.Instance.CurrentMode);
            Assert.True(GameManager.Instance.UserControlDisabled);
            // After 6.5 s the death has been counted and the inventory UI is shown, before the
            // scene switches to Purgatorium.
            Engine.RunSeconds(6.5f);
            Assert.Equal(1, GameState.GetDeathCounter());
            Assert.True(Padre.inventoryUIRoot.activeSelf);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Purgatorium", 300));
            NoExceptions();
        }
    

        /// <summary>A blast whose growing sphere reaches the padre at a distance; it is gone before the next.</summary>
        static int BlastDamageAt(float distance) {
            // Health is reset on each call, so the returned difference is the damage of this blast
            // alone.
            Padre.Health = 100;
            RadiusDamageCollider blast = null;
            Engine.Build(() => {
                var go = new GameObject("Blast");
                go.transform.position = Padre.transform.position + new Vector3(0, 0, distance);
                go.AddComponent<SphereCollider>().isTrigger = true;
                blast = go.AddComponent<RadiusDamageCollider>();
                blast.radius = 10;
                blast.speed = 10;
                blast.damagePlayer = true;
            });
            Engine.Step();
            // The trigger is called by hand, one step after the build, instead of waiting for
            // physics to report the overlap.
            Engine.Call(blast, "OnTriggerEnter", Padre.GetComponent<CapsuleCollider>());
            // The blast is destroyed before time runs on, so it cannot hit again during the next
            // measurement.
            Object.Destroy(blast.gameObject);
            // Health is read only after 2.5 s, so damage applied later than the trigger call is
            // still counted.
            Engine.RunSeconds(2.5f);
            return 100 - Padre.Health;
        }

        [Fact]
        public void ABlastHurtsThePadreLessTheFurtherHeStandsFromIt() {
            EnterRoom();
            // The padre stands 2.5 units from the centre and then 6.5 units. Only the order of the
            // two results is checked, not their values.
            int near = BlastDamageAt(2.5f);
            int far = BlastDamageAt(6.5f);
            Assert.True(near > 0);
            Assert.True(far < near, $"near {near}, far {far}");
            NoExceptions();
        }

        [Fact]
        public void WithThePadChosenButUnpluggedAPadShotEndsAndDeathStillLeadsToPurgatory() {
            ChoosePad();
            EnterRoom();
            Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Pistol, 6);
            Padre.SwitchHandObject(ItemCode.Pistol);
            Animate<PistolIdle>();

            // Aiming and then shooting, each pressed on its own frame, sets the pistol's fire
            // trigger. Playing FireWithPistol then spends one of the six rounds.
            pad.PressButton("AimingModeOn");
            Engine.Step();
            pad.PressButton("Shoot");
            Engine.Step();
            Assert.True(PadreAnimator.IsTriggerSet("FireWithPistol"));
            Animate<FireWithPistol>();
            pad.ReleaseButton("Shoot");
            pad.ReleaseButton("AimingModeOn");
            Engine.RunSeconds(0.2f);
            Assert.Equal(5, Padre.Inventory.GetQuantityByCode(ItemCode.Pistol));
            // After the release and 0.2 s, the animator's IsAiming bool is cleared, which shows
            // the shot has ended.
            Assert.False(PadreAnimator.GetBool("IsAiming"));

            // A spike in the floor hurts on touch.
            GameObject spikes = Place("Spikes", Vector3.zero, "PlayerHurtingObject");
            Padre.Health = 5;
            // The padre's own trigger handler is called with the spikes' collider. At 5 health,
            // this one touch kills him.
            Engine.Call(Padre, "OnTriggerEnter", spikes.GetComponent<Collider>());
            Assert.False(Padre.IsAlive);
            Assert.Equal(GamePlayMode.GameOver, GameManager.Instance.CurrentMode);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Purgatorium", 600));
            NoExceptions();
        }
    

        [Fact]
        public void HitsFromBehindGetThroughABlockAndHitsOnALadderNeverKill() {
            EnterRoom();
            // The enemy at z = -2 stands behind the padre, so its hit lands on his back.
            EnemyBase behind = Enemy(new Vector3(0, 0, -2));

            behind.ApplyAttackOnPadre();
            Assert.Equal(70, Padre.Health);
            Assert.True(PadreAnimator.IsTriggerSet("HitBack"));
            Assert.False(Padre.PlayerGotQuickHitsInARow);

            // Blocking with the crowbar faces the cursor; the enemy behind still hits in full.
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Crowbar, 1);
            Padre.SwitchHandObject(ItemCode.Crowbar);
            Animate<NormalIdle>();
            // The cursor ahead at z = 5 turns the block to the front, away from the enemy.
            PointAt(new Vector3(0, 0, 5));
            Input.Press(KeyCode.Mouse1);
            Engine.Step();
            Assert.True(Padre.IsBlockingState);
            behind.ApplyAttackOnPadre();
            // The hit from behind ends the block and takes the full 30, from 70 down to 40.
            Assert.False(Padre.IsBlockingState);
            Assert.Equal(40, Padre.Health);
            // Two hits within two seconds count as quick hits in a row, for two seconds.
            Assert.True(Padre.PlayerGotQuickHitsInARow);
            Input.Release(KeyCode.Mouse1);
            // The 2.1 s run passes the two seconds that the quick-hits flag lasts.
            Engine.RunSeconds(2.1f);
            Assert.False(Padre.PlayerGotQuickHitsInARow);

            // On a ladder a hit that would kill takes nothing, and others take their damage.
            Padre.IsOnLadder();
            // On the ladder, 50 damage against 40 health would kill, so nothing is taken. A hit of
            // 10 then leaves 30.
            Padre.GetHit(50, true);
            Assert.Equal(40, Padre.Health);
            Padre.GetHit(10, true);
            Assert.Equal(30, Padre.Health);
            Padre.IsOffLadder();
            // Off the ladder, the same 50 damage against 30 health kills.
            Padre.GetHit(50, true);
            Assert.False(Padre.IsAlive);
            NoExceptions();
        }
    }
}
