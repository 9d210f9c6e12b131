/*
 * Stand-in for Unity's value types and services: Vector2/3, Color/Color32, Rect, Bounds, Mathf, Random,
 * Time, Debug (to the console), Application, PlayerPrefs (a file under persistentDataPath), Screen,
 * Input (the host's back key), JsonUtility and ScreenCapture (a blank PNG). Called members only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }

        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }

        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }

        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public override string ToString() { return $"({x:F1}, {y:F1})"; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 negativeInfinity => new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }

        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static Vector3 operator *(float d, Vector3 a) { return a * d; }

        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }

        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public float sqrMagnitude => x * x + y * y + z * z;

        public override bool Equals(object other) { return other is Vector3 v && this == v; }

        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }

        public override string ToString() { return $"({x:F1}, {y:F1}, {z:F1})"; }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);

        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

        public override string ToString() { return $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})"; }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public static Rect zero => new Rect(0, 0, 0, 0);

        public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }

        public Vector2 size => new Vector2(width, height);

        public Vector2 center => new Vector2(x + width / 2, y + height / 2);

        public float xMin => x;

        public float yMin => y;

        public float xMax => x + width;

        public float yMax => y + height;

        public bool Overlaps(Rect other) { return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax; }

        public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }
    }

    public static class Mathf
    {
        public const float PI = (float) Math.PI;
        public const float Rad2Deg = 57.29578f;

        public static float Abs(float f) { return Math.Abs(f); }

        public static float Atan(float f) { return (float) Math.Atan(f); }

        public static float Sin(float f) { return (float) Math.Sin(f); }

        public static float Pow(float f, float p) { return (float) Math.Pow(f, p); }

        public static float Min(float a, float b) { return a < b ? a : b; }

        public static float Max(float a, float b) { return a > b ? a : b; }

        public static int Min(int a, int b) { return a < b ? a : b; }

        public static int Max(int a, int b) { return a > b ? a : b; }

        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }

        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }

        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        /// <summary>
        /// Reseeding creates a System.Random, so a given seed gives a different sequence from
        /// Unity's own generator.
        /// </summary>
        public static void InitState(int seed) { _random = new System.Random(seed); }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max) { return min + (float) _random.NextDouble() * (max - min); }

        /// <summary>An int in [min, max), max excluded (min when max &lt;= min).</summary>
        public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }

        [Obsolete("Use Random.Range instead")]
        public static float RandomRange(float min, float max) { return Range(min, max); }

        [Obsolete("Use Random.Range instead")]
        public static int RandomRange(int min, int max) { return Range(min, max); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            time += dt;
            deltaTime = dt;
        }

        internal static void Reset()
        {
            time = 0;
            deltaTime = 0;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BitcoinDealer");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// This only prints the address to the console, where Unity would open it in the system's
        /// handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

        public static void Quit() { StandIn.Quit(); }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;
        private static string _path;

        private static Dictionary<string, object> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_values == null || _path != path)
                {
                    _path = path;
                    _values = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path))
                        : new Dictionary<string, object>();
                }
                return _values;
            }
        }

        internal static void Reload() { _values = null; }

        private static void Set(string key, object value)
        {
            // Every set writes the whole file at once, whereas Unity keeps changes in memory until
            // Save is called or the application quits.
            Values[key] = value;
            Save();
        }

        public static void Save() { File.WriteAllText(_path ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonConvert.SerializeObject(Values)); }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) ? Convert.ToInt32(v) : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? Convert.ToString(v) : defaultValue; }

        public static void SetString(string key, string value) { Set(key, value); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed portrait values with public setters, unlike Unity, whose Screen.width
        /// and height are read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return StandIn.IsKeyDown(key); }
    }

    public static class JsonUtility
    {
        /// <summary>Fills public and [SerializeField] fields; nested serializable class fields are always created.</summary>
        public static T FromJson<T>(string json) { return (T) Read(typeof(T), JToken.Parse(json)); }

        private static object Read(Type type, JToken token)
        {
            if (type == typeof(string))
                return token?.Type == JTokenType.String ? (string) token : "";
            if (type.IsPrimitive || type.IsEnum)
                return token == null || token.Type == JTokenType.Null ? Activator.CreateInstance(type) : token.ToObject(type);
            if (type.IsArray)
            {
                var items = token as JArray ?? new JArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(Read(type.GetElementType(), items[i]), i);
                return array;
            }
            var result = Activator.CreateInstance(type, true);
            var obj = token as JObject;
            foreach (var f in StandIn.SerializedFields(type))
                f.SetValue(result, Read(f.FieldType, obj?[f.Name]));
            return result;
        }
    }

    public static class ScreenCapture
    {
        private static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        /// <summary>
        /// This writes the same fixed bytes on every call instead of rendering the current frame as
        /// Unity does.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), BlankPng);
        }
    }
}
