// Stand-in for the Miyagi GUI library (not the real library): a panel that lays out its children in rows and columns.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class TableLayoutPanel : Panel
{
    public TableLayoutPanel() : this(null) { }
    public TableLayoutPanel(string name) : base(name) { Init(); }
    public TableLayoutPanel(string name, string material) : base(name, material) { Init(); }
    public TableLayoutPanel(string name, string material, Size size) : base(name, material, size) { Init(); }
    public TableLayoutPanel(string name, string material, Size size, Position position) : base(name, material, size, position) { Init(); }
    void Init() { ColumnStyles = new List<Miyagi.Layout.TableLayoutStyle>(); RowStyles = new List<Miyagi.Layout.TableLayoutStyle>(); LayoutSettings = new Miyagi.Layout.TableLayoutSettings(this); }
    public Miyagi.Layout.TableLayoutSettings LayoutSettings { get; private set; }
    public void AddControl(BaseControl control, int row, int column) { LayoutSettings.SetCell(control, row, column); Controls.Add(control); PerformLayout(); }
    public void RemoveControl(BaseControl control) { Controls.Remove(control); LayoutSettings.Remove(control); }
    public override void Clear(bool disposeElements) { base.Clear(disposeElements); LayoutSettings.Clear(); }
    public int ColumnCount { get; set; } = 1;
    public int RowCount { get; set; } = 1;
    public List<Miyagi.Layout.TableLayoutStyle> ColumnStyles { get; private set; }
    public List<Miyagi.Layout.TableLayoutStyle> RowStyles { get; private set; }
    static int[] Sizes(List<Miyagi.Layout.TableLayoutStyle> styles, int count, int total)
    {
        var r = new int[Math.Max(1, count)]; int abs = 0; float rel = 0;
        for (int i = 0; i < r.Length; i++) { var s = i < styles.Count ? styles[i] : null; if (s != null && s.SizeType == SizeType.Absolute) abs += (int)s.Size; else rel += s == null ? 1 : s.Size; }
        for (int i = 0; i < r.Length; i++) { var s = i < styles.Count ? styles[i] : null; r[i] = s != null && s.SizeType == SizeType.Absolute ? (int)s.Size : (int)(Math.Max(0, total - abs) * (s == null ? 1 : s.Size) / Math.Max(rel, 0.0001f)); }
        return r;
    }
    protected override void OnLayout()
    {
        if (ColumnStyles == null) return;
        var cw = Sizes(ColumnStyles, ColumnCount, ClientSize.Width); var rh = Sizes(RowStyles, RowCount, ClientSize.Height);
        int i = 0;
        foreach (var c in Controls)
        {
            if (!c.Visible) continue;
            int col = i % cw.Length, row = i / cw.Length; i++;
            if (LayoutSettings.TryGetCell(c, out var r0, out var c0)) { row = r0; col = c0; }
            if (row >= rh.Length || col >= cw.Length) continue;
            var m = c.Margin;
            c.Bounds = new Rectangle(cw.Take(col).Sum() + m.Left, rh.Take(row).Sum() + m.Top,
                c.Dock == DockStyle.None ? c.Width : Math.Max(0, cw[col] - m.Horizontal), c.Dock == DockStyle.None ? c.Height : Math.Max(0, rh[row] - m.Vertical));
        }
    }
}
