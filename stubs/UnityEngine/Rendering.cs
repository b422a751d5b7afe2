// Stand-ins for Unity's rendering types: assets (Texture, Sprite, Material, Shader, Mesh, Font) and
// components (Renderer family, Camera, Light, ParticleSystem, ...). Nothing is drawn; they keep the
// values set. Camera.main is the first enabled camera tagged MainCamera; screen rays use a
// plain pinhole model of its field of view.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Texture : Object {
        public int width { get; set; } = 64;
        public int height { get; set; } = 64;
        public FilterMode filterMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture {
        byte[] data = new byte[0];
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        /// <summary>
        /// The byte array starts empty whatever the size, so GetRawTextureData gives zero bytes
        /// until LoadRawTextureData runs; in Unity the raw data always matches the texture's size
        /// and format.
        /// </summary>
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        bool mipChain = true;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; this.mipChain = mipChain; }
        public int mipmapCount => mipChain ? 1 + (int)Math.Log(Math.Max(1, Math.Max(width, height)), 2) : 1;
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) {
            this.width = width;
            this.height = height;
            this.format = format;
            mipChain = hasMipMap;
            return true;
        }
        public byte[] GetRawTextureData() => data;
        public void LoadRawTextureData(byte[] bytes) => data = bytes;
        public void Apply() { }
    }
    public class RenderTexture : Texture {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
        /// <summary>
        /// The pivot is dropped here; Unity keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Shader : Object {
        /// <summary>
        /// Always gives a new shader under the asked name, whereas Unity's Shader.Find gives null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) {
            shader = source.shader;
            foreach (var p in source.properties) properties[p.Key] = p.Value;
            renderQueue = source.renderQueue;
            name = source.name;
        }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        object Get(string name, object fallback) => properties.TryGetValue(name, out object v) ? v : fallback;
        public void SetFloat(string name, float value) => properties[name] = value;
        public float GetFloat(string name) => (float)Get(name, 0f);
        public void SetInt(string name, int value) => SetFloat(name, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetColor(string name, Color value) => properties[name] = value;
        public Color GetColor(string name) => (Color)Get(name, Color.white);
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => Get(name, null) as Texture;
    }

    public class Mesh : Object {
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
    }
    public class Font : Object { }

    public class MeshFilter : Component {
        public Mesh mesh { get; set; } = new Mesh();
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    namespace Rendering {
    }

    public class Renderer : Component {
        Material[] mats = { new Material((Shader)null) };
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        /// <summary>
        /// The getter hands back the shared first material itself; Unity's Renderer.material makes
        /// a copy for this renderer on first access and returns that.
        /// </summary>
        public Material material { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        public Material[] materials { get => mats; set => mats = value ?? new Material[0]; }
        /// <summary>
        /// Centred on the transform with its lossy scale as size, unlike Unity, which bounds the
        /// drawn geometry in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer {
        public Mesh sharedMesh { get; set; }
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
    }
    public class SpriteRenderer : Renderer {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }


    public class Camera : Behaviour {
        public static Camera main => UnityEngine.Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        public static Camera current => main;
        public float fieldOfView { get; set; } = 60;
        public float depth { get; set; }
        /// <summary>
        /// Read-only here and taken from the screen; Unity's Camera.aspect can also be set.
        /// </summary>
        public float aspect => (float)Screen.width / Mathf.Max(1, Screen.height);
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>A ray from the camera through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 p) {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float nx = (p.x / Mathf.Max(1, Screen.width)) * 2 - 1, ny = (p.y / Mathf.Max(1, Screen.height)) * 2 - 1;
            Vector3 local = new Vector3(nx * h * aspect, ny * h, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
        public Vector3 WorldToScreenPoint(Vector3 world) {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (Mathf.Abs(local.z) < 1e-6f) local.z = 1e-6f;
            float nx = local.x / (local.z * h * aspect), ny = local.y / (local.z * h);
            return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, local.z);
        }
    }

    public enum LightType { Spot, Directional, Point, Area }

    public class Light : Behaviour {
        public float intensity { get; set; } = 1;
        public float range { get; set; } = 10;
        public Color color { get; set; } = Color.white;
        public LightType type { get; set; } = LightType.Point;
    }


    public class Projector : Behaviour {
        public Material material { get; set; }
    }

    public class ReflectionProbe : Behaviour {
        public float intensity { get; set; } = 1;
        /// <summary>
        /// Always 0, where Unity returns an ID for the render it starts.
        /// </summary>
        public int RenderProbe() => 0;
    }

    public class ParticleSystem : Component {
        bool playing;
        public ParticleSystem() { main = new MainModule(); emission = new EmissionModule(); }
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public bool isEmitting => playing && emission.enabled;
        public bool isPaused { get; private set; }
        public bool loop { get => main.loop; set => main.loop = value; }
        public bool playOnAwake { get => main.playOnAwake; set => main.playOnAwake = value; }
        public int maxParticles { get => main.maxParticles; set => main.maxParticles = value; }
        public bool enableEmission { get => emission.enabled; set => emission.enabled = value; }
        public float playbackSpeed { get => main.simulationSpeed; set => main.simulationSpeed = value; }
        public float startLifetime { get => main.startLifetime; set => main.startLifetime = value; }
        public MainModule main { get; }
        public EmissionModule emission { get; }
        public TriggerModule trigger { get; } = new TriggerModule();

        public void Play() => Play(true);
        public void Play(bool withChildren) {
            playing = true; isPaused = false;
            if (withChildren) foreach (var ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) ps.Play(false);
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) {
            playing = false;
            if (withChildren) foreach (var ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) ps.Stop(false);
        }
        public void Pause() { isPaused = true; playing = false; }
        public void Clear() { }

        public class MainModule {
            public bool loop { get; set; } = true;
            public float duration { get; set; } = 5;
            public float simulationSpeed { get; set; } = 1;
            public float startLifetime { get; set; } = 5;
            public bool playOnAwake { get; set; } = true;
            public int maxParticles { get; set; } = 1000;
        }
        /// <summary>Keeps the colliders that the particles' trigger reacts to.</summary>
        public class TriggerModule {
            readonly Dictionary<int, Component> colliders = new Dictionary<int, Component>();
            public void SetCollider(int index, Component collider) => colliders[index] = collider;
        }
        public class EmissionModule {
            public bool enabled { get; set; } = true;
        }
        public struct MinMaxCurve {
            public float constant;
            public MinMaxCurve(float value) { constant = value; }
            public static implicit operator MinMaxCurve(float value) => new MinMaxCurve(value);
        }
        public struct MinMaxGradient {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }
    }


    public static class Gizmos {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public class GUIStyleState {
        public Color textColor { get; set; }
    }
    public class GUIStyle {
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyle() { }
        /// <summary>
        /// Copies only the font size; Unity's copy constructor copies the whole style, state
        /// colours included.
        /// </summary>
        public GUIStyle(GUIStyle other) { fontSize = other?.fontSize ?? 0; }
    }
    public static class GUI {
        public static Color color { get; set; }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}
