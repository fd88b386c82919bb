// Stand-in for the rest of the Unity engine API the scripts call: time, input, PlayerPrefs,
// application and scene loading, cameras and textures (nothing is drawn), renderers, physics
// components, animation, particles, audio, GUI and the Inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the parts of the Unity API that the scripts use. State lives in static fields that
    /// Host sets on each step, and rendering, audio, vibration and URL calls become log lines or
    /// empty methods.
    /// </summary>
    public enum KeyCode { None, Return, Escape, Space, Tab, Backspace, UpArrow, DownArrow, LeftArrow, RightArrow, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Mouse0, Mouse1 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum TextureFormat { RGB24, RGBA32 }

    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class HideInInspector : Attribute { }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float time { get { return Host.time; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Log(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Host.Log("Error: " + message); }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static bool GetKey(KeyCode key) { return now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }
        /// <summary>
        /// An axis name that was never set gives 0 here, while Unity throws an ArgumentException
        /// for an axis missing from the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
    }

    /// <summary>Kept as one line a key ("type key value", tab separated) in the data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Read()
        {
            values.Clear();
            if (!System.IO.File.Exists(File)) return;
            foreach (string line in System.IO.File.ReadAllLines(File))
            {
                string[] p = line.Split('\t');
                if (p.Length < 3) continue;
                string v = p[2].Replace("\\n", "\n").Replace("\\t", "\t");
                values[p[1].Replace("\\t", "\t")] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + kv.Key.Replace("\t", "\\t") + "\t"
                + Convert.ToString(kv.Value, CultureInfo.InvariantCulture).Replace("\n", "\\n").Replace("\t", "\\t")));
        }

        /// <summary>
        /// Each set rewrites the whole file at once, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or a normal quit.
        /// </summary>
        static void Set(string key, object value) { values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); Save(); }
    }

    public static class Application
    {
        public static string persistentDataPath = "PersistentData";
        public static int loadedLevel { get; internal set; }
        public static void LoadLevel(string name) { int i = Host.SceneIndex(name); if (i >= 0) Host.pendingScene = i; }
        public static void LoadLevel(int index) { Host.pendingScene = index; }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { scene = Host.SceneIndex(name) };
            if (op.scene >= 0) Host.loads.Add(op);
            return op;
        }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); Host.QuitRequested = true; }
    }

    public class AsyncOperation
    {
        internal int scene, steps;
        public bool allowSceneActivation = true;
        public float progress { get { return steps / 10f; } }
    }

    public class Coroutine { internal bool done; }
    public class WaitForEndOfFrame { }
    public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }

    public static class Resources
    {
        public static Object Load(string path) { return Host.resources.TryGetValue(path, out Object o) ? o : null; }
    }

    public static class Handheld { public static void Vibrate() { Debug.Log("Handheld.Vibrate"); } }

    public static class GUI
    {
        public static void Box(Rect position, string text) { Host.Gui.Add("Box: " + text); }
        public static void Label(Rect position, string text) { Host.Gui.Add("Label: " + text); }
        public static void DrawTexture(Rect position, Texture image) { Host.Gui.Add("Texture: " + (image ? image.name : "none")); }
    }

    public class Camera : Behaviour
    {
        const float Pixels = 10;
        public RenderTexture targetTexture;
        public static Camera main { get { return Host.Live().Where(g => g.tag == "MainCamera").SelectMany(g => g.components).OfType<Camera>().FirstOrDefault(c => c.enabled); } }
        public void Render() { }
        /// <summary>
        /// Uses a fixed scale of 10 pixels per unit around screen point (400, 300), with no
        /// perspective, while Unity uses the camera's real projection. For example, a point 2 units
        /// to the camera's right gives x = 420.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(l.x * Pixels + 400, l.y * Pixels + 300, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * new Vector3((position.x - 400) / Pixels, (position.y - 300) / Pixels, position.z);
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        /// <summary>A real PNG of the texture's size; every pixel is black.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++) z.Write(new byte[1 + width * 3], 0, 1 + width * 3);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>
        /// Reads only the width and height from the bytes where a PNG header keeps them, with no
        /// signature check and no pixel decoding, while Unity decodes real PNG or JPG data.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 24) return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian(data.Length), 0, 4);
            s.Write(body, 0, body.Length);
            s.Write(BigEndian((int)~crc), 0, 4);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = texture.name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        public bool enabled = true;
        public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); } }
        /// <summary>
        /// Returns the same Material objects in a new array, while Unity's materials and material
        /// getters give the renderer its own instanced copies.
        /// </summary>
        public Material[] materials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); } }
        public Material material { get { return mats.FirstOrDefault(); } set { mats = new[] { value }; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1;
        /// <summary>
        /// The mode and isKinematic are ignored and one 0.02 step of force/mass is always added, so
        /// force 10 on mass 2 adds 0.1. In Unity an Impulse adds force/mass at once and a kinematic
        /// body does not move.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { velocity += force / mass * 0.02f; }
    }

    public class Collider : Component { public bool enabled = true; }
    public class BoxCollider : Collider { }
    public class CapsuleCollider : Collider { }
    public class SphereCollider : Collider { public float radius = 0.5f; }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string state = "";
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        /// <summary>
        /// The trigger stays set until it is changed, unlike Unity, where a trigger resets once a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { bools[name] = true; }
        public void Play(string stateName) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }
    }

    public struct AnimatorStateInfo
    {
        string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) { return state == name; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play(bool withChildren) { foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.isPlaying = true; }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.isPlaying = false; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Debug.Log("AudioSource.PlayOneShot: " + clip.name); }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Placeholder: the scripts only import this namespace.</summary>
    internal static class SceneManager { }
}
