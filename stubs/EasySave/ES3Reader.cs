// Stand-in for the Easy Save 3 package: ES3Reader, on a stream that an ES3Writer wrote. Inside a
// component's data, Properties gives each property's name in turn; the caller then reads the
// value (ReadProperty) or Skip()s it, and a value left unread is skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public sealed class ES3Reader : IDisposable {
    internal BinaryReader reader;

    // State of the component being read: whether its end mark is still ahead, and whether the
    // value of the property last named is still unread.
    bool objectOpen;
    bool valuePending;

    public ES3Reader(Stream stream) {
        reader = new BinaryReader(stream, Encoding.UTF8, true);
    }

    public T Read<T>() {
        ES3Type type = ES3TypeManager.GetES3Type(typeof(T));
        if (type == null) throw new NotSupportedException("Easy Save: no ES3Type for " + typeof(T).FullName + ".");
        object value = ReadValue<T>(type);
        return value == null ? default : (T)value;
    }

    public void ReadInto<T>(T obj) {
        ES3Type type = ES3TypeManager.GetES3Type(obj.GetType());
        if (type == null) throw new NotSupportedException("Easy Save: no ES3Type for " + obj.GetType().FullName + ".");
        if (reader.ReadBoolean()) type.ReadInto<T>(this, obj);
    }

    public IEnumerable<string> Properties {
        get {
            while (objectOpen) {
                if (valuePending) Skip();
                if (reader.ReadByte() == 0) {
                    objectOpen = false;
                    yield break;
                }
                string name = reader.ReadString();
                valuePending = true;
                yield return name;
            }
        }
    }

    public T ReadProperty<T>() {
        TakePendingValue();
        reader.ReadInt32();
        return Read<T>();
    }

    public void Skip() {
        TakePendingValue();
        reader.ReadBytes(reader.ReadInt32());
    }

    public void Dispose() {
        reader.Dispose();
    }

    internal object ReadValue<T>(ES3Type type) => reader.ReadBoolean() ? type.Read<T>(this) : null;

    internal object BeginObject() {
        object outer = new bool[] { objectOpen, valuePending };
        objectOpen = true;
        valuePending = false;
        return outer;
    }

    // Skips what the component's type left unread, then returns to the enclosing component.
    internal void EndObject(object outer) {
        foreach (string unread in Properties) { }
        var state = (bool[])outer;
        objectOpen = state[0];
        valuePending = state[1];
    }

    void TakePendingValue() {
        if (!valuePending) throw new InvalidOperationException("Easy Save: no property value to read here.");
        valuePending = false;
    }
}
