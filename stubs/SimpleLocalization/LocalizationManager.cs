// Stand-in for the Simple Localization asset's core: LocalizationManager (reads the CSV sheets under Resources/<path>/ next to the program) and Sheet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Assets.SimpleLocalization
{
    /// <summary>
    /// Translations keyed by language, then by key. Sheets are CSV: the first row is
    /// "Key,Language1,Language2,...", each following row a key and its translations.
    /// </summary>
    public static class LocalizationManager
    {
        /// <summary>Raised every time Language is set.</summary>
        public static event Action LocalizationChanged = () => { };

        private static readonly Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
        private static string language = "English";

        public static string Language
        {
            get { return language; }
            set
            {
                language = value;
                LocalizationChanged();
            }
        }

        /// <summary>
        /// Reads every sheet (*.csv, in name order) in Resources/&lt;path&gt;/ beside the program.
        /// Runs once; later calls return at once. A key given twice for a language throws.
        /// </summary>
        public static void Read(string path = "Localization")
        {
            if (dictionary.Count > 0)
            {
                return;
            }
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder))
            {
                return;
            }
            string[] files = Directory.GetFiles(folder, "*.csv");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                ReadSheet(file, File.ReadAllText(file));
            }
        }

        private static void ReadSheet(string name, string text)
        {
            List<List<string>> rows = ParseCsv(text);
            if (rows.Count == 0)
            {
                return;
            }
            List<string> header = rows[0];
            var languages = new List<string>();
            for (int i = 1; i < header.Count; i++)
            {
                string lang = header[i].Trim();
                languages.Add(lang);
                if (!dictionary.ContainsKey(lang))
                {
                    dictionary.Add(lang, new Dictionary<string, string>());
                }
            }
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> columns = rows[r];
                string key = columns[0].Trim();
                if (key.Length == 0)
                {
                    continue;
                }
                for (int j = 0; j < languages.Count; j++)
                {
                    string value = j + 1 < columns.Count ? columns[j + 1] : string.Empty;
                    if (dictionary[languages[j]].ContainsKey(key))
                    {
                        throw new ArgumentException("Duplicated key `" + key + "` in `" + Path.GetFileName(name) + "`.");
                    }
                    dictionary[languages[j]].Add(key, value);
                }
            }
        }

        /// <summary>RFC 4180 style: quoted fields may hold commas, line breaks and "" for a quote; blank lines are skipped.</summary>
        private static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool inQuotes = false;
            bool fieldQuoted = false;
            int i = 0;
            if (text.Length > 0 && text[0] == '\uFEFF')
            {
                i = 1;
            }
            for (; i < text.Length; i++)
            {
                char c = text[i];
                if (inQuotes)
                {
                    if (c == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            field.Append('"');
                            i++;
                        }
                        else
                        {
                            inQuotes = false;
                        }
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    inQuotes = true;
                    fieldQuoted = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    fieldQuoted = false;
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    EndRow(rows, ref row, field, fieldQuoted);
                    fieldQuoted = false;
                }
                else
                {
                    field.Append(c);
                }
            }
            EndRow(rows, ref row, field, fieldQuoted);
            return rows;
        }

        private static void EndRow(List<List<string>> rows, ref List<string> row, StringBuilder field, bool fieldQuoted)
        {
            if (row.Count == 0 && field.Length == 0 && !fieldQuoted)
            {
                return;
            }
            row.Add(field.ToString());
            field.Clear();
            rows.Add(row);
            row = new List<string>();
        }

        /// <summary>The translation of key in the current language.</summary>
        /// <exception cref="KeyNotFoundException">The language or the key is unknown.</exception>
        public static string Localize(string localizationKey)
        {
            if (!dictionary.TryGetValue(Language, out Dictionary<string, string> translations))
            {
                throw new KeyNotFoundException("Language not found: " + Language);
            }
            if (!translations.TryGetValue(localizationKey, out string value))
            {
                throw new KeyNotFoundException("Translation not found: " + localizationKey);
            }
            return value;
        }

        /// <summary>The translation of key formatted with args (string.Format).</summary>
        public static string Localize(string localizationKey, params object[] args)
        {
            return string.Format(Localize(localizationKey), args);
        }
    }

    /// <summary>A Google sheet of the localization table (name and gid).</summary>
    [Serializable]
    public class Sheet
    {
    }
}
