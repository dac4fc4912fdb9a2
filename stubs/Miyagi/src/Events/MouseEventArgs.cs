// Stand-in for the Miyagi GUI library (not the real library): a mouse event at a screen position.
using System;
using Miyagi.Core;
using Miyagi.Controls;

namespace Miyagi.Events;

public partial class MouseEventArgs : EventArgs
{
    public MouseButton MouseButton { get; }
    public int MouseX { get; }
    public int MouseY { get; }
    public int Delta { get; }
    public object Data => Delta;
    public bool Handled { get; set; }
    public Position MousePosition => new Position(MouseX, MouseY);
    public MouseEventArgs(MouseButton button, int x, int y, int delta = 0) { MouseButton = button; MouseX = x; MouseY = y; Delta = delta; }
}
