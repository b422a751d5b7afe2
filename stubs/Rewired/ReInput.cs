// Stand-in for the Rewired input package: ReInput, the static entry point. Rewired is ready while
// a live InputManager is in the scene; the players, the joysticks attached to the system and the
// connect/disconnect events are kept here. No joystick is attached by default.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired {
    public static class ReInput {
        static readonly List<Player> playerList = new List<Player>();
        static readonly List<Joystick> joystickList = new List<Joystick>();
        static int nextJoystickId;

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        public static bool isReady => UnityEngine.Object.FindObjectOfType<InputManager>() != null;
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();

        static ReInput() {
            Reset();
            UnityStandIn.Engine.Resetting += Reset;
        }

        static void Reset() {
            playerList.Clear();
            playerList.Add(new Player());
            joystickList.Clear();
            nextJoystickId = 0;
            ControllerConnectedEvent = null;
            ControllerDisconnectedEvent = null;
        }

        public class PlayerHelper {
            internal PlayerHelper() { }
            public int playerCount => playerList.Count;
            public Player GetPlayer(int playerId) => playerId >= 0 && playerId < playerList.Count ? playerList[playerId] : null;
        }

        public class ControllerHelper {
            internal ControllerHelper() { }
            /// <summary>Joysticks attached to the system, whether assigned to a player or not.</summary>
            public int joystickCount => joystickList.Count;
        }

        // ---- The stand-in's own driving API (not Rewired's): the host and the tests call it. ----

        /// <summary>Stand-in's own: plugs in a joystick, assigns it to the player (none if playerId
        /// is -1) and raises ControllerConnectedEvent. Its id is the next free one, from 0.</summary>
        public static Joystick AttachJoystick(string name, int playerId = 0, int vibrationMotorCount = 2) {
            var joystick = new Joystick(nextJoystickId++, name, vibrationMotorCount);
            joystickList.Add(joystick);
            players.GetPlayer(playerId)?.controllers.Add(joystick);
            Raise(ControllerConnectedEvent, joystick);
            return joystick;
        }

        /// <summary>Stand-in's own: unplugs the joystick, takes it from every player and raises
        /// ControllerDisconnectedEvent.</summary>
        public static void DetachJoystick(Joystick joystick) {
            if (!joystickList.Remove(joystick)) return;
            foreach (Player player in playerList) player.controllers.Remove(joystick);
            Raise(ControllerDisconnectedEvent, joystick);
        }

        static void Raise(Action<ControllerStatusChangedEventArgs> handlers, Controller controller) {
            if (handlers == null) return;
            var args = new ControllerStatusChangedEventArgs(controller.name, controller.id, controller.type);
            foreach (Action<ControllerStatusChangedEventArgs> handler in handlers.GetInvocationList()) {
                try { handler(args); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    /// <summary>What ControllerConnectedEvent and ControllerDisconnectedEvent pass.</summary>
    public class ControllerStatusChangedEventArgs {
        public string name { get; }
        public int controllerId { get; }
        public ControllerType controllerType { get; }

        internal ControllerStatusChangedEventArgs(string name, int controllerId, ControllerType controllerType) {
            this.name = name;
            this.controllerId = controllerId;
            this.controllerType = controllerType;
        }
    }
}
