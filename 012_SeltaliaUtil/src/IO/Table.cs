using System;
using System.Collections.Generic;

namespace Seltalia.Util.IO
{
    /// <summary>
    /// Creates a table that can be loaded from a CSV file.
    /// </summary>
    [Serializable]
    public class Table
    {
        /// <summary>
        /// The cells are stored column-major: the index is column*rows+row. For 3 rows, cell (2,1)
        /// is at 2*3+1 = 7.
        /// </summary>
        internal TableItem[] cells;

        private int columns;
        private int rows;

        private int stringIDColumn;
        private int stringIDRow;

        #region Static *** LoadTable ***

        /// <summary>
        /// Gets a new table by loading a CSV file.
        /// </summary>
        /// <param name="filePath">File path of the CSV file</param>
        /// <returns>Table object loaded from CSV file.</returns>
        public static Table LoadTable(string filePath)
        {
            return LoadTable(filePath, CSVSetting.Default, 0, 0);
        }

        /// <summary>
        /// Gets a new table by loading a CSV file.
        /// </summary>
        /// <param name="filePath">File path of the CSV file</param>
        /// <param name="settings">CSV settings.</param>
        /// <returns>Table object loaded from CSV file.</returns>
        public static Table LoadTable(string filePath, CSVSetting settings)
        {
            return LoadTable(filePath, settings, 0, 0);
        }

        /// <summary>
        /// Gets a new table by loading a CSV file.
        /// </summary>
        /// <param name="filePath">File path of the CSV file</param>
        /// <param name="stringIDColumn">The index of the column containing string IDs which are used for localization (default 0).</param>
        /// <param name="stringIDRow">The index of the row containing string IDs which are used for localization (default 0).</param>
        /// <returns>Table object loaded from CSV file.</returns>
        public static Table LoadTable(string filePath, int stringIDColumn, int stringIDRow)
        {
            return LoadTable(filePath, CSVSetting.Default, stringIDColumn, stringIDRow);
        }

        /// <summary>
        /// Gets a new table by loading a CSV file.
        /// </summary>
        /// <param name="filePath">File path of the CSV file</param>
        /// <param name="setting">CSV settings.</param>
        /// <param name="stringIDColumn">The index of the column containing string IDs which are used for localization (default 0).</param>
        /// <param name="stringIDRow">The index of the row containing string IDs which are used for localization (default 0).</param>
        /// <returns>Table object loaded from CSV file.</returns>
        public static Table LoadTable(string filePath, CSVSetting setting, int stringIDColumn, int stringIDRow)
        {
            // String ids must be grouped right after loading, because the name-based accessors
            // read from items, which SetStringIDs fills.
            Table table = TableLoadSave.Load(filePath, setting);
            table.SetStringIDs(stringIDColumn, stringIDRow);
            
            return table;
        }

        #endregion

        /// <summary>
        /// Number of columns in the table.
        /// </summary>
        public int Columns
        {
            get { return columns; }
        }

        /// <summary>
        /// Number of rows in the table.
        /// </summary>
        public int Rows
        {
            get { return rows; }
        }

        /// <summary>
        /// The index of the column containing string IDs which are used for localization.
        /// </summary>
        public int StringIDColumn
        {
            get
            {
                return stringIDColumn;
            }
        }

        /// <summary>
        /// The index of the row containing string IDs which are used for localization.
        /// </summary>
        public int StringIDRow
        {
            get
            {
                return stringIDRow;
            }
        }

        //                       column         row  ,item                                              
        private SortedList<string, SortedList<string, TableItem>> items
            = new SortedList<string, SortedList<string, TableItem>>();
        
        /// <summary>
        /// Initialize the table.
        /// </summary>
        /// <param name="columns">Number of columns</param>
        /// <param name="rows">Number of rows</param>
        internal Table(int columns, int rows)
        {
            this.columns = columns;
            this.rows = rows;
            cells = new TableItem[columns*rows];
        }

        /// <summary>
        /// Gets a string from specific cell.
        /// </summary>
        /// <param name="column">The index of the column (starts with 0)</param>
        /// <param name="row">The index of the row (starts with 0)</param>
        /// <returns>The string in the specific cell</returns>
        public string GetString(int column, int row)
        {
            return cells[GetIndex(column, row)].ToString();
        }

        /// <summary>
        /// Gets a string from specific cell.
        /// </summary>
        /// <param name="columnName">The name of the column</param>
        /// <param name="rowName">The name of the row</param>
        /// <returns>The string in the specific cell</returns>
        public string GetString(string columnName, string rowName)
        {
            return items[columnName][rowName].ToString();
        }

