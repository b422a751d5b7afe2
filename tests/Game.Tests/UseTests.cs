using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class UseTests : PlayerRoomTest {
        /// <summary>The cellar's rifle bullets and bear trap, standing where the room holds them.</summary>
        static CellarD Cellar(Vector3 bullets, Vector3 trap) {
            EnterRoom("Map_CellarD");
            CellarD cellar = Find<CellarD>();
            cellar.rifleBulletsUsable.transform.position = bullets;
            cellar.trapItemUsable.transform.position = trap;
            cellar.rifleBulletsUsable.gameObject.layer = cellar.trapItemUsable.gameObject.layer = LayerHelper.UsableLayer;
            Engine.Step();
            return cellar;
        }

        [Fact]
        public void AClickOnAUsableObjectUsesItAndTheRoomHandsOverItsItem() {
            CellarD cellar = Cellar(new Vector3(3, 0, 0), new Vector3(-20, 0, 0));

            Click(cellar.rifleBulletsUsable.transform.position);
            Engine.RunSeconds(0.5f);
            Assert.True(PadreAnimator.IsTriggerSet("UseHand"));
            Assert.False(cellar.rifleBulletsUsable.CanBeUsed);
            Engine.RunSeconds(1);

            Assert.True(cellar.rifleBulletsUsable.Deactivated);
            Assert.False(cellar.rifleBulletsObject.activeSelf);
            Assert.Equal(4, Padre.Inventory.GetQuantityByCode(ItemCode.RifleBullet));
            Assert.Equal(GamePlayMode.Inventory, GameManager.Instance.CurrentMode);
            NoExceptions();
        }

        [Fact]
        public void ThePadUseButtonUsesTheFocusedObject() {
            EnterRoom();
            Settings.IsControllerInput = true;
            Settings.Save();
            Restart();
            Rewired.ReInput.AttachJoystick("Pad");
            CellarD cellar = Cellar(new Vector3(-20, 0, 0), new Vector3(0, 0, 2));
            Assert.Same(cellar.trapItemUsable, cellar.FocusedUsableObject);

            Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
            pad.PressButton("Use");
            Engine.Step();
            pad.ReleaseButton("Use");
            Engine.RunSeconds(2);

            Assert.True(cellar.trapItemUsable.Deactivated);
            Assert.True(Padre.HasPlayerItem(ItemCode.BearTrap));
            Assert.Equal(GamePlayMode.Inventory, GameManager.Instance.CurrentMode);
            NoExceptions();
        }
    }
}
