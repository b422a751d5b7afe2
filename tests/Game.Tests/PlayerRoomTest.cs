using System;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    /// <summary>
    /// A room as its scene holds it: GameManager with the player, in-game canvas and music prefabs
    /// beside a plain SceneBase room ("Map_WC"), a floor on the Map layer, and the main camera
    /// looking straight down on it, so a screen point picks the spot below it.
    /// </summary>
    public abstract class PlayerRoomTest : GameTest {
        protected static Player Padre => Player.Instance;
        protected static Animator PadreAnimator => Player.Instance.GetComponent<Animator>();

        /// <summary>Loads the room, enters the idle state, as the animator does when the scene starts, and
        /// lets the player stand there for three seconds (SceneBase has placed it and switched its agent on;
        /// a use is taken three seconds after the last one, the first counted from the start).</summary>
        protected static void EnterRoom(string room = "Map_WC") {
            LoadScene(room);
            Furnish();
            Engine.Step();
            Animate<NormalIdle>();
            Engine.RunSeconds(3);
        }

        /// <summary>The player chose the pad in the settings in an earlier run; this run starts on them.</summary>
        protected static void ChoosePad() {
            Engine.Build(() => new GameObject("StorageManager").AddComponent<StorageManager>());
            Settings.Init();
            Settings.IsControllerInput = true;
            Settings.Save();
            Restart();
        }

        /// <summary>The player goes into another room; it has its floor and camera as soon as it is loaded.</summary>
        protected static void GoTo(string room) {
            SceneBase left = Padre.GetCurrentScene;
            Padre.NavigateToScene(room);
            Assert.True(Engine.RunUntil(() => Padre.GetCurrentScene != left, 60));
            Furnish();
        }

        /// <summary>The room's floor and the camera above it.</summary>
        protected static void Furnish() {
            Engine.Build(() => {
                var floor = new GameObject("Floor") { layer = LayerMask.NameToLayer("Map") };
                floor.AddComponent<BoxCollider>().size = new Vector3(100, 0.2f, 100);
                floor.transform.position = new Vector3(0, -0.1f, 0);
            });
            Camera.main.transform.position = new Vector3(0, 30, 0);
            Camera.main.transform.rotation = Quaternion.Euler(90, 0, 0);
        }

        /// <summary>An enemy of the room: a body on the Enemy layer, facing the room's middle, with a head
        /// on the EnemyHead layer on top (seen from above, the body shows around the head).</summary>
        protected static EnemyBase Enemy(Vector3 position, int health = 200) {
            EnemyBase enemy = null;
            Engine.Build(() => {
                var go = new GameObject("Zombie") { layer = LayerHelper.EnemyLayer };
                go.transform.position = position;
                go.transform.rotation = Quaternion.LookRotation(new Vector3(-position.x, 0, -position.z));
                var body = go.AddComponent<BoxCollider>();
                body.center = new Vector3(0, 0.75f, 0);
                body.size = new Vector3(1, 1.5f, 1);
                var head = new GameObject("Head") { layer = LayerHelper.EnemyHeadLayer };
                head.transform.SetParent(go.transform, false);
                var headBox = head.AddComponent<BoxCollider>();
                headBox.center = new Vector3(0, 1.75f, 0);
                headBox.size = new Vector3(0.4f, 0.5f, 0.4f);
                go.AddComponent<Animator>();
                go.AddComponent<SkinnedMeshRenderer>();
                enemy = go.AddComponent<EnemyBase>();
                enemy.initialHealth = health;
            });
            Engine.Step();
            return enemy;
        }

        /// <summary>Gives the player the death counter, whose model holds its fifteen levels (each with its
        /// glow), and a sticker material and an icon for each three levels, as its prefab does.</summary>
        protected static void GiveDeathCounter() {
            var counter = Padre.Inventory.deathcounterPrefab.GetComponent<DeathCounterInventoryItem>();
            counter.levels = Array.ConvertAll(Host.Placeholders.Array<SIG_GlowMask_For_Renderer>(counter.transform, "Level", 15), g => g.gameObject);
            counter.stickerMaterials = Host.Placeholders.Array<Material>(counter.transform, "Sticker", 5);
            counter.inventoryIcons = Host.Placeholders.Array<Sprite>(counter.transform, "Icon", 5);
            GameState.DeathCounterOwned();
            Padre.Inventory.AddItemWithoutPopup(ItemCode.DeathCounter, 1);
        }

        /// <summary>A point on top of the enemy's body, beside its head.</summary>
        protected static Vector3 Body(EnemyBase enemy) => enemy.transform.position + new Vector3(0.4f, 1.5f, 0);

        /// <summary>The top of the enemy's head.</summary>
        protected static Vector3 Head(EnemyBase enemy) => enemy.transform.position + new Vector3(0, 2, 0);

        /// <summary>The animator enters a state: its behaviour's OnStateEnter runs.</summary>
        protected static void Animate<T>() where T : StateMachineBehaviour =>
            ScriptableObject.CreateInstance<T>().OnStateEnter(PadreAnimator, default, 0);

        /// <summary>The animator leaves a state: its behaviour's OnStateExit runs.</summary>
        protected static void EndAnimation<T>(T state) where T : StateMachineBehaviour => state.OnStateExit(PadreAnimator, default, 0);

        /// <summary>Points the mouse at a spot of the room.</summary>
        protected static void PointAt(Vector3 world) => Input.mousePosition = Camera.main.WorldToScreenPoint(world);

        /// <summary>Clicks on a spot of the room: the left button is pressed for a frame, then released.</summary>
        protected static void Click(Vector3 world) {
            PointAt(world);
            Key(KeyCode.Mouse0);
        }

        /// <summary>A key pressed for one frame.</summary>
        protected static void Key(KeyCode key) {
            Input.Press(key);
            Engine.Step();
            Input.Release(key);
            Engine.Step();
        }

        /// <summary>An object of the room with a collider on a layer, made as a scene load makes it
        /// (it wakes and starts with the next frame).</summary>
        protected static GameObject Place(string name, Vector3 position, string layer, params Type[] scripts) {
            GameObject go = null;
            Engine.Build(() => {
                go = new GameObject(name) { layer = LayerMask.NameToLayer(layer) };
                go.transform.position = position;
                go.AddComponent<BoxCollider>();
                foreach (Type t in scripts) Host.Placeholders.Fill(go.AddComponent(t));
            });
            return go;
        }
    }
}
