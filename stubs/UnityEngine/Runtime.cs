// Stand-in for the Unity engine (no rendering): Time, Screen, Cursor, Application, Debug,
// PlayerPrefs (kept in a file), QualitySettings, and Input with the keyboard and mouse as devices
// that the player or a test's own call sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; } = 1f / 60;
        /// <summary>
        /// smoothDeltaTime is always equal to deltaTime in this stub. In Unity it is a smoothed
        /// average of recent frame times.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            time += deltaTime;
            frameCount++;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1200;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // In this stub, width, height and fullScreen change at once. In Unity a resolution
            // switch takes effect only when the current frame has finished.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        static string data, persistent;
        static volatile bool quitRequested;
        static bool quitCancelled;

        /// <summary>Settable stand-in; default &lt;current dir&gt;/Nes3D_Data.</summary>
        public static string dataPath
        {
            get { return data ?? Path.Combine(Directory.GetCurrentDirectory(), "Nes3D_Data"); }
            set { data = value; }
        }
        /// <summary>Settable stand-in; default &lt;dataPath&gt;/Persistent, created on use.</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = persistent ?? Path.Combine(dataPath, "Persistent");
                Directory.CreateDirectory(p);
                return p;
            }
            set { persistent = value; }
        }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Host: true once a quit was requested and no OnApplicationQuit cancelled it.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>Takes effect at the end of the current frame (any thread may call it).</summary>
        public static void Quit() { quitRequested = true; }
        public static void CancelQuit() { quitCancelled = true; }

        internal static bool TakeQuitRequest()
        {
            if (!quitRequested || HasQuit) return false;
            quitRequested = false;
            quitCancelled = false;
            return true;
        }
        internal static void FinishQuit()
        {
            if (quitCancelled) return;
            HasQuit = true;
            PlayerPrefs.Save();
        }
        internal static void ResetQuit() { quitRequested = false; quitCancelled = false; HasQuit = false; }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            lock (typeof(Application))
            {
                var w = type == LogType.Log ? Console.Out : Console.Error;
                w.WriteLine(condition);
                if (type == LogType.Exception) w.WriteLine(stackTrace);
                logMessageReceived?.Invoke(condition, stackTrace, type);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message?.ToString() ?? "Null", "", LogType.Log); }
        public static void LogWarning(object message) { Application.Log(message?.ToString() ?? "Null", "", LogType.Warning); }
        public static void LogError(object message) { Application.Log(message?.ToString() ?? "Null", "", LogType.Error); }
        public static void LogException(Exception exception)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    /// <summary>Kept in &lt;persistentDataPath&gt;/PlayerPrefs.txt (a line "key\tvalue" each, with \\, \t
    /// and \n escaped), reloaded when that folder changes; written by Save() and when the
    /// application quits.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                var path = FilePath;
                if (path != loadedFrom)
                {
                    loadedFrom = path;
                    values.Clear();
                    if (File.Exists(path))
                        foreach (var line in File.ReadAllLines(path))
                        {
                            var parts = line.Split('\t');
                            if (parts.Length == 2) values[Unescape(parts[0])] = Unescape(parts[1]);
                        }
                }
                return values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }
    }

    public static class QualitySettings
    {
        static int level = 3;
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int vSyncCount { get; set; } = 1;
        public static int GetQualityLevel() { return level; }
        /// <summary>
        /// This stub ignores applyExpensiveChanges. Unity uses it to decide whether expensive
        /// changes, such as anti-aliasing, are applied at once.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    /// <summary>Keyboard and mouse as devices set by SetKey, SetMouseButton, mousePosition and SetAxis
    /// (host members). Down/Up flags last one frame; axes named "Mouse ..." are per-frame deltas.</summary>
    public static class Input
    {
        const int KeyCount = 512;
        static readonly bool[] held = new bool[KeyCount], down = new bool[KeyCount], up = new bool[KeyCount];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>
        /// This stub lets a host or test set the mouse position. In Unity, mousePosition is
        /// read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode key, bool isDown)
        {
            int k = (int)key;
            if (held[k] == isDown) return;
            held[k] = isDown;
            if (isDown) down[k] = true; else up[k] = true;
        }
        public static void SetMouseButton(int button, bool isDown) { SetKey(KeyCode.Mouse0 + button, isDown); }
        public static void SetAxis(string axisName, float value) { lock (axes) axes[axisName] = value; }

        public static bool GetKey(KeyCode key) { return held[(int)key]; }
        public static bool GetKeyDown(KeyCode key) { return down[(int)key]; }
        public static bool GetKeyUp(KeyCode key) { return up[(int)key]; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        /// <summary>
        /// An axis that was never set gives 0 in this stub. Unity throws an ArgumentException for
        /// an axis name that is not set up in its Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) { lock (axes) return axes.TryGetValue(axisName, out var v) ? v : 0; }

        internal static void EndFrame()
        {
            Array.Clear(down, 0, KeyCount);
            Array.Clear(up, 0, KeyCount);
            lock (axes)
                foreach (var name in new List<string>(axes.Keys))
                    if (name.StartsWith("Mouse ")) axes[name] = 0;
        }

        internal static void Reset()
        {
            Array.Clear(held, 0, KeyCount);
            EndFrame();
            lock (axes) axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
    }
}
