using System;
using UnityEngine;
using UnityStandIn;

namespace Game.Tests {
    /// <summary>
    /// What the room tests share: loading a room with scene data of the test's own, the physics
    /// events that the stand-in does not simulate (a trigger entered or left by the player), a
    /// click on an object, and the player's items.
    /// </summary>
    public abstract class SceneTest : GameTest {
        /// <summary>Loads a room as the start registers it, with the test's scene data built along with it.</summary>
        protected static T LoadRoom<T>(Action<T> setup = null, string name = null) where T : SceneBase {
            name ??= Host.Scenes.RoomScene(typeof(T));
            Host.Scenes.Register();
            Host.Scenes.Entry entry = Host.Scenes.Room(name, typeof(T));
            if (setup != null) entry.Setup(setup);
            Engine.LoadScene(name);
            Engine.Step();
            return Find<T>();
        }

        /// <summary>The player plays with a pad: the setting saved, the program started again and a pad attached.</summary>
        protected static Rewired.Player UsePad() {
            LoadScene("Map_WC");
            Settings.IsControllerInput = true;
            Settings.Save();
            Restart();
            Rewired.ReInput.AttachJoystick("Pad");
            return Rewired.ReInput.players.GetPlayer(0);
        }

        /// <summary>A pad button pressed for a frame.</summary>
        protected static void Press(Rewired.Player pad, string action) {
            pad.PressButton(action);
            Engine.Step();
            pad.ReleaseButton(action);
            Engine.Step();
        }

        protected static Collider PlayerCollider => Player.Instance.GetComponent<CapsuleCollider>();

        /// <summary>The player's collider enters the trigger: OnTriggerEnter on every script of its object.</summary>
        protected static void Enter(Component trigger) => Send(trigger, "OnTriggerEnter", PlayerCollider);
        protected static void Stay(Component trigger) => Send(trigger, "OnTriggerStay", PlayerCollider);
        protected static void Exit(Component trigger) => Send(trigger, "OnTriggerExit", PlayerCollider);

        /// <summary>A physics message between the trigger's object and another collider; an inactive object gets none.</summary>
        protected static void Send(Component trigger, string message, Collider other) {
            if (!trigger.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour script in trigger.GetComponents<MonoBehaviour>()) Engine.Call(script, message, other);
        }

        /// <summary>A left click on the screen point where the camera sees the object.</summary>
        protected static void Click(GameObject target) {
            Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
            Input.Press(KeyCode.Mouse0);
            Engine.Step();
            Input.Release(KeyCode.Mouse0);
        }

        protected static void Give(ItemCode item, int quantity = 1) => Player.Instance.Inventory.AddItemWithoutPopup(item, quantity);

        protected static void Select(ItemCode item) => Player.Instance.Inventory.SelectItemByCode(item);
    }
}
