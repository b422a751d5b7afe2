// Stand-in for the Easy Save 3 package: ES3Type (how one type is written and read), ES3ComponentType,
// ES3ArrayType, ES3PropertiesAttribute and ES3TypeManager, which finds every ES3Type subclass by
// reflection, in this assembly and in those that use it (array types last, after the element types
// they take), and keys it by the type its constructor declares.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class)]
public sealed class ES3PropertiesAttribute : Attribute {
    readonly string[] members;
    public ES3PropertiesAttribute(params string[] members) { this.members = members; }
}

public abstract class ES3Type {
    public readonly Type type;

    protected ES3Type(Type type) { this.type = type; }

    public abstract void Write(object obj, ES3Writer writer);
    public abstract object Read<T>(ES3Reader reader);

    // Reads into an existing object; only types that override it can do so.
    public virtual void ReadInto<T>(ES3Reader reader, object obj) {
        throw new NotSupportedException("Easy Save: " + GetType().Name + " cannot read into an existing " + type.Name + ".");
    }
}

// A component is written as its properties (see ES3Writer.WriteProperty) and an end mark.
public abstract class ES3ComponentType : ES3Type {
    protected ES3ComponentType(Type type) : base(type) { }

    public override void Write(object obj, ES3Writer writer) {
        WriteComponent(obj, writer);
        writer.EndObject();
    }

    // With no object to read into, the component is added to a new GameObject.
    public override object Read<T>(ES3Reader reader) {
        Component component = new GameObject(type.Name).AddComponent(type);
        ReadInto<T>(reader, component);
        return component;
    }

    public override void ReadInto<T>(ES3Reader reader, object obj) {
        object outer = reader.BeginObject();
        ReadComponent<T>(reader, obj);
        reader.EndObject(outer);
    }

    protected abstract void WriteComponent(object obj, ES3Writer writer);
    protected abstract void ReadComponent<T>(ES3Reader reader, object obj);
}

// An array is written as its length and each element (a presence flag, then the element's data).
public class ES3ArrayType : ES3Type {
    readonly ES3Type elementType;

    public ES3ArrayType(Type type, ES3Type elementType) : base(type) { this.elementType = elementType; }

    ES3Type Element {
        get {
            ES3Type t = elementType ?? ES3TypeManager.GetES3Type(type.GetElementType());
            if (t == null) throw new NotSupportedException("Easy Save: no ES3Type for " + type.GetElementType().FullName + ".");
            return t;
        }
    }

    public override void Write(object obj, ES3Writer writer) {
        var array = (Array)obj;
        writer.writer.Write(array.Length);
        foreach (object item in array) writer.WriteValue(Element, item);
    }

    public override object Read<T>(ES3Reader reader) {
        int count = reader.reader.ReadInt32();
        Array array = Array.CreateInstance(type.GetElementType(), count);
        for (int i = 0; i < count; i++) array.SetValue(reader.ReadValue<object>(Element), i);
        return array;
    }
}

public static class ES3TypeManager {
    static readonly object gate = new object();
    static Dictionary<Type, ES3Type> byType;

    public static ES3Type GetES3Type(Type type) {
        if (type == null) return null;
        lock (gate) {
            Ensure();
            if (byType.TryGetValue(type, out ES3Type t)) return t;
            // Only a one-dimensional array of a known element type gets an ES3Type made on demand,
            // and any other type without one gives null in this stub; Easy Save 3 itself also
            // makes types for lists and dictionaries, and saves other classes by reflection.
            if (!type.IsArray || type.GetArrayRank() != 1) return null;
            ES3Type element = GetES3Type(type.GetElementType());
            if (element == null) return null;
            return byType[type] = new ES3ArrayType(type, element);
        }
    }

    static void Ensure() {
        if (byType != null) return;
        byType = new Dictionary<Type, ES3Type>();
        // The built-in values are written here as raw binary, unlike Easy Save 3, which writes
        // JSON by default (a Vector3, for example, as an object with x, y and z fields).
        BuiltIn<bool>((w, v) => w.Write(v), r => r.ReadBoolean());
        BuiltIn<int>((w, v) => w.Write(v), r => r.ReadInt32());
        BuiltIn<float>((w, v) => w.Write(v), r => r.ReadSingle());
        BuiltIn<string>((w, v) => w.Write(v), r => r.ReadString());
        BuiltIn<Vector3>((w, v) => { w.Write(v.x); w.Write(v.y); w.Write(v.z); }, r => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()));
        BuiltIn<Quaternion>((w, v) => { w.Write(v.x); w.Write(v.y); w.Write(v.z); w.Write(v.w); }, r => new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()));
        AppDomain.CurrentDomain.AssemblyLoad += (s, e) => { lock (gate) Register(e.LoadedAssembly); };
        foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) Register(asm);
    }

    static void BuiltIn<T>(Action<BinaryWriter, T> write, Func<BinaryReader, T> read) {
        byType[typeof(T)] = new ES3BuiltInType(typeof(T), (w, v) => write(w, (T)v), r => read(r));
    }

    static void Register(Assembly asm) {
        Assembly own = typeof(ES3Type).Assembly;
        if (asm != own && !asm.GetReferencedAssemblies().Any(n => n.Name == own.GetName().Name)) return;
        var found = ES2TypeManager.TypesOf(asm)
            .Where(t => !t.IsAbstract && !t.ContainsGenericParameters && typeof(ES3Type).IsAssignableFrom(t)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            .OrderBy(t => typeof(ES3ArrayType).IsAssignableFrom(t) ? 1 : 0);
        foreach (Type t in found) {
            ES3Type instance;
            try {
                instance = (ES3Type)Activator.CreateInstance(t, true);
            } catch (Exception e) {
                Debug.LogWarning("Easy Save: could not create " + t.FullName + ": " + (e.InnerException ?? e).Message);
                continue;
            }
            if (byType.TryGetValue(instance.type, out ES3Type existing) && !(existing is ES3BuiltInType)) continue;
            byType[instance.type] = instance;
        }
    }
}

internal sealed class ES3BuiltInType : ES3Type {
    readonly Action<BinaryWriter, object> write;
    readonly Func<BinaryReader, object> read;

    public ES3BuiltInType(Type type, Action<BinaryWriter, object> write, Func<BinaryReader, object> read) : base(type) {
        this.write = write;
        this.read = read;
    }

    public override void Write(object obj, ES3Writer writer) => write(writer.writer, obj);
    public override object Read<T>(ES3Reader reader) => read(reader.reader);
}
