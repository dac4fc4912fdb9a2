// Stand-in for the Miyagi GUI library (not the real library): a key press or release handed to the GUI.
using System;
using Miyagi.Core;
using Miyagi.Controls;

namespace Miyagi.Events;

public partial class KeyEvent
{
    readonly char? keyChar;
    public ConsoleKey Key { get; }
    // The input manager adds the modifier keys held down at the time (Shift, Control, Alt).
    public ConsoleModifiers Modifiers { get; internal set; }
    public char KeyChar => keyChar ?? Miyagi.Internals.Keyboard.GetChar((int)Key, (Modifiers & ConsoleModifiers.Shift) != 0);
    public bool Handled { get; set; }
    public KeyEvent(ConsoleKey key, ConsoleModifiers modifiers) { Key = key; Modifiers = modifiers; }
    public KeyEvent(ConsoleKey key, ConsoleModifiers modifiers, char keyChar) : this(key, modifiers) { this.keyChar = keyChar; }
}
