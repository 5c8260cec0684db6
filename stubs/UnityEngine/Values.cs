// Stand-in for Unity's value types and static services (vectors, colour, Mathf, Random, Time,
// Screen, SystemInfo, Input, inspector attributes). Unity does not run here: only what the game's
// scripts call, with Unity's meaning, plus the input the host sets each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 right { get { return new Vector2(1, 0); } }
        public static Vector2 up { get { return new Vector2(0, 1); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.x * f, a.y * f); }
        /// <summary>
        /// Compares exactly, unlike Unity's Vector2 equality, which treats vectors closer than
        /// about 1e-5 as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector2 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() * 31 + y.GetHashCode(); }
        public override string ToString() { return string.Format("({0:0.00}, {1:0.00})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }

        public float magnitude { get { return System.MathF.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this * (1 / m) : zero; } }
        public void Normalize() { this = normalized; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp(t, 0, 1); }
        public static Vector3 ClampMagnitude(Vector3 v, float max) { return v.magnitude > max ? v.normalized * max : v; }
        public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public static class Mathf
    {
        public const float Deg2Rad = System.MathF.PI / 180f;

        public static bool Approximately(float a, float b)
        {
            return System.Math.Abs(b - a) < System.Math.Max(1e-6f * System.Math.Max(System.Math.Abs(a), System.Math.Abs(b)), 1e-44f);
        }

        public static float Abs(float f) { return System.Math.Abs(f); }
        public static float Sin(float f) { return System.MathF.Sin(f); }
        public static float Cos(float f) { return System.MathF.Cos(f); }
        public static float Floor(float f) { return System.MathF.Floor(f); }
        public static int FloorToInt(float f) { return (int)System.MathF.Floor(f); }
        public static int RoundToInt(float f) { return (int)System.MathF.Round(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
    }

    public static class Random
    {
        /// <summary>
        /// Starts from a fixed seed, so every run draws the same sequence, unlike Unity, which
        /// seeds its generator itself at startup.
        /// </summary>
        static System.Random generator = new System.Random(0);

        public static void InitState(int seed) { generator = new System.Random(seed); }

        public static float value { get { return (float)generator.NextDouble(); } }
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2 * System.MathF.PI, radius = System.MathF.Sqrt(value);
                return new Vector2(System.MathF.Cos(angle) * radius, System.MathF.Sin(angle) * radius);
            }
        }
    }

    // One fixed frame time; the host's Engine.Step advances the frame.
    public static class Time
    {
        public static int frameCount { get; internal set; }
        public static float time { get { return frameCount * deltaTime; } }
        /// <summary>
        /// Always 0.02, so Time.time is just frameCount times 0.02; in Unity, deltaTime measures
        /// the real frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 portrait screen, where Unity reports the real window, so the tests'
        /// x 540 and y 960 are its centre.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static bool fullScreen;
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return System.Environment.MachineName; } }
    }

    public enum KeyCode { None, E, P, LeftShift, UpArrow, DownArrow, LeftArrow, RightArrow }

    // What is held this frame; the host sets it and Engine.Step keeps last frame's for the Down checks.
    public static class Input
    {
        public static Vector3 mousePosition;
        static bool mouse, mouseBefore;
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();

        public static void Hold(bool mouseDown, Vector3 position, params KeyCode[] held)
        {
            mouse = mouseDown;
            mousePosition = position;
            keys = new HashSet<KeyCode>(held);
        }

        internal static void EndFrame()
        {
            mouseBefore = mouse;
            keysBefore = keys;
        }

        /// <summary>
        /// Ignores which button is asked for, unlike Unity, where each button index is read
        /// separately.
        /// </summary>
        public static bool GetMouseButton(int button) { return mouse; }
        public static bool GetMouseButtonDown(int button) { return mouse && !mouseBefore; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }

        public static float GetAxis(string axis)
        {
            // Gives -1, 0 or 1 at once, with no smoothing as Unity's input manager applies, and
            // treats every name other than "Horizontal" as the vertical axis.
            return axis == "Horizontal" ? Axis(KeyCode.RightArrow, KeyCode.LeftArrow) : Axis(KeyCode.UpArrow, KeyCode.DownArrow);
        }

        static float Axis(KeyCode plus, KeyCode minus) { return (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0); }
    }

    public class SerializeField : System.Attribute { }
    public class HideInInspector : System.Attribute { }
    public class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }
}
