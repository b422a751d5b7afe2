// Stand-ins for Unity's animation types. The Animator keeps its parameters and the last state played
// (Play/CrossFade), and answers GetCurrentAnimatorStateInfo from it; it does not run state
// machines, so a StateMachineBehaviour runs only when its OnState* method is called.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class AnimationClip : Object {
        public float length { get; set; } = 1;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class RuntimeAnimatorController : Object {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
    public enum HumanBodyBones { Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head, LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand }

    public struct AnimatorStateInfo {
        internal string stateName;
        internal float stateLength;
        internal float startTime;
        public bool IsName(string name) => stateName != null && (stateName == name || stateName.EndsWith("." + name));
        public int shortNameHash => Animator.StringToHash(stateName ?? "");
        public float length => stateLength;
        public float normalizedTime => stateLength > 0 ? (Time.time - startTime) / stateLength : 0;
        /// <summary>
        /// Speed and loop are fixed here; Unity reports the playing state's own speed and whether
        /// its clip loops.
        /// </summary>
        public float speed => 1;
        public bool loop => false;
    }


    public class Animator : Behaviour {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        readonly Dictionary<AvatarIKGoal, (Vector3 pos, Quaternion rot, float posWeight, float rotWeight)> ik = new Dictionary<AvatarIKGoal, (Vector3, Quaternion, float, float)>();
        AnimatorStateInfo state;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1;
        public bool isInitialized => true;
        /// <summary>The last state played, for tests.</summary>
        public string CurrentState => state.stateName;

        static readonly Dictionary<int, string> hashedNames = new Dictionary<int, string>();
        public static int StringToHash(string name) {
            unchecked {
                int h = 23;
                foreach (char c in name) h = h * 31 + c;
                hashedNames[h] = name;
                return h;
            }
        }

        public void SetTrigger(string name) { triggers.Add(name); parameters[name] = true; }
        /// <summary>
        /// An id is stored under its decimal text, so the id and the parameter's name are separate
        /// entries here; in Unity both reach one parameter.
        /// </summary>
        public void SetTrigger(int id) => SetTrigger(id.ToString());
        public void ResetTrigger(string name) { triggers.Remove(name); parameters.Remove(name); }
        public void ResetTrigger(int id) => ResetTrigger(id.ToString());
        /// <summary>Whether a trigger is set and not yet reset, for tests.</summary>
        public bool IsTriggerSet(string name) => triggers.Contains(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetBool(int id, bool value) => SetBool(id.ToString(), value);
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public bool GetBool(int id) => GetBool(id.ToString());
        public void SetFloat(string name, float value) => parameters[name] = value;
        /// <summary>
        /// Damping is ignored and the value is set at once; Unity moves it toward the value over
        /// dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public void SetFloat(int id, float value) => SetFloat(id.ToString(), value);
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0;
        public float GetFloat(int id) => GetFloat(id.ToString());
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetInteger(int id, int value) => SetInteger(id.ToString(), value);
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        public int GetInteger(int id) => GetInteger(id.ToString());

        public void Play(string stateName) => Play(stateName, -1, 0);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0);
        /// <summary>
        /// Layer and normalizedTime are ignored, so the state always starts at zero; Unity starts
        /// it at the given normalized time on the given layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) {
            AnimationClip clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c != null && c.name == stateName);
            state = new AnimatorStateInfo { stateName = stateName, stateLength = clip != null ? clip.length : 1, startTime = Time.time };
        }
        public void Play(int stateNameHash, int layer, float normalizedTime) => Play(hashedNames.TryGetValue(stateNameHash, out string n) ? n : stateNameHash.ToString(), layer, normalizedTime);
        /// <summary>
        /// CrossFade switches at once here; Unity blends into the state over transitionDuration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float transitionDuration, int layer) => Play(stateName, layer);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => state;
        public void StopPlayback() { }
        /// <summary>
        /// Does nothing here; Unity's Animator.Update advances the animation by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }

        public void SetLayerWeight(int layer, float weight) => layerWeights[layer] = weight;
        public float GetLayerWeight(int layer) => layerWeights.TryGetValue(layer, out float w) ? w : layer == 0 ? 1 : 0;

        public Transform GetBoneTransform(HumanBodyBones bone) {
            foreach (Transform t in GetComponentsInChildren<Transform>(true))
                if (t.name.Replace(" ", "").IndexOf(bone.ToString(), StringComparison.OrdinalIgnoreCase) >= 0) return t;
            return null;
        }

        (Vector3 pos, Quaternion rot, float posWeight, float rotWeight) IK(AvatarIKGoal g) => ik.TryGetValue(g, out var v) ? v : (Vector3.zero, Quaternion.identity, 0f, 0f);
        public void SetIKPosition(AvatarIKGoal goal, Vector3 p) { var v = IK(goal); v.pos = p; ik[goal] = v; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion r) { var v = IK(goal); v.rot = r; ik[goal] = v; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float w) { var v = IK(goal); v.posWeight = w; ik[goal] = v; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float w) { var v = IK(goal); v.rotWeight = w; ik[goal] = v; }

        /// <summary>
        /// Always null here; Unity returns a matching behaviour from the controller's states.
        /// </summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour => null;
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => new T[0];
    }

    public class StateMachineBehaviour : ScriptableObject {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    /// <summary>The legacy Animation component: keeps the clip playing until its length has passed.</summary>
    public class Animation : Behaviour {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        float endsAt = -1;
        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool isPlaying => endsAt >= 0 && (wrapMode == WrapMode.Loop || Time.time < endsAt);
        public string LastPlayed { get; private set; }
        /// <summary>
        /// An unknown name gets a new state here; Unity's indexer gives null for it.
        /// </summary>
        public AnimationState this[string name] {
            get {
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name };
                return s;
            }
        }
        public bool Play() => Play(clip != null ? clip.name : "");
        public bool Play(string name) {
            LastPlayed = name;
            AnimationState s = this[name];
            endsAt = Time.time + (s.length > 0 ? s.length : clip != null ? clip.length : 1) / Mathf.Max(Mathf.Abs(s.speed), 0.01f);
            return true;
        }
        public void Stop() => endsAt = -1;
        public void Stop(string name) => Stop();
        public void CrossFade(string name) => Play(name);
    }

    public class AnimationState {
        public string name { get; set; }
        public float speed { get; set; } = 1;
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float length { get; set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
    }

}
