// Stand-in for the Miyagi GUI library (not the real library): a panel that places its children one after another, wrapping at its edge.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class FlowLayoutPanel : Panel
{
    public FlowLayoutPanel() : this(null) { }
    public FlowLayoutPanel(string name) : base(name) { }
    public FlowLayoutPanel(string name, string material) : base(name, material) { }
    public FlowLayoutPanel(string name, string material, Size size) : base(name, material, size) { }
    public FlowLayoutPanel(string name, string material, Size size, Position position) : base(name, material, size, position) { }
    public FlowDirection FlowDirection { get; set; } = FlowDirection.LeftToRight;
    public bool WrapContents { get; set; } = true;
    protected override void OnLayout()
    {
        int x = 0, y = 0, line = 0; bool h = FlowDirection == FlowDirection.LeftToRight || FlowDirection == FlowDirection.RightToLeft;
        foreach (var c in Controls)
        {
            if (!c.Visible) continue;
            var m = c.Margin; int w = c.Width + m.Horizontal, ht = c.Height + m.Vertical;
            if (h) { if (WrapContents && x > 0 && x + w > ClientSize.Width) { x = 0; y += line; line = 0; } c.Position = new Position(x + m.Left, y + m.Top); x += w; line = Math.Max(line, ht); }
            else { if (WrapContents && y > 0 && y + ht > ClientSize.Height) { y = 0; x += line; line = 0; } c.Position = new Position(x + m.Left, y + m.Top); y += ht; line = Math.Max(line, w); }
        }
    }
}
