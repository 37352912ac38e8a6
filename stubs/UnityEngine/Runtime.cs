// Engine stand-in: Time, Debug, Application, Screen, Input, PlayerPrefs (kept in a file), JsonUtility (Unity's
// field rules, parsed by Newtonsoft.Json), Resources (registered prefabs, files under Resources/), Camera and
// the small scene components. Not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Engine.inFixedStep ? Engine.FixedStep : Engine.deltaTime; } }
        public static float fixedDeltaTime { get { return Engine.FixedStep; } }
        public static float time { get { return (float)Engine.time; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            Application.Raise(text, type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string dataPath;

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Fixed values, where Unity reads the version from the build settings and reports the
        /// platform it actually runs on.
        /// </summary>
        public static string version { get { return "1.0.0"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; } = -1;

        // Where PlayerPrefs live; the start and the tests point it at their own folder (GAME_DATA_DIR).
        public static string persistentDataPath
        {
            get
            {
                return dataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_DIR")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin");
            }
            set
            {
                dataPath = value;
                PlayerPrefs.Reload();
            }
        }

        internal static void Raise(string text, LogType type)
        {
            LogCallback handler = logMessageReceived;
            // The stack trace is always empty here, where Unity can pass the call stack.
            if (handler != null) handler(text, string.Empty, type);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size, unlike Unity, which reports the actual screen or window.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Vector2? finger;
        static Vector2? lastFinger;
        static readonly List<Touch> touches = new List<Touch>();

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        // The start's drag command puts a finger down, moves it, and lifts it (null).
        internal static void SetFinger(Vector2? position) { finger = position; }

        internal static void BeginFrame()
        {
            touches.Clear();
            if (finger.HasValue)
            {
                Vector2 delta = lastFinger.HasValue ? finger.Value - lastFinger.Value : Vector2.zero;
                TouchPhase phase = !lastFinger.HasValue ? TouchPhase.Began : (delta.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary);
                // At most one touch exists here, always with fingerId 0, where Unity reports every
                // finger down.
                touches.Add(new Touch { position = finger.Value, deltaPosition = delta, phase = phase });
            }
            else if (lastFinger.HasValue)
            {
                touches.Add(new Touch { position = lastFinger.Value, phase = TouchPhase.Ended });
            }
        }

        internal static void EndFrame() { lastFinger = finger; }

        internal static void Clear()
        {
            finger = null;
            lastFinger = null;
            touches.Clear();
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        /// <summary>
        /// Every set rewrites the whole file at once, where Unity keeps changes in memory until
        /// Save or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }

    public static class JsonUtility
    {
        // Unity's rules: public and [SerializeField] fields only, no properties; missing or null keys keep the default.
        sealed class UnityFields : DefaultContractResolver
        {
            /// <summary>
            /// Nested objects are filled whether or not their class has [Serializable], where Unity
            /// skips fields whose type lacks it.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static string root;

        // The folder that holds the files the scripts load by path; found upward from the working directory.
        public static string FolderPath
        {
            get
            {
                if (root != null) return root;
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                {
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string candidate = Path.Combine(d.FullName, "Resources");
                        if (File.Exists(Path.Combine(candidate, "IAPProductCatalog.json"))) return root = candidate;
                    }
                }
                return null;
            }
            set { root = value; }
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Object asset) && type.IsInstanceOfType(asset)) return asset;
            string key = type.Name + ":" + path;
            if (loaded.TryGetValue(key, out asset)) return asset;
            string dir = FolderPath == null ? null : Path.GetDirectoryName(Path.Combine(FolderPath, path));
            string file = dir != null && Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file == null) return null;
            // Only Sprite and TextAsset are built from files, and a Sprite here holds just its
            // name, with no texture; Unity can load other asset types from Resources.
            if (type == typeof(Sprite)) asset = new Sprite { name = Path.GetFileName(path) };
            else if (type == typeof(TextAsset)) asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            else return null;
            loaded[key] = asset;
            return asset;
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get { return Engine.Live<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
        }

        float Focal { get { return Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }

        // A plain pinhole camera: z of a screen point is the depth along the camera's forward axis.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + p.x / p.z * Focal, Screen.height / 2f + p.y / p.z * Focal, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = new Vector3((position.x - Screen.width / 2f) * position.z / Focal, (position.y - Screen.height / 2f) * position.z / Focal, position.z);
            return transform.position + transform.rotation * p;
        }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true for good, where Unity's turns false once a non-looping system has
        /// finished.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>
        /// Does nothing here, where Unity switches the animator to the given state.
        /// </summary>
        public void Play(int stateNameHash) { }
    }

    public sealed class TextMesh : Component
    {
        public string text;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // The Game Center platform; the scripts name the namespace and call nothing in it.
    public class GameCenterPlatform
    {
    }
}
