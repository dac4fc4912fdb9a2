/*
 * Holds text ids mapped to strings in one language, filled from CSV whose header row names an id
 * column and a column titled with the language id. Loading reads the header to find both column
 * indexes, then keeps only those two values from each later row and adds valid pairs whose id is
 * new. A lookup of a missing id logs an error and returns the id in square brackets, and Format
 * and GetRandom use that as their format string. GetAllKeys matches ids against a regex and caches
 * the matching keys per pattern.
 */
#region Using directives

using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using Seltalia.Util.IO;

#endregion

namespace Seltalia.Util.Text
{
    /// <summary>
    /// Stores localized text, loaded from a csv file.
    /// </summary>
    public class Localization: IEnumerable<KeyValuePair<string, string>>
    {
        public const string DEFAULT_CSV_COLUMN_HEADER_TEXT_ID = "ID";
        public const char DEFAULT_CSV_VALUE_DELIMITER = ',';
        public const char DEFAULT_CSV_TEXT_DELIMITER = '"';

        private string languageId;
        private Dictionary<string, string> texts = new Dictionary<string, string>();
        /// <summary>
        /// Maps each regex pattern to the ids it matched. GetAllKeys replaces the whole dictionary
        /// rather than adding to it.
        /// </summary>
        private Dictionary<string, List<string>> regexpatternToKeys = new Dictionary<string, List<string>>();

        public Localization(string languageId)
        {
            this.languageId = languageId;
        }

        /// <summary>
        /// Loads text ids and values from a csv file. The csv file must have a column with header "ID" and 
        /// a column with the specified language id as header.
        /// </summary>
        /// <param name="csvFilename">The file to load from.</param>
        public void Load(string csvFilename)
        {
            Load(csvFilename, Localization.DEFAULT_CSV_COLUMN_HEADER_TEXT_ID, Localization.DEFAULT_CSV_VALUE_DELIMITER, Localization.DEFAULT_CSV_TEXT_DELIMITER);
        }

        public void Load(string csvFilename, string textIdColumnHeader)
        {
            Load(csvFilename, textIdColumnHeader, Localization.DEFAULT_CSV_VALUE_DELIMITER, Localization.DEFAULT_CSV_TEXT_DELIMITER);
        }

        public void Load(string csvFilename, string textIdColumnHeader, char valueDelimiter, char textDelimiter)
        {
            // FileShare.ReadWrite lets the file open while another process has it open for
            // writing, and the reader decodes it as UTF-8.
            using (FileStream file = new FileStream(csvFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader s = new StreamReader(file, Encoding.UTF8))
                {
                    Load(s, textIdColumnHeader, valueDelimiter, textDelimiter);
                }
            }
        }

        /// <summary>
        /// Reads only the header row first. A value equal to textIdColumnHeader sets the id column,
        /// a value equal to languageId sets the text column, and a later match overrides an earlier
        /// one.
        /// </summary>
        public void Load(System.IO.StreamReader csvStream, string textIdColumnHeader, char valueDelimiter, char textDelimiter)
        {
            bool lineDone = false;
            bool fileDone = false;
            int idColumnIndex = -1;
            int textColumnIndex = -1;
            int col = 0;
            string currentValue;
            while(!lineDone && !fileDone)
            {
                currentValue = Utils.ParseCsvValue(csvStream, valueDelimiter, textDelimiter, out lineDone, out fileDone);

                if (textIdColumnHeader.Equals(currentValue))
                {
                    idColumnIndex = col;
                }
                else if (languageId.Equals(currentValue))
                {
                    textColumnIndex = col;
                }

                col++;
            }

            // Both columns must appear in the header; otherwise no rows are read.
            if (idColumnIndex < 0 || textColumnIndex < 0)
            {
                throw new ArgumentException("Invalid csv stream: header format not recognized");
            }

            col = 0;
            string id = null;
            string text = null;
            int lineNumber = 1;
            // Reads the remaining values one at a time and tracks the column within the current
            // line. Only the id and text columns are parsed, and other columns are skipped.
            while(!fileDone)
            {
                if (col == idColumnIndex)
                {
                    id = Utils.ParseCsvValue(csvStream, valueDelimiter, textDelimiter, out lineDone, out fileDone);
                }
                else if (col == textColumnIndex)
                {
                    text = Utils.ParseCsvValue(csvStream, valueDelimiter, textDelimiter, out lineDone, out fileDone);
                }
                else
                {
                    Utils.SkipCsvValue(csvStream, valueDelimiter, textDelimiter, out lineDone, out fileDone);
                }

                col++;

                if (lineDone || fileDone)
                {
                    // A finished line that holds a single empty value (col 1, no id or text) is
                    // not treated as a row and does not advance lineNumber. Reaching the end of
                    // the stream without a line end always processes the pending row.
                    if (!lineDone || (id != null && id.Length != 0) || (text != null && text.Length != 0) || col != 1)
                    {
                        // Rows with an empty id or text only log a warning. On a duplicate id the
                        // first value stays, and ids kept from an earlier Load also count as
                        // duplicates because texts is never cleared.
                        if (id == null || id.Length == 0 || text == null || text.Length == 0)
                        {
                            LogSystem.Logging.Warn("Incorrect format in csv localization stream, line {0}: Both key ('{1}') and value ('{2}') must be given", lineNumber, id, text);
                        }
                        else if (texts.ContainsKey(id))
                        {
                            LogSystem.Logging.Warn("Duplicate text id '{1}' in line {0} in csv localization stream", lineNumber, id, text);
                        }
                        else
                        {
                            texts.Add(id, text);
                        }

                        // Resets the row state so the next line starts at column 0 and no value
                        // carries over from the previous row.
                        id = null;
                        text = null;
                        col = 0;
                        lineNumber++;
                    }
                }
            }
        }

