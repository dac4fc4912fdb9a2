// Stand-in for the Miyagi GUI library (not the real library): a control whose value follows the mouse along its length.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class Slider : BaseTexturedControl
{
    int value, min, max = 100;
    public Slider() : this(null) { }
    public Slider(string name) : this(name, string.Empty) { }
    public Slider(string name, string material) : this(name, material, Size.Empty) { }
    public Slider(string name, string material, Size size) : this(name, material, size, Position.Zero) { }
    public Slider(string name, string material, Size size, Position position) : base(name, material, size, position) { Thumb = new BaseTexturedControl(Name + "_Thumb", material); }
    public Orientation Orientation { get; set; } = Orientation.Horizontal;
    public BaseTexturedControl Thumb { get; }
    public int Step { get; set; } = 1;
    public int SmallChange { get; set; } = 1;
    public int LargeChange { get; set; } = 10;
    public bool EnableDefaultKeys { get; set; }
    public void SmallIncrement() => Value += SmallChange;
    public void SmallDecrement() => Value -= SmallChange;
    public void MoveWheel(int delta) => Value -= Math.Sign(delta) * Math.Max(1, Math.Abs(delta) / 120) * SmallChange;
    protected override void OnKeyPressed(KeyboardEventArgs e)
    {
        base.OnKeyPressed(e);
        if (!EnableDefaultKeys || e.Handled) return;
        switch (e.Key)
        {
            case ConsoleKey.UpArrow: case ConsoleKey.LeftArrow: SmallDecrement(); e.Handled = true; break;
            case ConsoleKey.DownArrow: case ConsoleKey.RightArrow: SmallIncrement(); e.Handled = true; break;
            case ConsoleKey.PageUp: Value -= LargeChange; e.Handled = true; break;
            case ConsoleKey.PageDown: Value += LargeChange; e.Handled = true; break;
        }
    }
    public event EventHandler ValueChanged;
    public int Min { get => min; set { min = value; Value = this.value; } }
    public int Max { get => max; set { max = value; Value = this.value; } }
    public int Value { get => value; set { value = Math.Max(min, Math.Min(max, value)); if (this.value != value) { this.value = value; ValueChanged?.Invoke(this, EventArgs.Empty); } } }
    public void SetValueFromPosition(Position p)
    {
        var d = DerivedPosition; bool h = Orientation == Orientation.Horizontal;
        float f = h ? (float)(p.X - d.X) / Math.Max(1, Width) : (float)(p.Y - d.Y) / Math.Max(1, Height);
        f = Math.Max(0, Math.Min(1, f)); int v = min + (int)Math.Round(f * (max - min));
        Value = Step > 1 ? min + (v - min) / Step * Step : v;
    }
    protected override void OnMousePressed(MouseButton mb) { SetValueFromPosition(GuiManager.Singleton.InputManager.MousePosition); base.OnMousePressed(mb); }
    protected override void OnDragged(MouseButton mb) { SetValueFromPosition(GuiManager.Singleton.InputManager.MousePosition); base.OnDragged(mb); }
}
