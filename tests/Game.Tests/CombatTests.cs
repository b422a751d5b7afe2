using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class CombatTests : PlayerRoomTest {
        static InGameCanvas HUD => GameManager.Instance.GetInGameCanvas();

        /// <summary>Takes a weapon out with its number key: the animator goes back to the empty-handed idle,
        /// then to the weapon's idle.</summary>
        static void Equip(KeyCode key) {
            Key(key);
            Animate<NormalIdle>();
            Engine.RunSeconds(0.1f);
            if (Padre.IsRangeWeaponInHand()) Animate<PistolIdle>();
        }

        [Fact]
        public void TheCombatPanelAndNumberKeysTakeWeaponsOutAndPutThemAway() {
            EnterRoom();
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Crowbar, 1);
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Pistol, 6);
            Engine.Step();
            Assert.True(HUD.bottomCombatPanel.activeSelf);
            Assert.Equal("", HUD.bottomCombatPanelBtnQuantityLabels[0].text);
            Assert.Equal("6", HUD.bottomCombatPanelBtnQuantityLabels[1].text);
            Assert.False(HUD.bottomCombatPanelWeaponBtn3.gameObject.activeSelf);

            Key(KeyCode.Alpha2);
            Engine.Step();
            Assert.Equal(ItemCode.Pistol, Padre.ItemInHand);
            Assert.True(HUD.bottomCombatPanelBtnActiveBGs[1].activeSelf);

            HUD.bottomCombatPanelWeaponBtn1.onClick.Invoke();
            Engine.RunSeconds(0.1f);
            Assert.Equal(ItemCode.Crowbar, Padre.ItemInHand);
            Assert.True(Padre.crowbarObject.activeSelf);
            Assert.False(Padre.pistolObject.activeSelf);
            Assert.True(HUD.bottomCombatPanelBtnActiveBGs[0].activeSelf);

            Key(KeyCode.Alpha1);
            Assert.Equal(ItemCode.None, Padre.ItemInHand);
            Assert.False(Padre.crowbarObject.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void AHeldClickChargesTheCrowbarSwingAndTheRightButtonBlocks() {
            EnterRoom();
            var crowbar = Padre.crowbarHurtingCollider.GetComponent<PlayerMeleeWeaponHurtingCollider>();
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Crowbar, 1);
            Equip(KeyCode.Alpha1);
            EnemyBase zombie = Enemy(new Vector3(0, 0, 2));

            // Pressed on the enemy and held half a second: the swing winds up, then is let go.
            PointAt(Body(zombie));
            Engine.Step();
            Input.Press(KeyCode.Mouse0);
            Engine.RunSeconds(0.5f);
            Assert.True(PadreAnimator.IsTriggerSet("MeleeAttack"));
            Assert.True(HUD.meleeAttackIndicator.activeSelf);
            Input.Release(KeyCode.Mouse0);
            Engine.Step();
            float charge = Padre.MeleeAttackStrenghtTime;
            Assert.InRange(charge, 0.45f, 0.55f);
            Assert.False(HUD.meleeAttackIndicator.activeSelf);
            Animate<MeleeAttack>();
            Engine.RunSeconds(0.3f);
            Assert.True(Padre.crowbarHurtingCollider.activeSelf);

            // The swing meets the enemy: the crowbar's damage grows with the charge.
            Engine.Call(crowbar, "OnTriggerEnter", zombie.GetComponent<Collider>());
            Assert.Equal(200 - Mathf.RoundToInt(crowbar.damage * (charge + 0.5f)), zombie.Health);
            Assert.False(Padre.crowbarHurtingCollider.activeSelf);

            // Blocking: the enemy's hit from the front costs one point and never the last one.
            zombie.BeingDamageEnded();
            Engine.RunSeconds(1);
            Input.Press(KeyCode.Mouse1);
            Engine.Step();
            Assert.True(Padre.IsBlockingState);
            zombie.ApplyAttackOnPadre();
            Assert.Equal(99, Padre.Health);
            Assert.True(PadreAnimator.IsTriggerSet("BlockedHitHeavy") || PadreAnimator.IsTriggerSet("BlockedHitLight"));
            Padre.Health = 1;
            zombie.ApplyAttackOnPadre();
            Assert.Equal(1, Padre.Health);
            Input.Release(KeyCode.Mouse1);
            Engine.Step();
            Assert.False(Padre.IsBlockingState);
            NoExceptions();
        }
    

        [Fact]
        public void AMacheteSwingThatMeetsTheHeadAndTheBodyHurtsTheEnemyOnce() {
            EnterRoom();
            var machete = Padre.macheteHurtingCollider.GetComponent<PlayerMeleeWeaponHurtingCollider>();
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Machete, 1);
            Equip(KeyCode.Alpha1);
            EnemyBase zombie = Enemy(new Vector3(0, 0, 2));
            zombie.lowMeleeAttacksShouldUsedOnMe = true;

            PointAt(Body(zombie));
            Engine.Step();
            Input.Press(KeyCode.Mouse0);
            Engine.RunSeconds(0.5f);
            Input.Release(KeyCode.Mouse0);
            Engine.Step();
            float charge = Padre.MeleeAttackStrenghtTime;
            Animate<MeleeAttack>();
            Assert.True(Engine.RunUntil(() => Padre.macheteHurtingCollider.activeSelf, 60));

            // The blade goes through the body, then, further on in the same low swing, the head.
            Engine.Call(machete, "OnTriggerEnter", zombie.GetComponent<Collider>());
            Engine.RunSeconds(0.55f);
            Assert.True(Padre.macheteHurtingCollider.activeSelf);
            Engine.Call(machete, "OnTriggerEnter", zombie.transform.Find("Head").GetComponent<Collider>());
            Assert.Equal(200 - Mathf.RoundToInt(machete.damage * (charge + 0.5f)), zombie.Health);
            NoExceptions();
        }

        /// <summary>Aims at a spot for a while, then clicks: the fire animation starts.</summary>
        static void AimAndShoot<TFire>(Vector3 spot, float seconds) where TFire : StateMachineBehaviour {
            PointAt(spot);
            Engine.RunSeconds(seconds);
            Assert.True(Padre.IsAiming);
            Assert.True(HUD.aimingPanel.activeSelf);
            Input.Press(KeyCode.Mouse0);
            Engine.Step();
            Input.Release(KeyCode.Mouse0);
            Assert.True(PadreAnimator.IsTriggerSet(typeof(TFire) == typeof(FireWithPistol) ? "FireWithPistol" : "FireWithRifle"));
            PadreAnimator.ResetTrigger("FireWithPistol");
            PadreAnimator.ResetTrigger("FireWithRifle");
            Animate<TFire>();
            Engine.RunSeconds(0.2f);
            Animate<PistolIdle>();
        }

        [Fact]
        public void AimedShotsSpendAmmoAndHurtByTheAimingTime() {
            EnterRoom();
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Pistol, 2);
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Rifle, 1);
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Crossbow, 1);
            EnemyBase zombie = Enemy(new Vector3(0, 0, 4.5f), 400);
            EnemyBase beside = Enemy(new Vector3(1.5f, 0, 4.5f));

            // The pistol aimed for its full two seconds deals its most, 50.
            Equip(KeyCode.Alpha1);
            AimAndShoot<FireWithPistol>(Body(zombie), 3);
            Assert.Equal(1, Padre.Inventory.GetQuantityByCode(ItemCode.Pistol));
            Assert.Equal(350, zombie.Health);
            Assert.Equal(200, beside.Health);

            // The rifle's full aim deals 100, and half of it to an enemy beside the target.
            Equip(KeyCode.Alpha2);
            AimAndShoot<FireWithRifleOrCrossbow>(Body(zombie), 4);
            Assert.Equal(0, Padre.Inventory.GetQuantityByCode(ItemCode.Rifle));
            Assert.Equal(250, zombie.Health);
            Assert.Equal(150, beside.Health);

            // The crossbow's bolt lands a moment later.
            Equip(KeyCode.Alpha3);
            AimAndShoot<FireWithRifleOrCrossbow>(Body(zombie), 4.5f);
            Assert.Equal(0, Padre.Inventory.GetQuantityByCode(ItemCode.Crossbow));
            Assert.Equal(150, zombie.Health);

            // Out of bolts: nothing is shot, and the padre says so.
            AimAndShoot<FireWithRifleOrCrossbow>(Body(zombie), 1);
            Assert.Equal(150, zombie.Health);
            Assert.Equal(TextAssetsManager.GetText("OutOfAmmo"), HUD.onelinerText.text);
            NoExceptions();
        }
    

        [Fact]
        public void AShotWhosePistolWasPutAwayMeanwhileLetsTheNextAimStart() {
            EnterRoom();
            Padre.Inventory.AddItemWithoutPopup(ItemCode.Pistol, 2);
            EnemyBase zombie = Enemy(new Vector3(0, 0, 4.5f), 400);
            Equip(KeyCode.Alpha1);
            PointAt(Body(zombie));
            Engine.RunSeconds(3);
            Input.Press(KeyCode.Mouse0);
            Engine.Step();
            Input.Release(KeyCode.Mouse0);
            Assert.True(PadreAnimator.IsTriggerSet("FireWithPistol"));

            // The pistol is put away before the shot's animation comes: nothing is shot.
            Key(KeyCode.Alpha1);
            Assert.Equal(ItemCode.None, Padre.ItemInHand);
            Animate<FireWithPistol>();
            Assert.Equal(400, zombie.Health);

            // Taken out again, it aims at the enemy and shoots.
            Equip(KeyCode.Alpha1);
            AimAndShoot<FireWithPistol>(Body(zombie), 3);
            Assert.Equal(350, zombie.Health);
            NoExceptions();
        }

        /// <summary>
        /// Aiming on the enemy from its first frame on (the padre already holds the weapon turned to
        /// it) adds up the aiming time, twice as fast on the head. From the time for a certain hit
        /// (0.5 s) the damage grows from half the weapon's most up to it at the time for the most
        /// (pistol 2 s of 50, rifle 3 s of 100, crossbow 3.5 s of 100). Before it, a hit is a coin
        /// flip for half, but the rifle and the crossbow always hit an enemy closer than 4.
        /// </summary>
        [Theory]
        [InlineData(ItemCode.Pistol, false, 1.0f, 8, 37)]
        [InlineData(ItemCode.Pistol, true, 0.75f, 8, 43)]
        [InlineData(ItemCode.Pistol, false, 2.5f, 8, 50)]
        [InlineData(ItemCode.Rifle, false, 1.6f, 8, 76)]
        [InlineData(ItemCode.Rifle, false, 0.2f, 3, 50)]
        [InlineData(ItemCode.Crossbow, false, 2.0f, 8, 78)]
        [InlineData(ItemCode.Crossbow, false, 4.0f, 8, 100)]
        [InlineData(ItemCode.Crossbow, false, 0.2f, 3, 50)]
        public void DamageFollowsTheAimingTime(ItemCode weapon, bool head, float seconds, float distance, int damage) {
            EnterRoom();
            Padre.Inventory.AddItemWithoutPopup(weapon, 1);
            Padre.SwitchHandObject(weapon);
            Animate<PistolIdle>();
            Padre.transform.rotation = Quaternion.Euler(0, weapon == ItemCode.Pistol ? -20 : 20, 0);
            EnemyBase zombie = Enemy(new Vector3(0, 0, distance), 400);

            if (weapon == ItemCode.Pistol) AimAndShoot<FireWithPistol>(head ? Head(zombie) : Body(zombie), seconds);
            else AimAndShoot<FireWithRifleOrCrossbow>(head ? Head(zombie) : Body(zombie), seconds);

            Assert.Equal(damage, 400 - zombie.Health);
            Assert.Equal(0, Padre.Inventory.GetQuantityByCode(weapon));
            NoExceptions();
        }
    }
}
