// Stand-in for the Unity engine: Screen, Display, Input, Cursor and layers; a host sets the screen size and feeds input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public override string ToString() => width + " x " + height;
    }

    /// <summary>A screen of UNITY_SCREEN_WIDTH x UNITY_SCREEN_HEIGHT (1920 x 1080 by default).</summary>
    public static class Screen
    {
        static readonly int s_Width = EnvInt("UNITY_SCREEN_WIDTH", 1920), s_Height = EnvInt("UNITY_SCREEN_HEIGHT", 1080);
        static int EnvInt(string name, int fallback) => int.TryParse(Environment.GetEnvironmentVariable(name), out int v) && v > 0 ? v : fallback;

        public static int width => s_Width;
        public static int height => s_Height;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static Resolution currentResolution => new Resolution { width = s_Width, height = s_Height };
    }

    /// <summary>One display, the screen.</summary>
    public class Display
    {
        public static Display[] displays { get; } = { new Display() };
        public int systemWidth => Screen.width;
        public int systemHeight => Screen.height;
    }

    /// <summary>Reads input that a host feeds with SetKey / SetMousePosition between frames; a key pressed shows as "down" during the next frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>(), s_PendingUp = new HashSet<KeyCode>();

        // called by EngineLoop at the start of each frame
        internal static void BeginFrame()
        {
            (s_Down, s_PendingDown) = (s_PendingDown, s_Down);
            (s_Up, s_PendingUp) = (s_PendingUp, s_Up);
            s_PendingDown.Clear(); s_PendingUp.Clear();
        }

        /// <summary>For a host: a key (or KeyCode.Mouse0 + button) goes down or up.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) { if (s_Held.Add(key)) s_PendingDown.Add(key); }
            else if (s_Held.Remove(key)) s_PendingUp.Add(key);
        }

        /// <summary>For a host: the mouse moves.</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        public static Vector3 mousePosition { get; private set; }
        public static bool anyKeyDown => s_Down.Count > 0;
        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
    }

    public enum CursorMode { Auto }

    /// <summary>There is no pointer to draw: cursors are taken and dropped.</summary>
    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, L = 108, V = 118,
        KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324,
    }

    /// <summary>
    /// Layers by name: the engine's built-in ones, then the project's (from 8 on): those UNITY_LAYERS names (comma list) in its order,
    /// and any other name the code asks for gets the next free layer, as the project's layer settings (not shipped) would have given it one.
    /// </summary>
    public static class LayerMask
    {
        static readonly string[] s_Names = BuildNames();
        static string[] BuildNames()
        {
            var names = new string[32];
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            var extra = Environment.GetEnvironmentVariable("UNITY_LAYERS");
            if (!string.IsNullOrEmpty(extra))
            {
                int i = 8;
                foreach (var n in extra.Split(',')) if (i < 32) names[i++] = n.Trim();
            }
            return names;
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_Names)
            {
                int i = Array.IndexOf(s_Names, layerName);
                if (i >= 0) return i;
                for (i = 8; i < 32; i++) if (s_Names[i] == null) { s_Names[i] = layerName; return i; }
                return -1;
            }
        }
    }
}
