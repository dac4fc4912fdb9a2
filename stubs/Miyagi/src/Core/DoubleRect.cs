// Stand-in for the Miyagi GUI library (not the real library): a rectangle with double coordinates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial struct DoubleRect
{
    public double Left, Top, Width, Height;
    public DoubleRect(double left, double top, double width, double height) { Left = left; Top = top; Width = width; Height = height; }
    public double Right => Left + Width;
    public double Bottom => Top + Height;
}
