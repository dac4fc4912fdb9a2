// Stand-in for the Miyagi GUI library (not the real library): a point in screen pixels.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial struct Position : IEquatable<Position>
{
    public static readonly Position Zero = new Position(0, 0);
    public int X, Y;
    public Position(int x, int y) { X = x; Y = y; }
    public static Position operator +(Position a, Position b) => new Position(a.X + b.X, a.Y + b.Y);
    public static Position operator -(Position a, Position b) => new Position(a.X - b.X, a.Y - b.Y);
    public static bool operator ==(Position a, Position b) => a.X == b.X && a.Y == b.Y;
    public static bool operator !=(Position a, Position b) => !(a == b);
    public void Offset(int dx, int dy) { X += dx; Y += dy; }
    public void Offset(Position p) => Offset(p.X, p.Y);
    public int Distance(Position o) => (int)Math.Round(Math.Sqrt((double)(X - o.X) * (X - o.X) + (double)(Y - o.Y) * (Y - o.Y)));
    public static implicit operator Position(System.Drawing.Point p) => new Position(p.X, p.Y);
    public static implicit operator System.Drawing.Point(Position p) => new System.Drawing.Point(p.X, p.Y);
    public bool Equals(Position o) => this == o;
    public override bool Equals(object o) => o is Position p && this == p;
    public override int GetHashCode() => X * 397 ^ Y;
    public override string ToString() => "(" + X + ", " + Y + ")";
}
