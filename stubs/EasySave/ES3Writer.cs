// Stand-in for the Easy Save 3 package: ES3Writer, on a stream, in this stand-in's own binary
// format. Every value goes with a presence flag; a property is its name and its value's length
// and data, so that a reader can skip it.
using System;
using System.IO;
using System.Text;

public sealed class ES3Writer : IDisposable {
    internal BinaryWriter writer;

    public ES3Writer(Stream stream) {
        writer = new BinaryWriter(stream, Encoding.UTF8, true);
    }

    // Written with the ES3Type of T, or of the value's own type when T has none.
    public void Write<T>(T value) {
        if (value == null) {
            writer.Write(false);
            return;
        }
        ES3Type type = ES3TypeManager.GetES3Type(typeof(T)) ?? ES3TypeManager.GetES3Type(value.GetType());
        if (type == null) throw new NotSupportedException("Easy Save: no ES3Type for " + value.GetType().FullName + ".");
        WriteValue(type, value);
    }

    public void WriteProperty<T>(string name, T value) {
        writer.Write((byte)1);
        writer.Write(name);
        BinaryWriter outer = writer;
        var buffer = new MemoryStream();
        writer = new BinaryWriter(buffer);
        try {
            Write(value);
            writer.Flush();
        } finally {
            writer = outer;
        }
        writer.Write((int)buffer.Length);
        writer.Write(buffer.ToArray());
    }

    public void Dispose() {
        writer.Flush();
        writer.Dispose();
    }

    internal void WriteValue(ES3Type type, object value) {
        writer.Write(value != null);
        if (value != null) type.Write(value, this);
    }

    internal void EndObject() => writer.Write((byte)0);
}
