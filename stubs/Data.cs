// Stand-in for the Unity engine's data access (UnityEngine: Resources, TextAsset, JsonUtility,
// PlayerPrefs, LayerMask, Screen; UnityEngine.SceneManagement). Resources/ and ProjectSettings/
// are read beside the built scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string _text;
        public TextAsset(string text) { _text = text; }
        public string text => _text;
        public override string ToString() => _text;
    }

    public class Texture : Object { }
    public class Sprite : Object { }

    public class Resources
    {
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();
        static Resources() => Host.OnReset += _loaded.Clear;

        /// <summary>.json and .txt give a TextAsset, .mixer an AudioMixer; anything missing gives null.
        /// A loaded asset is the same object on every load, as in Unity.</summary>
        public static Object Load(string path)
        {
            if (!_loaded.TryGetValue(path, out Object asset) || asset == null)
                asset = _loaded[path] = LoadFile(path);
            return asset;
        }

        static Object LoadFile(string path)
        {
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in new[] { ".json", ".txt" })
                if (File.Exists(basePath + ext))
                    return new TextAsset(File.ReadAllText(basePath + ext)) { name = Path.GetFileName(path) };
            if (File.Exists(basePath + ".mixer"))
                return AudioMixer.FromFile(basePath + ".mixer", Path.GetFileName(path));
            return null;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }

    public class PlayerPrefs
    {
        /// <summary>The folder the prefs file is written to; tests and runs point it at a temporary one.</summary>
        public const string FolderVariable = "UNITY_STUB_PREFS_DIR";
        static bool _read;
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        static string FilePath => Path.Combine(Environment.GetEnvironmentVariable(FolderVariable) ?? Path.GetTempPath(), "playerprefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (!_read && File.Exists(FilePath))
                    foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
                        _values[kv.Key] = kv.Value.ValueKind == JsonValueKind.String ? kv.Value.GetString() : (object)kv.Value.GetSingle();
                _read = true;
                return _values;
            }
        }

        public static void SetFloat(string key, float value) => Values[key] = value;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() => Values.Clear();
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
        /// <summary>Forgets what is in memory, so the next read loads the saved file, as a new run does.</summary>
        internal static void Unload() { _read = false; _values.Clear(); }
        static PlayerPrefs() => Host.OnReset += Unload;
    }

    public struct LayerMask
    {
        private int _mask;
        public int value { get => _mask; set => _mask = value; }
        public static implicit operator int(LayerMask mask) => mask._mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { _mask = intVal };

        /// <summary>The layers list of ProjectSettings/TagManager.asset, in order.</summary>
        static List<string> Layers() => ProjectSettingsFile.List(ProjectSettingsFile.Lines("TagManager.asset"), "layers");

        public static int NameToLayer(string layerName) => Layers().IndexOf(layerName);
        public static string LayerToName(int layer) { var l = Layers(); return layer >= 0 && layer < l.Count ? l[layer] : ""; }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string _name;
        public Scene(string name) { _name = name; }
        public string name => _name ?? "";
        public bool IsValid() => _name != null;
    }

    public enum LoadSceneMode { Single, Additive }

    public class SceneManager
    {
        internal static Scene _activeScene;
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => _activeScene;
        /// <summary>Deferred to the end of the frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) => Host.RequestScene(sceneName);
        internal static void RaiseLoaded() => sceneLoaded?.Invoke(_activeScene, LoadSceneMode.Single);
    }
}
