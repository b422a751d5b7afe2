// Stand-in for the Rewired input package: Controller, Joystick and ControllerType. A joystick is
// made by ReInput.AttachJoystick; its vibration calls only keep the motor values set.
using UnityEngine;

namespace Rewired {
    public enum ControllerType { Keyboard, Mouse, Joystick }

    public class Controller {
        public int id { get; }
        public string name { get; }
        public ControllerType type { get; }

        internal Controller(int id, string name, ControllerType type) {
            this.id = id;
            this.name = name;
            this.type = type;
        }
    }

    public class Joystick : Controller {
        readonly float[] motorValues;
        readonly float[] motorEnds;

        internal Joystick(int id, string name, int vibrationMotorCount) : base(id, name, ControllerType.Joystick) {
            motorValues = new float[vibrationMotorCount];
            motorEnds = new float[vibrationMotorCount];
        }

        public int vibrationMotorCount => motorValues.Length;
        public bool supportsVibration => motorValues.Length > 0;

        /// <summary>Sets a motor's strength until it is set again or stopped.</summary>
        public void SetVibration(int motorIndex, float motorLevel) => SetVibration(motorIndex, motorLevel, 0);

        /// <summary>Sets a motor's strength for the given seconds of real time (0: until set again or stopped).</summary>
        public void SetVibration(int motorIndex, float motorLevel, float duration) {
            if (motorIndex < 0 || motorIndex >= motorValues.Length) return;
            motorValues[motorIndex] = motorLevel;
            motorEnds[motorIndex] = duration > 0 ? Time.unscaledTime + duration : float.PositiveInfinity;
        }

        public void StopVibration() {
            for (int i = 0; i < motorValues.Length; i++) motorValues[i] = 0;
        }

        /// <summary>Stand-in's own (not Rewired's): the motor's strength now, 0 once its duration has run out.</summary>
        public float VibrationOf(int motorIndex) {
            if (motorIndex < 0 || motorIndex >= motorValues.Length) return 0;
            return Time.unscaledTime < motorEnds[motorIndex] ? motorValues[motorIndex] : 0;
        }
    }
}
