using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
    /// <summary>
    /// Each test starts as a new program on an empty save folder: the engine is reset and the
    /// game's static state is put back as it was before any script ran.
    /// </summary>
    public abstract class GameTest : IDisposable {
        static readonly Dictionary<FieldInfo, object> initialStatics = SnapshotStatics();
        protected readonly string DataDir;

        protected GameTest() {
            DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            // The PlayerPrefs of the test before are dropped, so Restart does not write them here.
            Engine.Reset();
            Restart();
        }

        public void Dispose() {
            Engine.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }

        /// <summary>Quits the running program (its PlayerPrefs are written) and starts a new one on the same saved data.</summary>
        protected static void Restart() {
            PlayerPrefs.Save();
            foreach (var pair in initialStatics) pair.Key.SetValue(null, Copy(pair.Value));
            Engine.Reset();
        }

        /// <summary>Registers the game's scenes as the start does, loads one and runs a frame.</summary>
        protected static void LoadScene(string name) {
            Host.Scenes.Register();
            Engine.LoadScene(name);
            Engine.Step();
        }

        static Dictionary<FieldInfo, object> SnapshotStatics() {
            var snapshot = new Dictionary<FieldInfo, object>();
            foreach (Type t in typeof(GameManager).Assembly.GetTypes()) {
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) snapshot[f] = Copy(f.GetValue(null));
            }
            return snapshot;
        }

        static object Copy(object value) {
            if (value is ICollection && value.GetType().IsGenericType && !value.GetType().IsArray)
                return Activator.CreateInstance(value.GetType(), value);
            if (value is Array a) return a.Clone();
            return value;
        }

        protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        protected static void NoExceptions() => Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
    }
}
