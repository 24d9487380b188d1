// Stand-in for the Unity engine's value types, assets and services that the game calls: vectors, curves,
// Time, textures and sprites (which keep their image bytes as they are), PlayerPrefs, Application,
// Input and Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    public struct Rect {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    // A straight line between two keys, held at the ends.
    public class AnimationCurve {
        float startTime, startValue, endTime, endValue;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
            return new AnimationCurve { startTime = timeStart, startValue = valueStart, endTime = timeEnd, endValue = valueEnd };
        }

        public float Evaluate(float time) {
            float t = Math.Clamp((time - startTime) / (endTime - startTime), 0f, 1f);
            return startValue + (endValue - startValue) * t;
        }
    }

    public static class Time {
        /// <summary>
        /// Fixed at 0.02, unlike Unity, where deltaTime is measured anew for each frame.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    public class Texture2D : Object {
        byte[] data = new byte[0];
        public Texture2D(int width, int height) { }
        /// <summary>
        /// Always returns true, unlike Unity, which returns false for data it cannot decode as an
        /// image.
        /// </summary>
        public bool LoadImage(byte[] bytes) { data = bytes; return true; }
        public byte[] EncodeToJPG() { return data; }
    }

    public class Sprite : Object {
        public Texture2D texture;
        /// <summary>
        /// The rect and pivot are ignored, unlike Unity, which uses them to cut and place the
        /// sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class SpriteRenderer : Component {
        public Sprite sprite;
    }

    public class TextMesh : Component {
        public string text = "";
    }

    // Kept in memory, and in a JSON file once the host names one.
    public static class PlayerPrefs {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        public static void UseFile(string path) {
            file = path;
            if (File.Exists(path)) values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
        }

        public static string GetString(string key, string defaultValue = "") {
            return values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) {
            values[key] = value;
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key, int defaultValue = 0) { return int.Parse(GetString(key, defaultValue.ToString())); }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
    }

    public enum SystemLanguage { English, Russian, Unknown }

    // OpenURL and Quit are recorded for the host to show.
    public static class Application {
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested;

        public static SystemLanguage systemLanguage {
            get {
                string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                return lang == "ru" ? SystemLanguage.Russian : lang == "en" ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url) { openedURLs.Add(url); }
        public static void Quit() { quitRequested = true; }
    }

    public enum KeyCode { None, Escape }

    // The host sets keyUp for one frame.
    public static class Input {
        public static KeyCode keyUp;
        public static bool GetKeyUp(KeyCode key) { return key == keyUp; }
    }

    public static class Debug {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }
}