        /// <summary>
        /// Gets a string from specific cell.
        /// </summary>
        /// <param name="columnName">The name of the column</param>
        /// <param name="rowIndex">The index of the row</param>
        /// <returns>The string in the specific cell</returns>
        public string GetString(string columnName, int rowIndex)
        {
            SortedList<string, TableItem> column = items[columnName];
            // SortedList keeps its keys ordered, so rowIndex counts rows in sorted order of their
            // names, not in file order.
            return column[column.Keys[rowIndex]].ToString();
        }

        /// <summary>
        /// Returns the named column with the header row left out. The result has Rows-1 entries in
        /// file order.
        /// </summary>
        public string[] GetColumnStringsEx(string columnName)
        {
            int index = -1;

            for (int i = 0; i < Columns; i++)
            {
                if (cells[GetIndex(i, StringIDRow)].ToString() == columnName)
                {
                    index = i;
                    break;
                }
            }

            if (index < 0)
            {
                throw new ArgumentException();
            }
            // Once the header row is passed, offset becomes -1. Later rows then shift up one slot
            // to close the gap.
            string[] columnStrings = new string[Rows - 1];
            int offset = 0;
            for (int j = 0; j < Rows; j++)
            {
                if (j == stringIDRow)
                {
                    offset -= 1;
                }
                else
                {
                    columnStrings[j + offset] = cells[GetIndex(index, j)].ToString();
                }
            }

            return columnStrings;
        }

        /// <summary>
        /// Get a int from specific cell
        /// </summary>
        /// <param name="column">The index of the column</param>
        /// <param name="row">The index of the row</param>
        /// <returns>The int in the specific cell</returns>
        public int GetInt(int column, int row)
        {
            return GetInt(cells[GetIndex(column, row)]);
        }

        /// <summary>
        /// Get a int from specific cell
        /// </summary>
        /// <param name="columnName">The name of the column</param>
        /// <param name="rowName">The name of the row</param>
        /// <returns>The int in the specific cell</returns>
        public int GetInt(string columnName, string rowName)
        {
            return GetInt(items[columnName][rowName]);
        }

        /// <summary>
        /// Get a int from specific cell
        /// </summary>
        /// <param name="item">A <see cref="TableItem"/></param>
        /// <returns>The int in the specific cell</returns>
        private int GetInt(TableItem item)
        {
            // Only cells typed as Int32 are accepted. A float cell is not truncated and throws
            // instead.
            if (item.GetTypeCode() == TypeCode.Int32)
                return ((TableItemInt32) item).Value;

            throw new TypeLoadException(string.Format("the cell \"{0}\" can not be converted to Int32.", item));
        }

        /// <summary>
        /// Get a float from specific cell
        /// </summary>
        /// <param name="column">The index of the column</param>
        /// <param name="row">The index of the row</param>
        /// <returns>The float in the specific cell</returns>
        public float GetFloat(int column, int row)
        {
            return GetFloat(cells[GetIndex(column, row)]);
        }

        /// <summary>
        /// Get a float from specific cell
        /// </summary>
        /// <param name="columnName">The name of the column</param>
        /// <param name="rowName">The name of the row</param>
        /// <returns>The float in the specific cell</returns>
        public float GetFloat(string columnName, string rowName)
        {
            return GetFloat(items[columnName][rowName]);
        }

        /// <summary>
        /// Get a float from specific cell
        /// </summary>
        /// <param name="columnName">The name of the column</param>
        /// <param name="rowIndex">The index of the row</param>
        /// <returns>The float in the specific cell</returns>
        public float GetFloat(string columnName, int rowIndex)
        {
            SortedList<string, TableItem> column = items[columnName];
            return GetFloat(column[column.Keys[rowIndex]]);
        }

        /// <summary>
        /// Get a float from specific cell
        /// </summary>
        /// <param name="item">A <see cref="TableItem"/></param>
        /// <returns>The float in the specific cell</returns>
        private float GetFloat(TableItem item)
        {
            if (item.GetTypeCode() == TypeCode.Single)
            {
                return ((TableItemFloat) item).Value;
            }
            // An Int32 cell is widened to float, so whole-number cells can be read as floats.
            if (item.GetTypeCode() == TypeCode.Int32)
            {
                return ((TableItemInt32) item).Value;
            }
            throw new TypeLoadException(string.Format("the cell \"{0}\" can not be converted to Single.", item));
        }

        /// <summary>
        /// Get a bool from specific cell
        /// </summary>
        /// <param name="column">The index of the column</param>
        /// <param name="row">The index of the row</param>
        /// <returns>The bool in the specific cell</returns>
        public bool GetBool(int column, int row)
        {
            return GetBool(cells[GetIndex(column, row)]);
        }

