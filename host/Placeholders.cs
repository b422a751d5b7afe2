// Fills a new scene object's empty inspector fields as the scene file would have set them, with
// blank placeholders: a new GameObject (inactive, as a scene's panels are until the code shows
// them; a field named ...Prefab gets an empty prefab), a component of the field's type on a new object, or a new asset. Arrays, lists, strings
// and plain serializable classes get empty values, as Unity's deserialisation gives them. A blank
// object also holds the engine components that its script looks up on it with GetComponent (a collider,
// an animator, an image...), as the object the script was made for does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityStandIn;

namespace Host {
    public static class Placeholders {
        public static void Fill(Component component) => Fill(component, 0);

        /// <summary>An array of blank placeholders, for a field the scripts index by number.</summary>
        public static T[] Array<T>(Transform parent, string name, int count) {
            var items = new T[count];
            for (int i = 0; i < count; i++) items[i] = (T)Make(typeof(T), name + i, parent, 0);
            return items;
        }

        static void Fill(Component component, int depth) {
            AddLookedUpComponents(component);
            // A saved object has its id in the scene; a blank one is named by where it stands.
            if (component is ObjectBase saved && string.IsNullOrEmpty(saved.ObjectID)) saved.ObjectID = Path(component.transform) + "/" + component.GetType().Name;
            for (Type t = component.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsNotSerialized || f.IsInitOnly) continue;
                    if (f.GetValue(component) is object existing && !(existing is UnityEngine.Object o && !o)) continue;
                    object value = Make(f.FieldType, f.Name, component.transform, depth);
                    if (value != null) f.SetValue(component, value);
                }
            }
        }

        static object Make(Type type, string name, Transform parent, int depth) {
            if (type == typeof(string)) return "";
            if (type.IsArray) return System.Array.CreateInstance(type.GetElementType(), 0);
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType) return Activator.CreateInstance(type);
            if (type == typeof(GameObject) && name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase)) return Engine.Prefab(name);
            if (type == typeof(GameObject)) {
                var go = new GameObject(name);
                go.transform.SetParent(parent, false);
                go.SetActive(false);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type)) {
                if (type.IsAbstract || depth > 2) return null;
                var go = new GameObject(name);
                go.transform.SetParent(parent, false);
                if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
                if (typeof(UnityEngine.UI.Selectable).IsAssignableFrom(type)) go.AddComponent<UnityEngine.UI.Image>();
                Component c = go.AddComponent(type);
                Fill(c, depth + 1);
                return c;
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type)) {
                if (type.IsAbstract) return null;
                var asset = (UnityEngine.Object)New(type);
                asset.name = name;
                return asset;
            }
            if (type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type)) return New(type);
            return null;
        }

        static readonly Dictionary<Type, List<Type>> lookedUp = new Dictionary<Type, List<Type>>();

        static void AddLookedUpComponents(Component component) {
            foreach (Type t in LookedUp(component.GetType()))
                if (component.GetComponent(t) == null) component.gameObject.AddComponent(Concrete(t));
        }

        static Type Concrete(Type t) => t == typeof(Collider) ? typeof(BoxCollider) : t == typeof(Renderer) ? typeof(MeshRenderer)
            : t == typeof(UnityEngine.UI.Graphic) || t == typeof(UnityEngine.UI.MaskableGraphic) ? typeof(UnityEngine.UI.Image) : t;

        /// <summary>The engine component types that the script's own methods look up on its own object with GetComponent<T>.</summary>
        static List<Type> LookedUp(Type script) {
            if (lookedUp.TryGetValue(script, out List<Type> found)) return found;
            found = new List<Type>();
            for (Type t = script; t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType) {
                foreach (MethodBase m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Cast<MethodBase>().Concat(t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))) {
                    byte[] il = m.GetMethodBody()?.GetILAsByteArray();
                    if (il == null) continue;
                    for (int i = 1; i + 4 < il.Length; i++) {
                        // Only a call on the script itself (this, ldarg.0, just before it): a component looked up on another object is not added here.
                        if (il[i] != OpCodes.Call.Value && il[i] != OpCodes.Callvirt.Value || m.IsStatic || il[i - 1] != OpCodes.Ldarg_0.Value) continue;
                        MethodBase called;
                        try { called = t.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1)); } catch (ArgumentException) { continue; }
                        if (called is MethodInfo mi && mi.IsGenericMethod && mi.Name == "GetComponent" && mi.DeclaringType == typeof(Component)) {
                            Type c = mi.GetGenericArguments()[0];
                            if (typeof(Component).IsAssignableFrom(c) && c.Assembly == typeof(Component).Assembly && c != typeof(Transform)
                                && (!Concrete(c).IsAbstract) && !found.Contains(c)) found.Add(c);
                        }
                    }
                }
            }
            return lookedUp[script] = found;
        }

        static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

        static object New(Type type) {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) return ctor.Invoke(null);
            foreach (ConstructorInfo c in type.GetConstructors()) {
                ParameterInfo[] ps = c.GetParameters();
                var args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++) args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
                return c.Invoke(args);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
