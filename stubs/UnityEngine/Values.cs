// Stand-in for the Unity engine (not Unity's code): values, maths, time, input, cursor, assets and attributes.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1, 1);
        public static Color clear => new Color(0, 0, 0, 0);
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Random
    {
        static readonly System.Random _random = new System.Random();

        public static float value => (float)_random.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) => _random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble stays below 1, so the maximum is never returned, unlike Unity's float Range,
        /// which includes it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        internal static double Now;

        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static KeyCode Pressed;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => key == Pressed;
    }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        internal static Texture2D Current;

        /// <summary>
        /// Hotspot and mode are ignored; it only records the texture and prints its name.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Current = texture;
            Console.WriteLine($"cursor: {texture?.name ?? "default"}");
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.Quitting = true;
            Console.WriteLine("quit");
        }
    }

    /// <summary>
    /// Camera.main is always null here, whereas Unity gives the first enabled camera tagged
    /// MainCamera.
    /// </summary>
    public class Camera : Component
    {
        // the scenes have no cameras: their canvases are screen-space overlays
        public static Camera main => null;
    }

    public static class RectTransformUtility
    {
        // a screen point in the rectangle's own space, for an overlay canvas
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores the camera, pivot and rotation and always returns true; Unity returns false
            // when the point misses the rectangle's plane.
            localPoint = new Vector2((screenPoint.x - rect.position.x) / rect.localScale.x, (screenPoint.y - rect.position.y) / rect.localScale.y);
            return true;
        }
    }

    // art is a blank placeholder: sprites and textures are only named
    public class Sprite : Object { }

    public class Texture2D : Object { }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
