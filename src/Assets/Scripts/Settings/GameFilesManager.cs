/*
 * Saves and loads any serializable object with BinaryFormatter, and builds translation tables from
 * text files in the localization folder. LoadTranslationFiles first copies the bundled English and
 * Polski resources into that folder. It then parses each .txt file there into key/value pairs and
 * groups the results by the language value stored under the marker key.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Assets.Scripts.LocalizationSystem;
using UnityEngine;

namespace Assets.Scripts.Settings
{
    public static class GameFilesManager
    {
        #region Save/Load

        /// <summary>
        /// FileMode.Create truncates an existing file, so earlier content is always replaced.
        /// </summary>
        public static void SaveToFile<TData>(string filePath, TData data)
        {
            using(var file = new FileStream(filePath, FileMode.Create))
            {
                var bf = new BinaryFormatter();
                bf.Serialize(file, data);
                file.Close();
            }
        }

        public static TData LoadFromFile<TData>(string filePath)
        {
            using(FileStream file = new FileStream(filePath, FileMode.Open))
            {
                BinaryFormatter bf = new BinaryFormatter();
                TData loadedData = default(TData);

                // An empty or truncated file raises EndOfStreamException, which is swallowed so
                // the caller gets default(TData), such as null for a class; a missing file still
                // throws when it is opened above.
                try
                {
                    loadedData = (TData)bf.Deserialize(file);
                }
                catch(EndOfStreamException)
                {
                }

                return loadedData;
            }
        }

        #endregion

        public static Dictionary<string, Dictionary<string, string>> LoadTranslationFiles()
        {
            // Passing true rewrites the bundled default files on every call, replacing edits to
            // English.txt and Polski.txt, and creates the folder if it is missing.
            CreateDefaultLocalizationFiles(true);
            var di = new DirectoryInfo(LocalizationParameters.LocalizationFolderPath);
            if(!di.Exists)
            {
                UnityEngine.Debug.LogWarning("No localization folder found, creating new one.");
                CreateDefaultLocalizationFiles(false);
            }
            var translationFiles = di.GetFiles("*.txt");

            // If the folder still holds no .txt files, for example when neither resource loads,
            // creation is retried and the listing repeated; the result can still be empty.
            if(translationFiles.Length == 0)
            {
                UnityEngine.Debug.LogWarning("No localization files found, creating default ones.");
                CreateDefaultLocalizationFiles(false);
                translationFiles = di.GetFiles("*.txt");
            }
            var translationsDictionary = new Dictionary<string, Dictionary<string, string>>(translationFiles.Length);

            for(int i = 0; i < translationFiles.Length; ++i)
            {
                var translation = GetTranslations(File.ReadAllText(translationFiles[i].FullName));

                // Files without the marker key are ignored. If two files name the same language,
                // the one met first in GetFiles order is kept and later ones only log a warning.
                if(translation.ContainsKey(LocalizationParameters.LanguageFileMarker))
                {
                    if(translationsDictionary.ContainsKey(translation[LocalizationParameters.LanguageFileMarker]))
                    {
                        UnityEngine.Debug.LogWarning(string.Format("A different translation file ({0}) tries to add an existing language: {1}", translationFiles[i].FullName, translation[LocalizationParameters.LanguageFileMarker]));
                    }
                    else
                    {
                        translationsDictionary.Add(translation[LocalizationParameters.LanguageFileMarker], translation);
                    }
                }
            }

            return translationsDictionary;
        }

        private static void CreateDefaultLocalizationFiles(bool overwrite)
        {
            var folder = new DirectoryInfo(LocalizationParameters.LocalizationFolderPath);
            if(!folder.Exists)
            {
                folder.Create();
            }

            CreateDefaultLocalizationFile("English", overwrite);
            CreateDefaultLocalizationFile("Polski", overwrite);
        }

        private static void CreateDefaultLocalizationFile(string languageName, bool overwrite)
        {
            var directory = new DirectoryInfo(LocalizationParameters.LocalizationFolderPath);
            if(!directory.Exists)
            {
                directory.Create();
            }
            // Resources.Load gives null when no TextAsset exists at that path, and then nothing is
            // written.
            var defaultTranslationFile = Resources.Load<TextAsset>(@"Localization/" + languageName);
            var file = new FileInfo(LocalizationParameters.LocalizationFolderPath + languageName + ".txt");
            if(defaultTranslationFile != null && (!file.Exists || overwrite))
            {
                using(var sw = new StreamWriter(file.FullName))
                {
                    sw.Write(defaultTranslationFile.text);
                }
            }
        }

        private static Dictionary<string, string> GetTranslations(string translationFileContent)
        {
            // Splitting on the line feed alone leaves a carriage return on CRLF lines, which Trim
            // removes. A line 'Title = A=B' yields key 'Title' and value 'A=B'; lines without '='
            // or starting with it are skipped.
            var splittedContent = translationFileContent.Split(new string[] { char.ConvertFromUtf32(10) }, System.StringSplitOptions.None);
            var dictionary = new Dictionary<string, string>();
            for(int i = 0; i < splittedContent.Length; i++)
            {
                // Each line is a key and its value, split at the first equals sign; a later line
                // with the same key replaces the earlier one.
                int separatorIndex = splittedContent[i].IndexOf('=');
                if(separatorIndex > 0)
                {
                    dictionary[splittedContent[i].Substring(0, separatorIndex).Trim()] = splittedContent[i].Substring(separatorIndex + 1).Trim();
                }
            }

            return dictionary;
        }
    }
}
