// Stand-in for the Rewired input package: Rewired.Player, the input of one player by action name,
// and the joysticks assigned to it. The buttons and axes are set by the host or a test; a press is
// down for exactly one frame, as UnityEngine.Input's stand-in does.
using System.Collections.Generic;
using System.Linq;

namespace Rewired {
    public class Player {
        readonly HashSet<string> held = new HashSet<string>();
        readonly Dictionary<string, int> downFrame = new Dictionary<string, int>();
        readonly Dictionary<string, int> upFrame = new Dictionary<string, int>();
        readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public ControllerHelper controllers { get; } = new ControllerHelper();

        internal Player() { }

        static int NextFrame => UnityStandIn.Engine.FramesRun + 1;
        static int Frame => UnityStandIn.Engine.FramesRun;

        public bool GetButton(string actionName) => held.Contains(actionName);
        public bool GetButtonDown(string actionName) => downFrame.TryGetValue(actionName, out int f) && f == Frame;
        public bool GetButtonUp(string actionName) => upFrame.TryGetValue(actionName, out int f) && f == Frame;
        public bool GetAnyButtonDown() => downFrame.Values.Any(f => f == Frame);
        public float GetAxis(string actionName) => axes.TryGetValue(actionName, out float v) ? v : 0;

        /// <summary>The controllers assigned to this player.</summary>
        public class ControllerHelper {
            readonly List<Joystick> joysticks = new List<Joystick>();
            Controller lastActive;

            internal ControllerHelper() { }

            public int joystickCount => joysticks.Count;
            public IList<Joystick> Joysticks => joysticks.AsReadOnly();
            public Controller GetLastActiveController() => lastActive;

            /// <summary>Takes the controller of that type and id from this player; it stays attached to the system.</summary>
            public void RemoveController<T>(int controllerId) where T : Controller {
                Joystick joystick = joysticks.FirstOrDefault(j => j is T && j.id == controllerId);
                if (joystick != null) Remove(joystick);
            }

            internal void Add(Joystick joystick) {
                if (!joysticks.Contains(joystick)) joysticks.Add(joystick);
            }

            internal void Remove(Joystick joystick) {
                joysticks.Remove(joystick);
                if (lastActive == joystick) lastActive = null;
            }

            /// <summary>Stand-in's own (not Rewired's): makes the controller the last active one,
            /// as if the player's latest input came from it; null for none.</summary>
            public void SetLastActiveController(Controller controller) => lastActive = controller;
        }

        // ---- The stand-in's own driving API (not Rewired's): the host and the tests call it. ----

        /// <summary>Stand-in's own: presses the action's button from the next frame on.</summary>
        public void PressButton(string actionName) {
            if (held.Add(actionName)) downFrame[actionName] = NextFrame;
        }

        /// <summary>Stand-in's own: releases it at the next frame.</summary>
        public void ReleaseButton(string actionName) {
            if (held.Remove(actionName)) upFrame[actionName] = NextFrame;
        }

        /// <summary>Stand-in's own: sets the action's axis value, kept until set again.</summary>
        public void SetAxis(string actionName, float value) => axes[actionName] = value;
    }
}
