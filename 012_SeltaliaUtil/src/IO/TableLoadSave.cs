/*
 * Loads a CSV file into a Table and saves a Table back as CSV. Load reads one value at a time
 * through Utils.ReadCsvValue and types each one with Parse. It fixes the column count from the
 * first kept line and pads shorter lines with null items when it fills the table. Save writes each
 * cell through Format, which wraps strings in the text delimiter, so a later Load keeps them as
 * strings even when their text looks like a number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Seltalia.Util.IO
{
    /// <summary>
    /// Reads and writes tables as CSV. A value is typed by its text: integer, float (with a '.'),
    /// true/false, empty for null; anything else, and anything in text delimiters, is a string.
    /// </summary>
    internal static class TableLoadSave
    {
        internal static Table Load(string filePath, CSVSetting setting)
        {
            var lines = new List<List<TableItem>>();
            int columns = 0;
            using (var reader = new StreamReader(filePath, Encoding.UTF8))
            {
                // An empty file leaves fileDone true at once, giving a table with zero columns and
                // zero rows.
                bool fileDone = reader.Peek() < 0;
                int lineNumber = 0;
                while (!fileDone)
                {
                    lineNumber++;
                    var line = new List<TableItem>();
                    bool lineDone = false;
                    while (!lineDone)
                    {
                        bool quoted;
                        // Each call reads up to a separator or a line end; the value that ends its
                        // line sets lineDone and ends this inner loop.
                        string value = Utils.ReadCsvValue(reader, setting.ColumnSeparator, setting.StringIdentifier, out lineDone, out fileDone, out quoted);
                        line.Add(Parse(value, quoted));
                    }
                    // A line whose only value is empty is a blank line and is skipped. It still
                    // advances lineNumber, but it never becomes the header.
                    if (line.Count == 1 && line[0] is TableItemNull)
                        continue;
                    // The first kept line sets the column count. Later lines may be shorter but
                    // not longer: with a three-value header, a four-value line throws and a
                    // two-value line is padded.
                    if (lines.Count == 0)
                        columns = line.Count;
                    else if (line.Count > columns)
                        throw new FormatException(string.Format("{0}, line {1}: {2} values, but the header has {3}", filePath, lineNumber, line.Count, columns));
                    lines.Add(line);
                }
            }

            var table = new Table(columns, lines.Count);
            for (int row = 0; row < lines.Count; row++)
                for (int col = 0; col < columns; col++)
                    table.Insert(col < lines[row].Count ? lines[row][col] : new TableItemNull(), col, row);
            return table;
        }

        private static TableItem Parse(string value, bool quoted)
        {
            int intValue;
            float floatValue;
            bool boolValue;
            // Quoted values keep their whitespace and are never converted, so a quoted 42 stays a
            // string.
            if (quoted)
                return new TableItemString(value);
            value = value.Trim();
            if (value.Length == 0)
                return new TableItemNull();
            // The order decides the type: "3" becomes an int before the float test is reached,
            // while "3.5" fails the int test and becomes a float. InvariantCulture makes '.' the
            // decimal separator whatever the system locale.
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
                return new TableItemInt32(intValue);
            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
                return new TableItemFloat(floatValue);
            // bool.TryParse accepts true and false in any letter case.
            if (bool.TryParse(value, out boolValue))
                return new TableItemBool(boolValue);
            return new TableItemString(value);
        }

        internal static void Save(Table table, CSVSetting setting, string filePath)
        {
            using (var writer = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                for (int row = 0; row < table.Rows; row++)
                {
                    for (int col = 0; col < table.Columns; col++)
                    {
                        // The separator goes only between values, so a row has no leading or
                        // trailing separator.
                        if (col > 0)
                            writer.Write(setting.ColumnSeparator);
                        writer.Write(Format(table.cells[table.GetIndex(col, row)], setting));
                    }
                    writer.WriteLine();
                }
            }
        }

        private static string Format(TableItem item, CSVSetting setting)
        {
            switch (item.GetTypeCode())
            {
                case TypeCode.Single:
                    // The round-trip format keeps enough digits for the float to read back as the
                    // same value.
                    return ((TableItemFloat)item).Value.ToString("R", CultureInfo.InvariantCulture);
                case TypeCode.String:
                    string quote = setting.StringIdentifier.ToString();
                    // Embedded delimiters are doubled: with '"', the text a"b is written as
                    // "a""b", which ReadCsvValue reads back as a"b.
                    return quote + item.ToString().Replace(quote, quote + quote) + quote;
                default:
                    return item.ToString();
            }
        }
    }
}
