// Stand-in for the Unity engine's core types: vectors, colour, maths, logging, PlayerPrefs,
// Application, Ping, the inspector attributes and Resources. Only what the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }

        public static float Floor(float f) { return (float)Math.Floor(f); }

        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }

        public static int Max(int a, int b) { return a > b ? a : b; }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * (t < 0f ? 0f : t > 1f ? 1f : t); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }

        public static void LogError(object message) { Console.WriteLine("[Error] " + message); }

        public static void LogException(Exception exception) { Console.WriteLine("[Exception] " + exception); }

        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }

        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }

    // Kept in memory for the run; Host.Reset empties it.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void SetString(string key, string value) { values[key] = value; }

        public static string GetString(string key) { return values.TryGetValue(key, out var v) && v is string s ? s : ""; }

        public static void SetFloat(string key, float value) { values[key] = value; }

        public static float GetFloat(string key) { return values.TryGetValue(key, out var v) && v is float f ? f : 0f; }
    }

    public static class Application
    {
        /// <summary>
        /// Both are fixed here; Unity reads them from the build's player settings.
        /// </summary>
        public static string version = "1.0";
        public static string bundleIdentifier = "com.example.game";

        /// <summary>
        /// This only logs the URL; Unity opens it in the platform's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    // Never contacts the address the code names: it pings the address in the setting
    // UNITY_PING_HOST (127.0.0.1 by default), and isDone turns true on the reply.
    public sealed class Ping
    {
        private volatile bool replied;

        public Ping(string address)
        {
            string host = Environment.GetEnvironmentVariable("UNITY_PING_HOST") ?? "127.0.0.1";
            new System.Net.NetworkInformation.Ping().SendPingAsync(host, 1000).ContinueWith(t =>
            {
                replied = t.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && t.Result.Status == IPStatus.Success;
            });
        }

        public bool isDone { get { return replied; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) { this.type = type; }
    }

    // Load<Sprite> answers with a sprite when a placeholder PNG for the path ships under
    // Resources/ beside the program; other assets (prefabs) are the ones the host registered, which
    // leave the scene as assets do.
    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) Host.objects.RemoveAll(o => go.Tree().Contains(o));
            assets[path] = asset;
        }

        public static Object Load(string path) { return assets.TryGetValue(path, out var asset) ? asset : null; }

        public static T Load<T>(string path) where T : Object
        {
            if (Load(path) is T asset) return asset;
            if (typeof(T) != typeof(Sprite) || !File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png"))) return null;
            // Only the name is set on this sprite, whereas Unity's Resources.Load gives the sprite
            // imported from the image asset.
            return (T)(Object)new Sprite { name = Path.GetFileName(path) };
        }
    }
}
