// Stand-in for the Unity engine: its value types, settings, input, physics, sprite and audio
// components, with only the members that src/, example/ and tests/ call. Nothing is rendered and
// no sound is played; AudioSource only records what plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 v) => new Vector3(-v.x, -v.y, -v.z);
        public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    /// <summary>A rotation kept as its euler angles, z in [0, 360).</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles { get; private set; }

        public static Quaternion identity => Euler(0, 0, 0);

        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion { eulerAngles = new Vector3(x, y, (z % 360 + 360) % 360) };
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;

        public static float Atan2(float y, float x) => MathF.Atan2(y, x);

        public static float Abs(float f) => MathF.Abs(f);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s; in Unity this is the measured time of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    /// <summary>The host sets mouseHeld and mousePosition; Down and Up hold in the frame the button changed.</summary>
    public static class Input
    {
        public static bool mouseHeld;
        public static Vector3 mousePosition;
        internal static bool wasHeld;

        /// <summary>
        /// The button number is ignored; Unity reports each button separately.
        /// </summary>
        public static bool GetMouseButton(int button) => mouseHeld;

        public static bool GetMouseButtonDown(int button) => mouseHeld && !wasHeld;

        public static bool GetMouseButtonUp(int button) => !mouseHeld && wasHeld;
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) => values.TryGetValue(key, out var value) && value is int i ? i : 0;

        /// <summary>
        /// Values stay in memory only; Unity saves PlayerPrefs to disk.
        /// </summary>
        public static void SetInt(string key, int value) => values[key] = value;

        public static string GetString(string key) => values.TryGetValue(key, out var value) && value is string s ? s : "";

        public static void SetString(string key, string value) => values[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    /// <summary>A circle of the given radius around its object's position.</summary>
    public class Collider2D : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        internal Collision2D(GameObject other, Vector2 point)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint2D { point = point } };
        }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public ContactPoint2D[] contacts { get; }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true for good and nothing is heard; in Unity it turns false when the
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
        public RectTransform rectTransform => (RectTransform)transform;
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>Stand-in for the analytics service: records and prints each event.</summary>
    public static class Analytics
    {
        public static readonly List<(string name, IDictionary<string, object> data)> events = new List<(string, IDictionary<string, object>)>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add((customEventName, eventData));
            Console.WriteLine("Analytics " + customEventName + ": " + string.Join(", ", eventData));
        }
    }
}
