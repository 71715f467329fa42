// Stand-in for Unity's runtime services: Time, Debug (to standard output), Application,
// Screen, Input (set by the host), PlayerPrefs (kept in a file), Random, Resources (src/Resources
// text assets, blank placeholders for art, prefabs from the host), ScriptableObject and the
// attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1 / 3f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // Neither clamped to maximumDeltaTime nor scaled, unlike Unity, which caps deltaTime
            // at maximumDeltaTime: a dt of 1 gives a deltaTime of 1 here, not 1/3.
            deltaTime = dt;
            time += deltaTime;
        }
        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = 0;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 1 / 3f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true in this stub.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        /// <summary>Every line logged, for the host and the tests to read.</summary>
        public static readonly List<string> Lines = new List<string>();
        static void Write(string kind, object message)
        {
            string line = kind + message;
            lock (Lines) Lines.Add(line);
            Console.WriteLine(line);
        }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Exception: ", e); }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d = 0) { }
    }

    public static class Application
    {
        /// <summary>Every URL asked to open, in order (the stand-in opens nothing).</summary>
        public static readonly List<string> openedURLs = new List<string>();
        internal static bool quitRequested;
        public static bool isQuitting { get { return quitRequested; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("QUATEVIA_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".quatevia");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static bool isMobilePlatform { get { return false; } }
        /// <summary>
        /// Always NotReachable, whatever the real network state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
        public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL " + url); }
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
    }
    public enum NetworkReachability { NotReachable }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        /// <summary>
        /// Applies at once here, whereas Unity applies a resolution change at the end of the frame.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    /// <summary>Input as the host sets it: the mouse position, and buttons held or pressed this frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        static readonly HashSet<int> held = new HashSet<int>(), down = new HashSet<int>(), up = new HashSet<int>();

        /// <summary>The host presses (true) or releases (false) a mouse button for the next frame.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed) { held.Add(button); down.Add(button); }
            else { held.Remove(button); up.Add(button); }
        }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset() { EndFrame(); held.Clear(); mousePosition = Vector3.zero; }

        public static bool GetMouseButton(int button) { return held.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(button); }
    }

    /// <summary>Kept in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = new Dictionary<string, string>();
                    loadedFrom = path;
                    if (File.Exists(path))
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int i = line.IndexOf('\t');
                            if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                        }
                }
                return values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { char n = s[++i]; sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Every Set writes the whole file at once, whereas Unity writes to disk only on Save or
        /// when the application quits.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void Save() { File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value))); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue; }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static float value { get { return (float)rng.NextDouble(); } }
        /// <summary>Max exclusive for ints, inclusive for floats.</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1);
                return v;
            }
        }
        public static Vector2 insideUnitCircle
        {
            get
            {
                Vector2 v;
                do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1);
                return v;
            }
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    /// <summary>Text assets are the files under src/Resources (copied beside the program); art is a
    /// blank placeholder of the asked type; prefabs and other assets come from the host.</summary>
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".csv", ".json", ".xml", ".bytes", ".tsv", "" };
        public static string Root { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in textExtensions)
                {
                    string file = Path.Combine(Root, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
            }
            Object asset = Host.AssetLoader?.Invoke(path, type);
            if (asset != null && type.IsInstanceOfType(asset)) return asset;
            // A missing asset of one of these art types yields a blank placeholder here, unlike
            // Unity, which returns null.
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Material) || type == typeof(AudioClip))
                return Placeholder(type, path);
            return null;
        }

        /// <summary>Every live object or component of the type, active or not, assets too, as an array of that type.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            Object[] found = Host.AllObjects().SelectMany(go => new Object[] { go }.Concat(go.components))
                .Where(o => Object.IsAlive(o) && type.IsInstanceOfType(o)).ToArray();
            var typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }

        static Object Placeholder(Type type, string path)
        {
            string n = Path.GetFileName(path);
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(4, 4) { name = n }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            // 44100 samples at 44100 Hz, so the placeholder clip lasts 1 second.
            if (type == typeof(AudioClip)) return AudioClip.Create(n, 44100, 1, 44100, false);
            Object o = type == typeof(Material) ? new Material((Shader)null) : (Object)new Texture2D(4, 4);
            o.name = n;
            return o;
        }
        /// <summary>
        /// Frees nothing in this stub.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Messages.Find(type, "Awake")?.Invoke(so, null);
            Messages.Find(type, "OnEnable")?.Invoke(so, null);
            return so;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// These attributes drop their arguments, unlike Unity, where RangeAttribute, for example,
    /// keeps min and max as fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}
