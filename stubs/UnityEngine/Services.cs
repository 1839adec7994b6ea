// Stand-in for the Unity engine: Debug, Application, Resources, PlayerPrefs (a JSON file), audio and the Android Java bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Str(message));
        public static void LogError(object message) => Console.WriteLine("Error: " + Str(message));
        /// <summary>
        /// DrawRay draws nothing in this stub, while Unity shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        static string Str(object m) => m == null ? "Null" : m.ToString();
    }

    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>
        /// The platform is fixed to LinuxPlayer in this stub, so branches for Android or iPhone
        /// never run here.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// OpenURL only prints the URL in this stub, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path) => assets.TryGetValue(path, out var o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    // Kept in the JSON file named by PLAYERPREFS_PATH (default PlayerPrefs.json); read on first use, written on Save.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> data;
        static string FilePath
        {
            get { var p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH"); return string.IsNullOrEmpty(p) ? "PlayerPrefs.json" : p; }
        }
        static Dictionary<string, object> D
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                    foreach (var p in doc.RootElement.EnumerateObject())
                        data[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
                }
                return data;
            }
        }
        public static void SetInt(string key, int value) => D[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetString(string key, string value) => D[key] = value;
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteAll() { D.Clear(); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(D));
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool mute { get; set; }
        /// <summary>
        /// Play and Stop do nothing in this stub; in Unity they start and stop the source's clip.
        /// </summary>
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip)
        {
            if (!mute) Console.WriteLine("PlayOneShot: " + clip.name);
        }
    }

    // Android's Java bridge: calls are logged, nothing is called.
    public class AndroidJavaClass
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }
        public void CallStatic(string methodName, params object[] args) => Log(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args)
        {
            Log(methodName, args);
            return default;
        }
        void Log(string methodName, object[] args) => Console.WriteLine("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
    }
}