        /// <summary>
        /// Get a bool from specific cell
        /// </summary>
        /// <param name="columnName">The name of the column</param>
        /// <param name="rowName">The name of the row</param>
        /// <returns>The bool in the specific cell</returns>
        public bool GetBool(string columnName, string rowName)
        {
            return GetBool(items[columnName][rowName]);
        }

        /// <summary>
        /// Get a bool from specific cell
        /// </summary>
        /// <param name="item">A <see cref="TableItem"/></param>
        private bool GetBool(TableItem item)
        {
            if (item.GetTypeCode() == TypeCode.Boolean)
                return ((TableItemBool) item).Value;

            throw new TypeLoadException(string.Format("the cell \"{0}\" can not be converted to Bool.", item));
        }

        /// <summary>
        /// Sets the string members of a specific cell.
        /// </summary>
        /// <param name="value">The new value</param>
        /// <param name="column">The index of the column</param>
        /// <param name="row">The index of the row</param>
        public void Set(string value, int column, int row)
        {
            // The numeric indices are resolved through the sorted names, so column and row are
            // positions in name order, not raw cell coordinates.
            Set(value, items.Keys[column], items[items.Keys[column]].Keys[row]);
        }

        /// <summary>
        /// Sets the string members of a specific cell.
        /// </summary>
        /// <param name="value">The new value</param>
        /// <param name="columnName">The name of the column</param>
        /// <param name="rowName">The name of the row</param>
        public void Set(string value, string columnName, string rowName)
        {
            // Both stores must be updated, because index readers use cells and name readers use
            // items.
            items[columnName][rowName] = new TableItemString(value);
            cells[GetIndex(columnName, rowName)] = items[columnName][rowName];
        }

        /// <summary>
        /// Sets the int members of a specific cell.
        /// </summary>
        /// <param name="value">The new value</param>
        /// <param name="column">The index of the column</param>
        /// <param name="row">The index of the row</param>
        public void Set(int value, int column, int row)
        {
            Set(value, items.Keys[column], items[items.Keys[column]].Keys[row]);
        }

        /// <summary>
        /// Sets the int members of a specific cell.
        /// </summary>
        /// <param name="value">The new value</param>
        /// <param name="columnName">The name of the column</param>
        /// <param name="rowName">The name of the row</param>
        public void Set(int value, string columnName, string rowName)
        {
            items[columnName][rowName] = new TableItemInt32(value);
            cells[GetIndex(columnName, rowName)] = items[columnName][rowName];
        }

        /// <summary>
        /// Sets the float members of a specific cell.
        /// </summary>
        /// <param name="value">The new value</param>
        /// <param name="column">The index of the column</param>
        /// <param name="row">The index of the row</param>
        public void Set(float value, int column, int row)
        {
            Set(value, items.Keys[column], items[items.Keys[column]].Keys[row]);
        }

        /// <summary>
        /// Sets the float members of a specific cell.
        /// </summary>
        /// <param name="value">The new value</param>
        /// <param name="columnName">The name of the column</param>
        /// <param name="rowName">The name of the row</param>
        public void Set(float value, string columnName, string rowName)
        {
            TableItemFloat newValue = new TableItemFloat(value);
            items[columnName][rowName] = newValue;
            int index = GetIndex(columnName, rowName);
            cells[index] = newValue;
        }

        /// <summary>
        /// Sets the bool members of a specific cell.
        /// </summary>
        /// <param name="value">The new value</param>
        /// <param name="column">The index of the column</param>
        /// <param name="row">The index of the row</param>
        public void Set(bool value, int column, int row)
        {
            Set(value, items.Keys[column], items[items.Keys[column]].Keys[row]);
        }

        /// <summary>
        /// Sets the bool members of a specific cell.
        /// </summary>
        /// <param name="value">The new value</param>
        /// <param name="columnName">The name of the column</param>
        /// <param name="rowName">The name of the row</param>
        public void Set(bool value, string columnName, string rowName)
        {
            items[columnName][rowName] = new TableItemBool(value);
            cells[GetIndex(columnName, rowName)] = items[columnName][rowName];
        }

        /// <summary>
        /// Sets the members of a specific cell to type "Null".
        /// </summary>
        /// <param name="column">The index of the column</param>
        /// <param name="row">The index of the row</param>
        public void SetNull(int column, int row)
        {
            SetNull(items.Keys[column], items[items.Keys[column]].Keys[row]);
        }

        /// <summary>
        /// Sets the members of a specific cell to type "Null".
        /// </summary>
        /// <param name="columnName">The name of the column</param>
        /// <param name="rowName">The name of the row</param>
        public void SetNull(string columnName, string rowName)
        {
            items[columnName][rowName] = new TableItemNull();
            cells[GetIndex(columnName, rowName)] = items[columnName][rowName];
        }

