// Stand-in for the Miyagi GUI library (not the real library): a control that shows a text.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class Label : BaseTexturedControl
{
    // a label made without a size takes the size of its text, until it is given one
    bool unsized;
    public Label() : this(null) { }
    public Label(string name) : base(name) { unsized = true; }
    public Label(string name, Size size) : base(name, string.Empty, size) { }
    public Label(string name, Size size, Position position) : base(name, string.Empty, size, position) { }
    public Label(string name, Size size, AnchorStyles anchor) : base(name, string.Empty, size) { Anchor = anchor; }
    public Label(string name, string material) : base(name, material) { unsized = true; }
    public Label(string name, string material, Size size) : base(name, material, size) { }
    public Label(string name, string material, Size size, Position position) : base(name, material, size, position) { }
    public static Size GetTextRect(string schemeName, string text) => GetTextRect(GuiManager.Singleton.TextSchemes[schemeName] ?? GuiManager.Singleton.DefaultTextScheme, text);
    public static Size GetTextRect(TextScheme scheme, string text) => scheme?.MeasureString(text) ?? new Size((text ?? "").Length * 8, 16);
    public Size TextSize => GetTextRect(TextElement.TextScheme, Text);
    public Size PreferredSize => SizeFromClientSize(TextSize);
    public override Size Size { get => base.Size; set { if (!Laying) unsized = false; base.Size = value; } }
    internal override bool TakesDockRest => unsized;
    protected override void OnTextChanged() { if (unsized && Dock == DockStyle.None) base.Size = PreferredSize; base.OnTextChanged(); }
}
