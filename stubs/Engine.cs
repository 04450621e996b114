// Stand-in for the Unity engine's services (Debug, Application, Screen, Camera, Input, PlayerPrefs,
// Resources, SceneManager), written from this project's calls. Input is what the host feeds in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Host.Log($"{message}");
        public static void LogWarning(object message) => Host.Log($"Warning: {message}");
        public static void LogError(object message) => Host.Log($"Error: {message}");
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Where PlayerPrefs are kept; the PERSISTENT_DATA_PATH variable, else the user's data folder.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is { Length: > 0 } path
                ? path
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ghost-turns");

        /// <summary>Ends the host's loop once the frame is over; the prefs are saved as the player quits.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Host.QuitRequested = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct RefreshRate
    {
        public uint numerator, denominator;
    }

    public struct Resolution
    {
        public int width, height;
        public RefreshRate refreshRateRatio;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        /// <summary>
        /// Always 1920 by 1080 at 60 Hz, whatever SetResolution set, unlike Unity, which reports
        /// the display's current mode.
        /// </summary>
        public static Resolution currentResolution => new Resolution
        {
            width = 1920,
            height = 1080,
            refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 }
        };

        /// <summary>
        /// preferredRefreshRate is ignored in this stub; Unity uses it when switching mode.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, RefreshRate preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }
    }

    /// <summary>An orthographic camera looking down the z axis.</summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Host.Live<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>
        /// Treats every camera as orthographic, while Unity's conversion also handles perspective
        /// cameras.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 at = transform.position;
            return new Vector3(at.x + (position.x / Screen.width * 2f - 1f) * halfWidth,
                at.y + (position.y / Screen.height * 2f - 1f) * halfHeight,
                at.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 at = transform.position;
            return new Vector3(((position.x - at.x) / halfWidth + 1f) * Screen.width / 2f,
                ((position.y - at.y) / halfHeight + 1f) * Screen.height / 2f,
                position.z - at.z);
        }
    }

    public enum KeyCode
    {
        None, Space, Escape, A, D, F, R, S, W, UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0, Mouse1
    }

    /// <summary>The keys and buttons the host holds down; a press shows in GetKeyDown for the one frame after it.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> downNext = new HashSet<KeyCode>();
        internal static Vector2? pointerWorld;
        internal static float scrollNext;

        public static Vector3 mousePosition { get; private set; } = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        public static Vector2 mouseScrollDelta { get; private set; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Buttons above 1 map past the defined keys and never read as held, unlike Unity, which
        /// reports the middle and further buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        /// <summary>
        /// Only keyboard keys feed the axes here, so the result is exactly -1, 0 or 1; Unity's
        /// Horizontal and Vertical axes also take joystick input.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName switch
        {
            "Horizontal" => Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow),
            "Vertical" => Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow),
            _ => throw new ArgumentException($"Input Axis {axisName} is not setup.")
        };

        private static float Axis(KeyCode key, KeyCode alternative) => GetKey(key) || GetKey(alternative) ? 1f : 0f;

        internal static void Press(KeyCode key)
        {
            if (held.Add(key)) downNext.Add(key);
        }

        internal static void Release(KeyCode key) => held.Remove(key);

        internal static void PlacePointer()
        {
            Camera cam = Camera.main;
            if (pointerWorld.HasValue && cam != null)
            {
                Vector3 screen = cam.WorldToScreenPoint(pointerWorld.Value);
                mousePosition = new Vector3(screen.x, screen.y, 0f);
            }
        }

        internal static void BeginFrame()
        {
            down = downNext;
            downNext = new HashSet<KeyCode>();
            mouseScrollDelta = new Vector2(0f, scrollNext);
            scrollNext = 0f;
            PlacePointer();
        }

        internal static void EndFrame()
        {
            down.Clear();
            mouseScrollDelta = Vector2.zero;
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            downNext.Clear();
            pointerWorld = null;
            scrollNext = 0f;
            mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            mouseScrollDelta = Vector2.zero;
        }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, read on first use and written by Save.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", CultureInfo.InvariantCulture);

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "\t" + kv.Value));
        }

        /// <summary>Forgets what was read, so the next use reads the file again.</summary>
        internal static void Reload() => values = null;
    }

    /// <summary>Loads from the Resources folder beside the game: png files as sprites, wav files as clips.</summary>
    public static class Resources
    {
        /// <summary>
        /// Only Sprite and AudioClip are handled; any other T gives an empty array here, whereas
        /// Unity loads assets of any type.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder)) return new T[0];
            var loaded = new List<T>();
            foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (typeof(T) == typeof(Sprite) && ext == ".png") loaded.Add(new Sprite(name) as T);
                if (typeof(T) == typeof(AudioClip) && ext == ".wav") loaded.Add(AudioClip.FromWav(name, File.ReadAllBytes(file)) as T);
            }
            return loaded.ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame: every object not kept by DontDestroyOnLoad goes, and the scene is built.</summary>
        public static void LoadScene(string sceneName) => Host.RequestScene(sceneName);
    }
}
