// Engine stand-in: the platform: Application, scene loading, Resources from the build's Resources
// folder (art is a blank placeholder), PlayerPrefs in a file under persistentDataPath, the screen
// and quality settings (kept between starts), system info, and the asset and component types that
// only hold their values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }

    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static int targetFrameRate = -1;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
        /// <summary>
        /// Fixed answers whatever the build or machine: never the editor, always the Linux player,
        /// version "1.0"; Unity reports the real ones.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string version { get { return "1.0"; } }
        public static bool isPlaying { get { return true; } }

        /// <summary>The data folder: the GAME_DATA_DIR setting, else "data" under the working directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        internal static void RaiseLog(string condition, string trace, LogType type)
        {
            logMessageReceived?.Invoke(condition, trace, type);
        }

        /// <summary>
        /// Only logs the link; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); EngineLoop.Quit(); }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void LoadLevelAdditive(string name) { EngineLoop.QueueScene(name, true); }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            EngineLoop.QueueScene(levelName, true);
            return new AsyncOperation();
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        private static readonly Type[] art = { typeof(Texture), typeof(Texture2D), typeof(Sprite), typeof(AudioClip), typeof(Material) };

        /// <summary>The host registers what a prefab path builds (prefabs are scene data).</summary>
        public static void RegisterPrefab(string path, Func<GameObject> builder) { prefabs[path] = builder; }

        private static string FindFile(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f).FirstOrDefault();
        }

        public static Object Load(string path)
        {
            string file = FindFile(path);
            if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            Func<GameObject> prefab;
            if (prefabs.TryGetValue(path, out prefab)) return EngineLoop.MarkPrefab(prefab());
            return null;
        }

        public static Object Load(string path, Type type)
        {
            // A blank asset is made for any path, even one with no such art, where Unity gives
            // null for a missing asset; a Texture comes back as a 256 by 256 Texture2D.
            if (art.Contains(type)) return Blank(type, path);
            Object o = Load(path);
            return type.IsInstanceOfType(o) ? o : null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        private static Object Blank(Type type, string path)
        {
            Object o = type == typeof(Texture) ? new Texture2D(256, 256) : (Object)Activator.CreateInstance(type);
            o.name = Path.GetFileName(path);
            return o;
        }
    }

    /// <summary>Key-value settings kept in PlayerPrefs.json under persistentDataPath, written on Save and when the application quits.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                if (values == null || loadedFrom != file)
                {
                    values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file))
                        : new Dictionary<string, object>();
                    loadedFrom = file;
                }
                return values;
            }
        }

        /// <summary>Forgets what is in memory, as a restart does; the next read comes from the file.</summary>
        internal static void Unload() { values = null; }

        public static void SetInt(string key, int value) { Values[key] = (long)value; }
        public static void SetFloat(string key, float value) { Values[key] = (double)value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is long l ? (int)l : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is double d ? (float)d : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented)); }
    }

    /// <summary>The screen; its size and full screen are kept between starts in the prefs, under the engine's keys.</summary>
    public static class Screen
    {
        public static float dpi = 160f;
        public static int sleepTimeout;
        /// <summary>
        /// Two fixed modes, not the display's own list as in Unity.
        /// </summary>
        public static Resolution[] resolutions = { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        private static int[] mode;

        // Width, height and full screen (1/0), read from the prefs at the first use after a start.
        private static int[] Mode
        {
            get
            {
                if (mode == null)
                    mode = new[] { PlayerPrefs.GetInt("Screenmanager Resolution Width", 1280), PlayerPrefs.GetInt("Screenmanager Resolution Height", 720), PlayerPrefs.GetInt("Screenmanager Fullscreen mode", 0) };
                return mode;
            }
        }

        public static int width { get { return Mode[0]; } }
        public static int height { get { return Mode[1]; } }
        public static bool fullScreen { get { return Mode[2] > 0; } set { Mode[2] = value ? 1 : 0; } }

        /// <summary>
        /// Only records the size and full screen flag for width, height, fullScreen and Keep; no
        /// window is changed, unlike Unity.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { mode = new[] { w, h, full ? 1 : 0 }; }

        internal static void Keep()
        {
            if (mode == null) return;
            PlayerPrefs.SetInt("Screenmanager Resolution Width", mode[0]);
            PlayerPrefs.SetInt("Screenmanager Resolution Height", mode[1]);
            PlayerPrefs.SetInt("Screenmanager Fullscreen mode", mode[2]);
        }

        internal static void Unload() { mode = null; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Fixed values apart from the device name and operating system, not read from the hardware
        /// as Unity does.
        /// </summary>
        public static string deviceModel { get { return "Engine stand-in"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "none"; } }
        public static string graphicsDeviceVendor { get { return "none"; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "none"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
    }

    /// <summary>The quality level, kept between starts in the prefs under the engine's key.</summary>
    public static class QualitySettings
    {
        private static int level = -1;
        public static string[] names = { "Low", "Medium", "High" };

        public static int GetQualityLevel()
        {
            if (level < 0) level = PlayerPrefs.GetInt("UnityGraphicsQuality", 2);
            return level;
        }

        public static void SetQualityLevel(int index) { level = index; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
        internal static void Keep() { if (level >= 0) PlayerPrefs.SetInt("UnityGraphicsQuality", level); }
        internal static void Unload() { level = -1; }
    }

    public class TextAsset : Object
    {
        private readonly string mText;
        public TextAsset() : this("") { }
        public TextAsset(string text) { mText = text; }
        public string text { get { return mText; } }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(mText); } }
        public override string ToString() { return mText; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() : this(256, 256) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D();
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
    }

    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Texture mainTexture;
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { mainTexture = source.mainTexture; color = source.color; }
        public void SetColor(string prop, Color value) { props[prop] = value; }
        public void SetTexture(string prop, Texture value) { props[prop] = value; }
        public Texture GetTexture(string prop) { object v; return props.TryGetValue(prop, out v) ? (Texture)v : null; }
        public void SetFloat(string prop, float value) { props[prop] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class Camera : Behaviour
    {
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }
        /// <summary>
        /// The ray always starts at (x, y, -10) and points forward, whatever the camera's place or
        /// projection; the other conversions hand the point back as it is, and the viewport one
        /// only divides x and y by the screen size, where Unity projects through the camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) { return new Ray(new Vector3(pos.x, pos.y, -10f), Vector3.forward); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
        public Vector3 WorldToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
    }

    public static class Physics
    {
        /// <summary>
        /// Every overload reports no hit with an empty result, since nothing is tested against
        /// colliders as in Unity.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit) { hit = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { hit = new RaycastHit(); return false; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Empty body: no state is played.
        /// </summary>
        public void Play(string stateName) { }
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        private bool playing;
        public bool isPlaying { get { return playing; } }
        /// <summary>
        /// Clip length is always 0 here, so isPlaying never turns true, unlike Unity, where an
        /// assigned clip plays.
        /// </summary>
        public void Play() { playing = clip != null && clip.length > 0; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        /// <summary>
        /// Empty body, so a paused source does not resume, unlike Unity.
        /// </summary>
        public void UnPause() { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Accepts any name and returns true, where Unity returns false for a parameter the mixer
        /// does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }

    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Loads the scene after the current frame, as the engine does.</summary>
        public static void LoadScene(string sceneName) { EngineLoop.QueueScene(sceneName, false); }
        /// <summary>
        /// Only logs an error and loads nothing, unlike Unity, which loads the scene at that build
        /// index.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { Debug.LogError("Scenes are loaded by name here"); }
        public static Scene GetActiveScene() { return new Scene { name = EngineLoop.ActiveScene }; }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Only logs the product id; nothing is sent, as Unity's analytics service would do.
        /// </summary>
        public static void Transaction(string productId, decimal amount, string currency) { Debug.Log("Analytics.Transaction " + productId); }
        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) { Transaction(productId, amount, currency); }
    }
}
