// Stand-in for I2 Localization's LanguageSourceData : one loaded source, its languages and its terms read from the game's CSV data file.
using System.Collections.Generic;
using System.Text;

namespace I2.Loc
{
    public partial class LanguageSourceData
    {
        /// <summary>
        /// Languages are kept here as plain names, one per CSV header column after Key, and terms
        /// as a dictionary of string arrays, where I2 keeps LanguageData entries in mLanguages and
        /// TermData entries in mTerms.
        /// </summary>
        internal readonly List<string> languages = new List<string>();
        internal readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

        // Header "Key,<language>,..." then one row a term; fields may be quoted ("" inside quotes is a quote).
        internal static LanguageSourceData FromCsv(string text)
        {
            var source = new LanguageSourceData();
            List<List<string>> rows = ParseCsv(text);
            if (rows.Count == 0) return source;
            for (int i = 1; i < rows[0].Count; i++)
            {
                source.languages.Add(rows[0][i].Trim());
            }
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
                var translations = new string[source.languages.Count];
                for (int i = 0; i < translations.Length; i++)
                {
                    translations[i] = i + 1 < row.Count ? row[i + 1] : null;
                }
                source.terms[row[0]] = translations;
            }
            return source;
        }

        internal string GetTranslation(string term, string language)
        {
            int index = languages.IndexOf(language);
            string[] translations;
            if (index < 0 || !terms.TryGetValue(term, out translations)) return null;
            return string.IsNullOrEmpty(translations[index]) ? null : translations[index];
        }

        static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else if (c != '\r') field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
