// Stand-in for UnityEngine.AI: the whole floor counts as nav mesh. A NavMeshAgent moves its
// transform straight toward its destination at its speed each frame and turns to face the way
// it goes; paths are the straight line from start to end.
using UnityEngine;

namespace UnityEngine.AI {
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public struct NavMeshHit {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public class NavMeshPath {
        Vector3[] points = new Vector3[0];
        public Vector3[] corners => (Vector3[])points.Clone();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        internal void Set(Vector3 from, Vector3 to) { points = new[] { from, to }; status = NavMeshPathStatus.PathComplete; }
    }

    public static class NavMesh {
        public const int AllAreas = -1;
        /// <summary>
        /// Always hits at the source position, ignoring maxDistance and areaMask; Unity returns
        /// false when no nav mesh lies within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) {
            hit = new NavMeshHit { position = sourcePosition, distance = 0, hit = true };
            return true;
        }
        /// <summary>
        /// Always succeeds with a straight two-corner path; Unity routes along the mesh and returns
        /// false when no path exists.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path) {
            path.Set(sourcePosition, targetPosition);
            return true;
        }
    }

    public class NavMeshAgent : Behaviour {
        Vector3 target;
        bool pathSet;
        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        public bool autoBraking { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 desiredVelocity => hasPath && !isStopped ? (target - transform.position).normalized * speed : Vector3.zero;
        /// <summary>
        /// True whenever the agent is active, unlike Unity, which also needs the agent placed on a
        /// nav mesh.
        /// </summary>
        public bool isOnNavMesh => isActiveAndEnabled;
        public bool pathPending => false;
        public bool hasPath => pathSet;
        public Vector3 destination { get => pathSet ? target : transform.position; set => SetDestination(value); }
        public NavMeshPath path {
            get { var p = new NavMeshPath(); if (pathSet) p.Set(transform.position, target); return p; }
            set => SetPath(value);
        }

        public bool SetDestination(Vector3 d) {
            if (!isActiveAndEnabled) {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            target = d;
            pathSet = true;
            return true;
        }
        public bool SetPath(NavMeshPath p) {
            Vector3[] c = p.corners;
            if (c.Length == 0) return false;
            return SetDestination(c[c.Length - 1]);
        }
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath p) => NavMesh.CalculatePath(transform.position, targetPosition, areaMask, p);
        public void ResetPath() { pathSet = false; velocity = Vector3.zero; }
        public void Move(Vector3 offset) => transform.position += offset;
        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        /// <summary>
        /// Moves at full speed at once; acceleration, radius and obstacle avoidance are not used
        /// here, unlike Unity.
        /// </summary>
        void Update() {
            if (!pathSet || isStopped || !updatePosition) { velocity = Vector3.zero; return; }
            Vector3 pos = transform.position;
            Vector3 to = new Vector3(target.x, pos.y, target.z) - pos;
            float remaining = to.magnitude;
            if (remaining <= Mathf.Max(stoppingDistance, 0.001f)) {
                velocity = Vector3.zero;
                if (remaining <= 0.001f) pathSet = false;
                return;
            }
            float step = Mathf.Min(speed * Time.deltaTime, remaining - (autoBraking ? stoppingDistance : 0));
            if (step <= 0) { velocity = Vector3.zero; return; }
            velocity = Time.deltaTime > 0 ? to / remaining * speed : Vector3.zero;
            transform.position = pos + to / remaining * step;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(to);
        }
    }

    public class NavMeshObstacle : Behaviour {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }
}
