// Stand-in for the Miyagi GUI library (not the real library): the row and column of each control in a table layout.
using System.Collections.Generic;
using Miyagi.Core;
using Miyagi.Controls;

namespace Miyagi.Layout;

public partial class TableLayoutSettings
{
    readonly TableLayoutPanel owner; readonly Dictionary<BaseControl, (int row, int col)> cells = new Dictionary<BaseControl, (int, int)>();
    public TableLayoutSettings(TableLayoutPanel owner) { this.owner = owner; }
    public void GetCell(BaseControl c, out int row, out int column) { if (!TryGetCell(c, out row, out column)) { row = column = -1; } }
    public bool TryGetCell(BaseControl c, out int row, out int column) { var ok = cells.TryGetValue(c, out var v); row = v.row; column = v.col; return ok; }
    public void SetCell(BaseControl c, int row, int column) { cells[c] = (row, column); owner.PerformLayout(); }
    public void SetColumn(BaseControl c, int column) { GetCell(c, out var r, out _); SetCell(c, r, column); }
    public void SetRow(BaseControl c, int row) { GetCell(c, out _, out var col); SetCell(c, row, col); }
    internal void Remove(BaseControl c) => cells.Remove(c);
    internal void Clear() => cells.Clear();
}
