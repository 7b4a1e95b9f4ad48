// Stand-in for Unity (UnityEngine) as HPBar uses it, not the engine: vector maths, random numbers,
// a log that writes its lines out, and a keyboard whose keys the host sets each frame.
using System;
using System.Collections.Generic;
using System.Linq;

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

        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        /// <summary>
        /// A vector of zero length gives zero here, but any other tiny vector is still divided by
        /// its length, unlike Unity, which gives zero for any magnitude below about 1e-5.
        /// </summary>
        public Vector2 normalized => magnitude > 0f ? this / magnitude : new Vector2(0f, 0f);

        public static Vector2 ClampMagnitude(Vector2 vector, float maxLength)
        {
            return vector.magnitude > maxLength ? vector.normalized * maxLength : vector;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color white => new Color(1f, 1f, 1f);
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);

        public static int Max(int a, int b) => Math.Max(a, b);

        public static float Min(float a, float b) => Math.Min(a, b);

        public static int Clamp(int value, int min, int max) => Math.Min(Math.Max(value, min), max);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        public static float InverseLerp(float a, float b, float value) => a == b ? 0f : Clamp01((value - a) / (b - a));

        private static float Clamp01(float t) => Math.Min(Math.Max(t, 0f), 1f);
    }

    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        /// <summary>
        /// NextDouble never returns 1, so this value and Range below never reach their upper bound,
        /// unlike Unity, whose Random.value and float Range can return the maximum.
        /// </summary>
        public static float value => (float)source.NextDouble();

        public static float Range(float min, float max) => min + (max - min) * value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Input
    {
        private static HashSet<string> held = new HashSet<string>();

        public static Vector2 mousePosition;

        public static bool anyKeyDown { get; private set; }

        public static bool GetKey(string name) => held.Contains(name);

        // The host's keyboard: the keys held in this frame; a key that was not held in the last frame is pressed.
        public static void SetKeys(params string[] keys)
        {
            anyKeyDown = keys.Any(key => !held.Contains(key));
            held = new HashSet<string>(keys);
        }
    }

    public class MonoBehaviour
    {
    }
}
