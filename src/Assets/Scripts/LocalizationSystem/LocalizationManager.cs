/*
 * Keeps every loaded translation table in memory and answers key lookups from the table of the
 * current language. Initialize loads the tables once and picks the saved language, falling back to
 * DefaultLanguage and then to whichever table is enumerated first; it makes that table current
 * without raising LanguageChanged. Lookups call Initialize themselves, so the first lookup may be
 * what triggers loading. ChangeLanguage swaps the current table, writes the name to GameData and
 * notifies subscribers such as TranslateTextBehaviour. A missing or empty translation comes back
 * as the trimmed key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Settings;
using UnityEngine;

namespace Assets.Scripts.LocalizationSystem
{
    public static class LocalizationManager
    {
        public static event Action LanguageChanged;

        /// <summary>
        /// Set only once a table has been chosen; if no table loads, it stays false and every later
        /// Initialize call tries loading again.
        /// </summary>
        public static bool IsInitialized;

        /// <summary>
        /// Language name mapped to a table of translation key to translated text, as returned by
        /// GameFilesManager.LoadTranslationFiles.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> Localizations;
        
        private static Dictionary<string, string> _currentLocalization;

        private static string _defaultLanguage;

        public static void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            Localizations = GameFilesManager.LoadTranslationFiles();

            // Returning here leaves IsInitialized false and _currentLocalization null.
            if (Localizations.Count == 0)
            {
                Debug.LogError("No languages could be loaded!");
                return;
            }

            // Load default selected language if available
            string defaultSelectedLanguage = GameData.CurrentLanguageName;
            // Fallback chain: for example, with a saved "Deutsch" that did not load and "English"
            // loaded, the result is English; with neither loaded, it is the first enumerated
            // table.
            if (defaultSelectedLanguage == null || !Localizations.ContainsKey(defaultSelectedLanguage))
            {
                // Apply default language
                if (defaultSelectedLanguage != LocalizationParameters.DefaultLanguage)
                {
                    Debug.LogWarning(string.Format("Coudn't load {0} language, switching to default language.", defaultSelectedLanguage));
                    defaultSelectedLanguage = LocalizationParameters.DefaultLanguage;
                }

                if (!Localizations.ContainsKey(defaultSelectedLanguage))
                {
                    Debug.LogWarning(string.Format("Coudn't load default {0} language, switching to any available.", defaultSelectedLanguage));
                    
                    // Dictionary enumeration order is not specified, so "any available" means
                    // whichever entry comes first; the loop takes it and breaks.
                    foreach (var localization in Localizations)
                    {
                        defaultSelectedLanguage = localization.Key;
                        break;
                    }
                }
            }

            _defaultLanguage = defaultSelectedLanguage;
            _currentLocalization = Localizations[_defaultLanguage];
            IsInitialized = true;

            // Running ChangeLanguage here also writes the chosen name to
            // GameData.CurrentLanguageName, so a fallback language replaces the saved choice.
            InitialLanguageChange();
        }

        private static void InitialLanguageChange()
        {
            ChangeLanguage(_defaultLanguage, false);
        }

        /// <summary>
        /// An unknown name returns false and leaves the current table unchanged. This method does
        /// not call Initialize, so Localizations must already be loaded.
        /// </summary>
        public static bool ChangeLanguage(string newLanguageName, bool reportLanguageChange = true)
        {
            if (!Localizations.ContainsKey(newLanguageName))
            {
                Debug.LogError("Cannot change language to " + newLanguageName + ", no such language loaded.");
                return false;
            }

            _currentLocalization = Localizations[newLanguageName];
            GameData.CurrentLanguageName = newLanguageName;

            // The null check covers the case where nothing has subscribed yet.
            if (reportLanguageChange && LanguageChanged != null)
            {
                LanguageChanged();
            }

            return true;
        }

        /// <summary>
        /// Unlike the GetTranslation methods, this does not call Initialize, so a current table
        /// must already exist.
        /// </summary>
        public static bool HasTranslationKey(string translationKey)
        {
            return _currentLocalization.ContainsKey(translationKey);
        }

        /// <summary>
        /// The order follows the key enumeration of Localizations.
        /// </summary>
        public static string[] GetAvailableLanguages()
        {
            return Localizations.Keys.ToArray();
        }

        public static string GetTranslation(string translationKey)
        {
            return GetTranslation(translationKey, true);
        }

        public static string GetTranslation(string translationKey, bool reportMissing)
        {
            return GetTranslationForCurrentLanguage(translationKey, reportMissing);
        }

        public static string GetFormatedTranslation(string translationKey)
        {
            return GetFormatedTranslation(translationKey, true);
        }

        public static string GetFormatedTranslation(string translationKey, bool reportMissing)
        {
            var translation = GetTranslationForCurrentLanguage(translationKey, reportMissing);
            return FormatTranslation(translation);
        }

        /// <summary>
        /// The key is trimmed before lookup, so " MenuScore " finds "MenuScore". An empty stored
        /// value is treated like a missing one. The warning appears only in the editor and only
        /// when reportMissing is true, while the trimmed key is returned in every missing case.
        /// </summary>
        private static string GetTranslationForCurrentLanguage(string translationKey, bool reportMissing)
        {
            Initialize();

            translationKey = translationKey.Trim();

            string translation;
            _currentLocalization.TryGetValue(translationKey, out translation);

            if (string.IsNullOrEmpty(translation))
            {
                if (Application.isEditor && reportMissing)
                {
                    Debug.LogWarning(string.Format("Translation missing for: {0}", translationKey));
                }

                translation = translationKey;
            }

            return translation;
        }

        /// <summary>
        /// Trims, then replaces each newline marker in turn with Environment.NewLine; for example
        /// "Line1/nLine2" becomes "Line1", a line break, then "Line2".
        /// </summary>
        private static string FormatTranslation(string translation)
        {
            translation = translation.Trim();

            // Replace New Line command with its Unity equivalent
            foreach (var newLineCharacter in LocalizationParameters.NewLineCharacters)
            {
                translation = translation.Replace(newLineCharacter, Environment.NewLine);
            }

            return translation;
        }
    }
}
