// Stand-in for the Miyagi GUI library (not the real library): inner spacing of a control.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial struct Padding
{
    public static readonly Padding Zero = new Padding(0);
    public static readonly Padding Empty = Zero;
    public int Left, Top, Right, Bottom;
    public Padding(int all) : this(all, all, all, all) { }
    public Padding(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    public int Horizontal => Left + Right;
    public int Vertical => Top + Bottom;
    public int All { get => Left; set => Left = Top = Right = Bottom = value; }
    public Size Size => new Size(Horizontal, Vertical);
    public static Padding operator +(Padding a, Padding b) => new Padding(a.Left + b.Left, a.Top + b.Top, a.Right + b.Right, a.Bottom + b.Bottom);
    public static Padding operator -(Padding a, Padding b) => new Padding(a.Left - b.Left, a.Top - b.Top, a.Right - b.Right, a.Bottom - b.Bottom);
    public static bool operator ==(Padding a, Padding b) => a.Left == b.Left && a.Top == b.Top && a.Right == b.Right && a.Bottom == b.Bottom;
    public static bool operator !=(Padding a, Padding b) => !(a == b);
    public override bool Equals(object o) => o is Padding p && this == p;
    public override int GetHashCode() => Left ^ Top << 8 ^ Right << 16 ^ Bottom << 24;
}
