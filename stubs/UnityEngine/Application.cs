// Stand-in for Unity's Application : data path from a setting, game version from a setting, Quit through the Engine, log event.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string dataPath;

        public static event LogCallback logMessageReceived;

        // Engine.Reset's path, else GAME_PERSISTENT_DATA_PATH, else ~/.local/share/Game; created if missing.
        public static string persistentDataPath
        {
            get
            {
                string path = dataPath;
                if (string.IsNullOrEmpty(path))
                {
                    path = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                }
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    path = Path.Combine(home, ".local", "share", "Game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // GAME_VERSION, default "1.0.0".
        public static string version
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("GAME_VERSION");
                return string.IsNullOrEmpty(v) ? "1.0.0" : v;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        internal static void SetPersistentDataPath(string path)
        {
            dataPath = path;
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        // No browser here: the address is logged.
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.Quit();
        }
    }
}
