// Stand-in for the engine's (Unity's) Time, Input, Debug, Application, Camera and enums; Input is set by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float scaledDelta, unscaled, scaled;
        internal static bool inFixed;
        public static float timeScale = 1f;
        public static float deltaTime => scaledDelta;
        public static float fixedDeltaTime => scaledDelta;
        public static float time => scaled;
        public static float unscaledTime => unscaled;
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup => unscaled;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaled += dt;
            scaledDelta = dt * timeScale;
            scaled += scaledDelta;
            frameCount++;
        }
        internal static void Reset() { scaledDelta = unscaled = scaled = 0; frameCount = 0; timeScale = 1f; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        static readonly HashSet<int> down = new HashSet<int>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static bool GetMouseButtonDown(int b) => down.Contains(b);
        public static bool GetKey(KeyCode k) => keys.Contains(k);
        /// <summary>Host side: a button goes down; the down event lasts one frame.</summary>
        public static void Press(int b = 0) { down.Add(b); }
        /// <summary>Host side: the key is held for the next frame.</summary>
        public static void PressKey(KeyCode k) => keys.Add(k);
        internal static void EndFrame() { down.Clear(); keys.Clear(); }
        internal static void Reset() { EndFrame(); mousePosition = Vector3.zero; }
    }

    public static class Debug
    {
        /// <summary>Every line logged since the start, for the host and tests to read back.</summary>
        public static readonly List<string> History = new List<string>();
        public static void Log(object message) { string s = message?.ToString() ?? "Null"; History.Add(s); Console.WriteLine(s); }
        public static void LogWarning(object message) => Log(message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogException(Exception e) => Log("Exception: " + e);
    }

    public enum RuntimePlatform { LinuxPlayer, Android }
    public enum SystemLanguage { Chinese, English, Japanese, Korean }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static int targetFrameRate = -1;
        public static bool isQuitting { get; private set; }
        /// <summary>Quits; as the engine does on quit, the PlayerPrefs are written first.</summary>
        public static void Quit() { isQuitting = true; PlayerPrefs.Save(); Debug.Log("Application.Quit"); }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera, or any camera.</summary>
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (var g in Engine.All())
                    if (g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled)
                    { if (g.tag == "MainCamera") return c; any = any ?? c; }
                return any;
            }
        }
        /// <summary>One screen pixel is one world unit, offset by the camera's position; z is kept.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x + transform.position.x, p.y + transform.position.y, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x - transform.position.x, p.y - transform.position.y, p.z);
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        /// <summary>Hermite interpolation between the keys around t, clamped at the ends.</summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (t > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0) return b.value;
                float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
                return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt
                     + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * b.inTangent * dt;
            }
            return keys[keys.Length - 1].value;
        }
    }

    public static class JsonUtility
    {
        /// <summary>Fills the public fields of the object from JSON (fields not named keep their values).</summary>
        public static void FromJsonOverwrite(string json, object target)
        {
            var opts = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
            var doc = System.Text.Json.JsonDocument.Parse(json);
            foreach (var p in doc.RootElement.EnumerateObject())
            {
                var f = target.GetType().GetField(p.Name);
                if (f != null && !f.IsStatic) f.SetValue(target, System.Text.Json.JsonSerializer.Deserialize(p.Value.GetRawText(), f.FieldType, opts));
            }
        }
    }
}
