/*
 * Holds the column separator and quoting character for CSV text, validated once in the
 * constructor.
 */
using System;

namespace Seltalia.Util.IO
{
    public struct CSVSetting
    {
        public const Char DEFAULT_COLUMN_SEPARATOR = ',';
        public const Char DEFAULT_STRING_IDENTIFIER = '"';

        public Char ColumnSeparator;
        public Char StringIdentifier;

        /// <summary>
        /// Builds a fresh, validated value on every read.
        /// </summary>
        public static CSVSetting Default { get { return new CSVSetting(DEFAULT_COLUMN_SEPARATOR, DEFAULT_STRING_IDENTIFIER); } }

        public CSVSetting(Char columnSeparator, Char stringIdentifier)
        {
            // Rejects line breaks, '.', '-', and a separator equal to the quote character; '\0' is
            // refused only as separator.
            if (columnSeparator == '\n' || columnSeparator == '\r' || columnSeparator == '\0' ||
                columnSeparator == '.' || columnSeparator == '-' ||
                stringIdentifier == '\n' || stringIdentifier == '\r' ||
                stringIdentifier == '.' || stringIdentifier == '-' ||
                columnSeparator == stringIdentifier)
                throw new ArgumentException("At least one of the given chars is not allowed");

            ColumnSeparator = columnSeparator;
            StringIdentifier = stringIdentifier;
        }
    }
}
