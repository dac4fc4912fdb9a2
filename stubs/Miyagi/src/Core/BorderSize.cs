// Stand-in for the Miyagi GUI library (not the real library): widths of a skin border.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial struct BorderSize
{
    public static readonly BorderSize Zero = new BorderSize(0);
    public int Left, Top, Right, Bottom;
    public BorderSize(int all) : this(all, all, all, all) { }
    public BorderSize(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    public int Horizontal => Left + Right;
    public int Vertical => Top + Bottom;
    public static bool operator ==(BorderSize a, BorderSize b) => a.Left == b.Left && a.Top == b.Top && a.Right == b.Right && a.Bottom == b.Bottom;
    public static bool operator !=(BorderSize a, BorderSize b) => !(a == b);
    public override bool Equals(object o) => o is BorderSize p && this == p;
    public override int GetHashCode() => Left ^ Top << 8 ^ Right << 16 ^ Bottom << 24;
}
