// Stand-in for the Miyagi GUI library (not the real library): a key press or release handed to the GUI.
using System;
using Miyagi.Core;
using Miyagi.Controls;

namespace Miyagi.Events;

public partial class KeyEvent
{
    public ConsoleKey Key { get; }
    public ConsoleModifiers Modifiers { get; }
    public char KeyChar { get; }
    public bool Handled { get; set; }
    public KeyEvent(ConsoleKey key, ConsoleModifiers modifiers) : this(key, modifiers, Miyagi.Internals.Keyboard.GetChar((int)key, (modifiers & ConsoleModifiers.Shift) != 0)) { }
    public KeyEvent(ConsoleKey key, ConsoleModifiers modifiers, char keyChar) { Key = key; Modifiers = modifiers; KeyChar = keyChar; }
}
