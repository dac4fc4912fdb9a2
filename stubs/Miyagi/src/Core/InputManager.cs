// Stand-in for the Miyagi GUI library (not the real library): takes injected mouse and key input and hands it to the control under the cursor or with the focus.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial class InputManager
{
    readonly GuiManager mgr;
    BaseControl pressed, hover, focused, lastClicked;
    DateTime lastClickTime;
    MouseButton pressedButton;
    BaseControl dragSource, dragTarget; DragEventArgs dragArgs; Action<DragDropEffects> dragFinished; object dragData; DragDropEffects dragAllowed;
    Position pressOffset;
    internal InputManager(GuiManager mgr) { this.mgr = mgr; }
    public MouseButton GrabbingMouseButton { get; set; } = MouseButton.Left;
    public int DoubleClickTime { get; set; } = 500;
    public int MouseX { get; private set; }
    public int MouseY { get; private set; }
    public Position MousePosition => new Position(MouseX, MouseY);
    public bool IsDragging => dragSource != null;
    public Form ModalDialog { get; set; }
    public BaseControl ControlUnderMouse => hover;
    public BaseControl FocusedControl
    {
        get => focused;
        set { if (focused == value) return; var old = focused; focused = value; old?.RaiseLostFocus(); value?.RaiseGotFocus(); }
    }

    BaseControl Target()
    {
        var c = mgr.GetTopControl();
        if (c != null && ModalDialog != null && !ModalDialog.IsDisposed && ModalDialog.IsVisibleDeep && !IsInside(c, ModalDialog)) return null;
        return c;
    }
    static bool IsInside(BaseControl c, BaseControl root) { for (; c != null; c = c.Parent) if (c == root) return true; return false; }
    static BaseControl Receiver(BaseControl c, string evt)
    {
        for (var r = c; r != null; r = r.Parent) { if (!r.IsEnabledDeep) return null; if (r.HasHandler(evt) || r.Parent == null || r is Button || r is TextBox || r is Slider) return r; }
        return null;
    }
    public MouseEventArgs CreateArgs(MouseButton b, int delta = 0) => new MouseEventArgs(b, MouseX, MouseY, delta);

    public bool InjectMouseMoved(int x, int y) => InjectMouseMoved(x, y, pressed != null);
    public bool InjectMouseMoved(int x, int y, bool buttonDown)
    {
        MouseX = x; MouseY = y;
        var t = Target();
        if (dragSource != null) { UpdateDrag(t); return true; }
        if (t != hover)
        {
            var old = hover; hover = t;
            if (old != null) { old.RaiseMouseLeave(); foreach (var g in mgr.Guis) if (g.ToolTip?.ShownFor == old) g.ToolTip.Hide(); }
            if (t != null && t.IsEnabledDeep) t.RaiseMouseEnter();
            if (t != null) for (var c = t; c != null; c = c.Parent) { var tip = c.Gui?.ToolTip; if (tip != null && tip.HasToolTip(c)) { tip.Show(c, MousePosition); break; } }
        }
        if (t != null && t.IsEnabledDeep) t.RaiseMouseMove();
        if (pressed != null && buttonDown)
        {
            pressed.RaiseDragged(pressedButton);
            if (!IsDragging && pressed.TopLevelControl is Form f && f.Movable && (pressed == f || !(pressed is Button || pressed is TextBox || pressed is Slider)))
                f.Position = MousePosition - pressOffset;
        }
        return t != null || pressed != null;
    }
    public bool InjectMousePressed(MouseButton button)
    {
        var t = Target(); pressedButton = button;
        if (t == null) { FocusedControl = null; return ModalDialog != null && ModalDialog.IsVisibleDeep; }
        pressed = t;
        var top = t.TopLevelControl; pressOffset = MousePosition - top.Position;
        if (top.Parent == null && top.Gui != null && top is Form) top.BringToFront();
        if (!t.IsEnabledDeep) return true;
        FocusedControl = t;
        Receiver(t, "press")?.RaiseMousePressed(button);
        return true;
    }
    public bool InjectMouseReleased(MouseButton button)
    {
        var t = Target(); var was = pressed; pressed = null;
        if (dragSource != null) { FinishDrag(t); return true; }
        if (t == null) return false;
        if (!t.IsEnabledDeep) return true;
        Receiver(t, "release")?.RaiseMouseReleased(button);
        if (was == null || !IsInside(t, was) && !IsInside(was, t)) return true;
        var target = Receiver(t, "click");
        target?.RaiseMouseClick(button);
        var now = DateTime.Now;
        if (lastClicked == t && (now - lastClickTime).TotalMilliseconds <= DoubleClickTime) { Receiver(t, "dbl")?.RaiseMouseDoubleClick(button); lastClicked = null; }
        else { lastClicked = t; lastClickTime = now; }
        return true;
    }
    public bool InjectMouseWheelMoved(int delta)
    {
        var t = Target(); if (t == null || !t.IsEnabledDeep) return t != null;
        Receiver(t, "wheel")?.RaiseMouseWheelMoved(delta); return true;
    }
    // Shift, Control and Alt stay held from their key's press to its release (virtual key codes 16, 17, 18).
    ConsoleModifiers held;
    static ConsoleModifiers ModifierOf(ConsoleKey k) => (int)k switch { 16 => ConsoleModifiers.Shift, 17 => ConsoleModifiers.Control, 18 => ConsoleModifiers.Alt, _ => 0 };
    public bool InjectKeyPressed(KeyEvent e)
    {
        held |= ModifierOf(e.Key); e.Modifiers |= held;
        if (focused == null || focused.IsDisposed || !focused.IsVisibleDeep || !focused.IsEnabledDeep) return false;
        focused.RaiseKeyPressed(new KeyboardEventArgs(e)); return e.Handled;
    }
    public bool InjectKeyReleased(KeyEvent e)
    {
        held &= ~ModifierOf(e.Key); e.Modifiers |= held;
        if (focused == null || focused.IsDisposed || !focused.IsVisibleDeep) return false;
        focused.RaiseKeyReleased(new KeyboardEventArgs(e)); return e.Handled;
    }
    // Simple injection helpers for tests: move there, then press and release.
    public void Click(int x, int y, MouseButton b = MouseButton.Left) { InjectMouseMoved(x, y, false); InjectMousePressed(b); InjectMouseReleased(b); }
    public void TypeText(string text) { foreach (var ch in text) InjectKeyPressed(new KeyEvent(char.IsLetter(ch) ? (ConsoleKey)char.ToUpperInvariant(ch) : 0, char.IsUpper(ch) ? ConsoleModifiers.Shift : 0, ch)); }

    internal void StartDrag(BaseControl source, object data, DragDropEffects allowed, Action<DragDropEffects> finished)
    {
        dragSource = source; dragData = data; dragAllowed = allowed; dragFinished = finished; dragTarget = null; dragArgs = null;
    }
    void UpdateDrag(BaseControl t)
    {
        var target = t; while (target != null && !(target.AllowDrop && target.IsEnabledDeep)) target = target.Parent;
        if (target != dragTarget)
        {
            if (dragTarget != null) dragTarget.RaiseDragLeave(dragArgs);
            dragTarget = target; dragArgs = new DragEventArgs(dragData, dragAllowed) { X = MouseX, Y = MouseY };
            if (target != null) target.RaiseDragEnter(dragArgs);
        }
        else if (target != null) { dragArgs.X = MouseX; dragArgs.Y = MouseY; target.RaiseDragOver(dragArgs); }
        var e = new DragEventArgs(dragData, dragAllowed) { X = MouseX, Y = MouseY };
        dragSource.Gui?.RaiseDragDropInProgress(e);
    }
    void FinishDrag(BaseControl t)
    {
        UpdateDrag(t);
        var effects = DragDropEffects.None;
        if (dragTarget != null && dragArgs != null && (dragArgs.Effects & dragAllowed) != DragDropEffects.None)
        {
            // The drop may dispose the drag's source (a popup closing), which cancels the drag.
            var target = dragTarget; effects = dragArgs.Effects & dragAllowed; target.RaiseDragDrop(dragArgs);
            target.RaiseMouseReleased(pressedButton);
        }
        else if (dragTarget != null) dragTarget.RaiseDragLeave(dragArgs);
        var done = dragFinished; dragSource = dragTarget = null; dragArgs = null; dragFinished = null; dragData = null;
        done?.Invoke(effects);
    }
    public void BringDragPanelToFront() { }
    public void CancelDrag() { if (dragSource == null) return; var done = dragFinished; dragSource = dragTarget = null; dragFinished = null; done?.Invoke(DragDropEffects.None); }
    internal void Reset() { CancelDrag(); pressed = hover = lastClicked = null; FocusedControl = null; }
    internal void Forget(BaseControl c)
    {
        if (pressed == c) pressed = null; if (hover == c) hover = null; if (lastClicked == c) lastClicked = null;
        if (focused == c) focused = null; if (ModalDialog == c) ModalDialog = null;
        if (dragSource == c) CancelDrag(); if (dragTarget == c) dragTarget = null;
    }
}
