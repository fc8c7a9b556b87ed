// Stand-in for the SmartLocalization plug-in: a plain singleton that loads the game's texts
// (Resources/Localization/<code>, one key=value a line) and tells its listeners when the language changes.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class SmartCultureInfo
    {
        public string languageCode;
        public string nativeName;

        public SmartCultureInfo(string languageCode, string nativeName)
        {
            this.languageCode = languageCode;
            this.nativeName = nativeName;
        }
    }

    public class LanguageManager
    {
        private const string DefaultLanguage = "en";
        private static LanguageManager instance;
        private Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get { return instance ??= new LanguageManager(); }
        }

        public static bool HasInstance
        {
            get { return instance != null; }
        }

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public string LoadedLanguage
        {
            get { return CurrentlyLoadedCulture?.languageCode; }
        }

        /// <summary>
        /// If no en file ships, nothing loads: texts stay empty and LoadedLanguage is null.
        /// </summary>
        private LanguageManager()
        {
            Load(DefaultLanguage);
        }

        public void ChangeLanguage(SmartCultureInfo cultureInfo)
        {
            ChangeLanguage(cultureInfo.languageCode);
        }

        public void ChangeLanguage(string languageCode)
        {
            if (Load(languageCode))
                OnChangeLanguage?.Invoke(this);
            else
                Debug.Log("Language not shipped: " + languageCode);
        }

        // The text of the key in the loaded language, or null when the language has no such key.
        public string GetTextValue(string key)
        {
            return key != null && texts.TryGetValue(key, out string text) ? text : null;
        }

        // The system language when the game ships it, else null.
        public SmartCultureInfo GetSupportedSystemLanguage()
        {
            string systemLanguage = Application.systemLanguage.ToString();
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
            {
                if (culture.EnglishName == systemLanguage && Read(culture.Name) != null)
                    return new SmartCultureInfo(culture.Name, culture.NativeName);
            }
            return null;
        }

        /// <summary>
        /// Splits each line at its first '=', so a value may hold '='. Lines without one, or
        /// starting with one, are skipped. Keys are trimmed, and values lose only a trailing
        /// carriage return.
        /// </summary>
        private bool Load(string languageCode)
        {
            string data = Read(languageCode);
            if (data == null) return false;
            Dictionary<string, string> loaded = new Dictionary<string, string>();
            foreach (string line in data.Split('\n'))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                    loaded[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r');
            }
            texts = loaded;
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode, new CultureInfo(languageCode).NativeName);
            return true;
        }

        private static string Read(string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode)) return null;
            TextAsset asset = Resources.Load<TextAsset>("Localization/" + languageCode);
            return asset != null ? asset.text : null;
        }
    }
}
