using System.Collections.Generic;
using UnityEngine;

namespace Language
{
    /// <summary>
    /// The game's texts. Each language has one table per file in
    /// Resources/Language/{language}/{file}.txt: "key=value" lines, "#" starts a comment and "\n"
    /// in a value is a new line. A language without tables reads the English ones.
    /// </summary>
    public class LanguageService
    {
        public enum LanguageType
        {
            English,
            Chinese,
            Traditional
        }

        private static LanguageService instance;

        public static LanguageService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageService();
                }
                return instance;
            }
        }

        private LanguageInfo language;
        private readonly Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Starts as the system language, with the names CurrentLanguage and FontHelper use.
        /// </summary>
        public LanguageInfo Language
        {
            get
            {
                if (language == null)
                {
                    if (Application.systemLanguage == SystemLanguage.Chinese)
                        language = new LanguageInfo("Chinese");
                    else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                        language = new LanguageInfo("Traditional");
                    else
                        language = new LanguageInfo(Application.systemLanguage.ToString());
                }
                return language;
            }
            set
            {
                language = value;
            }
        }

        /// <summary>
        /// The text of key in file, or defaultValue when there is none. With args, {0}, {1}… are
        /// filled in; without, the text comes back as written, for callers that format it later.
        /// </summary>
        public string GetFromFile(string file, string key, string defaultValue = "", params object[] args)
        {
            string text;
            if (string.IsNullOrEmpty(file) || key == null || !GetTable(file).TryGetValue(key, out text))
            {
                text = defaultValue;
            }
            if (args != null && args.Length > 0 && !string.IsNullOrEmpty(text))
            {
                text = string.Format(text, args);
            }
            return text;
        }

        private Dictionary<string, string> GetTable(string file)
        {
            string path = "Language/" + Language.Name + "/" + file;
            Dictionary<string, string> table;
            if (tables.TryGetValue(path, out table))
            {
                return table;
            }
            table = new Dictionary<string, string>();
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                asset = Resources.Load<TextAsset>("Language/English/" + file);
            }
            if (asset != null)
            {
                foreach (string line in asset.text.Split('\n'))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && !line.StartsWith("#"))
                    {
                        table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
                    }
                }
            }
            tables[path] = table;
            return table;
        }
    }
}
