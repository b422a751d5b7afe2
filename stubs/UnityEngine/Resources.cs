// Stand-in for UnityEngine.Resources and TextAsset: files under the build output's Resources/
// folder, found by their path without extension; text and binary files load as TextAsset.
// Assets the host puts under a path (UnityStandIn.Engine.AddResource, e.g. a prefab) load as given.
// Anything else (audio, sprites, other prefabs) has no file here and gives null, as a missing asset does.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine {
    public class TextAsset : Object {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public static class Resources {
        static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };
        public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type) {
            Object given = UnityStandIn.Engine.Resource(path);
            if (given != null) return type.IsInstanceOfType(given) ? given : null;
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string file = textExtensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            if (file == null) return null;
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }
        public static T[] LoadAll<T>(string path) where T : Object {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir) || !typeof(T).IsAssignableFrom(typeof(TextAsset))) return new T[0];
            return Directory.GetFiles(dir).Where(f => textExtensions.Contains(Path.GetExtension(f)))
                .Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).ToArray();
        }
        public static void UnloadAsset(Object asset) { }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }
}
