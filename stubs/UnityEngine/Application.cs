// Stand-in for the Unity engine: UnityEngine.Application, as a Linux player.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static string identifier { get { return "com.example.matchgame"; } }

        // The folder in MATCHGAME_DATA when set, else a folder under the user's local application data.
        public static string persistentDataPath
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("MATCHGAME_DATA");
                if (!string.IsNullOrEmpty(folder)) return folder;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MatchGame");
            }
        }

        // The language of the user's culture, Unknown when it has no SystemLanguage name.
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && culture.Parent.Name.Length > 0) culture = culture.Parent;
                string name = culture.EnglishName;
                string compact = string.Empty;
                foreach (char c in name)
                {
                    if (char.IsLetter(c)) compact += c;
                }
                SystemLanguage language;
                return Enum.TryParse(compact, out language) ? language : SystemLanguage.Unknown;
            }
        }

        // No browser here: the address is logged.
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }
}