        /// <summary>
        /// Merge this table item at specific position.
        /// </summary>
        /// <param name="value">The new item</param>
        /// <param name="column">The index of the column</param>
        /// <param name="row">The index of the row</param>
        internal void Insert(TableItem value, int column, int row)
        {
            cells[GetIndex(column, row)] = value;
        }

        /// <summary>
        /// Gets the index for the current array of cells.
        /// </summary>
        /// <param name="column">The index of the column</param>
        /// <param name="row">The index of the row</param>
        /// <returns>The cell index</returns>
        internal int GetIndex(int column, int row)
        {
            // The row must be below rows, or the index lands in the next column.
            return column*rows + row;
        }

        /// <summary>
        /// Gets the index for the current array of cells.
        /// </summary>
        /// <param name="columnName">The name of the column</param>
        /// <param name="rowName">The name of the row</param>
        /// <returns>The cell index</returns>
        internal int GetIndex(string columnName, string rowName)
        {
            // Finds the column by scanning cell text for columnName and the row by scanning for
            // rowName, using the same fallback names as SetStringIDs for empty name cells. It
            // stops at the second hit. If either name is never found, its coordinate stays 0.
            int column = 0, row = 0;

            bool found = false;

            for (int i = 0; i < cells.Length; i++)
            {
                if (ColumnNameAt(i) == columnName)
                {
                    // Integer division gives the column of cell i. For 3 rows, i = 7 gives (7-1)/3
                    // = 2.
                    column = (i - i%rows)/rows;
                    if (found) break;
                    found = true;
                }

                if (RowNameAt(i) == rowName)
                {
                    // This gives the row only for a hit inside the string-id column. For 3 rows
                    // and stringIDColumn 0, i = 2 gives row 2.
                    row = i - stringIDColumn*rows;
                    if (found) break;
                    found = true;
                }
            }

            return GetIndex(column, row);
        }

        private string ColumnNameAt(int i)
        {
            string name = cells[i].ToString();
            if (name.Length == 0 && i % rows == stringIDRow)
            {
                name = "column" + (i / rows);
            }
            return name;
        }

        private string RowNameAt(int i)
        {
            string name = cells[i].ToString();
            if (name.Length == 0 && i / rows == stringIDColumn)
            {
                name = "row" + (i % rows);
            }
            return name;
        }

        /// <summary>
        /// Groups the items for name read access.
        /// </summary>
        /// <param name="column">Index which column contains string IDs (default 0).</param>
        /// <param name="row">Index which row contains string IDs (default 0).</param>
        public void SetStringIDs(int column, int row)
        {
            // Both indices must lie inside the table. They select the header row and the name
            // column used for every key.
            if (column < 0 || column >= columns) throw new ArgumentOutOfRangeException("column", "the string ID column index is not valid");
            if (row < 0 || row >= rows) throw new ArgumentOutOfRangeException("row", "the string ID row index is not valid");

            this.stringIDColumn = column;
            this.stringIDRow = row;
            items.Clear();

            for (int col = 0; col < columns; col++)
            {
                SortedList<string, TableItem> rowItems = new SortedList<string, TableItem>();

                // An empty header falls back to "column<n>" and an empty row name to "row<n>", so
                // unnamed cells still get keys. A duplicate name makes the Add calls throw.
                string currentColumnName = ColumnNameAt(GetIndex(col, row));

                for (int r = 0; r < rows; r++)
                {
                    rowItems.Add(RowNameAt(GetIndex(column, r)), cells[GetIndex(col, r)]);
                }
                items.Add(currentColumnName, rowItems);
            }
        }

        public bool ContainsRow(int rowNumber)
        {
            return rowNumber >= 0 && rowNumber < this.Rows;
        }

        /// <summary>
        /// Any column can answer the check, because every column is keyed by the same set of row
        /// names.
        /// </summary>
        public bool ContainsRow(string rowName)
        {
            foreach (string column in items.Keys)
            {
                if (items[column].ContainsKey(rowName))
                {
                    return true;
                }
            }
            return false;
        }

        public bool ContainsColumn(int columnNumber)
        {
            return columnNumber >= 0 && columnNumber < this.Columns;
        }

        public bool ContainsColumn(string columnName)
        {
            return items.ContainsKey(columnName);
        }

        /// <summary>
        /// Exports the current data to a Csv file. If the file exists, it will be overwritten.
        /// </summary>
        /// <param name="filePath"></param>
        public void Save(string filePath)
        {
            TableLoadSave.Save(this, CSVSetting.Default, filePath);
        }

        /// <summary>
        /// Exports the current data to a Csv file. If the file exists, it will be overwritten.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="setting"></param>
        public void Save(string filePath, CSVSetting setting)
        {
            TableLoadSave.Save(this, setting, filePath);
        }
    }
}
