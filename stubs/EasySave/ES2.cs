// Stand-in for the Easy Save 2 package: ES2 (Save, Load, LoadList, LoadDictionary, Exists, Delete)
// and ES2Settings. A save id holds a set of tagged values in this stand-in's own binary format,
// kept as base64 text in PlayerPrefs under the id, or as a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ES2Settings {
    public enum SaveLocation { File, PlayerPrefs }

    public SaveLocation saveLocation = SaveLocation.File;
}

public static class ES2 {
    // The tag that ES2.Save and ES2.Load use for the single value they keep under an id.
    internal const string DefaultTag = "";

    public static bool Exists(string id) => Exists(id, new ES2Settings());
    public static bool Exists(string id, ES2Settings settings) => ES2Storage.Exists(id, settings);

    public static void Save<T>(T param, string id, ES2Settings settings) {
        using (ES2Writer writer = ES2Writer.Create(id, settings)) {
            writer.Write(param, DefaultTag);
            writer.Save();
        }
    }

    public static T Load<T>(string id, ES2Settings settings) {
        using (ES2Reader reader = OpenExisting(id, settings)) return reader.Read<T>(DefaultTag);
    }

    public static List<T> LoadList<T>(string id, ES2Settings settings) {
        using (ES2Reader reader = OpenExisting(id, settings)) return reader.ReadList<T>(DefaultTag);
    }

    public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string id, ES2Settings settings) {
        using (ES2Reader reader = OpenExisting(id, settings)) return reader.ReadDictionary<TKey, TValue>(DefaultTag);
    }

    public static void Delete(string id, ES2Settings settings) => ES2Storage.Delete(id, settings);

    static ES2Reader OpenExisting(string id, ES2Settings settings) {
        if (!Exists(id, settings)) throw new InvalidOperationException("Easy Save: nothing is saved under '" + id + "' (" + Location(settings) + ").");
        return ES2Reader.Create(id, settings);
    }

    static ES2Settings.SaveLocation Location(ES2Settings settings) => (settings ?? new ES2Settings()).saveLocation;
}

// Where a save id's bytes live, and the layout of those bytes: the tag count, then per tag its
// name, the length of its data and the data.
internal static class ES2Storage {
    static bool InPlayerPrefs(ES2Settings settings) => settings != null && settings.saveLocation == ES2Settings.SaveLocation.PlayerPrefs;

    static string FilePath(string id) => Path.Combine(Application.persistentDataPath, id);

    public static bool Exists(string id, ES2Settings settings) {
        return InPlayerPrefs(settings) ? PlayerPrefs.HasKey(id) : File.Exists(FilePath(id));
    }

    public static byte[] Load(string id, ES2Settings settings) {
        if (!Exists(id, settings)) return null;
        return InPlayerPrefs(settings) ? Convert.FromBase64String(PlayerPrefs.GetString(id)) : File.ReadAllBytes(FilePath(id));
    }

    public static void Store(string id, ES2Settings settings, byte[] bytes) {
        if (InPlayerPrefs(settings)) {
            PlayerPrefs.SetString(id, Convert.ToBase64String(bytes));
            return;
        }
        string path = FilePath(id);
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        File.WriteAllBytes(path, bytes);
    }

    public static void Delete(string id, ES2Settings settings) {
        if (InPlayerPrefs(settings)) PlayerPrefs.DeleteKey(id);
        else if (File.Exists(FilePath(id))) File.Delete(FilePath(id));
    }

    public static byte[] Pack(Dictionary<string, byte[]> tags) {
        var stream = new MemoryStream();
        using (var w = new BinaryWriter(stream)) {
            w.Write(tags.Count);
            foreach (var pair in tags) {
                w.Write(pair.Key);
                w.Write(pair.Value.Length);
                w.Write(pair.Value);
            }
        }
        return stream.ToArray();
    }

    // Gives each tag's data offset in the packed bytes.
    public static Dictionary<string, long> Index(BinaryReader reader) {
        var offsets = new Dictionary<string, long>();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++) {
            string tag = reader.ReadString();
            int length = reader.ReadInt32();
            offsets[tag] = reader.BaseStream.Position;
            reader.BaseStream.Seek(length, SeekOrigin.Current);
        }
        return offsets;
    }
}
