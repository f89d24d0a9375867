// Stand-in for the Unity engine (UnityEngine): plain replacement that runs the game's scripts; nothing renders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Kept in PlayerPrefs.txt under Application.persistentDataPath, one "key=value" a line. Loaded on
    /// first access and again whenever the path changes; Save writes the file.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static readonly Dictionary<string, float> prefs = new Dictionary<string, float>();
        private static string loadedPath;

        public static void SetFloat(string key, float value) => Prefs()[key] = value;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Prefs().TryGetValue(key, out float f) ? f : defaultValue;

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var pair in Prefs())
            {
                sb.Append(pair.Key).Append('=').Append(pair.Value.ToString("R", CultureInfo.InvariantCulture)).Append('\n');
            }
            Directory.CreateDirectory(loadedPath);
            File.WriteAllText(Path.Combine(loadedPath, FileName), sb.ToString());
        }

        private static Dictionary<string, float> Prefs()
        {
            string path = Application.persistentDataPath;
            if (path == loadedPath) return prefs;
            // When persistentDataPath changes, values set but not saved under the old path are
            // dropped and the new file is read instead. Unity's PlayerPrefs does not depend on
            // that path at all.
            prefs.Clear();
            loadedPath = path;
            string file = Path.Combine(path, FileName);
            if (!File.Exists(file)) return prefs;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] pair = line.Split('=');
                prefs[pair[0]] = float.Parse(pair[1], CultureInfo.InvariantCulture);
            }
            return prefs;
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
        /// <summary>
        /// These three modes are fixed here. Unity reports the modes the monitor actually supports.
        /// </summary>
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

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The change takes effect at once here, so width and height read the new size straight
            // away. Unity applies a resolution switch only after the current frame ends.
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
        UpperLeft,
        MiddleCenter = 4,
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
    public sealed class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The tooltip text is thrown away here. Unity keeps it in a public tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip) { }
    }
}
