// Stands in for the engine's application facts and paths (Application, SystemInfo).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Application facts and folders.</summary>
    public static class Application
    {
        /// <summary>The environment variable that points persistentDataPath elsewhere (tests use it).</summary>
        public const string PersistentDataPathVariable = "UNITY_PERSISTENT_DATA_PATH";

        /// <summary>The game's data folder: the output folder.</summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>Read-only data shipped with the game: the output folder's StreamingAssets.</summary>
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>The writable folder for saves and settings (created when missing).</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PersistentDataPathVariable);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "SchoolSim");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Always true: the game is running.</summary>
        public static bool isPlaying => true;

        /// <summary>The wished frame rate; stored only.</summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Set once Quit was called; the start ends its loop on it.</summary>
        internal static bool QuitRequested { get; set; }

        /// <summary>Asks the application to quit.</summary>
        public static void Quit()
        {
            QuitRequested = true;
        }

        /// <summary>Would open a web page; does nothing here.</summary>
        public static void OpenURL(string url)
        {
        }
    }

    /// <summary>Facts about the machine.</summary>
    public static class SystemInfo
    {
        /// <summary>Logical processors.</summary>
        public static int processorCount => Environment.ProcessorCount;
    }
}
