// Stand-in for the Unity engine: Screen, Display, Input and Cursor; a host may set the screen size and feed input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct RefreshRate { public uint numerator; public uint denominator; public double value => denominator == 0 ? 0 : (double)numerator / denominator; }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public RefreshRate refreshRateRatio { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        static int s_Width = EnvInt("UNITY_SCREEN_WIDTH", 1920), s_Height = EnvInt("UNITY_SCREEN_HEIGHT", 1080);
        static int EnvInt(string name, int fallback) => int.TryParse(Environment.GetEnvironmentVariable(name), out int v) && v > 0 ? v : fallback;

        public static int width => s_Width;
        public static int height => s_Height;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static float brightness { get; set; } = 1f;
        public static Resolution currentResolution => new Resolution { width = s_Width, height = s_Height, refreshRate = 60, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } };

        public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; fullScreen = fullscreen; }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode) { SetResolution(width, height, fullscreenMode != FullScreenMode.Windowed); fullScreenMode = fullscreenMode; }
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, RefreshRate preferredRefreshRate) => SetResolution(width, height, fullscreenMode);
    }

    public class Display
    {
        public static Display[] displays { get; } = { new Display() };
        public static Display main => displays[0];
        public static event Action onDisplaysUpdated;
        public bool active { get; private set; } = true;
        public int systemWidth => Screen.width;
        public int systemHeight => Screen.height;
        public void SetParams(int width, int height, int x, int y) { }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum TouchType { Direct, Indirect, Stylus }
    public enum IMECompositionMode { Auto, On, Off }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float radius { get; set; }
    }

    /// <summary>Reads input that a host feeds with Set* calls between frames; what was pressed shows as "down" during the next frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>(), s_PendingUp = new HashSet<KeyCode>();
        static string s_PendingString = "";
        static readonly List<Touch> s_Touches = new List<Touch>();

        // called by EngineLoop at the start of each frame
        internal static void BeginFrame()
        {
            (s_Down, s_PendingDown) = (s_PendingDown, s_Down);
            (s_Up, s_PendingUp) = (s_PendingUp, s_Up);
            s_PendingDown.Clear(); s_PendingUp.Clear();
            inputString = s_PendingString;
            s_PendingString = "";
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) { if (s_Held.Add(key)) s_PendingDown.Add(key); }
            else if (s_Held.Remove(key)) s_PendingUp.Add(key);
        }
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static string inputString { get; private set; } = "";
        public static Touch[] touches => s_Touches.ToArray();

        public static bool anyKeyDown => s_Down.Count > 0;
        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetKey(string name) => Enum.TryParse(name, true, out KeyCode k) && GetKey(k);
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => Enum.TryParse(name, true, out KeyCode k) && GetKeyUp(k);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? mouseScrollDelta.y : 0f;
        public static bool GetButton(string buttonName) => false;
    }

    public enum CursorMode { Auto, ForceSoftware }
    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }

    /// <summary>
    /// Layers by name: the engine's built-in ones, then the project's (from 8 on): those UNITY_LAYERS names (comma list) in its order,
    /// and any other name the code asks for gets the next free layer, as the project's layer settings (not shipped) would have given it one.
    /// </summary>
    public struct LayerMask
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

        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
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
