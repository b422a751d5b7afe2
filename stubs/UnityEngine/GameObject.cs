// Stand-in for UnityEngine.GameObject: active state, layer, tag, components, Find and CreatePrimitive.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool persistent;
        internal bool asset;
        internal Scene ownScene;
        readonly Transform ownTransform;

        public int layer { get; set; }
        /// <summary>
        /// Any string can be assigned as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) {
            this.name = name;
            ownScene = SceneManager.GetActiveScene();
            // Every object here gets a RectTransform as its transform, unlike Unity, where a new
            // GameObject gets a plain Transform.
            ownTransform = (Transform)AttachComponent(typeof(RectTransform));
            UnityStandIn.Engine.Register(this);
        }
        public GameObject(string name, params Type[] components) : this(name) {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => ownTransform;
        public GameObject gameObject => this;
        public Scene scene => transform.root.gameObject.persistent ? UnityStandIn.Engine.DontDestroyScene : transform.root.gameObject.ownScene;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsAsset => transform.root.gameObject.asset;

        public void SetActive(bool value) {
            if (selfActive == value) return;
            var before = UnityStandIn.Engine.Snapshot(this);
            selfActive = value;
            UnityStandIn.Engine.ActivationChanged(before);
        }

        public bool CompareTag(string t) => tag == t;

        internal Component AttachComponent(Type type) {
            var c = (Component)Cloner.CreateInstance(type);
            c.owner = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            if (type == typeof(Transform)) return transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            Component c = AttachComponent(type);
            UnityStandIn.Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type, false).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
            var found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found) {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform.children) Collect(child.gameObject, type, includeInactive, found);
        }
        public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) {
            var found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }

        /// <summary>
        /// The options argument is ignored, so a message with no receiver passes silently, unlike
        /// Unity, which logs an error under RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) UnityStandIn.Engine.Call(mb, methodName, value);
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            SendMessage(methodName, value, options);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.BroadcastMessage(methodName, value, options);
        }

        public static GameObject Find(string name) {
            if (name.Contains("/")) {
                string[] parts = name.TrimStart('/').Split('/');
                GameObject root = UnityStandIn.Engine.LiveObjects().FirstOrDefault(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]);
                Transform found = root?.transform.Find(string.Join("/", parts.Skip(1)));
                return parts.Length == 1 ? root : found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
            }
            return UnityStandIn.Engine.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindGameObjectWithTag(string tag) => UnityStandIn.Engine.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        public static GameObject CreatePrimitive(PrimitiveType type) {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            switch (type) {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
                // Cylinder, Plane and Quad all get a BoxCollider in this stub, while in Unity a
                // Cylinder gets a CapsuleCollider and a Plane or Quad a MeshCollider.
                default: go.AddComponent<BoxCollider>(); break;
            }
            return go;
        }
    }
}
