// Stand-in for the Unity engine: Application, Screen, Display, SystemInfo, QualitySettings (a Windows PC player).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { English = 10, Thai = 36, Vietnamese = 39, Unknown = 42 }
    public enum ApplicationInstallMode { Unknown = 0, Store = 1, DeveloperBuild = 2, Adhoc = 3, Enterprise = 4, Editor = 5 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public static class Application
    {
        static string s_Persistent;
        internal static bool s_QuitRequested;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Action<bool> focusChanged;

        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            LogCallback a = logMessageReceived, b = logMessageReceivedThreaded;
            try { if (a != null) a(condition, stack, type); if (b != null) b(condition, stack, type); }
            catch (Exception e) { Console.Out.WriteLine("[Exception] " + e.GetType().Name + ": " + e.Message); }
        }
        internal static void RaiseQuitting() { Action q = quitting; if (q != null) q(); }
        internal static void ClearEvents() { logMessageReceived = null; logMessageReceivedThreaded = null; quitting = null; focusChanged = null; }

        public static string persistentDataPath
        {
            get
            {
                // Unlike Unity's fixed per-user folder, the default here is a folder under the
                // system temp directory, created on first read unless SetPersistentDataPath set
                // another.
                if (s_Persistent == null) SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "unity-standin", "persistent"));
                return s_Persistent;
            }
        }
        internal static void SetPersistentDataPath(string path)
        {
            s_Persistent = Path.GetFullPath(path).Replace('\\', '/').TrimEnd('/');
            Directory.CreateDirectory(s_Persistent);
        }
        /// <summary>
        /// Here this is a Cache folder inside persistentDataPath, created on every read. dataPath
        /// and streamingAssetsPath below also sit under persistentDataPath and are never created.
        /// </summary>
        public static string temporaryCachePath { get { string p = persistentDataPath + "/Cache"; Directory.CreateDirectory(p); return p; } }
        public static string dataPath { get { return persistentDataPath + "/Data"; } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static string absoluteURL { get { return ""; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isConsolePlatform { get { return false; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        /// <summary>
        /// Settable here, while in Unity it is read-only.
        /// </summary>
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get { return "com.standin.game"; } }
        public static string productName { get { return "Game"; } }
        public static string companyName { get { return "Company"; } }
        public static string unityVersion { get { return "2021.3.0f1"; } }
        public static string buildGUID { get { return "00000000000000000000000000000000"; } }
        public static ApplicationInstallMode installMode { get { return ApplicationInstallMode.Store; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; } = true;
        /// <summary>
        /// Only logs the URL; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { Quit(0); }
        /// <summary>
        /// Unlike Unity, the player keeps running: this only logs, sets s_QuitRequested and ignores
        /// exitCode.
        /// </summary>
        public static void Quit(int exitCode) { Debug.Log("Application.Quit"); s_QuitRequested = true; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        internal static int s_Width = 1920, s_Height = 1080;
        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static float dpi { get { return 96f; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static int sleepTimeout { get; set; } = -2;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static Rect safeArea { get { return new Rect(0f, 0f, s_Width, s_Height); } }
        public static Resolution currentResolution { get { Resolution r = new Resolution(); r.width = s_Width; r.height = s_Height; r.refreshRate = 60; return r; } }
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
        /// <summary>
        /// The new size applies at once here, where Unity applies a resolution change after the
        /// current frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; fullScreen = fullscreen; }
        public static void SetResolution(int width, int height, FullScreenMode mode) { s_Width = width; s_Height = height; fullScreenMode = mode; }
        /// <summary>
        /// preferredRefreshRate is ignored, and currentResolution always reports 60 Hz.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
        internal static void Reset() { s_Width = 1920; s_Height = 1080; orientation = ScreenOrientation.LandscapeLeft; fullScreen = true; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public class Display
    {
        static readonly Display s_Main = new Display();
        public static Display main { get { return s_Main; } }
        public static Display[] displays { get { return new[] { s_Main }; } }
        public int systemWidth { get { return 1920; } }
        public int systemHeight { get { return 1080; } }
        public int renderingWidth { get { return Screen.width; } }
        public int renderingHeight { get { return Screen.height; } }
        public void Activate() { }
    }

    public static class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
        public static string deviceUniqueIdentifier
        {
            get
            {
                // Unity derives this from the device. Here a random GUID is written to a file
                // under persistentDataPath on first read and read back after that; an IOException
                // gives a fixed string.
                string file = Application.persistentDataPath + "/.device-id";
                try
                {
                    if (File.Exists(file)) { string s = File.ReadAllText(file).Trim(); if (s.Length > 0) return s; }
                    string id = Guid.NewGuid().ToString("N");
                    File.WriteAllText(file, id);
                    return id;
                }
                catch (IOException) { return "standin-device"; }
            }
        }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return "StandInPC"; } }
        public static string operatingSystem { get { return "Windows 10  (10.0.0) 64bit"; } }
        public static int systemMemorySize { get { return 8192; } }
        public static string graphicsDeviceVersion { get { return "Direct3D 11.0"; } }
        public static string graphicsDeviceName { get { return "StandIn GPU"; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return "x64"; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        /// <summary>
        /// The level is always 0 here, and SetQualityLevel changes nothing.
        /// </summary>
        public static int GetQualityLevel() { return 0; }
        public static void SetQualityLevel(int index) { }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
    }
}
