// Stand-in for the Unity engine: the player's services - Application, SceneManager, Time, PlayerPrefs, Resources, SystemInfo, Input, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class Application
    {
        // Folders the host sets (the game's read-only data, and the place it may write).
        public static string dataPath = Directory.GetCurrentDirectory();
        public static string persistentDataPath = Directory.GetCurrentDirectory();

        public static string loadedLevelName = "";

        // The scene is not a file: at the end of the frame the old scene's objects go and the host builds the new one.
        public static void LoadLevel(string name)
        {
            Engine.RequestScene(name, null);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            var operation = new AsyncOperation();
            Engine.RequestScene(levelName, operation);
            return operation;
        }

        // No browser here (and no address but localhost may be reached): the URL is only logged.
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        // A player, not the editor.
        public static bool isEditor
        {
            get { return false; }
        }
    }

    public sealed class Time
    {
        internal static double timeValue;
        internal static double realTimeValue;
        internal static float deltaTimeValue;

        public static float time
        {
            get { return (float)timeValue; }
        }

        public static float deltaTime
        {
            get { return deltaTimeValue; }
        }

        // The frames' time without timeScale (the simulated time of Engine.Step, not a wall clock).
        public static float realtimeSinceStartup
        {
            get { return (float)realTimeValue; }
        }

        public static float timeScale { get; set; } = 1;
    }

    // Values live in <persistentDataPath>/PlayerPrefs.json; each Set writes the file.
    public class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string storePath;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Store Current
        {
            get
            {
                if (store == null || storePath != FilePath)
                {
                    storePath = FilePath;
                    store = File.Exists(storePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(storePath)) : new Store();
                }
                return store;
            }
        }

        internal static void Unload()
        {
            store = null;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Current));
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Current.ints[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Current.ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Current.strings[key] = value;
            Save();
        }

        public static string GetString(string key)
        {
            return Current.strings.TryGetValue(key, out string value) ? value : "";
        }

        public static bool HasKey(string key)
        {
            return Current.ints.ContainsKey(key) || Current.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Remove(key);
        }

        static void Remove(string key)
        {
            Current.ints.Remove(key);
            Current.strings.Remove(key);
        }
    }

    // No assets are shipped (prefabs and art are not written): every load finds nothing.
    public sealed class Resources
    {
        public static Object Load(string path)
        {
            return null;
        }
    }

    public sealed class SystemInfo
    {
        // Stable on one machine: a hash of the machine name.
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }
    }

    // No accelerometer; the touches and the mouse button a host sets, and a key the host presses (Engine.PressKey) is
    // down for one frame.
    public sealed class Input
    {
        internal static KeyCode keyPressed;
        internal static int keyFrame = -1;

        public static Touch[] touches = new Touch[0];

        public static bool mouseButtonDown;

        public static Vector3 acceleration
        {
            get { return Vector3.zero; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key == keyPressed && Engine.frameCount == keyFrame;
        }

        public static bool GetMouseButtonDown(int button)
        {
            // The button number is ignored, and the flag stays true until the host clears it,
            // unlike Unity, where each button is asked for apart and is down for one frame only.
            return mouseButtonDown;
        }
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    // Reads local files only, at once (done when made): "file://<path>", and "jar:file://<dataPath>!/assets/<name>"
    // (Android's packed assets) as the file <dataPath>/assets/<name>. Any other URL, or a missing file, fails: no
    // bytes, and an error.
    public sealed class WWW
    {
        public byte[] bytes { get; }
        public string error { get; }

        public bool isDone
        {
            get { return true; }
        }

        public WWW(string url)
        {
            string path = null;
            if (url.StartsWith("jar:file://")) path = url.Substring("jar:file://".Length).Replace("!/assets/", "/assets/");
            else if (url.StartsWith("file://")) path = url.Substring("file://".Length);
            bool found = path != null && File.Exists(path);
            bytes = found ? File.ReadAllBytes(path) : new byte[0];
            error = found ? null : "Couldn't open file " + url;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName, null);
        }
    }
}
