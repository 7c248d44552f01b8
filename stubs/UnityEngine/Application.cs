// Stand-in for UnityEngine.Application and UnityEngine.Screen, with the RuntimePlatform,
// NetworkReachability and SystemLanguage enums. The settings are plain statics that the example and
// the tests set: platform (default Android, as the app's users run it), dataPath / persistentDataPath
// (default under the working folder), internetReachability, systemLanguage (default from the current
// culture). isEditor is false (a player). Quit sets QuitRequested; OpenURL records and prints the address.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Data").Replace('\\', '/');
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData").Replace('\\', '/');
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = LanguageOf(CultureInfo.CurrentCulture);

        public static string identifier { get; set; } = "com.example.tarotar";

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>No engine runs here: the stand-in names itself.</summary>
        public static string unityVersion { get { return "stand-in"; } }

        [Obsolete("use Application.identifier")]
        public static string bundleIdentifier { get { return identifier; } }

        /// <summary>Stand-in only: set by Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Stand-in only: every address given to OpenURL.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        public static void Quit()
        {
            QuitRequested = true;
            Console.Out.WriteLine("Application.Quit");
        }

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Console.Out.WriteLine("Application.OpenURL " + url);
        }

        static SystemLanguage LanguageOf(CultureInfo culture)
        {
            string n = culture.Name;
            if (culture.TwoLetterISOLanguageName == "zh")
                return n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO")
                    ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            string english = culture.IsNeutralCulture || culture.Parent == null ? culture.EnglishName : culture.Parent.EnglishName;
            SystemLanguage lang;
            return Enum.TryParse(english.Split(' ')[0], out lang) ? lang : SystemLanguage.Unknown;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    // The player's window: SetResolution takes effect at once. resolutions (settable, stand-in only)
    // are the display's modes; currentResolution is the window's size.
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        public static Resolution[] resolutions { get; set; } = { new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        WindowsWebPlayer = 10,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        BlackBerryPlayer = 22,
        WP8Player = 26,
        SamsungTVPlayer = 28,
        // The legacy name of the macOS player, used by old scripts.
        [Obsolete("use OSXPlayer")]
        MacOSXPlayer = 1
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }
}
