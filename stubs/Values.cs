// Stand-in for the Unity engine: its value types and static services, with only the members that
// the game's scripts and the example call.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public float magnitude { get { return (float)System.Math.Sqrt(x * x + y * y + z * z); } }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            if (distance <= maxDistanceDelta || distance == 0f) return target;
            return current + (target - current) * (maxDistanceDelta / distance);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    // Keeps the Euler angles it was made from, each in 0-360.
    public struct Quaternion
    {
        public Vector3 eulerAngles { get; private set; }

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(Wrap(x), Wrap(y), Wrap(z)) };
        }

        private static float Wrap(float angle) { return (angle % 360f + 360f) % 360f; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public static class Mathf
    {
        public static float Floor(float f) { return (float)System.Math.Floor(f); }
        public static float Ceil(float f) { return (float)System.Math.Ceiling(f); }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Next(), Next(), Next());
                while (v.magnitude > 1f);
                return v;
            }
        }

        private static float Next() { return (float)generator.NextDouble() * 2f - 1f; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { System.Console.WriteLine(message); }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        // The player presses the key: it is down during the next frame.
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
    }

    public static class Application
    {
        public static event System.Action quitting;

        public static void Quit()
        {
            System.Console.WriteLine("quit");
            quitting?.Invoke();
        }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static void SetString(string key, string value) { values[key] = value; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // No scene is written here: loading one unloads the current objects, but those kept by
    // DontDestroyOnLoad, and keeps the new scene's name; whoever loads it builds its objects.
    public static class SceneManager
    {
        private static Scene active;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName)
        {
            System.Console.WriteLine("scene loaded: " + sceneName);
            // The active scene is unloaded and switched at once, unlike Unity, where LoadScene
            // completes in the next frame.
            GameObject.Unload();
            active = new Scene { name = sceneName };
        }
    }
}
