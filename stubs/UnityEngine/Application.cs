// Stand-in for the Unity engine (engine not available here): Application, Time, Debug (to stderr, raising
// Application.logMessageReceived), Screen and SystemInfo. Folders and platform are set by the start.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string _persistentDataPath, _streamingAssetsPath, _dataPath;

        public static event LogCallback logMessageReceived;

        /// <summary>Default WindowsPlayer (the desktop build); the start or tests may set another.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

        /// <summary>Folder of the user's files: set by the start, else $TELTALIA_DATA, else a folder under the local application data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = _persistentDataPath ?? Environment.GetEnvironmentVariable("TELTALIA_DATA")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TELTALIA");
                Directory.CreateDirectory(p);
                return p;
            }
            set => _persistentDataPath = value;
        }

        /// <summary>Set by the start, else $TELTALIA_STREAMING, else dataPath/StreamingAssets.</summary>
        public static string streamingAssetsPath
        {
            get => _streamingAssetsPath ?? Environment.GetEnvironmentVariable("TELTALIA_STREAMING") ?? Path.Combine(dataPath, "StreamingAssets");
            set => _streamingAssetsPath = value;
        }

        /// <summary>Set by the start, else the folder of the running program.</summary>
        public static string dataPath
        {
            get => _dataPath ?? AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            set => _dataPath = value;
        }

        public static string identifier { get; set; } = "com.DefaultCompany.TELTALIA";

        /// <summary>URLs passed to OpenURL (nothing is opened here).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            Console.Error.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        static string Trace(LogType type) => type == LogType.Log ? "" : new System.Diagnostics.StackTrace(2, false).ToString();
        static void Write(object message, LogType type) => Application.Log(message?.ToString() ?? "Null", Trace(type), type);

        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception exception) =>
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
    }

    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3 }

    /// <summary>The screen size is set by the start (default 1920 x 1080).</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public enum DeviceType { Handheld = 1, Desktop = 3 }

    public static class SystemInfo
    {
        public static DeviceType deviceType { get; set; } = DeviceType.Desktop;

        /// <summary>Stable for this machine and user, like Unity's hashed hardware id.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = System.Security.Cryptography.SHA1.Create())
                    return BitConverter.ToString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName)))
                        .Replace("-", "").ToLowerInvariant();
            }
        }

        public static bool SupportsTextureFormat(TextureFormat format) => true;
    }
}
