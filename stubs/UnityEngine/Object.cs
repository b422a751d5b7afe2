// Stand-in for UnityEngine.Object: names, instance ids, the destroyed-equals-null rule,
// Instantiate (clones a hierarchy with its components' fields), Destroy, DontDestroyOnLoad
// and the FindObjectOfType family.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52, HideAndDontSave = 61 }

    public class Object {
        static int nextId;
        internal readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags { get; set; }

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => instanceId;

        public static implicit operator bool(Object o) => o is object && !o.destroyed;
        public static bool operator ==(Object a, Object b) {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null, null, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, null, null, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, position, rotation, true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, position, rotation, true);
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, null, null, true);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, position, rotation, true);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) {
            if (!obj) return;
            if (t > 0) UnityStandIn.Engine.Later(t, () => Destroy(obj));
            else UnityStandIn.Engine.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Called on a child, this stub marks the child's root to persist, where Unity warns
            // that this works only for root GameObjects.
            if (go) go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) {
            var found = new List<Object>();
            foreach (GameObject go in UnityStandIn.Engine.LiveObjects()) {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    /// <summary>Makes Instantiate's copies: the hierarchy, each component's fields, and references
    /// that point inside the original pointed at their counterparts in the copy.</summary>
    static class Cloner {
        public static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays) {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null) {
                var copy = (Object)CreateInstance(original.GetType());
                CopyFields(original, copy, new Dictionary<object, object>(), false);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var created = new List<(Component src, Component dst)>();
            UnityStandIn.Engine.Suspend();
            GameObject clone;
            try {
                clone = CloneObject(sourceGo, map, created);
                clone.name = sourceGo.name + "(Clone)";
                Transform t = clone.transform;
                if (parent != null) t.SetParent(parent, false);
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
                else if (parent != null && worldPositionStays) { t.position = sourceGo.transform.position; t.rotation = sourceGo.transform.rotation; }
                foreach (var (src, dst) in created) CopyFields(src, dst, map, false);
            } finally {
                UnityStandIn.Engine.Resume();
            }
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<object, object> map, List<(Component, Component)> created) {
            var go = new GameObject(src.name);
            map[src] = go;
            go.layer = src.layer;
            go.tag = src.tag;
            go.selfActive = src.selfActive;
            Transform st = src.transform, dt = go.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            map[st] = dt;
            foreach (Component c in src.components) {
                if (c is Transform) continue;
                Component copy = go.AttachComponent(c.GetType());
                UnityStandIn.Engine.ComponentAdded(copy);
                map[c] = copy;
                created.Add((c, copy));
            }
            foreach (Transform child in st.children.ToArray()) {
                GameObject childCopy = CloneObject(child.gameObject, map, created);
                childCopy.transform.SetParent(dt, false);
            }
            return go;
        }

        internal static object CreateInstance(Type type) {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool allFields, int depth = 0) {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
                bool own = t.Assembly == typeof(Object).Assembly;
                if (t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!own && !allFields && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsNotSerialized || f.IsInitOnly)) continue;
                    if (f.IsInitOnly && own) continue;
                    object value = f.GetValue(src);
                    if (value != null && !IsSerialized(value.GetType(), own)) continue;
                    f.SetValue(dst, Remap(value, map, depth));
                }
            }
            if (src is Behaviour sb) ((Behaviour)dst).enabledFlag = sb.enabledFlag;
        }

        // Values, strings, engine objects, arrays and lists are copied; a plain [Serializable] class
        // of the game's is copied field by field, as the engine's serializer does.
        static bool IsSerialized(Type t, bool own) {
            // Any array or List<> counts here, nested ones too, so a jagged array or a list of
            // lists is copied into the clone, where Unity's serializer skips such fields.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray) return true;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
            return !own && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static object Remap(object value, Dictionary<object, object> map, int depth) {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (value is Array a) {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map, depth));
                return copy;
            }
            if (value.GetType().IsValueType || depth > 8 || !value.GetType().IsSerializable || value is Delegate) return value;
            object clone = CreateInstance(value.GetType());
            CopyFields(value, clone, map, true, depth + 1);
            return clone;
        }

    }
}
