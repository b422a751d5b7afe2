/*
 * Tests each build one room with Room, place enemies in its setup callback through Enemy, then
 * move time with Engine.Step, Run, RunSeconds and RunUntil and assert on health, animator triggers
 * and what is left after a LeaveAndComeBack round trip. Player.Instance is only touched after Room
 * has loaded the scene. Where the game rolls random numbers, the seed is set beforehand, either
 * directly or with RigNextRoll, so the branch under test is taken. Every test ends by checking
 * that no exception was logged.
 */
using System;
using BeautifulDissolves;
using Generics.Dynamics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    /// <summary>
    /// Enemies in a room built as its scene holds them: they notice the player and hurt him, throw
    /// at him, are killed by his hits and stay dead. The animator stand-in runs no state machine, so
    /// the state behaviours are entered, updated and left here as the animator would.
    /// </summary>
    public class EnemyTests : GameTest {
        [Fact]
        public void AZombieThatNoticesThePlayerWalksUpAndItsAttackHurtsHim() {
            Zombie zombie = null;
            Room<SceneBase>("Map_WC", room => {
                zombie = Enemy<Zombie>(new Vector3(0, 0, 6));
                zombie.isPatrollingZombie = true;
                zombie.playerDistanceToDetectAndChaseToAttack = 8;
            });

            // RunUntil gives false if the condition is still unmet after the frame limit, here 300
            // frames. The zombie starts 6 units out, inside its 8-unit detection range, and the
            // next line expects it to have stopped 2 to 3 units from the player.
            Assert.True(Engine.RunUntil(() => zombie.Animator.IsTriggerSet("Attack"), 300));
            Assert.InRange(Vector3.Distance(zombie.transform.position, Player.Instance.transform.position), 2, 3);
            // The trigger alone does nothing: the attack state's own update, driven here for 1.2
            // s, is what lands the hit, and its exit ends the attack.
            PlayState<ZombieAttack>(zombie.Animator, 1.2f);

            // The player starts at 100 health, so exactly one hit must have landed.
            Assert.Equal(100 - zombie.damageToPadre, Player.Instance.Health);
            Assert.False(zombie.IsAttacking);
            NoExceptions();
        }

        [Fact]
        public void AZombieWaitsOutItsTimeBetweenAttacksBeforeTheNextOne() {
            Zombie zombie = null;
            Room<SceneBase>("Map_WC", room => {
                zombie = Enemy<Zombie>(new Vector3(0, 0, 6));
                zombie.isPatrollingZombie = true;
                zombie.playerDistanceToDetectAndChaseToAttack = 8;
                zombie.minWaitingTimeBetweenAttacks = 3;
            });

            Assert.True(Engine.RunUntil(() => zombie.Animator.IsTriggerSet("Attack"), 300));
            // Cleared so that the next two checks only see an Attack set after this one.
            zombie.Animator.ResetTrigger("Attack");
            PlayState<ZombieAttack>(zombie.Animator, 1.2f);
            // Frame counts are seconds divided by Engine.FrameTime, truncated. Together the two
            // windows cover the 2.5 s after the attack state: no new Attack in the first 1.5 s,
            // and one within the second after that, against a 3 s minimum wait.
            Assert.False(Engine.RunUntil(() => zombie.Animator.IsTriggerSet("Attack"), (int)(1.5f / Engine.FrameTime)));
            Assert.True(Engine.RunUntil(() => zombie.Animator.IsTriggerSet("Attack"), (int)(1 / Engine.FrameTime)));
            NoExceptions();
        }

        [Fact]
        public void AZombieThrowsAProjectileThatHitsThePlayer() {
            Zombie zombie = null;
            Room<SceneBase>("Map_WC", room => {
                zombie = Enemy<Zombie>(new Vector3(0, 0, 10));
                zombie.isThrowingZombie = true;
                zombie.throwDistance = 15;
                zombie.throwProjectile = Host.Prefabs.Make("ZombieProjectile", typeof(Rigidbody), typeof(SphereCollider), typeof(ZombieThrowProjectile));
            });
            Player.Instance.gameObject.layer = LayerHelper.PlayerLayer;

            // A single frame must be enough, since the zombie stands 10 units away, within its
            // 15-unit throw distance.
            Engine.Step();
            Assert.True(zombie.Animator.IsTriggerSet("Throw"));
            // The throw animation's events.
            zombie.SendMessage("ThrowEvent");
            // The two animation events are sent in this order; the projectile is looked up only
            // afterwards.
            zombie.SendMessage("CreateProjectileEvent");
            Engine.RunSeconds(1.1f);
            var projectile = Find<ZombieThrowProjectile>();
            // A positive dot product means the velocity has a component toward the player,
            // measured from the zombie's position.
            Assert.True(Vector3.Dot(projectile.GetComponent<Rigidbody>().velocity, Player.Instance.transform.position - zombie.transform.position) > 0);
            // The collision is built by hand and delivered as a message, since nothing here
            // simulates contacts.
            projectile.SendMessage("OnCollisionEnter", new Collision { collider = Player.Instance.GetComponent<CapsuleCollider>() });
            // Two frames let the destroy take effect, so the Unity-object truth test below sees
            // the projectile as gone.
            Engine.Run(2);

            // 100 minus the projectile's 5.
            Assert.Equal(95, Player.Instance.Health);
            Assert.False(projectile);
            NoExceptions();
        }

        [Theory]
        [InlineData(typeof(Zombie))]
        [InlineData(typeof(SkullDog))]
        public void AnEnemyKilledByThePlayersHitsDissolvesAndStaysDeadAfterTheRoomIsLeft(Type kind) {
            EnemyBase enemy = null;
            // 5 health and 2.5 units out, so the single uncharged swing below has to kill it.
            Room<SceneBase>("Map_WC", room => enemy = Enemy(kind, new Vector3(0, 0, 2.5f), 5));
            Material skin = enemy.GetComponentInChildren<SkinnedMeshRenderer>().materials[0];

            // The bare-hand swing, uncharged (half its damage): its hurting collider is on and touches the enemy's body.
            GameObject hand = Player.Instance.bareHandHurtingCollider;
            Player.Instance.EnableCurrentMeleeWeaponHurtingCollider();
            // The trigger message carries the enemy's body capsule made by Enemy, which is on the
            // enemy body layer.
            hand.SendMessage("OnTriggerEnter", enemy.GetComponentInChildren<CapsuleCollider>());
            Assert.False(enemy.IsAlive);
            Assert.True(enemy.Animator.IsTriggerSet("Die"));
            // By the end of the 2 s die state the dissolve on the skin's material must be
            // complete, at 1.
            PlayState<EnemyDie>(enemy.Animator, 2);
            Assert.Equal(1f, skin.GetDissolveAmount());
            // Nine more seconds, after which the enemy object must have been destroyed.
            Engine.RunSeconds(9);
            Assert.False(enemy);

            LeaveAndComeBack("Map_WC");
            // Coming back must not bring the dead enemy back.
            Assert.Null(UnityEngine.Object.FindObjectOfType(kind));
            NoExceptions();
        }

        [Fact]
        public void ArmourTakesNoDamageFromFirearmsButDoesFromTheCrowbar() {
            Armour armour = null;
            Room<CorridorToAttic>("Map_CorridorToAttic", room => {
                armour = room.armour;
                armour.initialHealth = 100;
            });

            // Each firearm hits for 40. The 0.6 s between hits is longer than the half-second
            // window in which repeated hits are ignored, so each hit counts on its own.
            foreach (ItemCode firearm in new[] { ItemCode.Pistol, ItemCode.Rifle, ItemCode.Crossbow }) {
                Player.Instance.SwitchHandObject(firearm);
                armour.GetHit(Player.Instance.transform.position, 40);
                Engine.RunSeconds(0.6f);
            }
            // None of the three firearm hits took any health.
            Assert.Equal(100, armour.Health);

            Player.Instance.SwitchHandObject(ItemCode.Crowbar);
            armour.GetHit(Player.Instance.transform.position, 40);
            // 100 minus the crowbar's 40, applied at once, without running a frame.
            Assert.Equal(60, armour.Health);
            NoExceptions();
        }

        [Fact]
        public void AVaseBreaksOnAnyHitBreakingItsChainAndStaysBroken() {
            Vase vase = null;
            Room<CellarE>("Map_CellarE", room => {
                // Two placeholder doors and a filled SceneChanger are put in before the vase, for
                // the room's own fields.
                room.door = Host.Placeholders.Array<Door>(room.transform, "Door", 2);
                Host.Placeholders.Fill(room.sceneChanger.AddComponent<SceneChanger>());
                vase = Enemy<Vase>(new Vector3(0, 0, 4), fields: v => {
                    // A 10-link chain, Link0 to Link9, built by Links.
                    v.chain = Links(new GameObject("Chain").AddComponent<Chain>(), 10);
                    v.gameObject.AddComponent<SkinnedMeshRenderer>();
                });
            });

            // A 1-point hit is enough to break it.
            vase.GetHit(Player.Instance.transform.position, 1);

            Assert.False(vase.IsAlive);
            Assert.Equal(1, Find<CellarE>().vasesDestroyed);
            Assert.False(vase.GetComponent<SkinnedMeshRenderer>().enabled);
            // The chain is cut between link 5 and link 6: 5 stays active and 6 is switched off.
            Assert.True(vase.chain.chains[5].activeSelf);
            Assert.False(vase.chain.chains[6].activeSelf);
            LeaveAndComeBack("Map_CellarE");
            Assert.Null(Find<Vase>());
            NoExceptions();
        }

        [Fact]
        public void TheCrawlerShrugsOffWeaponsAndDiesOnlyToTheHandMirror() {
            Crawler crawler = null;
            Room<CorridorOfHorror>("Map_CorridorOfHorror", room => {
                // The room's own chain gets its 10 links before the crawler is set up.
                Links(room.chain, 10);
                crawler = room.crawler;
                crawler.transform.position = new Vector3(0, 0, 6);
                crawler.initialHealth = 100;
                crawler.chainObjects = Links(new GameObject("CrawlerChain").AddComponent<Chain>(), 10).gameObject;
            });
            // Eighteen seconds go by before the first weapon hit.
            Engine.RunSeconds(18); // the crawler comes out of the mirror

            foreach (ItemCode weapon in new[] { ItemCode.Crowbar, ItemCode.Pistol }) {
                Player.Instance.SwitchHandObject(weapon);
                // 1000 damage from the crowbar and then from the pistol, each after 0.6 s, past
                // the half-second window, and still it lives.
                crawler.GetHit(Player.Instance.transform.position, 1000);
                Engine.RunSeconds(0.6f);
            }
            Assert.True(crawler.IsAlive);

            Inventory inventory = Player.Instance.Inventory;
            inventory.AddItemWithoutPopup(ItemCode.EmpoweredMirror, 1);
            inventory.SelectItemByCode(ItemCode.EmpoweredMirror);
            // The mirror is added without the popup, selected and used through the inventory, as
            // the player would do.
            inventory.UseSelectedItem();
            // Up to 120 frames for the player's animator to get the mirror-attack trigger, after
            // which its state is played for 2 s.
            Assert.True(Engine.RunUntil(() => Player.Instance.GetComponent<Animator>().IsTriggerSet("CrawlerMirrorAttack"), 120));
            PlayState<CrawlerMirrorAttack>(Player.Instance.GetComponent<Animator>(), 2);
            Engine.RunSeconds(3);

            Assert.False(crawler.IsAlive);
            Assert.True(crawler.IsMirrored);
            // The last link of the crawler's 10-link chain is switched off.
            Assert.False(crawler.chainObjects.GetComponent<Chain>().chains[9].activeSelf);
            // The kill also writes this flag to the player's persistent memory; false is the
            // default if it is absent.
            Assert.True(Player.Instance.GetFromPersistentMemory("CorridorOfHorrorDoorFrameIsUpsideDown", false));
            NoExceptions();
        }

        [Fact]
        public void ARandomlySpawnedEnemyAttacksAndDropsAnItemWhenKilled() {
            string roomId = null;
            Room<CorridorToCorridors>("Map_CorridorToCorridors", room => {
                GameObject dog = Host.Prefabs.Make("SkullDog", typeof(SkullDog));
                dog.GetComponent<SkullDog>().initialHealth = 30;
                // The only enemy that can spawn is this dog with 30 health, and the only drop is
                // the pistol bullets prefab.
                room.randomSpawnableEnemyTypes = new[] { dog };
                room.dropableItemsByKilledRandomEnemy = new[] { Engine.Prefab("PistolBulletsDrop") };
                new GameObject("SpawnPoint").AddComponent<RandomEnemySpawnPoint>().transform.position = new Vector3(0, 0, 15);
                roomId = room.ObjectID;
            });
            // On the first visit nothing spawns.
            Assert.Null(Find<SkullDog>()); // none on the first visit

            // The callback runs while the office is the active scene, before the way back.
            LeaveAndComeBack("Map_CorridorToCorridors", () => {
                // A minute and more has passed since the room was left.
                GameState.LoadState(roomId)["SceneSaveTime"] = DateTime.UtcNow.AddMinutes(-2).ToString();
                // A seed under which the 51-in-100 spawn roll, made among the room's other rolls, passes.
                UnityEngine.Random.InitState(2);
            });
            // The dog must have spawned at the one spawn point, at (0, 0, 15).
            SkullDog spawned = Find<SkullDog>();
            Assert.Equal(new Vector3(0, 0, 15), spawned.transform.position);
            Engine.RunSeconds(1);
            Assert.True(spawned.IsMeleeAttackPlayerRunning);

            // Range(0, 10) gives 0 to 9, and any result but 0 passes, which is 9 in 10.
            RigNextRoll(10, roll => roll > 0); // the 9-in-10 drop roll passes
            // 30 damage against 30 health kills it.
            spawned.GetHit(Player.Instance.transform.position, 30);
            // A little over a second after the kill, the drop is searched for under Unity's clone
            // name.
            Engine.RunSeconds(1.1f);

            GameObject drop = GameObject.Find("PistolBulletsDrop(Clone)");
            // The drop lands where the dog died.
            Assert.Equal(spawned.transform.position, drop.transform.position);
            NoExceptions();
        }

        [Theory]
        [InlineData(typeof(Dress))]
        [InlineData(typeof(CrawlerMirrorWorld))]
        [InlineData(typeof(_EnemyEmpty))]
        public void AnEnemyLeftAliveIsFoundWhereItStoodOnComingBack(Type kind) {
            // (The dress swings at a player that its detector feels.)
            Room<SceneBase>("Map_WC", room => Enemy(kind, new Vector3(0, 0, 20), fields: e =>
                new GameObject("Detector", typeof(BoxCollider), typeof(PlayerDetectorCollider)).transform.SetParent(e.transform, false)));
            // Moved after the room has loaded, so the position checked on the way back is this new
            // one and not the one it was built with.
            var enemy = (EnemyBase)UnityEngine.Object.FindObjectOfType(kind);
            enemy.transform.position = new Vector3(5, 0, 12);

            LeaveAndComeBack("Map_WC");

            // The enemy must come back where it was left, not where the scene built it.
            Assert.Equal(new Vector3(5, 0, 12), ((Component)UnityEngine.Object.FindObjectOfType(kind)).transform.position);
            NoExceptions();
        }

        [Fact]
        public void HitsWithinHalfASecondOfTheLastDamagingHitAreIgnored() {
            Spider spider = null;
            Room<SceneBase>("Map_WC", room => spider = Enemy<Spider>(new Vector3(0, 0, 10)));
            Vector3 from = Player.Instance.transform.position;

            // Worked through: 100 drops to 70. At 0.3 s the 30 and the 1000 are both within half a
            // second of that hit and are ignored. At 0.6 s the next 30 counts, leaving 40, so the
            // ignored hits did not restart the window. After 0.6 s more, the 1000 kills.
            spider.GetHit(from, 30);
            Engine.RunSeconds(0.3f);
            spider.GetHit(from, 30);
            Assert.Equal(70, spider.Health);
            spider.GetHit(from, 1000);
            Assert.True(spider.IsAlive);

            Engine.RunSeconds(0.3f);
            spider.GetHit(from, 30);
            Assert.Equal(40, spider.Health);
            Engine.RunSeconds(0.6f);
            spider.GetHit(from, 1000);
            Assert.False(spider.IsAlive);
            NoExceptions();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AKnockedBackZombieRunsAtThePlayerOrEscapesAtItsNextIdleByItsRoll(bool runs) {
            Zombie zombie = null;
            Room<SceneBase>("Map_WC", room => zombie = Enemy<Zombie>(new Vector3(0, 0, 4)));
            Animator animator = zombie.Animator;

            // A roll below 66 in 100 runs at the player, the rest escape.
            RigNextRoll(100, roll => roll < 66 == runs);
            zombie.GetHit(Player.Instance.transform.position, 30);
            // After the hit, Run may be set at once, but Escape is only set at the next idle.
            Engine.RunSeconds(1.1f);
            Assert.True(zombie.IsMeleeAttackPlayerRunning);
            Assert.Equal(runs, animator.IsTriggerSet("Run"));
            Assert.False(animator.IsTriggerSet("Escape"));

            // Entering and updating the idle state for 0.1 s is what sets Escape on the escaping
            // branch.
            PlayState<ZombieIdle>(animator, 0.1f);
            Assert.Equal(!runs, animator.IsTriggerSet("Escape"));
            NoExceptions();
        }

        [Fact]
        public void DistantEnemiesGetLargerHitCollidersWhileTheyCanBeShot() {
            Zombie zombie = null;
            Room<SceneBase>("Map_WC", room => zombie = Enemy<Zombie>(new Vector3(0, 0, 35)));
            Vector3 camera = Camera.main.transform.position;
            // Moves the zombie the given distance in front of the camera, lets two frames run,
            // checks that body and head were scaled alike, and gives the body capsule's radius
            // divided by 0.5 as the scale.
            float ScaleAt(float distance) {
                zombie.transform.position = camera + new Vector3(0, 0, distance);
                Engine.Run(2);
                Assert.Equal(zombie.bodyHitCollider.transform.localScale.x, zombie.headHitCollider.transform.localScale.x);
                return zombie.bodyHitCapsuleCollider.radius / 0.5f;
            }

            Player.Instance.SwitchHandObject(ItemCode.Crowbar);
            // With the crowbar there is no enlargement, even at 35.
            Assert.Equal(1f, ScaleAt(35));
            Player.Instance.SwitchHandObject(ItemCode.Pistol);
            Assert.Equal(2f, ScaleAt(35));
            // Asked a second time at the same distance, the pistol scale is still 2, so it does
            // not build up from call to call.
            Assert.Equal(2f, ScaleAt(35));
            // The asserted points fit a scale of 1 up to 20 units, rising 0.1 per unit, up to 2 at
            // 30 and beyond: 27 gives 1.7, 22 gives 1.2 and 15 gives 1.
            Assert.Equal(1.7f, ScaleAt(27), 3);
            Assert.Equal(1.2f, ScaleAt(22), 3);
            Assert.Equal(1f, ScaleAt(15));
            NoExceptions();
        }

        [Fact]
        public void TheCellarBossGasHurtsThePlayerTwentyTimesASecondWhileHeStandsInIt() {
            BossCellarE boss = null;
            Room<SceneBase>("Map_WC", room => boss = Enemy<BossCellarE>(new Vector3(0, 0, 8), fields: b =>
                b.projectile = Host.Prefabs.Make("GasProjectile", typeof(BoxCollider), typeof(ProjectileBossCellar))));
            Collider player = Player.Instance.GetComponent<CapsuleCollider>();
            Player.Instance.gameObject.layer = LayerHelper.PlayerLayer;

            // Range(0, 3) gives 0, 1 or 2; 0 and 2 pass.
            RigNextRoll(3, roll => roll != 1); // aimed at the player, not scattered
            boss.SendMessage("ShootEvent");
            // The gas object exists once the shot has been given a little over a second.
            Engine.RunSeconds(1.1f);
            GameObject gas = Find<ProjectileBossCellar>().gameObject;

            // He steps in, out and in again at the gas's edge.
            gas.SendMessage("OnTriggerEnter", player);
            gas.SendMessage("OnTriggerExit", player);
            // The second enter comes after an exit. The expected 77 to 80 after one second is one
            // damage loop of about 20 a second from 100, not two running together.
            gas.SendMessage("OnTriggerEnter", player);
            Engine.RunSeconds(1);
            Assert.InRange(Player.Instance.Health, 77, 80); // one loop of about 20 a second

            gas.SendMessage("OnTriggerExit", player);
            int health = Player.Instance.Health;
            // Outside the gas, a full second takes no health.
            Engine.RunSeconds(1);
            Assert.Equal(health, Player.Instance.Health);
            gas.SendMessage("OnTriggerEnter", player);
            Engine.RunSeconds(0.5f);
            // Half a second back in costs about 10, with 9 to 12 allowing for frame steps.
            Assert.InRange(Player.Instance.Health, health - 12, health - 9);
            NoExceptions();
        }

        [Fact]
        public void WithAPadAnAimedEnemyShowsAFillingTimerBarUntilItDies() {
            // Controller input is switched on before the room loads.
            Settings.IsControllerInput = true;
            Zombie zombie = null;
            Room<SceneBase>("Map_WC", room => zombie = Enemy<Zombie>(new Vector3(0, 0, 10)));
            EnemyAimedTimerBar bar = Find<InGameCanvas>().GetComponentInChildren<EnemyAimedTimerBar>(true);
            // The bar in the in-game canvas, found even while inactive, is tied to this zombie and
            // starts hidden.
            Assert.Same(zombie, bar.Enemy);
            Assert.False(bar.gameObject.activeSelf);

            // The pistol's aim lands on it, as RangeHelper marks it.
            Player.Instance.SwitchHandObject(ItemCode.Pistol);
            // The aim is marked on the enemy directly.
            zombie.IsAimed = true;
            Engine.RunSeconds(0.5f);
            Assert.True(bar.gameObject.activeSelf);
            // The fill is the zombie's aimed timer over the weapon's aiming time for a maximum
            // hit, to 3 decimals, and half a second in it must be strictly between empty and full.
            Assert.Equal(zombie.AimedTimer / Player.Instance.GetCurrentWeaponAimingTimeForMaxHit(), bar.bar.fillAmount, 3);
            Assert.InRange(bar.bar.fillAmount, 0.01f, 0.99f);

            zombie.GetHit(Player.Instance.transform.position, 1000);
            // One frame after the killing hit, the bar is hidden again.
            Engine.Step();
            Assert.False(bar.gameObject.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void ABatFliesBackOnItsPathAfterABiteAndOnceHitNoLongerFlies() {
            // A seed under which one of its first legs, a 1-in-20 roll each, turns into a dive at the player.
            UnityEngine.Random.InitState(3);
            Bat bat = null;
            Room<SceneBase>("Map_WC", room => bat = Enemy<Bat>(new Vector3(0, 3, 10), fields: b => {
                // A kinematic body and an Animation component are added, and the bat is marked
                // alive before Enemy fills the rest.
                b.gameObject.AddComponent<Rigidbody>().isKinematic = true;
                b.gameObject.AddComponent<Animation>();
                b.isAlive = true;
                // Four path points, corners of a 12 by 12 square at height 3 starting from the
                // bat's own position.
                b.path = Array.ConvertAll(new[] { new Vector3(0, 3, 10), new Vector3(12, 3, 10), new Vector3(12, 3, 22), new Vector3(0, 3, 22) }, p => {
                    var point = new GameObject("PathPoint").transform;
                    point.position = p;
                    return point;
                });
            }));

            // Up to 6000 frames for the dive and bite, which must cost exactly 5.
            Assert.True(Engine.RunUntil(() => Player.Instance.Health < 100, 6000));
            Assert.Equal(95, Player.Instance.Health);
            Engine.RunSeconds(3);
            Vector3 after = bat.transform.position;
            Engine.RunSeconds(3);
            // Three seconds later it has moved on, back along its path.
            Assert.NotEqual(after, bat.transform.position);

            // Hit, it drops: the leg it was flying ends and no other starts.
            bat.GetHit(Player.Instance.transform.position, 100);
            Engine.RunSeconds(3);
            Vector3 fallen = bat.transform.position;
            Engine.RunSeconds(10);
            // Once it has dropped, ten more seconds leave it where it fell.
            Assert.Equal(fallen, bat.transform.position);
            NoExceptions();
        }

        [Fact]
        public void ACrusaderKilledBeforeHisShotCannotShootThePlayer() {
            Crusader crusader = null;
            Room<Balcony>("Map_Balcony", room => {
                crusader = Enemy<Crusader>(new Vector3(0, 0, 8), fields: c => {
                    c.sceneManager = room;
                    c.gameObject.AddComponent<InverseKinematics>().genericChains.Add(new IKChain());
                    var usable = new GameObject("Usable").AddComponent<UsableObject>();
                    usable.transform.SetParent(c.transform, false);
                    Host.Placeholders.Fill(usable);
                });
                room.crusader = crusader.gameObject;
            });
            Vector3 from = Player.Instance.transform.position;

            // After a 30-point hit he draws his pistol; the 1000 a second later kills him before
            // the 4.5 s are up.
            crusader.GetHit(from, 30); // he draws his pistol, to shoot 4.5 s later
            Engine.RunSeconds(1);
            crusader.GetHit(from, 1000);
            Assert.False(crusader.IsAlive);
            Engine.RunSeconds(3.5f); // his pistol is handed over; the popup's button is pressed
            // Closes the pistol popup, after which the pistol must be among the player's items.
            Player.Instance.Inventory.PopupClosed();
            Engine.RunSeconds(2);

            Assert.True(Player.Instance.HasPlayerItem(ItemCode.Pistol));
            // The player has taken no shot.
            Assert.Equal(100, Player.Instance.Health);
            NoExceptions();
        }

        // ---- the room and its enemies ----

        /// <summary>Registers the room's scene with the objects the test adds to it, enters it and lets it settle.</summary>
        static void Room<T>(string scene, Action<T> setup) where T : SceneBase {
            Host.Scenes.Register();
            // The test's setup runs first, then every SceneChanger, inactive ones included, gets a
            // mesh renderer with one material on its confirmToLeave object.
            Host.Scenes.Room(scene, typeof(T)).Setup<T>(room => {
                setup(room);
                // The way-out stones show a mesh with its material, as the scenes' do.
                foreach (SceneChanger changer in room.GetComponentsInChildren<SceneChanger>(true))
                    changer.confirmToLeave.AddComponent<MeshRenderer>().materials = new[] { new Material((Shader)null) };
            });
            Engine.LoadScene(scene);
            // One second of frames lets the room start up before the test acts.
            Engine.RunSeconds(1);
        }

        /// <summary>
        /// An enemy as a room holds it (call it while the room is built): its script with the engine
        /// components it looks up, a skinned mesh with a dissolve and a body collider on the enemy
        /// body layer.
        /// </summary>
        static EnemyBase Enemy(Type kind, Vector3 position, int health = 100, Action<EnemyBase> fields = null) {
            var go = new GameObject(kind.Name);
            go.transform.position = position;
            // Turned to face the world origin. All callers here pass non-zero positions, so the
            // look direction is never zero.
            go.transform.rotation = Quaternion.LookRotation(-position);
            var mesh = new GameObject("Mesh");
            mesh.transform.SetParent(go.transform, false);
            // The skinned mesh has one material, which the dissolve and the death test's skin
            // check use.
            mesh.AddComponent<SkinnedMeshRenderer>().materials = new[] { new Material((Shader)null) };
            mesh.AddComponent<Dissolve>();
            var body = new GameObject("Body") { layer = LayerHelper.EnemyBodyLayer };
            body.transform.SetParent(go.transform, false);
            body.AddComponent<CapsuleCollider>();
            var enemy = (EnemyBase)go.AddComponent(kind);
            enemy.initialHealth = health;
            // The test's fields are set before Fill runs, so they are in place when Fill runs.
            fields?.Invoke(enemy);
            Host.Placeholders.Fill(enemy);
            return enemy;
        }

        /// <summary>A hanging chain of links, each with the joint, collider and particles its script looks up.</summary>
        static Chain Links(Chain chain, int links) {
            // Replaces the chain's array with links named Link0 onward, each parented to the
            // chain.
            chain.chains = new GameObject[links];
            for (int i = 0; i < links; i++) {
                var link = chain.chains[i] = new GameObject("Link" + i);
                link.transform.SetParent(chain.transform, false);
                link.AddComponent<Rigidbody>();
                link.AddComponent<SpringJoint>();
                link.AddComponent<BoxCollider>();
                link.AddComponent<ParticleSystem>();
            }
            return chain;
        }

        /// <summary>The player walks out to the office and back into the room.</summary>
        static void LeaveAndComeBack(string room, Action whileAway = null) {
            // Each trip has 60 frames to make its scene the active one, and two more frames run
            // after the return.
            Player.Instance.NavigateToScene("Map_Office");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Map_Office", 60));
            whileAway?.Invoke();
            Player.Instance.NavigateToScene(room);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == room, 60));
            Engine.Run(2);
        }

        /// <summary>
        /// Casts back and forth so that callers get and set the concrete enemy type.
        /// </summary>
        static T Enemy<T>(Vector3 position, int health = 100, Action<T> fields = null) where T : EnemyBase =>
            (T)Enemy(typeof(T), position, health, e => fields?.Invoke((T)e));

        /// <summary>Seeds the random numbers so that the next integer roll below max passes.</summary>
        static void RigNextRoll(int max, Func<int, bool> passes) {
            // Tries seeds 0, 1, 2 and so on until the first Range(0, max) satisfies the test, and
            // never ends if no seed does. The draw used for the check is spent, so the chosen seed
            // is set again, and the game's next roll repeats it. Example: with max 10 and a roll
            // above 0 required, it stops at the first seed whose first roll is 1 to 9.
            int seed = 0;
            while (true) {
                UnityEngine.Random.InitState(seed);
                if (passes(UnityEngine.Random.Range(0, max))) break;
                seed++;
            }
            UnityEngine.Random.InitState(seed);
        }

        /// <summary>Plays an animator state as the animator does: enter, an update each frame for its length, exit.</summary>
        static void PlayState<T>(Animator animator, float seconds) where T : StateMachineBehaviour {
            var state = ScriptableObject.CreateInstance<T>();
            // Default state info and layer 0 are passed.
            state.OnStateEnter(animator, default, 0);
            // One frame is stepped before each update, about seconds divided by FrameTime of them;
            // float accumulation can add one more.
            for (float t = 0; t < seconds; t += Engine.FrameTime) {
                Engine.Step();
                state.OnStateUpdate(animator, default, 0);
            }
            state.OnStateExit(animator, default, 0);
        }
    }
}
