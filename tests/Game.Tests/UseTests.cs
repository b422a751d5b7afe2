/*
 * Checks how the padre uses scene objects and what he holds in his hand. The tests cover a click
 * on a usable, a click on an enemy that drops a pending walk-to-use, the pad's Use button on the
 * focused object, hand-object switching that returns the weapon after a use, and queued one-liners
 * whose screen time grows with their length. The Cellar helper enters the cellar room and moves
 * its two usables to the given points before each test acts. Time advances through Engine.Step and
 * Engine.RunSeconds, and results are read from Padre, PadreAnimator and GameManager.
 */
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
            // Both usables are put on the usable layer after being moved, and the click and focus
            // tests below depend on that.
            cellar.rifleBulletsUsable.gameObject.layer = cellar.trapItemUsable.gameObject.layer = LayerHelper.UsableLayer;
            // One step lets the new positions and layer take effect before the test clicks or
            // presses anything.
            Engine.Step();
            return cellar;
        }

        [Fact]
        public void AClickOnAUsableObjectUsesItAndTheRoomHandsOverItsItem() {
            // The trap at x = -20 is far enough away to stay out of this use.
            CellarD cellar = Cellar(new Vector3(3, 0, 0), new Vector3(-20, 0, 0));

            Click(cellar.rifleBulletsUsable.transform.position);
            Engine.RunSeconds(0.5f);
            Assert.True(PadreAnimator.IsTriggerSet("UseHand"));
            // At 0.5 seconds the use has started: the UseHand trigger is set and the object can no
            // longer be used.
            Assert.False(cellar.rifleBulletsUsable.CanBeUsed);
            Engine.RunSeconds(1);

            Assert.True(cellar.rifleBulletsUsable.Deactivated);
            Assert.False(cellar.rifleBulletsObject.activeSelf);
            // After the whole use, the bullets' object is hidden and the inventory holds four
            // rifle bullets.
            Assert.Equal(4, Padre.Inventory.GetQuantityByCode(ItemCode.RifleBullet));
            Assert.Equal(GamePlayMode.Inventory, GameManager.Instance.CurrentMode);
            NoExceptions();
        }

        [Fact]
        public void AClickOnAnEnemyEmptyHandedDropsTheWalkToAUseAndTheNextClickUsesIt() {
            // The bullets at x = 10 make the padre walk before he can use them, which leaves room
            // for the enemy click.
            CellarD cellar = Cellar(new Vector3(10, 0, 0), new Vector3(-20, 0, 0));
            EnemyBase zombie = Enemy(new Vector3(0, 0, -6));

            // The padre walks to the far bullets to use them; a click on the enemy with nothing to hit it with drops that use.
            Click(cellar.rifleBulletsUsable.transform.position);
            Click(Body(zombie));
            // RunUntil waits until he is within 4 units of the bullets, with a cap of 600.
            Assert.True(Engine.RunUntil(() => Vector3.Distance(Padre.transform.position, cellar.rifleBulletsUsable.transform.position) < 4, 600));
            Engine.RunSeconds(1);
            // He arrived, yet the bullets are still not used, which shows the enemy click dropped
            // the use.
            Assert.False(cellar.rifleBulletsUsable.Deactivated);

            // Standing beside them, a click uses them.
            Click(cellar.rifleBulletsUsable.transform.position);
            Engine.RunSeconds(2);
            Assert.True(cellar.rifleBulletsUsable.Deactivated);
            Assert.Equal(4, Padre.Inventory.GetQuantityByCode(ItemCode.RifleBullet));
            NoExceptions();
        }

        [Fact]
        public void ThePadUseButtonUsesTheFocusedObject() {
            ChoosePad();
            Rewired.ReInput.AttachJoystick("Pad");
            // The trap at (0, 0, 2) sits just in front of him while the bullets lie far off, so
            // the trap is the focused usable.
            CellarD cellar = Cellar(new Vector3(-20, 0, 0), new Vector3(0, 0, 2));
            Assert.Same(cellar.trapItemUsable, cellar.FocusedUsableObject);

            Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
            // The button is held for a single step and then released, which counts as one press of
            // Use.
            pad.PressButton("Use");
            Engine.Step();
            pad.ReleaseButton("Use");
            Engine.RunSeconds(2);

            Assert.True(cellar.trapItemUsable.Deactivated);
            Assert.True(Padre.HasPlayerItem(ItemCode.BearTrap));
            Assert.Equal(GamePlayMode.Inventory, GameManager.Instance.CurrentMode);
            NoExceptions();
        }

        [Fact]
        public void TheHandHoldsOneThingAndAUseGivesTheWeaponBackAfterwards() {
            EnterRoom();
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Torch, 1);
            Padre.Inventory.AddItemWithoutPopup(ItemCode.OilLamp, 1);
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Pistol, 6);

            Padre.SwitchHandObject(ItemCode.Torch);
            Padre.SetHandObjects();
            Assert.True(Padre.torchObject.activeSelf && Padre.torchFireObject.activeSelf);
            Assert.True(Padre.IsUsingLight());
            // With the torch's light out, the torch still counts as a melee weapon but not as a
            // gun.
            Padre.TorchLightOutTillNextUse();
            Assert.False(Padre.IsUsingLight());
            Assert.True(Padre.CanPlayerAttackEnemy());
            Assert.False(Padre.CanPlayerShootEnemy());

            // The lamp replaces the torch; a torch shown late is not shown once it is put away.
            Padre.EnableTorchWithDelay();
            Padre.SwitchHandObject(ItemCode.OilLamp);
            Padre.SetHandObjects();
            // The 1.1 seconds run past the delayed torch showing, and the torch stays hidden
            // because the lamp replaced it.
            Engine.RunSeconds(1.1f);
            Assert.False(Padre.torchObject.activeSelf);
            Assert.True(Padre.oilLampObject.activeSelf);
            Assert.True(Padre.IsUsingLight());
            // Holding the lamp blocks melee attacks, while switching to either weapon stays
            // allowed.
            Assert.False(Padre.CanPlayerAttackEnemy());
            Assert.True(Padre.CanSwitchToMeleeWeapon() && Padre.CanSwitchToRangeWeapon());

            // A use puts the pistol away, and gives it back when the use is done.
            Padre.SwitchHandObject(ItemCode.Pistol);
            // Putting the animator in pistol idle makes the pistol count as ready to shoot.
            Animate<PistolIdle>();
            Assert.True(Padre.CanPlayerShootEnemy());
            // Switching to a ranged weapon is refused while the pistol is already in hand.
            Assert.False(Padre.CanSwitchToRangeWeapon());
            UsableObject drawer = Place("Drawer", new Vector3(0, 0.5f, 2), "UsableObject", typeof(UsableObject)).GetComponent<UsableObject>();
            Engine.Step();
            Padre.UseSceneUsableObject(drawer, true);
            Engine.RunSeconds(0.2f);
            // At 0.2 seconds the hand is empty and the animator plays the normal use.
            Assert.Equal(ItemCode.None, Padre.ItemInHand);
            Assert.Equal((int)UsableObjectUseMode.NormalUse, PadreAnimator.GetInteger("UseAnimType"));
            Engine.RunSeconds(1);
            // One second later the pistol is back in hand through the quick equip.
            Assert.Equal(ItemCode.Pistol, Padre.ItemInHand);
            Assert.True(PadreAnimator.GetBool("EquipPistolQuick"));
            NoExceptions();
        }

        [Fact]
        public void OneLinersWaitTheirTurnAndStayLongerTheLongerTheyAre() {
            EnterRoom();
            GameManager game = GameManager.Instance;
            TMPro.TextMeshProUGUI line = game.GetInGameCanvas().onelinerText;

            game.DisplayOneLiner("Eighteen chars ok.");
            game.DisplayOneLiner("Eighteen chars ok.");
            game.DisplayOneLiner("This line is forty characters long, yes.");
            Engine.Step();
            // Only the first of the three queued lines shows at once.
            Assert.Equal("Eighteen chars ok.", line.text);
            Assert.True(line.gameObject.activeSelf);
            // A line equal to the one on screen is dropped; the equal one queued before is shown again.
            game.DisplayOneLiner("Eighteen chars ok.");
            Engine.RunSeconds(2.9f);
            Assert.Equal("Eighteen chars ok.", line.text);
            Engine.RunSeconds(0.2f);
            // An 18-character line stays between 2.9 and 3.1 seconds. A short gap follows before
            // the queued copy shows by 3.4 seconds.
            Assert.False(line.gameObject.activeSelf);
            Engine.RunSeconds(0.3f);
            Assert.Equal("Eighteen chars ok.", line.text);
            Engine.RunSeconds(3.3f);
            // The 40-character line comes up after the second 18-character line ends.
            Assert.Equal("This line is forty characters long, yes.", line.text);
            Engine.RunSeconds(5);
            Assert.True(game.IsOneLinerContainsTextOrWaiting());
            Engine.RunSeconds(0.6f);
            // The 40-character line is still up after 5 seconds and gone by 5.6, longer than the
            // 18-character line's 3 seconds.
            Assert.False(game.IsOneLinerContainsTextOrWaiting());

            // A delayed line comes later; a forced line is shown at once and drops the queue.
            game.DisplayOneLiner("Later.", 1);
            game.DisplayOneLinerForced("Now!");
            Assert.Equal("Now!", line.text);
            Engine.RunSeconds(1.1f);
            // The delayed line still shows once its 1-second delay has passed, after the forced
            // line.
            Assert.Equal("Later.", line.text);
            NoExceptions();
        }
    }
}
