// Stand-in for the Miyagi GUI library (not the real library): a key event raised on the focused control.
using System;
using Miyagi.Core;
using Miyagi.Controls;

namespace Miyagi.Events;

public partial class KeyboardEventArgs : EventArgs
{
    public KeyEvent KeyEvent { get; }
    public ConsoleKey Key => KeyEvent.Key;
    public ConsoleKey KeyCode => KeyEvent.Key;
    public char KeyChar => KeyEvent.KeyChar;
    public ConsoleModifiers Modifiers => KeyEvent.Modifiers;
    public bool Handled { get => KeyEvent.Handled; set => KeyEvent.Handled = value; }
    public KeyboardEventArgs(KeyEvent keyEvent) { KeyEvent = keyEvent; }
}
