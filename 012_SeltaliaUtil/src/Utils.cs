/*
 * Collects static helpers: a console-window check, a search for the smallest matching integer, a
 * natural filename comparison and a CSV value reader. ReadCsvValue is the one reader behind all
 * four ParseCsvValue and SkipCsvValue overloads and behind TableLoadSave.Load. A caller loops over
 * it, using lineDone to end a row and fileDone to stop.
 */
using System;
using System.IO;
using System.Text;

namespace Seltalia.Util
{
    public static class Utils
    {
        /// <summary>
        /// True when the process has a console window to log to.
        /// </summary>
        public static bool ApplicationHasConsoleWindow
        {
            get
            {
                // GetConsoleWindow is called through P/Invoke, so a failure to load or find it is
                // caught and answered with false.
                try
                {
                    return WinAPI.GetConsoleWindow() != IntPtr.Zero;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The smallest number from 0 upwards for which the predicate holds.
        /// </summary>
        public static int FindSmallestMatch(Func<int, bool> predicate)
        {
            int i = 0;
            // Tests 0, 1, 2 and so on in order, so the loop ends only once the predicate holds for
            // some value at or above 0.
            while (!predicate(i))
                i++;
            return i;
        }

        /// <summary>
        /// Compares runs of digits by their value and everything else ordinally ignoring case, so
        /// "file2" sorts before "file10".
        /// </summary>
        public static int NaturalFilenameComparison(string a, string b)
        {
            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
                {
                    // Both strings sit at a digit, so each side consumes its whole run of digits
                    // before the runs are compared.
                    int si = i, sj = j;
                    while (i < a.Length && char.IsDigit(a[i])) i++;
                    while (j < b.Length && char.IsDigit(b[j])) j++;
                    // Leading zeros are dropped, so 007 and 7 compare equal; a run of only zeros
                    // becomes empty.
                    string na = a.Substring(si, i - si).TrimStart('0');
                    string nb = b.Substring(sj, j - sj).TrimStart('0');
                    // Comparing lengths first avoids parsing, so runs of any length work. 10
                    // against 9 gives lengths 2 and 1, so 10 is larger, and equal lengths compare
                    // digit by digit.
                    int result = na.Length != nb.Length ? na.Length.CompareTo(nb.Length) : string.CompareOrdinal(na, nb);
                    if (result != 0)
                        return result;
                }
                else
                {
                    // Any other characters compare one by one after lowering their case, so "A"
                    // and "a" are equal here.
                    int result = char.ToLowerInvariant(a[i]).CompareTo(char.ToLowerInvariant(b[j]));
                    if (result != 0)
                        return result;
                    i++;
                    j++;
                }
            }
            // When one string runs out, the one with more left sorts after, so "file" comes before
            // "file2". Strings that differ only in leading zeros end here with 0.
            return (a.Length - i).CompareTo(b.Length - j);
        }

        /// <summary>
        /// The ref flags are only overwritten, never read; this overload uses the default separator
        /// and text delimiter.
        /// </summary>
        public static string ParseCsvValue(StreamReader reader, ref bool lineDone, ref bool fileDone)
        {
            bool quoted;
            return ReadCsvValue(reader, IO.CSVSetting.DEFAULT_COLUMN_SEPARATOR, IO.CSVSetting.DEFAULT_STRING_IDENTIFIER, out lineDone, out fileDone, out quoted);
        }

        public static void SkipCsvValue(StreamReader reader, ref bool lineDone, ref bool fileDone)
        {
            // Reads one value and throws it away, advancing the reader and updating the flags.
            ParseCsvValue(reader, ref lineDone, ref fileDone);
        }

        public static string ParseCsvValue(StreamReader reader, char valueDelimiter, char textDelimiter, out bool lineDone, out bool fileDone)
        {
            bool quoted;
            return ReadCsvValue(reader, valueDelimiter, textDelimiter, out lineDone, out fileDone, out quoted);
        }

        public static void SkipCsvValue(StreamReader reader, char valueDelimiter, char textDelimiter, out bool lineDone, out bool fileDone)
        {
            ParseCsvValue(reader, valueDelimiter, textDelimiter, out lineDone, out fileDone);
        }

        /// <summary>
        /// Reads one value. Text between two text delimiters is taken as it is, a doubled text
        /// delimiter standing for one. lineDone is set when the value ends its line, fileDone when
        /// nothing follows it. A text delimiter left open up to the end of the stream throws.
        /// </summary>
        internal static string ReadCsvValue(TextReader reader, char valueDelimiter, char textDelimiter, out bool lineDone, out bool fileDone, out bool quoted)
        {
            var value = new StringBuilder();
            bool inText = false;
            quoted = false;
            lineDone = false;
            while (true)
            {
                // Reads one character at a time, so a value can end at a separator or line end
                // without any look-back.
                int c = reader.Read();
                if (c < 0)
                {
                    // Reaching the end of the stream inside quoted text is the one input that
                    // throws.
                    if (inText)
                        throw new FormatException("Text delimiter " + textDelimiter + " not closed before the end of the csv stream");
                    // The end of the stream ends both the value and the line, so a last line
                    // without a line break is still a complete line.
                    lineDone = true;
                    break;
                }
                if (inText)
                {
                    if (c == textDelimiter)
                    {
                        // Inside text, a delimiter followed by another one is an escaped
                        // delimiter: with '"', the input "a""b" gives a"b. A single delimiter
                        // closes the text.
                        if (reader.Peek() == textDelimiter)
                            value.Append((char)reader.Read());
                        else
                            inText = false;
                    }
                    else
                    {
                        // Separators and line breaks inside text are kept as part of the value.
                        value.Append((char)c);
                    }
                }
                else if (c == textDelimiter)
                {
                    // Characters outside the quoted part are still appended, so a"b"c reads as
                    // abc, and quoted marks the whole value.
                    inText = quoted = true;
                }
                else if (c == valueDelimiter)
                {
                    // A separator ends the value but not the line.
                    break;
                }
                else if (c == '\r' || c == '\n')
                {
                    // \r\n counts as one line end, as does a lone \r or a lone \n.
                    if (c == '\r' && reader.Peek() == '\n')
                        reader.Read();
                    lineDone = true;
                    break;
                }
                else
                {
                    value.Append((char)c);
                }
            }
            // fileDone is checked after the value's end is consumed. For "a,b\n" with nothing
            // after it, b reports fileDone, so the caller does not start an empty line.
            fileDone = reader.Peek() < 0;
            return value.ToString();
        }
    }
}
