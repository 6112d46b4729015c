// Stand-in for the Unity engine, not the engine: time, input, preferences, screen, camera, log,
// resources and the renderer-side components, which hold their values while nothing draws.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class Time
    {
        internal static float s_time;
        public static float timeScale = 1;
        public static int frameCount;

        // One frame is 1/60 s of real time.
        public static float deltaTime
        {
            get { return timeScale / 60f; }
        }
    }

    public enum KeyCode
    {
        Return,
        Escape
    }

    /// <summary>
    /// What the host holds: "left" and "right" make the Horizontal axis; buttons and keys go by
    /// name (Jump, Fire1, Fire2, Return, Escape). Down and Up are the frames where that changes.
    /// </summary>
    public static class Input
    {
        internal static HashSet<string> s_held = new HashSet<string>();
        static HashSet<string> s_now = new HashSet<string>();
        static HashSet<string> s_before = new HashSet<string>();

        internal static void NextFrame()
        {
            s_before = s_now;
            s_now = new HashSet<string>(s_held);
        }

        public static float GetAxis(string axisName)
        {
            return (s_now.Contains("right") ? 1 : 0) - (s_now.Contains("left") ? 1 : 0);
        }

        public static bool GetButton(string buttonName)
        {
            return s_now.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return s_now.Contains(buttonName) && !s_before.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return !s_now.Contains(buttonName) && s_before.Contains(buttonName);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return GetButtonDown(key.ToString());
        }

        internal static void Reset()
        {
            s_held = new HashSet<string>();
            s_now = new HashSet<string>();
            s_before = new HashSet<string>();
        }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static void DeleteAll() { s_values.Clear(); }
        public static void SetString(string key, string value) { s_values[key] = value; }
        public static void SetFloat(string key, float value) { s_values[key] = value; }

        public static string GetString(string key)
        {
            return s_values.TryGetValue(key, out object v) && v is string s ? s : "";
        }

        public static float GetFloat(string key)
        {
            return s_values.TryGetValue(key, out object v) && v is float f ? f : 0;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        // The first live camera.
        public static Camera main
        {
            get
            {
                Object[] cameras = FindObjectsOfType(typeof(Camera));
                return cameras.Length > 0 ? (Camera)cameras[0] : null;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        internal static bool s_quit;

        public static void Quit()
        {
            s_quit = true;
        }
    }

    public static class Random
    {
        internal static System.Random s_random = new System.Random();

        // The maximum is excluded.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return s_random.Next(minInclusive, maxExclusive);
        }
    }

    // Reads Resources/path.* beside the program: a .png is a blank Texture2D of its size, any other file a TextAsset.
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string[] found = Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*");
            if (found.Length == 0)
                return null;
            if (found[0].EndsWith(".png"))
            {
                // Width and height stand big-endian at bytes 16 and 20 of the header.
                byte[] b = File.ReadAllBytes(found[0]);
                return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23], TextureFormat.ARGB32, false);
            }
            return new TextAsset { text = File.ReadAllText(found[0]) };
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public enum TextureFormat
    {
        ARGB32
    }

    public enum FilterMode
    {
        Point
    }

    public enum TextureWrapMode
    {
        Clamp
    }

    // Blank pixels: nothing draws.
    public class Texture2D : Object
    {
        internal readonly int m_width;
        internal readonly int m_height;
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
        public float mipMapBias;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_width = width;
            m_height = height;
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            return new Color[blockWidth * blockHeight];
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
        }

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite();
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class Animator : Component
    {
        public float speed = 1;

        // Nothing animates here.
        public void SetTrigger(string name)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }
    }
}
