// Stand-in for the rest of UnityEngine that the scripts touch: PlayerPrefs (kept in a file), Input,
// Time, Screen, Application, Debug, Social (nobody signed in), scenes, audio with no device, and
// looks kept as state only (Renderer, Material, Shader, Camera, Animator, TextMesh, assets).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        static string _path = "PlayerPrefs.json";
        static Store _store;

        // The file they are kept in, so that a second run sees them.
        public static string Path
        {
            get { return _path; }
            set { _path = value; _store = null; }
        }

        static Store Data
        {
            get
            {
                if (_store == null)
                    _store = File.Exists(_path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(_path)) : new Store();
                return _store;
            }
        }

        /// <summary>
        /// Each Set writes the whole file at once. Unity keeps changes in memory until
        /// PlayerPrefs.Save is called or the game quits.
        /// </summary>
        static void Save() { File.WriteAllText(_path, JsonConvert.SerializeObject(_store)); }

        static T Get<T>(Dictionary<string, T> values, string key)
        {
            T value;
            return values.TryGetValue(key, out value) ? value : default(T);
        }

        public static int GetInt(string key) { return Get(Data.Ints, key); }
        public static float GetFloat(string key) { return Get(Data.Floats, key); }
        public static string GetString(string key) { return Get(Data.Strings, key) ?? ""; }
        public static void SetInt(string key, int value) { Data.Ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Data.Floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Data.Strings[key] = value; Save(); }
    }

    public enum KeyCode { UpArrow, DownArrow }

    public static class Input
    {
        static HashSet<KeyCode> _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        static HashSet<KeyCode> _pressed = new HashSet<KeyCode>(), _released = new HashSet<KeyCode>();

        // The phone's tilt; the start sets it.
        public static Vector3 acceleration { get; set; }

        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }

        // Seen by GetKeyDown / GetKeyUp in the one frame after.
        public static void Press(KeyCode key) { _pressed.Add(key); }
        public static void Release(KeyCode key) { _released.Add(key); }

        internal static void BeginFrame()
        {
            _down = _pressed;
            _up = _released;
            _pressed = new HashSet<KeyCode>();
            _released = new HashSet<KeyCode>();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// This is a settable field fixed at 96 here. Unity's dpi is read-only, comes from the
        /// device, and is 0 when it cannot be determined.
        /// </summary>
        public static float dpi = 96f;
        public static int sleepTimeout;
    }

    public static class Application
    {
        // The folder of the game's data files, as in the editor.
        public static string dataPath = "Assets";

        public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var operation = new AsyncOperation();
            Engine.RequestLoad(name, operation);
            return operation;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            callback(SocialPlatforms.Local.Report("score " + score + " to " + board));
        }

        public static void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            callback(SocialPlatforms.Local.Report("progress " + progress + " of " + achievementId));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        // The clips played at a point, in order, until the start reads them.
        public static readonly List<string> Played = new List<string>();

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop is called. Unity sets it back to false by itself when
        /// the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            Played.Add((clip == null ? "(none)" : clip.name) + " at volume " + volume);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// This always returns a new Shader with that name. Unity's Shader.Find gives null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        public Shader shader;

        public void SetColor(string property, Color color) { _colors[property] = color; }

        public Color GetColor(string property)
        {
            Color color;
            return _colors.TryGetValue(property, out color) ? color : Color.black;
        }
    }

    public class Renderer : Component
    {
        Material _material;

        // Its own material, made on first use as Unity does.
        public Material material
        {
            get { return _material ?? (_material = new Material { name = name, shader = Shader.Find("Standard") }); }
            set { _material = value; }
        }
    }

    public class Camera : Behaviour { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { _bools[name] = value; }
    }

    public class CanvasGroup : Behaviour
    {
        float _alpha = 1f;
        public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp(value, 0f, 1f); } }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SocialPlatforms
{
    // The local social platform: nobody can sign in here, so every report fails.
    static class Local
    {
        internal static bool Report(string what)
        {
            Debug.Log("Social: not signed in, " + what + " not reported");
            return false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) { Engine.RequestLoad(name, null); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
        public Color color = Color.black;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Button : Behaviour
    {
        public Image image;
        public bool interactable = true;
    }

    public class InputField : Behaviour
    {
        public string text = "";
        public Text textComponent;
    }
}
