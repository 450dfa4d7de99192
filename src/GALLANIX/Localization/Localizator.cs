using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace GALLANIX.Localization
{
    /// <summary>
    /// Translations read from two tab-separated tables in the streaming assets (path + ".txt"):
    /// the first line names the languages ("Key", "en-US", "de", ...), each further line holds a key and its text in each language
    /// ("\n" stands for a line break). Keys name the app's texts; the text table translates English names (tags, levels) as they are.
    /// </summary>
    public class Localizator : ILocalizator
    {
        private const string LanguageNameKey = "Language_Name";

        private readonly Dictionary<LanguageTag, Dictionary<string, string>> _keyTranslations;
        private readonly Dictionary<LanguageTag, Dictionary<string, string>> _textTranslations;
        private readonly string _missingTranslationText;
        private Dictionary<string, string> _keys;
        private Dictionary<string, string> _texts;

        public Localizator(string keyTranslationsPath, string textTranslationsPath, string missingTranslationText)
        {
            _keyTranslations = readTable(keyTranslationsPath, StringComparer.Ordinal);
            _textTranslations = readTable(textTranslationsPath, StringComparer.OrdinalIgnoreCase);
            _missingTranslationText = missingTranslationText;
            LoadTranslation(LanguageTag.en_US);
        }

        public void LoadTranslation(LanguageTag languageTag)
        {
            LanguageTag = languageTag;
            _keys = getOrEmpty(_keyTranslations, languageTag, StringComparer.Ordinal);
            _texts = getOrEmpty(_textTranslations, languageTag, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>The language loaded last.</summary>
        public LanguageTag LanguageTag { get; private set; }

        public List<Language> GetSupportedLanguages()
        {
            return _keyTranslations.Select(x => new Language(x.Key, x.Value.TryGetValue(LanguageNameKey, out var name) ? name : LanguageTagToString(x.Key))).ToList();
        }

        /// <summary>
        /// Text of the key in the loaded language, else in English, else the missing-translation text.
        /// </summary>
        public string GetTranslationByKey(string key)
        {
            if (_keys.TryGetValue(key, out var text) || getOrEmpty(_keyTranslations, LanguageTag.en_US, StringComparer.Ordinal).TryGetValue(key, out text))
            {
                return text;
            }
            return _missingTranslationText;
        }

        /// <summary>
        /// Translation of an English name, the name itself if it has none (names the user gave).
        /// </summary>
        public string GetTranslation(string text)
        {
            if (text != null && _texts.TryGetValue(text, out var translation))
            {
                return translation;
            }
            return text;
        }

        public string GetTranslationForEnum<T>(T value)
        {
            return GetTranslationByKey(value + "_" + typeof(T).Name + "_Enum");
        }

        public static string LanguageTagToString(LanguageTag languageTag)
        {
            return languageTag.ToString().Replace('_', '-');
        }

        private static Dictionary<string, string> getOrEmpty(Dictionary<LanguageTag, Dictionary<string, string>> table, LanguageTag languageTag, StringComparer comparer)
        {
            return table.TryGetValue(languageTag, out var translations) ? translations : new Dictionary<string, string>(comparer);
        }

        private static Dictionary<LanguageTag, Dictionary<string, string>> readTable(string path, StringComparer comparer)
        {
            var lines = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, path + ".txt"));
            var languages = lines[0].Split('\t').Skip(1)
                .Select(name => Enum.GetValues(typeof(LanguageTag)).Cast<LanguageTag>().First(tag => LanguageTagToString(tag) == name))
                .ToList();
            var table = languages.ToDictionary(x => x, x => new Dictionary<string, string>(comparer));

            foreach (var cells in lines.Skip(1).Where(x => x.Length > 0).Select(x => x.Split('\t')))
            {
                for (int i = 1; i < cells.Length && i <= languages.Count; i++)
                {
                    if (cells[i].Length > 0)
                    {
                        table[languages[i - 1]][cells[0]] = cells[i].Replace("\\n", "\n");
                    }
                }
            }
            return table;
        }
    }
}
