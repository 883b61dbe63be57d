// Stand-in of the Unity engine: its clocks, prefs, log, value types, assets and attributes, only as far as the scripts call them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>The clocks advance only as Frames.Play plays frames.</summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    /// <summary>A player, not the editor.</summary>
    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }

        /// <summary>A folder beside the running program that outlives the run.</summary>
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "persistent")).FullName; }
        }
    }

    /// <summary>An asset is a JSON file in a Resources folder beside the running program, laid over a new instance.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            return asset;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        /// <summary>
        /// Writes nothing, while Unity's writes the prefs to disk.
        /// </summary>
        public static void Save()
        {
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    }

    /// <summary>
    /// Has no members here, unlike Unity's, which holds x, y, z and w.
    /// </summary>
    public struct Quaternion
    {
    }

    /// <summary>
    /// Keeps the parsed text in lower case rather than 128 bits as Unity does, so ToString gives
    /// back that text.
    /// </summary>
    public struct Hash128
    {
        string _hash;

        public static Hash128 Parse(string hashString)
        {
            return new Hash128 { _hash = hashString.ToLowerInvariant() };
        }

        public override string ToString()
        {
            return _hash;
        }
    }

    public class Texture2D : Object
    {
        /// <summary>
        /// Width and height are discarded, while Unity's texture keeps and reports them.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// The clip holds no samples, and channels and stream are ignored; its length is samples
        /// over frequency, as in Unity.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays its clip from Play() until the clip's length of game time has passed.</summary>
    public class AudioSource : Component
    {
        float? _startedAt;

        public AudioClip clip { get; set; }

        public bool isPlaying
        {
            get { return _startedAt != null && clip != null && Time.time < _startedAt + clip.length; }
        }

        public void Play()
        {
            _startedAt = Time.time;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class HelpURLAttribute : Attribute
    {
        public HelpURLAttribute(string url)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray()) listener();
        }
    }
}
