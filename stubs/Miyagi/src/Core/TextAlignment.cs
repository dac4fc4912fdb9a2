// Stand-in for the Miyagi GUI library (not the real library): where text sits in its control.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

[Flags]
public enum TextAlignment
{
    Left = 1, HCenter = 2, Right = 4, Top = 8, VerticalMiddle = 16, Bottom = 32, Wrap = 64,
    HorizontalRight = Right, Center = HCenter, Centre = HCenter | VerticalMiddle, Middle = VerticalMiddle, Near = Left,
    TopLeft = Top | Left, TopCenter = Top | HCenter, TopRight = Top | Right,
    MiddleLeft = VerticalMiddle | Left, MiddleCenter = VerticalMiddle | HCenter, MiddleRight = VerticalMiddle | Right,
    BottomLeft = Bottom | Left, BottomCenter = Bottom | HCenter, BottomRight = Bottom | Right,
    CenterLeft = MiddleLeft, CentreLeft = MiddleLeft, CenterRight = MiddleRight, RightCenter = MiddleRight,
    LeftTop = TopLeft, LeftBottom = BottomLeft, WrapLeft = Wrap | TopLeft, WrapMid = Wrap | MiddleCenter,
    MIDDLE = Middle, RIGHT = Right, TOP = Top, TOP_LEFT = TopLeft, TOP_CENTER = TopCenter, TOP_RIGHT = TopRight, RIGHT_CENTER = MiddleRight
}
