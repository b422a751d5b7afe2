// The prefabs that GameManager spawns in a room (the player, the in-game canvas, the music manager
// and the input manager) and those the scripts load from Resources, made as the project holds them: the scripts and the components they
// look up on their own object, with empty inspector fields filled by Placeholders, and the clips
// that the scripts index by number.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityStandIn;

namespace Host {
    public static class Prefabs {
        public static void Fill(GameManager g) {
            g.playerPrefab = Make("Padre", typeof(Player), typeof(Animator), typeof(NavMeshAgent), typeof(CharacterController),
                typeof(CapsuleCollider), typeof(Inventory), typeof(ControllerVibration));
            g.ingameCanvasPrefab = Make("InGameCanvas", typeof(Canvas), typeof(InGameCanvas));
            g.musicManagerPrefab = Make("MusicManager", typeof(MusicManager));
            MusicManager music = g.musicManagerPrefab.GetComponent<MusicManager>();
            foreach (FieldInfo f in typeof(MusicManager).GetFields())
                if (f.FieldType == typeof(AudioClip[])) f.SetValue(music, Clips(4));
            Player player = g.playerPrefab.GetComponent<Player>();
            // The demon's tentacles play their own animations.
            player.tentacleObject.AddComponent<Animator>();
            g.playerPrefab.layer = LayerMask.NameToLayer("Player");
            player.padreMesh.AddComponent<SkinnedMeshRenderer>();
            player.ObjectID = "Player";
            // Each melee weapon's hurting collider deals its weapon's damage; no value is given anywhere, so each has one plain value.
            foreach ((GameObject hurting, int damage) in new[] { (player.bareHandHurtingCollider, 10), (player.torchHurtingCollider, 15),
                (player.crowbarHurtingCollider, 20), (player.macheteHurtingCollider, 25) })
                hurting.AddComponent<PlayerMeleeWeaponHurtingCollider>().damage = damage;
            Inventory inventory = player.GetComponent<Inventory>();
            // The found-item popup shows under its UI root.
            // The inventory's UI canvas shows under the inventory's root; death hides it there.
            player.inventoryUICanvas.transform.SetParent(player.inventoryUIRoot.transform, false);
            player.inventoryUICanvas.SetActive(true);
            inventory.inventoryCanvas.transform.SetParent(player.inventoryUICanvas.transform, false);
            inventory.foundItemPopup.transform.SetParent(player.inventoryPopupUIRoot.transform, false);
            inventory.inventoryCanvas.inventoryItemUIElementPrefab = Make("InventoryItem", typeof(InventoryItemUIElement));
            Hold(inventory.advisorBiblePrefab, typeof(AdvisorBible));
            Hold(inventory.deathcounterPrefab, typeof(DeathCounterInventoryItem));
            DeathCounter(inventory.deathcounterPrefab.GetComponent<DeathCounterInventoryItem>());
            Hold(inventory.mirrorItemPrefab, typeof(MirrorItem));
            // The combat panel has a slot for each of the six weapons.
            InGameCanvas canvas = g.ingameCanvasPrefab.GetComponent<InGameCanvas>();
            canvas.bottomCombatPanelBtnBGs = Placeholders.Array<GameObject>(canvas.transform, "CombatSlotBG", 6);
            canvas.bottomCombatPanelBtnActiveBGs = Placeholders.Array<GameObject>(canvas.transform, "CombatSlotActiveBG", 6);
            canvas.bottomCombatPanelBtnQuantityLabels = Placeholders.Array<UnityEngine.UI.Text>(canvas.transform, "CombatSlotQuantity", 6);
            Scenes.Range(canvas.gammaSlider, -10, 10);
            Scenes.Range(canvas.sensitivitySlider, 1, 50);
            g.controllerInputManagerPrefab = Make("Rewired Input Manager", typeof(Rewired.InputManager));
            g.eventSystemRootObj.AddComponent<StandaloneInputModule>();
            g.eventSystemRootObj.AddComponent<Rewired.Integration.UnityUI.RewiredStandaloneInputModule>();
        }

        /// <summary>The prefabs the project keeps in its Resources folder, which the scripts load by path.</summary>
        public static void AddResources() {
            Resources.Hold("Prefabs/EnemyAimedTimerBar", Make("EnemyAimedTimerBar", typeof(EnemyAimedTimerBar)));
        }

        public static GameObject Make(string name, params Type[] components) {
            GameObject prefab = Engine.Prefab(name);
            foreach (Type t in components) prefab.AddComponent(t);
            foreach (Component c in prefab.GetComponents<Component>()) Placeholders.Fill(c);
            return prefab;
        }

        /// <summary>Puts a script on a blank prefab, with its own fields filled.</summary>
        public static void Hold(GameObject prefab, Type script) => Placeholders.Fill(prefab.AddComponent(script));

        /// <summary>The death counter's fifteen levels, each with its glow, and a sticker and an icon for each three.</summary>
        public static void DeathCounter(DeathCounterInventoryItem counter) {
            counter.levels = Array.ConvertAll(Placeholders.Array<SIG_GlowMask_For_Renderer>(counter.transform, "Level", 15), g => g.gameObject);
            counter.stickerMaterials = Placeholders.Array<Material>(counter.transform, "Sticker", 5);
            counter.inventoryIcons = Placeholders.Array<Sprite>(counter.transform, "Icon", 5);
        }

        public static AudioClip[] Clips(int count) {
            var clips = new AudioClip[count];
            for (int i = 0; i < count; i++) clips[i] = new AudioClip { name = "clip" + i };
            return clips;
        }
    }
}
