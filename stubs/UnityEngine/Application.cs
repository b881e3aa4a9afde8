// Stand-in for UnityEngine.Application (Unity engine): data folders, platform facts and Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        static string s_PersistentDataPath;

        /// <summary>Where saves go: the GAME_SAVE_DIR environment variable, else "save" beside the program; created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = s_PersistentDataPath ?? Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>For the host and tests: points persistentDataPath at another folder (null: back to the default).</summary>
        public static void SetPersistentDataPath(string path) { s_PersistentDataPath = path; }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static int targetFrameRate { get; set; } = -1;

        public static string version { get; set; } = "1.0";

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Asks the frame loop to stop: at the end of the frame OnApplicationQuit is sent and the scene destroyed.</summary>
        public static void Quit() { Engine.RequestQuit(); }
    }
}
