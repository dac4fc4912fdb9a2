// Stand-in for the Miyagi GUI library (not the real library): a width and height in pixels.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial struct Size : IEquatable<Size>
{
    public static readonly Size Empty = new Size(0, 0);
    public static readonly Size Zero = Empty;
    public int Width, Height;
    public Size(int width, int height) { Width = width; Height = height; }
    public bool IsEmpty => Width == 0 && Height == 0;
    public static Size operator +(Size a, Size b) => new Size(a.Width + b.Width, a.Height + b.Height);
    public static Size operator -(Size a, Size b) => new Size(a.Width - b.Width, a.Height - b.Height);
    public static bool operator ==(Size a, Size b) => a.Width == b.Width && a.Height == b.Height;
    public static bool operator !=(Size a, Size b) => !(a == b);
    public static implicit operator Size(System.Drawing.Size s) => new Size(s.Width, s.Height);
    public static implicit operator System.Drawing.Size(Size s) => new System.Drawing.Size(s.Width, s.Height);
    public bool Equals(Size o) => this == o;
    public override bool Equals(object o) => o is Size s && this == s;
    public override int GetHashCode() => Width * 397 ^ Height;
    public override string ToString() => Width + "x" + Height;
}
