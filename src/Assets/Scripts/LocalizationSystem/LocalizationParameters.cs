/*
 * Fixed settings for the localization system: the translation file extension, the marker naming a
 * language inside a file, the default and alternative language names, the folder under the
 * persistent data path, the mapping from device language, and the newline markers used by
 * FormatTranslation.
 */
using UnityEngine;

namespace Assets.Scripts.LocalizationSystem
{
    public static class LocalizationParameters
    {
        /// <summary>
        /// Localization files' extension.
        /// </summary>
        public const string LocalizationFileExtension = "txt";

        /// <summary>
        /// Mark for language specification in yaml file.
        /// </summary>
        public const string LanguageFileMarker = "LanguageName";

        /// <summary>
        /// Default language.
        /// </summary>
        public const string DefaultLanguage = "English";
        
        /// <summary>
        /// Default alternative language.
        /// </summary>
        public const string DefaultLanguageAlternative = "Polski";
        
        /// <summary>
        /// Ends with a slash so a file name can be appended directly.
        /// </summary>
        public static string LocalizationFolderPath
        {
            get
            {
                return Application.persistentDataPath + "/Localizations/";
            }
        }

        /// <summary>
        /// Polish device language maps to DefaultLanguageAlternative, and every other device
        /// language maps to DefaultLanguage.
        /// </summary>
        public static string SystemLanguage
        {
            get
            {
                string systemLanguage = DefaultLanguage;

                if (Application.systemLanguage == UnityEngine.SystemLanguage.Polish)
                {
                    systemLanguage = DefaultLanguageAlternative;
                }

                return systemLanguage;
            }
        }

        /// <summary>
        /// A new array is built on each read. "/n" lets a translation file write a line break as
        /// two visible characters, while "\n" is a real newline character.
        /// </summary>
        public static string[] NewLineCharacters
        {
            get
            {
                return new[] { "/n", "\n" };
            }
        }
    }
}
