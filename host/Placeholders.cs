// Fills a new scene object's empty inspector fields as the scene file would have set them, with
// blank placeholders: a new GameObject (inactive, as a scene's panels are until the code shows
// them), a component of the field's type on a new object, or a new asset. Arrays, lists, strings
// and plain serializable classes get empty values, as Unity's deserialisation gives them.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Host {
    public static class Placeholders {
        public static void Fill(Component component) => Fill(component, 0);

        static void Fill(Component component, int depth) {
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
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType) return Activator.CreateInstance(type);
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
