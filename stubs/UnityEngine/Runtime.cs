/*
 * Stand-in for the Unity engine (not Unity's code): simulated time, input that the host sets,
 * logging, the platform, and the engine's plain components (sprites are named placeholders with no
 * art; nothing is drawn), with only the members the game's scripts call.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return Engine.frame * 0.02f; } }
        public static float timeSinceLevelLoad { get { return (Engine.frame - Engine.levelFrame) * 0.02f; } }
    }

    public enum KeyCode { Return, LeftArrow, RightArrow }

    public enum TouchPhase { Began, Stationary }

    public struct Touch { public TouchPhase phase; }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<KeyCode, int> keysDown = new Dictionary<KeyCode, int>();
        static int touchCount, touchFrame;

        public static float GetAxisRaw(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0; }
        public static bool GetButton(string buttonName) { return GetAxisRaw(buttonName) != 0; }
        public static bool GetKey(KeyCode key) { return keysDown.ContainsKey(key); }
        // True only in the frame the key went down.
        public static bool GetKeyDown(KeyCode key) { return keysDown.TryGetValue(key, out var f) && f == Engine.frame; }
        // Fingers that went down this frame have begun; after that they stay still.
        public static Touch[] touches
        {
            get
            {
                var all = new Touch[touchCount];
                for (int i = 0; i < touchCount; i++) all[i].phase = touchFrame == Engine.frame ? TouchPhase.Began : TouchPhase.Stationary;
                return all;
            }
        }

        // host: an axis or button by name (a button is down while not 0), a key, the fingers down.
        public static void Set(string name, float value) { axes[name] = value; }

        public static void SetKey(KeyCode key, bool down)
        {
            if (!down) keysDown.Remove(key);
            else if (!keysDown.ContainsKey(key)) keysDown[key] = Engine.frame + 1;
        }

        public static void SetTouches(int count)
        {
            if (touchCount == 0 && count > 0) touchFrame = Engine.frame + 1;
            touchCount = count;
        }

        internal static void Clear()
        {
            axes.Clear();
            keysDown.Clear();
            touchCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { System.Console.WriteLine(message); }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, LinuxPlayer }

    public static class Application
    {
        // The host may set it.
        public static RuntimePlatform platform { get; set; } = System.OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; } // host: a blank placeholder
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
    }

    // A circle around its object's position.
    public class Collider2D : Component
    {
        public float radius = 0.5f; // host
    }

    public class Rigidbody2D : Component { } // host

    public class CanvasRenderer : Component { }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Text : Component
    {
        public string text = "";
    }
}
