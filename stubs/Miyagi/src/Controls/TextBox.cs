// Stand-in for the Miyagi GUI library (not the real library): a control that takes typed text while it has the focus.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class TextBox : Label
{
    public TextBox() : this(null) { }
    public TextBox(string name) : base(name) { }
    public TextBox(string name, string material) : base(name, material) { }
    public TextBox(string name, string material, Size size) : base(name, material, size) { }
    public TextBox(string name, string material, Size size, Position position) : base(name, material, size, position) { }
    public int MaxLength { get; set; }
    public int MaxCharacterLimit { get => MaxLength; set => MaxLength = value; }
    public bool DefocusOnSubmit { get; set; } = true;
    public void ClearText() => Text = string.Empty;
    public void Input(string text) { Text = text; }
    public bool ReadOnly { get; set; }
    public bool Multiline { get; set; }
    public char PasswordChar { get; set; }
    public int CaretPosition { get; set; }
    public event EventHandler<SubmitEventArgs> Submit;
    public override string Text { get => base.Text; set { base.Text = value; CaretPosition = base.Text.Length; } }
    protected override void OnKeyPressed(KeyboardEventArgs e)
    {
        // Enter gives up the focus before the handlers run, so that a handler may take it again (the in-game chat).
        if (e.Key == ConsoleKey.Enter && !Multiline && !ReadOnly && DefocusOnSubmit && Focused) GuiManager.Singleton.InputManager.FocusedControl = null;
        base.OnKeyPressed(e);
        // A handler's Handled keeps the key from the game (the in-game chat), not from the text box.
        if (ReadOnly) return;
        var t = Text; int p = Math.Min(CaretPosition, t.Length);
        switch (e.Key)
        {
            case ConsoleKey.Backspace: if (p > 0) { Text = t.Remove(p - 1, 1); CaretPosition = p - 1; } break;
            case ConsoleKey.Delete: if (p < t.Length) { Text = t.Remove(p, 1); CaretPosition = p; } break;
            case ConsoleKey.LeftArrow: CaretPosition = Math.Max(0, p - 1); break;
            case ConsoleKey.RightArrow: CaretPosition = Math.Min(t.Length, p + 1); break;
            case ConsoleKey.Home: CaretPosition = 0; break;
            case ConsoleKey.End: CaretPosition = t.Length; break;
            case ConsoleKey.Enter: if (Multiline) goto default; Submit?.Invoke(this, new SubmitEventArgs(t)); break;
            default:
                char c = e.Key == ConsoleKey.Enter ? '\n' : e.KeyChar;
                if (c == '\0' || (MaxLength > 0 && t.Length >= MaxLength)) return;
                Text = t.Insert(p, c.ToString()); CaretPosition = p + 1; break;
        }
        e.Handled = true;
    }
}