        /// <summary>
        /// A missing id yields the id in brackets, so "menu.start" becomes "[menu.start]", instead
        /// of throwing.
        /// </summary>
        public string this[string id]
        {
            get
            {
                string text;
                if (texts.TryGetValue(id, out text))
                {
                    return text;
                }
                LogSystem.Logging.Error("Missing text '{0}'", id);
                return "[" + id + "]";
            }
        }

        public string Get(string id)
        {
            return this[id];
        }

        /// <summary>
        /// Unlike the indexer, a null id or a missing text logs nothing and returns defaultValue.
        /// </summary>
        public string TryGet(string id, string defaultValue)
        {
            string text;
            if (id != null && texts.TryGetValue(id, out text))
            {
                return text;
            }
            return defaultValue;
        }

        /// <summary>
        /// Formats the looked-up text, so for a missing id the bracketed id is formatted instead.
        /// </summary>
        public string Format(string id, object arg0)
        {
            return String.Format(this[id], arg0);
        }

        public string Format(string id, object arg0, object arg1)
        {
            return String.Format(this[id], arg0, arg1);
        }

        public string Format(string id, object arg0, object arg1, object arg2)
        {
            return String.Format(this[id], arg0, arg1, arg2);
        }

        public string Format(string id, params object[] args)
        {
            return String.Format(this[id], args);
        }

        /// <summary>
        /// Builds the list on the first call for a pattern by testing every id with a compiled
        /// Regex. IsMatch finds the pattern anywhere in an id unless it is anchored. Later calls
        /// return the cached list even if a later Load added matching ids, and an empty result is
        /// cached as well.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<string> GetAllKeys(string regexPattern)
        {
            List<string> allKeys;
            if (!regexpatternToKeys.TryGetValue(regexPattern, out allKeys))
            {
                allKeys = new List<string>();
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(regexPattern, System.Text.RegularExpressions.RegexOptions.Compiled);
                foreach(KeyValuePair<string, string> entry in texts)
                {
                    if (regex.IsMatch(entry.Key))
                    {
                        (entry.Value as string).Trim();
                        allKeys.Add(entry.Key);
                    }
                }
                if (allKeys.Count == 0)
                {
                    LogSystem.Logging.Error("No localization text ids matching '{0}' found", regexPattern);
                }
                // The map is copied and swapped in under the lock rather than changed in place.
                // Readers doing TryGetValue without the lock therefore always see a complete
                // dictionary. If another thread cached the same pattern first, its equal list is
                // replaced.
                lock (SYNCH)
                {
                    Dictionary<string, List<string>> map = new Dictionary<string, List<string>>(regexpatternToKeys);
                    map[regexPattern] = allKeys;
                    System.Threading.Thread.MemoryBarrier();
                    regexpatternToKeys = map;
                }
            }
            return allKeys.AsReadOnly();
        }

        /// <summary>
        /// Picks an index with Random.Next(allKeys.Count) and returns that id's text. With no
        /// match, the pattern comes back in brackets, and an error is logged here as well as in
        /// GetAllKeys when it first builds the list.
        /// </summary>
        public string GetRandom(string regexPattern)
        {
            System.Collections.ObjectModel.ReadOnlyCollection<string> allKeys = GetAllKeys(regexPattern);
            if (allKeys.Count == 0)
            {
                LogSystem.Logging.Error("No localization text ids found matching '{0}'", regexPattern);
                return "[" + regexPattern + "]";
            }
            
            int count = Random.Next(allKeys.Count);
            return this[allKeys[count]];
        }

        public string GetRandom(string regexPattern, params object[] parameters)
        {
            return String.Format(GetRandom(regexPattern), parameters);
        }

        #region IEnumerable<KeyValuePair<string,string>> Members

        /// <summary>
        /// Enumerates texts directly, so a Load that adds entries during enumeration makes the
        /// enumerator throw.
        /// </summary>
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return texts.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)texts).GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Static, so one lock is shared by every instance while the pattern cache is swapped.
        /// </summary>
        private static object SYNCH = new object();
    }

}
