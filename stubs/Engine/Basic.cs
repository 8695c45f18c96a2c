// Stand-in for the Unity engine (UnityEngine): value types, logging, application and device
// facts, input, assets, audio and the immediate-mode GUI, with the members the app's scripts call.
// The speaker's and the screen's stand-ins print what they are asked to do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public override string ToString() { return $"({x:0.##}, {y:0.##})"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
        /// <summary>
        /// Compares the components exactly, unlike Unity, whose == counts vectors that differ by a
        /// very small amount as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && v == this; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        public override string ToString() { return $"({x:0.###}, {y:0.###}, {z:0.###})"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() { return $"(x:{x}, y:{y}, width:{width}, height:{height})"; }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
    }

    public enum LogType { Error, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Log); }
        public static void LogError(object message) { Write(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Error); }
        public static void LogException(Exception e) { Write(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception); }

        static void Write(string message, string stackTrace, LogType type)
        {
            Console.WriteLine((type == LogType.Log ? "[log] " : "[" + type.ToString().ToLowerInvariant() + "] ") + message);
            Application.RaiseLog(message, stackTrace, type);
        }
    }

    public enum SystemLanguage { ChineseSimplified, ChineseTraditional, English, French, German, Japanese, Korean, Spanish, Russian, Italian, Portuguese }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string message, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(message, stackTrace, type);
        }

        /// <summary>Clears the log handlers, for a new run in the same process.</summary>
        public static void ResetLogHandlers() { logMessageReceived = null; }

        /// <summary>
        /// Always true in this stub; in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        /// <summary>The folder set by UNITY_PERSISTENT_DATA_PATH, else ./persistent.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The machine's locale (LC_ALL, LC_MESSAGES, LANG), as Unity reads the device's.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string locale = new[] { "LC_ALL", "LC_MESSAGES", "LANG" }
                    .Select(Environment.GetEnvironmentVariable).FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? "";
                string tag = locale.Split('.', '@')[0].Replace('-', '_').ToLowerInvariant();
                if (tag == "zh_cn" || tag == "zh_sg" || tag == "zh_hans" || tag == "zh") return SystemLanguage.ChineseSimplified;
                if (tag == "zh_tw" || tag == "zh_hk" || tag == "zh_mo" || tag == "zh_hant") return SystemLanguage.ChineseTraditional;
                switch (tag.Split('_')[0])
                {
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "es": return SystemLanguage.Spanish;
                    case "ru": return SystemLanguage.Russian;
                    case "it": return SystemLanguage.Italian;
                    case "pt": return SystemLanguage.Portuguese;
                    default: return SystemLanguage.English;
                }
            }
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "device-" + Environment.MachineName; } }
    }

    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        /// <summary>
        /// A fixed 1920 by 1080 screen, turned with the orientation; Unity reports the device's
        /// real resolution.
        /// </summary>
        public static int width { get { return orientation == ScreenOrientation.Portrait ? 1080 : 1920; } }
        public static int height { get { return orientation == ScreenOrientation.Portrait ? 1920 : 1080; } }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>Holds the key down for the next frame (the player's back command).</summary>
        public static void PressKey(KeyCode key) { down.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        internal static void EndFrame() { down.Clear(); }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        internal byte[] png;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>
        /// Returns the bytes put in png, or null if none were set, rather than encoding the pixels
        /// as Unity does.
        /// </summary>
        public byte[] EncodeToPNG() { return png; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored, unlike Unity, whose sprite covers the given rect around
        /// the given pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Puts an asset under Resources/ (the player's build step).</summary>
        public static void Add(string path, Object asset) { assets[path] = asset; }

        public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>The speaker's stand-in keeps play, pause, mute and volume, and prints what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        bool muted;
        float vol = 1;

        public bool isPlaying { get; private set; }

        public bool mute
        {
            get { return muted; }
            set { if (muted != value) { muted = value; Speaker("mute " + (value ? "on" : "off")); } }
        }

        public float volume
        {
            get { return vol; }
            set { vol = Mathf.Clamp(value, 0, 1); }
        }

        public void Play()
        {
            isPlaying = true;
            Speaker("play " + clip?.name + " at volume " + vol.ToString("0.##") + (muted ? " (muted)" : ""));
        }

        public void Pause()
        {
            isPlaying = false;
            Speaker("pause " + clip?.name);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            // Only prints; Unity creates a temporary GameObject with an AudioSource at the
            // position and destroys it when the clip ends.
            Speaker("play " + clip?.name + " once at volume " + volume.ToString("0.##"));
        }

        static void Speaker(string what) { Console.WriteLine("[speaker] " + what); }
    }

    public static class GUI
    {
        public static Color color { get; set; }
    }

    public static class GUILayout
    {
        /// <summary>The labels drawn by the last OnGUI pass.</summary>
        public static readonly List<string> Labels = new List<string>();

        public static void Label(string text) { Labels.Add(text); }
    }
}
