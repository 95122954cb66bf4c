// Stand-in for the Unity engine: Application (paths are folders on this machine), PlayerPrefs, SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
    public enum DeviceType { Unknown = 0, Console = 2, Desktop = 3 }

    public static class Application
    {
        static string Setting(string name) { var v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }

        static string Folder(string path) { Directory.CreateDirectory(path); return path.Replace('\\', '/'); }

        public static string productName => Setting("UNITY_PRODUCT_NAME") ?? "App";
        public static string companyName => Setting("UNITY_COMPANY_NAME") ?? "Company";
        public static string version => Setting("UNITY_APP_VERSION") ?? "1.0.0";

        /// <summary>UNITY_PERSISTENT_DATA_PATH, else a per-user data folder.</summary>
        public static string persistentDataPath => Folder(Setting("UNITY_PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), companyName, productName));
        /// <summary>UNITY_DATA_PATH, else a Data folder beside the program.</summary>
        public static string dataPath => Folder(Setting("UNITY_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Data"));
        public static string streamingAssetsPath => Folder(Setting("UNITY_STREAMING_ASSETS_PATH") ?? Path.Combine(dataPath, "StreamingAssets"));

        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always false in this stub; Unity returns true while running in the Editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        /// <summary>
        /// Fixed in this stub; Unity reports the device's actual connection, and NotReachable when
        /// offline.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>For a host: whether the program has asked to quit (the process is left to the host).</summary>
        public static bool isQuitting { get; private set; }

        public static event Action quitting;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Each message Debug logs, on the thread that logs it.</summary>
        public static event LogCallback logMessageReceivedThreaded;

        internal static void OnLogMessage(string condition, string stackTrace, LogType type) => logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);

        /// <summary>Quits as the engine would: OnApplicationQuit to the scripts, then quitting, and PlayerPrefs saved.</summary>
        public static void Quit()
        {
            if (isQuitting) return;
            isQuitting = true;
            Debug.Log("Application.Quit()");
            EngineLoop.Broadcast("OnApplicationQuit");
            quitting?.Invoke();
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Only logs the URL here; Unity opens it, usually in the default browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    /// <summary>Keeps values in PlayerPrefs.json under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values;
        static bool s_Dirty;
        static readonly object s_Lock = new object();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, JsonElement>();
                try
                {
                    if (File.Exists(FilePath))
                        s_Values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? s_Values;
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message); }
                AppDomain.CurrentDomain.ProcessExit += (s, a) => Save();
                return s_Values;
            }
        }

        static void Set(string key, object value)
        {
            lock (s_Lock) { Values[key] = JsonSerializer.SerializeToElement(value); s_Dirty = true; }
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock) return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        }

        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_Lock) return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock) return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_Lock) { if (Values.Remove(key)) s_Dirty = true; } }

        public static void Save()
        {
            lock (s_Lock)
            {
                if (!s_Dirty || s_Values == null) return;
                try
                {
                    File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Values, new JsonSerializerOptions { WriteIndented = true }));
                    s_Dirty = false;
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not write " + FilePath + ": " + e.Message); }
            }
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The machine name here; Unity returns a per-device identifier string, not the host name.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName;
        public static string deviceModel => "PC";
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string processorType => Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
        public static int processorCount => Environment.ProcessorCount;
        /// <summary>
        /// Always 0 in this stub; Unity reports the processor frequency in MHz.
        /// </summary>
        public static int processorFrequency => 0;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static string graphicsDeviceName => "None";
        public static string graphicsDeviceVendor => "None";
        public static int graphicsDeviceID => 0;
        public static int graphicsDeviceVendorID => 0;
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
        public static int graphicsMemorySize => 0;
        public static int graphicsShaderLevel => 0;
    }
}
