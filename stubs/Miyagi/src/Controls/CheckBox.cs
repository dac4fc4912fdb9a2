// Stand-in for the Miyagi GUI library (not the real library): a button that toggles its checked state when clicked.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class CheckBox : Button
{
    bool isChecked;
    public CheckBox() : this(null) { }
    public CheckBox(string name) : base(name) { }
    public CheckBox(string name, string material) : base(name, material) { }
    public CheckBox(string name, string material, Size size) : base(name, material, size) { }
    public CheckBox(string name, string material, Size size, Position position) : base(name, material, size, position) { }
    public event EventHandler CheckedChanged;
    public bool Checked { get => isChecked; set { if (isChecked != value) { isChecked = value; if (value) OnChecked(); else OnUnchecked(); CheckedChanged?.Invoke(this, EventArgs.Empty); } } }
    protected virtual void OnChecked() { }
    protected virtual void OnUnchecked() { }
    protected override void OnMouseClick(MouseButton mb)
    {
        if (mb == GuiManager.Singleton.InputManager.GrabbingMouseButton) Checked = !Checked;
        base.OnMouseClick(mb);
    }
}
