using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class DamageTests : PlayerRoomTest {
        [Fact]
        public void EnemyHitsTakeHealthUntilThePadreDiesAndGoesToPurgatory() {
            EnterRoom();
            if (!Engine.IsSceneRegistered("Purgatorium")) Engine.RegisterScene("Purgatorium", () => new GameObject("Purgatorium"));
            GiveDeathCounter();
            EnemyBase zombie = Enemy(new Vector3(0, 0, 2));

            zombie.ApplyAttackOnPadre();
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
            Engine.RunSeconds(6.5f);
            Assert.Equal(1, GameState.GetDeathCounter());
            Assert.True(Padre.inventoryUIRoot.activeSelf);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Purgatorium", 300));
            NoExceptions();
        }
    

        [Fact]
        public void WithThePadChosenButUnpluggedAPadShotEndsAndDeathStillLeadsToPurgatory() {
            EnterRoom();
            Settings.IsControllerInput = true;
            Settings.Save();
            Restart();
            EnterRoom();
            if (!Engine.IsSceneRegistered("Purgatorium")) Engine.RegisterScene("Purgatorium", () => new GameObject("Purgatorium"));
            Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Pistol, 6);
            Padre.SwitchHandObject(ItemCode.Pistol);
            Animate<PistolIdle>();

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
            Assert.False(PadreAnimator.GetBool("IsAiming"));

            // A spike in the floor hurts on touch.
            GameObject spikes = Place("Spikes", Vector3.zero, "PlayerHurtingObject");
            Padre.Health = 5;
            Engine.Call(Padre, "OnTriggerEnter", spikes.GetComponent<Collider>());
            Assert.False(Padre.IsAlive);
            Assert.Equal(GamePlayMode.GameOver, GameManager.Instance.CurrentMode);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Purgatorium", 600));
            NoExceptions();
        }
    }
}
