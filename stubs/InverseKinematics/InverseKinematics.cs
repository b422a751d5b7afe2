// Stand-in for the Generics.Dynamics inverse-kinematics package: a component with chains of joints
// that, each LateUpdate, turn their joints so the chain's last joint reaches toward its target,
// blended with the chain's own pose by its weight.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Generics.Dynamics {
    public class InverseKinematics : MonoBehaviour {
        public List<IKChain> genericChains = new List<IKChain>();

        void LateUpdate() {
            foreach (IKChain chain in genericChains) chain.Solve();
        }
    }

    [Serializable]
    public class IKChain {
        /// <summary>The chain's joints from its root to its end, as set in the inspector.</summary>
        public Transform[] joints = new Transform[0];
        public Transform target;
        /// <summary>How far the IK pose replaces the chain's own pose, 0 to 1.</summary>
        public float weight = 1f;

        const int Iterations = 10;
        Quaternion[] ownPose, solvedPose;

        public void SetIKPositionWeight(float value) {
            weight = Mathf.Clamp01(value);
        }

        // Cyclic coordinate descent: from the joint before the end back to the root, each joint turns
        // so the end lies on the line from it to the target.
        internal void Solve() {
            int n = joints.Length;
            if (n < 2) return;
            RestoreOwnPose();
            ownPose = new Quaternion[n];
            for (int i = 0; i < n; i++) ownPose[i] = joints[i].localRotation;
            if (target != null && weight > 0) {
                Transform end = joints[n - 1];
                for (int k = 0; k < Iterations && Vector3.Distance(end.position, target.position) > 1e-3f; k++) {
                    for (int i = n - 2; i >= 0; i--) {
                        Vector3 toEnd = end.position - joints[i].position;
                        Vector3 toTarget = target.position - joints[i].position;
                        if (toEnd.sqrMagnitude < 1e-10f || toTarget.sqrMagnitude < 1e-10f) continue;
                        joints[i].rotation = Quaternion.FromToRotation(toEnd, toTarget) * joints[i].rotation;
                    }
                }
                if (weight < 1)
                    for (int i = 0; i < n; i++) joints[i].localRotation = Quaternion.Slerp(ownPose[i], joints[i].localRotation, weight);
            }
            solvedPose = new Quaternion[n];
            for (int i = 0; i < n; i++) solvedPose[i] = joints[i].localRotation;
        }

        // The chain's own pose is what it was before the last solve, as long as nothing else has
        // turned the joints since; otherwise the joints' current pose is the chain's own.
        void RestoreOwnPose() {
            if (solvedPose == null || solvedPose.Length != joints.Length) return;
            for (int i = 0; i < joints.Length; i++)
                if (joints[i].localRotation != solvedPose[i]) return;
            for (int i = 0; i < joints.Length; i++) joints[i].localRotation = ownPose[i];
        }
    }
}
