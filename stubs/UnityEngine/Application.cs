// Stand-in for UnityEngine.Application, Screen, QualitySettings, Cursor, PlayerPrefs and
// SystemLanguage: the player's settings and level control, kept as plain state. Part of a plain
// engine stand-in that draws nothing and opens no window.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Level control and the player's environment.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// The level that is loaded (set by Engine.LoadLevel).
        /// </summary>
        public static int loadedLevel { get; internal set; }

        public static int targetFrameRate { get; set; }

        /// <summary>
        /// False: this is the built game, not the editor.
        /// </summary>
        public static bool isEditor
        {
            get { return false; }
        }

        /// <summary>
        /// The folder named by the PERSISTENT_DATA_PATH environment variable, else "persistentData"
        /// in the current directory; created if missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Directory.GetCurrentDirectory(), "persistentData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// The language of the user's culture, Unknown when it has no SystemLanguage name.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string englishName = CultureInfo.CurrentUICulture.EnglishName;
                int bracket = englishName.IndexOf(" (", StringComparison.Ordinal);
                string language = bracket < 0 ? englishName : englishName.Substring(0, bracket);
                return Enum.TryParse(language, out SystemLanguage found) ? found : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// The frame loop loads level at the end of the current frame.
        /// </summary>
        public static void LoadLevel(int level)
        {
            Engine.RequestLevel(level);
        }

        /// <summary>
        /// Ends the frame loop (Engine.QuitRequested).
        /// </summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    /// <summary>
    /// The window's size and mode, as last set.
    /// </summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1280;

        public static int height { get; private set; } = 720;

        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>
    /// Preferences kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue)
        {
            return _strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            _strings[key] = value;
        }
    }

    /// <summary>
    /// The languages the game tells apart, and Unknown.
    /// </summary>
    public enum SystemLanguage
    {
        Basque,
        Catalan,
        English,
        French,
        German,
        Italian,
        Japanese,
        Polish,
        Portuguese,
        Russian,
        Spanish,
        Unknown
    }
}
