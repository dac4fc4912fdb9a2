// Stand-in for the Miyagi GUI library (not the real library): a control with a name, bounds, children, texts and events; draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class BaseControl : IDisposable
{
    static int freeName;
    public static string GenerateFreeName() => "control_" + ++freeName;
    Position position; Size size; Size minSize, maxSize; bool visible = true, enabled = true, active = true; string text = string.Empty;
    DockStyle dock; Padding padding, margin; int layoutSuspended, undockedWidth;

    public BaseControl() : this(null) { }
    public BaseControl(string name)
    {
        Name = string.IsNullOrEmpty(name) ? GenerateFreeName() : name;
        Controls = new ControlCollection(this);
        GuiManager.Singleton.OrphanControls.Add(this);
    }

    public string Name { get; set; }
    public object Tag { get; set; }
    public ControlCollection Controls { get; }
    public BaseControl Parent { get; private set; }
    internal Gui OwnerGui { get; private set; }
    public Gui Gui => Parent != null ? Parent.Gui : OwnerGui;
    public bool IsDisposed { get; private set; }
    public BaseControl TopLevelControl => Parent == null ? this : Parent.TopLevelControl;
    protected static GuiManager GuiMgr => GuiManager.Singleton;
    internal void SetParent(BaseControl parent, Gui gui) { Parent = parent; OwnerGui = gui; OnParentChanged(); }
    protected virtual void OnParentChanged() { }

    public virtual Position Position { get => position; set { if (position != value) { position = value; OnLocationChanged(); } } }
    public Position Location { get => Position; set => Position = value; }
    public virtual Size Size
    {
        get => size;
        set
        {
            value = ApplySizeConstraints(value);
            if (laying == 0) undockedWidth = 0;
            if (size == value) return;
            var old = size; size = value; OnSizeChanged(old, value); OnClientSizeChanged(EventArgs.Empty); PerformLayout(); Parent?.PerformLayout();
        }
    }
    public Size MinSize { get => minSize; set { minSize = value; Size = size; } }
    public Size MaxSize { get => maxSize; set { maxSize = value; Size = size; } }
    public int Left { get => Position.X; set => Position = new Position(value, Position.Y); }
    public int Top { get => Position.Y; set => Position = new Position(Position.X, value); }
    public int X { get => Left; set => Left = value; }
    public int Y { get => Top; set => Top = value; }
    public int Width { get => Size.Width; set => Size = new Size(value, Size.Height); }
    public int Height { get => Size.Height; set => Size = new Size(Size.Width, value); }
    public int Right => Left + Width;
    public int Bottom => Top + Height;
    public Rectangle Bounds { get => new Rectangle(Position, Size); set { Position = value.Location; Size = value.Size; } }
    public Position DerivedPosition => Parent == null ? Position : Parent.DerivedPosition + new Position(Parent.Padding.Left, Parent.Padding.Top) + Position;
    public Position AbsolutePosition => DerivedPosition;
    public Rectangle Rectangle => new Rectangle(DerivedPosition, Size);
    public Padding Padding { get => padding; set { padding = value; PerformLayout(); } }
    public Padding Margin { get => margin; set { margin = value; Parent?.PerformLayout(); } }
    public virtual Size ClientSize { get => ClientSizeFromSize(Size); set => Size = SizeFromClientSize(value); }
    public Rectangle ClientRectangle => new Rectangle(new Position(Padding.Left, Padding.Top), ClientSize);
    public virtual Size SizeFromClientSize(Size clientSize) => new Size(clientSize.Width + Padding.Horizontal, clientSize.Height + Padding.Vertical);
    public virtual Size ClientSizeFromSize(Size s) => new Size(Math.Max(0, s.Width - Padding.Horizontal), Math.Max(0, s.Height - Padding.Vertical));
    public DockStyle Dock { get => dock; set { dock = value; Parent?.PerformLayout(); } }
    public AnchorStyles Anchor { get; set; } = AnchorStyles.Top | AnchorStyles.Left;
    public bool AutoSize { get; set; }

    public void SetBounds(int x, int y, int width, int height) => SetBounds(x, y, width, height, BoundsSpecified.All);
    public void SetBounds(int x, int y, int width, int height, BoundsSpecified specified)
    {
        Position = new Position((specified & BoundsSpecified.X) != 0 ? x : Left, (specified & BoundsSpecified.Y) != 0 ? y : Top);
        Size = new Size((specified & BoundsSpecified.Width) != 0 ? width : Width, (specified & BoundsSpecified.Height) != 0 ? height : Height);
    }

    public virtual bool Visible { get => visible; set { if (visible != value) { visible = value; OnVisibleChanged(); } } }
    public virtual bool Enabled { get => enabled; set { if (enabled != value) { enabled = value; EnabledChanged?.Invoke(this, EventArgs.Empty); } } }
    public virtual bool Active { get => active; set { if (active != value) { active = value; ActiveChanged?.Invoke(this, EventArgs.Empty); } } }
    public bool IsVisibleDeep => Visible && (Parent == null ? (OwnerGui == null || OwnerGui.Visible) : Parent.IsVisibleDeep);
    public bool IsEnabledDeep => Enabled && (Parent == null || Parent.IsEnabledDeep);
    public virtual string Text { get => text; set { value = value ?? string.Empty; if (text != value) { text = value; OnTextChanged(); } } }
    public bool Focused
    {
      get { return GuiManager.Singleton.InputManager.FocusedControl == this; }
      set { if (value) Focus(); else if (Focused) GuiManager.Singleton.InputManager.FocusedControl = null; }
    }
    public void Focus() => GuiManager.Singleton.InputManager.FocusedControl = this;
    public bool AllowDrop { get; set; }
    public bool AlwaysOnTop { get; set; }

    public event EventHandler<MouseEventArgs> MouseClick, MouseDoubleClick, MousePressed, MouseReleased, MouseEnter, MouseLeave, MouseHover, MouseMove, MouseWheelMoved, Dragged;
    public event EventHandler<KeyboardEventArgs> KeyPressed, KeyReleased;
    public event EventHandler<DragEventArgs> DragEnter, DragOver, DragLeave, DragDrop;
    public event EventHandler GotFocus, LostFocus, VisibleChanged, EnabledChanged, ActiveChanged, SizeChanged, ClientSizeChanged, LocationChanged, TextChanged, Disposed;

    internal bool HasHandler(string evt) => evt switch
    {
        "click" => MouseClick != null, "dbl" => MouseDoubleClick != null, "press" => MousePressed != null,
        "release" => MouseReleased != null, "wheel" => MouseWheelMoved != null, _ => false
    } || Overrides(evt);
    // A control that overrides the On… method of the input takes it, as one with a handler does.
    bool Overrides(string evt)
    {
        var name = evt switch { "click" => "OnMouseClick", "dbl" => "OnMouseDoubleClick", "press" => "OnMousePressed", "release" => "OnMouseReleased", _ => null };
        return name != null && GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).DeclaringType != typeof(BaseControl);
    }
    static MouseEventArgs Args(MouseButton b, int delta = 0) => GuiManager.Singleton.InputManager.CreateArgs(b, delta);
    internal void RaiseMouseClick(MouseButton b) => OnMouseClick(b);
    internal void RaiseMouseDoubleClick(MouseButton b) => OnMouseDoubleClick(b);
    internal void RaiseMousePressed(MouseButton b) => OnMousePressed(b);
    internal void RaiseMouseReleased(MouseButton b) => OnMouseReleased(b);
    internal void RaiseMouseEnter() => MouseEnter?.Invoke(this, Args(MouseButton.None));
    internal void RaiseMouseLeave() => MouseLeave?.Invoke(this, Args(MouseButton.None));
    internal void RaiseMouseMove() => MouseMove?.Invoke(this, Args(MouseButton.None));
    internal void RaiseDragged(MouseButton b) => OnDragged(b);
    internal void RaiseMouseWheelMoved(int delta) => MouseWheelMoved?.Invoke(this, Args(MouseButton.None, delta));
    internal void RaiseKeyPressed(KeyboardEventArgs e) => OnKeyPressed(e);
    internal void RaiseKeyReleased(KeyboardEventArgs e) => OnKeyReleased(e);
    internal void RaiseDragEnter(DragEventArgs e) => OnDragEnter(e);
    internal void RaiseDragOver(DragEventArgs e) => OnDragOver(e);
    internal void RaiseDragLeave(DragEventArgs e) => OnDragLeave(e);
    internal void RaiseDragDrop(DragEventArgs e) => OnDragDrop(e);
    internal void RaiseGotFocus() => OnGotFocus();
    internal void RaiseLostFocus() => OnLostFocus();
    internal void RunUpdate() => Update();
    protected virtual void OnMouseClick(MouseButton mb) => MouseClick?.Invoke(this, Args(mb));
    protected virtual void OnMouseDoubleClick(MouseButton mb) => MouseDoubleClick?.Invoke(this, Args(mb));
    protected virtual void OnMousePressed(MouseButton mb) => MousePressed?.Invoke(this, Args(mb));
    protected virtual void OnMouseReleased(MouseButton mb) => MouseReleased?.Invoke(this, Args(mb));
    protected virtual void OnDragged(MouseButton mb) => Dragged?.Invoke(this, Args(mb));
    protected virtual void OnKeyPressed(KeyboardEventArgs e) => KeyPressed?.Invoke(this, e);
    protected virtual void OnKeyReleased(KeyboardEventArgs e) => KeyReleased?.Invoke(this, e);
    protected virtual void OnDragEnter(DragEventArgs e) => DragEnter?.Invoke(this, e);
    protected virtual void OnDragOver(DragEventArgs e) => DragOver?.Invoke(this, e);
    protected virtual void OnDragLeave(DragEventArgs e) => DragLeave?.Invoke(this, e);
    protected virtual void OnDragDrop(DragEventArgs e) => DragDrop?.Invoke(this, e);
    protected virtual void OnGotFocus() => GotFocus?.Invoke(this, EventArgs.Empty);
    protected virtual void OnLostFocus() => LostFocus?.Invoke(this, EventArgs.Empty);
    protected virtual void OnVisibleChanged() => VisibleChanged?.Invoke(this, EventArgs.Empty);
    protected virtual void OnSizeChanged(Size oldSize, Size newSize) => SizeChanged?.Invoke(this, EventArgs.Empty);
    protected virtual void OnClientSizeChanged(EventArgs e) => ClientSizeChanged?.Invoke(this, e);
    protected virtual void OnLocationChanged() => LocationChanged?.Invoke(this, EventArgs.Empty);
    protected virtual void OnTextChanged() => TextChanged?.Invoke(this, EventArgs.Empty);
    protected virtual Size ApplySizeConstraints(Size value)
    {
        if (minSize.Width > 0) value.Width = Math.Max(value.Width, minSize.Width);
        if (minSize.Height > 0) value.Height = Math.Max(value.Height, minSize.Height);
        if (maxSize.Width > 0) value.Width = Math.Min(value.Width, maxSize.Width);
        if (maxSize.Height > 0) value.Height = Math.Min(value.Height, maxSize.Height);
        return value;
    }

    public void DoDragDrop(object data, DragDropEffects allowedEffects) => DoDragDrop(data, allowedEffects, null);
    public void DoDragDrop(object data, DragDropEffects allowedEffects, Action<DragDropEffects> finished) => GuiManager.Singleton.InputManager.StartDrag(this, data, allowedEffects, finished);

    public void BringToFront() { if (Parent != null) Parent.Controls.Move(this, int.MaxValue); else OwnerGui?.Controls.Move(this, int.MaxValue); }
    public void SendToBack() { if (Parent != null) Parent.Controls.Move(this, 0); else OwnerGui?.Controls.Move(this, 0); }

    public void SuspendLayout() => layoutSuspended++;
    public void ResumeLayout() => ResumeLayout(true);
    public void ResumeLayout(bool performLayout) { if (layoutSuspended > 0) layoutSuspended--; if (performLayout) PerformLayout(); }
    [ThreadStatic] static int laying;
    internal static bool Laying => laying > 0;
    public void PerformLayout() { if (layoutSuspended == 0 && !IsDisposed) { laying++; try { OnLayout(); } finally { laying--; } } }
    // a control given no width of its own (a label made without a size) takes the width left over when docked left or right
    internal virtual bool TakesDockRest => false;
    protected virtual void OnLayout()
    {
        int l = 0, t = 0, r = ClientSize.Width, b = ClientSize.Height, row = 0;
        // docked children take their place from the last added to the first, as in Windows Forms
        foreach (var c in Controls.Reverse())
        {
            if (!c.Visible || c.Dock == DockStyle.None) continue;
            var m = c.Margin; int cw = c.TakesDockRest ? Math.Max(0, r - l - m.Horizontal) : c.undockedWidth > 0 ? c.undockedWidth : c.Width, w = cw + m.Horizontal, h = c.Height + m.Vertical;
            switch (c.Dock)
            {
                case DockStyle.Top: c.Bounds = new Rectangle(l + m.Left, t + m.Top, Math.Max(0, r - l - m.Horizontal), c.Height); t += h; break;
                case DockStyle.Bottom: b -= h; c.Bounds = new Rectangle(l + m.Left, b + m.Top, Math.Max(0, r - l - m.Horizontal), c.Height); break;
                case DockStyle.Left:
                    // a control docked left is held within the width left over (it keeps its own while this has none yet); one that finds none left beside those before it goes below them
                    if (l > 0 && l >= r) { l = 0; t += row; row = 0; }
                    int fit = Width > 0 ? Math.Max(0, r - l - m.Horizontal) : cw; if (cw > fit) c.undockedWidth = cw;
                    c.Bounds = new Rectangle(l + m.Left, t + m.Top, Math.Min(cw, fit), Math.Max(0, b - t - m.Vertical)); l += c.Width + m.Horizontal; row = Math.Max(row, c.Height + m.Vertical); break;
                case DockStyle.Right: r -= w; c.Bounds = new Rectangle(r + m.Left, t + m.Top, cw, Math.Max(0, b - t - m.Vertical)); break;
                case DockStyle.FillHorizontally: c.Bounds = new Rectangle(l + m.Left, c.Top, Math.Max(0, r - l - m.Horizontal), c.Height); break;
                case DockStyle.Fill: c.Bounds = new Rectangle(l + m.Left, t + m.Top, Math.Max(0, r - l - m.Horizontal), Math.Max(0, b - t - m.Vertical)); break;
            }
        }
    }

    public BaseControl HitTest(Position p)
    {
        if (!Visible || !Rectangle.Contains(p)) return null;
        foreach (var c in Controls.Reverse()) { if (!c.Enabled) continue; var hit = c.HitTest(p); if (hit != null) return hit; }
        return this;
    }

    protected virtual void Update() { foreach (var c in Controls) if (c.Visible) c.Update(); }
    public void Hide(bool hide = true) => Visible = !hide;
    public void Show() => Visible = true;

    public void Dispose() { if (IsDisposed) return; Dispose(true); GC.SuppressFinalize(this); }
    protected virtual void Dispose(bool disposing)
    {
        if (IsDisposed) return;
        IsDisposed = true;
        foreach (var c in Controls.ToArray()) c.Dispose();
        if (Parent != null) Parent.Controls.Remove(this); else OwnerGui?.Controls.Remove(this);
        GuiManager.Singleton.ControlDisposed(this);
        Disposed?.Invoke(this, EventArgs.Empty);
    }
    public override string ToString() => GetType().Name + " " + Name;
}
