// Stand-in for the Easy Save 2 package: ES2Reader. Reads the tags that an ES2Writer saved under an
// id (nothing saved reads as no tags). The raw BinaryReader `reader` is what the game's ES2Types
// read from.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public sealed class ES2Reader : IDisposable {
    public BinaryReader reader;

    readonly string id;
    readonly Dictionary<string, long> offsets;

    ES2Reader(string id, byte[] bytes) {
        this.id = id;
        reader = new BinaryReader(new MemoryStream(bytes ?? ES2Storage.Pack(new Dictionary<string, byte[]>())));
        offsets = ES2Storage.Index(reader);
    }

    public static ES2Reader Create(string id, ES2Settings settings) => new ES2Reader(id, ES2Storage.Load(id, settings ?? new ES2Settings()));

    public bool TagExists(string tag) => offsets.ContainsKey(tag);

    public T Read<T>(string tag) {
        Seek(tag);
        return (T)ReadElement(typeof(T));
    }

    public T Read<T>() => (T)ReadElement(typeof(T));

    // Reads the data that `type` wrote into the existing object `obj`.
    public T Read<T>(ES2Type type, object obj) {
        type.Read(this, obj);
        return (T)obj;
    }

    public T[] ReadArray<T>(ES2Type type) {
        int count = reader.ReadInt32();
        if (count < 0) return null;
        var array = new T[count];
        for (int i = 0; i < count; i++) array[i] = (T)type.Read(this);
        return array;
    }

    public List<T> ReadList<T>(string tag) {
        Seek(tag);
        return (List<T>)ReadValue(typeof(List<T>));
    }

    public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>(string tag) {
        Seek(tag);
        return (Dictionary<TKey, TValue>)ReadValue(typeof(Dictionary<TKey, TValue>));
    }

    public void Dispose() {
        reader.Dispose();
    }

    void Seek(string tag) {
        if (!offsets.TryGetValue(tag, out long offset))
            throw new InvalidOperationException("Easy Save: no tag '" + tag + "' saved under '" + id + "'.");
        reader.BaseStream.Position = offset;
    }

    object ReadElement(Type declared) {
        if (declared == typeof(object)) {
            string name = reader.ReadString();
            if (name.Length == 0) return null;
            declared = ResolveType(name);
        }
        return ReadValue(declared);
    }

    object ReadValue(Type type) {
        if (type.IsArray) {
            Type elementType = type.GetElementType();
            int count = reader.ReadInt32();
            if (count < 0) return null;
            Array array = Array.CreateInstance(elementType, count);
            for (int i = 0; i < count; i++) array.SetValue(ReadElement(elementType), i);
            return array;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
            Type elementType = type.GetGenericArguments()[0];
            int count = reader.ReadInt32();
            if (count < 0) return null;
            var list = (IList)Activator.CreateInstance(type);
            for (int i = 0; i < count; i++) list.Add(ReadElement(elementType));
            return list;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
            Type[] args = type.GetGenericArguments();
            int count = reader.ReadInt32();
            if (count < 0) return null;
            var dictionary = (IDictionary)Activator.CreateInstance(type);
            for (int i = 0; i < count; i++) {
                object key = ReadElement(args[0]);
                dictionary[key] = ReadElement(args[1]);
            }
            return dictionary;
        }
        ES2Type es2Type = ES2TypeManager.GetES2Type(type);
        if (es2Type == null) throw new NotSupportedException("Easy Save: no ES2Type for " + type.FullName + ".");
        return es2Type.Read(this);
    }

    static Type ResolveType(string assemblyQualifiedName) {
        Type type = Type.GetType(assemblyQualifiedName, false);
        if (type != null) return type;
        // Without the assembly part: up to the first comma outside the generic arguments' brackets.
        int depth = 0, end = assemblyQualifiedName.Length;
        for (int i = 0; i < assemblyQualifiedName.Length && end == assemblyQualifiedName.Length; i++) {
            char c = assemblyQualifiedName[i];
            if (c == '[') depth++;
            else if (c == ']') depth--;
            else if (c == ',' && depth == 0) end = i;
        }
        string fullName = assemblyQualifiedName.Substring(0, end).Trim();
        type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false)).FirstOrDefault(t => t != null);
        if (type == null) throw new InvalidOperationException("Easy Save: unknown saved type " + assemblyQualifiedName + ".");
        return type;
    }
}
