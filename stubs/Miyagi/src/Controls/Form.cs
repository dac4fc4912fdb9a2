// Stand-in for the Miyagi GUI library (not the real library): a top-level window that can be moved, shown as a dialog and closed.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class Form : Panel
{
    DialogResult dialogResult;
    public Form() : this(null) { }
    public Form(string name) : base(name) { }
    public Form(string name, string material) : base(name, material) { }
    public Form(string name, string material, Size size) : base(name, material, size) { }
    public Form(string name, string material, Size size, Position position) : base(name, material, size, position) { }
    public bool Movable { get; set; }
    public ResizeModes ResizeMode { get; set; }
    public bool Modal { get; set; }
    public StartPosition StartPosition { get; set; }
    Form owner;
    // An owned form goes with its owner, as in Windows Forms.
    public Form Owner { get => owner; set { owner = value; if (value != null) value.Disposed += (s, e) => Dispose(); } }
    public event EventHandler DialogResultChanged, Closed;
    public DialogResult DialogResult { get => dialogResult; set { dialogResult = value; DialogResultChanged?.Invoke(this, EventArgs.Empty); } }
    public void Show() { EnsureInGui(); Visible = true; BringToFront(); }
    public void ShowDialog() { Modal = true; Show(); GuiManager.Singleton.InputManager.ModalDialog = this; }
    public void Close() { Visible = false; if (GuiManager.Singleton.InputManager.ModalDialog == this) GuiManager.Singleton.InputManager.ModalDialog = null; Closed?.Invoke(this, EventArgs.Empty); }
    void EnsureInGui()
    {
        if (Parent != null || OwnerGui != null) return;
        var gui = Owner?.Gui ?? GuiManager.Singleton.DefaultGui; if (gui == null) return;
        var center = StartPosition == StartPosition.CenterParent && Owner != null ? Owner.Rectangle : new Rectangle(0, 0, GuiManager.Singleton.ScreenResolutionX, GuiManager.Singleton.ScreenResolutionY);
        // centred and kept on the screen, as Windows Forms' CenterToParent keeps it in the working area
        if (StartPosition != StartPosition.Manual) Position = new Position(Math.Max(0, Math.Min(center.X + (center.Width - Width) / 2, GuiManager.Singleton.ScreenResolutionX - Width)), Math.Max(0, Math.Min(center.Y + (center.Height - Height) / 2, GuiManager.Singleton.ScreenResolutionY - Height)));
        gui.Controls.Add(this);
    }
    protected override void Dispose(bool disposing)
    {
        if (GuiManager.Singleton.InputManager.ModalDialog == this) GuiManager.Singleton.InputManager.ModalDialog = null;
        base.Dispose(disposing);
    }
}
