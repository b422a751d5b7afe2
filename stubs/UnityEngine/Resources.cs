// Stand-in for UnityEngine.Resources and TextAsset: files under the build output's Resources/
// folder, found by their path without extension; text and binary files load as TextAsset.
// Anything else (audio, sprites, prefabs) has no file here and gives null, as a missing asset does,
// unless the host holds a blank one for the path (Resources.Hold, the stand-in's own).
using System;
using System.Collections.Generic;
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
        static readonly Dictionary<string, Object> held = new Dictionary<string, Object>();

        static Resources() {
            UnityStandIn.Engine.Resetting += held.Clear;
        }

        /// <summary>Stand-in's own (not Unity's): holds an asset under a path, as the project's Resources
        /// folder holds one that has no file here (a picture); Load gives it for a type it is of.</summary>
        public static void Hold(string path, Object asset) => held[path] = asset;

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type) {
            if (held.TryGetValue(path, out Object asset) && type.IsInstanceOfType(asset)) return asset;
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
    }
}
