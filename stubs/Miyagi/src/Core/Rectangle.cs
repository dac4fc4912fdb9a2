// Stand-in for the Miyagi GUI library (not the real library): a rectangle in pixels.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial struct Rectangle
{
    public int X, Y, Width, Height;
    public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
    public Rectangle(Position p, Size s) : this(p.X, p.Y, s.Width, s.Height) { }
    public int Left => X; public int Top => Y; public int Right => X + Width; public int Bottom => Y + Height;
    public Position Location => new Position(X, Y);
    public Size Size => new Size(Width, Height);
    public bool Contains(int x, int y) => x >= X && y >= Y && x < X + Width && y < Y + Height;
    public bool Contains(Position p) => Contains(p.X, p.Y);
    public bool IsInside(Position p) => Contains(p);
}
