// Stand-in for the Easy Save 2 package: ES2Type (how one type is written and read), ES2TypeManager
// (finds every ES2Type subclass by reflection, in this assembly and in those that use it, and keys
// it by the type its constructor declares and by its hash) and the built-in types for the values
// the game saves (ES2_float and the internal ones below).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public abstract class ES2Type {
    public readonly Type type;
    // Stable across runs: computed from the handled type's full name.
    public readonly int hash;
    public byte key;

    protected ES2Type(Type type) {
        this.type = type;
        hash = ES2TypeManager.HashOf(type);
    }

    public abstract void Write(object data, ES2Writer writer);
    public abstract object Read(ES2Reader reader);

    // Reads into an existing object; only types that override it can do so.
    public virtual void Read(ES2Reader reader, object obj) {
        throw new NotSupportedException("Easy Save: " + GetType().Name + " cannot read into an existing " + type.Name + ".");
    }
}

public static class ES2TypeManager {
    static readonly object gate = new object();
    static Dictionary<Type, ES2Type> byType;
    static Dictionary<int, ES2Type> byHash;

    public static ES2Type GetES2Type(Type type) {
        if (type == null) return null;
        lock (gate) {
            Ensure();
            return byType.TryGetValue(type, out ES2Type t) ? t : null;
        }
    }

    public static ES2Type GetES2Type(int hash) {
        lock (gate) {
            Ensure();
            return byHash.TryGetValue(hash, out ES2Type t) ? t : null;
        }
    }

    internal static int HashOf(Type type) {
        // FNV-1a over the type's full name.
        unchecked {
            uint h = 2166136261;
            foreach (char c in type.FullName ?? type.Name) { h ^= c; h *= 16777619; }
            return (int)h;
        }
    }

    /// <summary>
    /// Types are found here by scanning assemblies, unlike Easy Save 2, which fills its type list
    /// from the ES2Init class that its editor generates.
    /// </summary>
    static void Ensure() {
        if (byType != null) return;
        byType = new Dictionary<Type, ES2Type>();
        byHash = new Dictionary<int, ES2Type>();
        AppDomain.CurrentDomain.AssemblyLoad += (s, e) => { lock (gate) Register(e.LoadedAssembly); };
        // The stand-in's own types first, so that a type of the game for the same handled type replaces it.
        Register(typeof(ES2Type).Assembly);
        foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            if (asm != typeof(ES2Type).Assembly) Register(asm);
    }

    static void Register(Assembly asm) {
        Assembly own = typeof(ES2Type).Assembly;
        if (asm != own && !asm.GetReferencedAssemblies().Any(n => n.Name == own.GetName().Name)) return;
        foreach (Type t in TypesOf(asm)) {
            if (t.IsAbstract || t.ContainsGenericParameters || !typeof(ES2Type).IsAssignableFrom(t)) continue;
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) continue;
            ES2Type instance;
            try {
                instance = (ES2Type)Activator.CreateInstance(t, true);
            } catch (Exception e) {
                Debug.LogWarning("Easy Save: could not create " + t.FullName + ": " + (e.InnerException ?? e).Message);
                continue;
            }
            bool builtIn = asm == own;
            if (!builtIn && byType.TryGetValue(instance.type, out ES2Type existing) && existing.GetType().Assembly != own) continue;
            if (byType.TryGetValue(instance.type, out ES2Type replaced)) byHash.Remove(replaced.hash);
            byType[instance.type] = instance;
            byHash[instance.hash] = instance;
        }
    }

    internal static IEnumerable<Type> TypesOf(Assembly asm) {
        try {
            return asm.GetTypes();
        } catch (ReflectionTypeLoadException e) {
            return e.Types.Where(t => t != null);
        }
    }
}

public sealed class ES2_float : ES2Type {
    public ES2_float() : base(typeof(float)) { }
    public override void Write(object data, ES2Writer writer) => writer.writer.Write((float)data);
    public override object Read(ES2Reader reader) => reader.reader.ReadSingle();
}

internal sealed class ES2_int : ES2Type {
    public ES2_int() : base(typeof(int)) { }
    public override void Write(object data, ES2Writer writer) => writer.writer.Write((int)data);
    public override object Read(ES2Reader reader) => reader.reader.ReadInt32();
}

internal sealed class ES2_long : ES2Type {
    public ES2_long() : base(typeof(long)) { }
    public override void Write(object data, ES2Writer writer) => writer.writer.Write((long)data);
    public override object Read(ES2Reader reader) => reader.reader.ReadInt64();
}

internal sealed class ES2_bool : ES2Type {
    public ES2_bool() : base(typeof(bool)) { }
    public override void Write(object data, ES2Writer writer) => writer.writer.Write((bool)data);
    public override object Read(ES2Reader reader) => reader.reader.ReadBoolean();
}

internal sealed class ES2_string : ES2Type {
    public ES2_string() : base(typeof(string)) { }
    public override void Write(object data, ES2Writer writer) {
        writer.writer.Write(data != null);
        if (data != null) writer.writer.Write((string)data);
    }
    public override object Read(ES2Reader reader) => reader.reader.ReadBoolean() ? reader.reader.ReadString() : null;
}

internal sealed class ES2_Vector3 : ES2Type {
    public ES2_Vector3() : base(typeof(Vector3)) { }
    public override void Write(object data, ES2Writer writer) {
        var v = (Vector3)data;
        writer.writer.Write(v.x);
        writer.writer.Write(v.y);
        writer.writer.Write(v.z);
    }
    public override object Read(ES2Reader reader) => new Vector3(reader.reader.ReadSingle(), reader.reader.ReadSingle(), reader.reader.ReadSingle());
}

internal sealed class ES2_Quaternion : ES2Type {
    public ES2_Quaternion() : base(typeof(Quaternion)) { }
    public override void Write(object data, ES2Writer writer) {
        var q = (Quaternion)data;
        writer.writer.Write(q.x);
        writer.writer.Write(q.y);
        writer.writer.Write(q.z);
        writer.writer.Write(q.w);
    }
    public override object Read(ES2Reader reader) => new Quaternion(reader.reader.ReadSingle(), reader.reader.ReadSingle(), reader.reader.ReadSingle(), reader.reader.ReadSingle());
}
