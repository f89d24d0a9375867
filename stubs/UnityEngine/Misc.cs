// Stand-in for the Unity engine (UnityEngine): plain replacement that runs the game's scripts; nothing renders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Kept in PlayerPrefs.txt under Application.persistentDataPath, one "key=type:value" a line
    /// (type int, float or string; \ escapes \, newlines and = in keys). Loaded on first access and
    /// again whenever the path changes; Save writes the file.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        private static string loadedPath;

        public static void SetInt(string key, int value) => Prefs()[key] = value;
        public static void SetFloat(string key, float value) => Prefs()[key] = value;
        public static void SetString(string key, string value) => Prefs()[key] = value ?? "";

        public static int GetInt(string key, int defaultValue = 0) =>
            Prefs().TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Prefs().TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Prefs().TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => Prefs().ContainsKey(key);
        public static void DeleteKey(string key) => Prefs().Remove(key);
        public static void DeleteAll() => Prefs().Clear();

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var pair in Prefs())
            {
                sb.Append(Escape(pair.Key, true)).Append('=');
                switch (pair.Value)
                {
                    case int i: sb.Append("int:").Append(i.ToString(CultureInfo.InvariantCulture)); break;
                    case float f: sb.Append("float:").Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
                    default: sb.Append("string:").Append(Escape((string)pair.Value, false)); break;
                }
                sb.Append('\n');
            }
            Directory.CreateDirectory(loadedPath);
            File.WriteAllText(Path.Combine(loadedPath, FileName), sb.ToString());
        }

        private static Dictionary<string, object> Prefs()
        {
            string path = Application.persistentDataPath;
            if (path == loadedPath) return prefs;
            prefs.Clear();
            loadedPath = path;
            string file = Path.Combine(path, FileName);
            if (!File.Exists(file)) return prefs;
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = UnescapedEquals(line);
                if (eq < 0) continue;
                string key = Unescape(line.Substring(0, eq));
                string rest = line.Substring(eq + 1);
                int colon = rest.IndexOf(':');
                if (colon < 0) continue;
                string value = rest.Substring(colon + 1);
                switch (rest.Substring(0, colon))
                {
                    case "int":
                        if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) prefs[key] = i;
                        break;
                    case "float":
                        if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) prefs[key] = f;
                        break;
                    case "string":
                        prefs[key] = Unescape(value);
                        break;
                }
            }
            return prefs;
        }

        private static string Escape(string s, bool isKey)
        {
            var sb = new StringBuilder();
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '=' when isKey: sb.Append("\\="); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        private static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    if (c == 'n') c = '\n';
                    else if (c == 'r') c = '\r';
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        private static int UnescapedEquals(string line)
        {
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '\\') i++;
                else if (line[i] == '=') return i;
            }
            return -1;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    /// <summary>A plain stand-in display of 1920 x 1080 at 60 Hz.</summary>
    public static class Screen
    {
        private static readonly Resolution[] modes =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        private static int w = 1920, h = 1080;
        private static bool full = true;

        public static int width => w;
        public static int height => h;
        public static bool fullScreen { get => full; set => full = value; }
        public static Resolution[] resolutions => (Resolution[])modes.Clone();
        /// <summary>The display's resolution when full screen, else the window's.</summary>
        public static Resolution currentResolution =>
            full ? modes[modes.Length - 1] : new Resolution { width = w, height = h, refreshRate = 60 };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            w = width;
            h = height;
            full = fullscreen;
        }

        /// <summary>Back to the start-up state (for the host between runs).</summary>
        internal static void ResetState()
        {
            w = 1920;
            h = 1080;
            full = true;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        internal static void ResetState() => visible = true;
    }

    public class TextAsset : Object
    {
        [SerializeField] private string m_Text;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text => m_Text;
        public override string ToString() => m_Text;
    }

    /// <summary>A blank placeholder image.</summary>
    public class Sprite : Object
    {
    }

    public class Font : Object
    {
        public Material material;
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        LowerLeft, LowerCenter, LowerRight,
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private TextAnchor m_Anchor = TextAnchor.UpperLeft;

        public string text { get => m_Text; set => m_Text = value; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public TextAnchor anchor { get => m_Anchor; set => m_Anchor = value; }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}
