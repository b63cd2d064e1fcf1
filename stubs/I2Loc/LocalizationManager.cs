// Stand-in for I2 Localization's LocalizationManager : languages and terms from the game's Localization.csv; CurrentLanguage (kept in PlayerPrefs "I2 Language") picks the column GetTranslation answers from.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public static partial class LocalizationManager
    {
        const string LanguagePrefsKey = "I2 Language";
        const string DataFileSetting = "GAME_LOCALIZATION_FILE";

        public static List<LanguageSourceData> Sources = new List<LanguageSourceData>();
        static bool sourcesRead;

        // The chosen language, else the first language of the data file.
        public static string CurrentLanguage
        {
            get
            {
                List<string> languages = GetAllLanguages();
                string saved = PlayerPrefs.GetString(LanguagePrefsKey);
                if (languages.Contains(saved)) return saved;
                return languages.Count > 0 ? languages[0] : string.Empty;
            }
            set
            {
                // A language the sources lack is ignored.
                if (value == null || !GetAllLanguages().Contains(value) || value == CurrentLanguage) return;
                PlayerPrefs.SetString(LanguagePrefsKey, value);
                Localize.LocalizeAll();
            }
        }

        // Reads the data file again: the setting GAME_LOCALIZATION_FILE, else the copy the game ships.
        public static void UpdateSources()
        {
            sourcesRead = true;
            Sources.Clear();
            string path = FindDataFile();
            if (path == null || !File.Exists(path))
            {
                Debug.LogWarning("Localization data file not found: " + (path ?? "002_AmazingUINavigation/Localization.csv"));
                return;
            }
            Sources.Add(LanguageSourceData.FromCsv(File.ReadAllText(path)));
        }

        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            if (!sourcesRead) UpdateSources();
            var languages = new List<string>();
            foreach (var source in Sources)
            {
                foreach (string language in source.languages)
                {
                    if (!languages.Contains(language)) languages.Add(language);
                }
            }
            return languages;
        }

        // The term in the current language; null when no source has it.
        public static string GetTranslation(string Term, bool FixForRTL = true)
        {
            if (string.IsNullOrEmpty(Term)) return null;
            string language = CurrentLanguage;
            foreach (var source in Sources)
            {
                string translation = source.GetTranslation(Term, language);
                if (translation != null) return translation;
            }
            return null;
        }

        static string FindDataFile()
        {
            string setting = Environment.GetEnvironmentVariable(DataFileSetting);
            if (!string.IsNullOrEmpty(setting)) return setting;
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string path = Path.Combine(dir.FullName, "002_AmazingUINavigation", "Localization.csv");
                    if (File.Exists(path)) return path;
                }
            }
            // The copy placed beside the built assemblies.
            string copy = Path.Combine(AppContext.BaseDirectory, "Localization.csv");
            return File.Exists(copy) ? copy : null;
        }
    }
}
