// Stand-in for the Miyagi GUI library (not the real library): which edges of a form the user can drag.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

[Flags] public enum ResizeModes { None = 0, Horizontal = 1, Vertical = 2, HorizontalAndVertical = 3, BottomRight = 4, FixedBoth = None, CanResizeHorizontally = Horizontal, LeftRight = Horizontal, UpDown = Vertical, XY = HorizontalAndVertical }
