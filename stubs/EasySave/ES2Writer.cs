// Stand-in for the Easy Save 2 package: ES2Writer. Values written under a tag are kept until Save,
// which replaces everything stored under the writer's id with the tags written; a writer disposed
// without Save stores nothing. The raw BinaryWriter `writer` is what the game's ES2Types write to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public sealed class ES2Writer : IDisposable {
    public BinaryWriter writer;

    readonly string id;
    readonly ES2Settings settings;
    readonly Dictionary<string, byte[]> tags = new Dictionary<string, byte[]>();
    bool disposed;

    ES2Writer(string id, ES2Settings settings) {
        this.id = id;
        this.settings = settings ?? new ES2Settings();
        // Values written without a tag outside of a tagged write belong to no tag and are not stored.
        writer = new BinaryWriter(new MemoryStream());
    }

    public static ES2Writer Create(string id, ES2Settings settings) => new ES2Writer(id, settings);

    public void Write<T>(T param, string tag) {
        CheckOpen();
        BinaryWriter outer = writer;
        var buffer = new MemoryStream();
        writer = new BinaryWriter(buffer);
        try {
            WriteElement(typeof(T), param);
            writer.Flush();
            tags[tag] = buffer.ToArray();
        } finally {
            writer = outer;
        }
    }

    public void Write<T>(T param) {
        CheckOpen();
        WriteElement(typeof(T), param);
    }

    public void Save() {
        CheckOpen();
        ES2Storage.Store(id, settings, ES2Storage.Pack(tags));
    }

    public void Dispose() {
        disposed = true;
    }

    void CheckOpen() {
        if (disposed) throw new ObjectDisposedException("ES2Writer", "Easy Save: the writer for '" + id + "' is disposed.");
    }

    // A value whose declared type is object carries its own type's name (empty for null).
    void WriteElement(Type declared, object value) {
        if (declared == typeof(object)) {
            if (value == null) {
                writer.Write("");
                return;
            }
            writer.Write(value.GetType().AssemblyQualifiedName);
            declared = value.GetType();
        }
        WriteValue(declared, value);
    }

    void WriteValue(Type type, object value) {
        if (type.IsArray) {
            WriteSequence(type.GetElementType(), (IList)value);
        } else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
            WriteSequence(type.GetGenericArguments()[0], (IList)value);
        } else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
            var dictionary = (IDictionary)value;
            if (dictionary == null) {
                writer.Write(-1);
                return;
            }
            Type[] args = type.GetGenericArguments();
            writer.Write(dictionary.Count);
            foreach (DictionaryEntry entry in dictionary) {
                WriteElement(args[0], entry.Key);
                WriteElement(args[1], entry.Value);
            }
        } else {
            // A declared type without an ES2Type (e.g. Component) is written with its value's own type.
            ES2Type es2Type = ES2TypeManager.GetES2Type(type) ?? (value == null ? null : ES2TypeManager.GetES2Type(value.GetType()));
            if (es2Type == null) throw new NotSupportedException("Easy Save: no ES2Type for " + (value == null ? type : value.GetType()).FullName + ".");
            es2Type.Write(value, this);
        }
    }

    void WriteSequence(Type elementType, IList list) {
        if (list == null) {
            writer.Write(-1);
            return;
        }
        writer.Write(list.Count);
        foreach (object item in list) WriteElement(elementType, item);
    }
}
