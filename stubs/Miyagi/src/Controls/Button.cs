// Stand-in for the Miyagi GUI library (not the real library): a clickable control.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class Button : BaseTexturedControl
{
    public Button() : this(null) { }
    public Button(string name) : base(name) { }
    public Button(string name, string material) : base(name, material) { }
    public Button(string name, string material, Size size) : base(name, material, size) { }
    public Button(string name, string material, Size size, Position position) : base(name, material, size, position) { }
    public DialogResult DialogResult { get; set; }
    protected override void OnMouseClick(MouseButton mb)
    {
        base.OnMouseClick(mb);
        if (DialogResult != DialogResult.None && TopLevelControl is Form f) f.DialogResult = DialogResult;
    }
}
