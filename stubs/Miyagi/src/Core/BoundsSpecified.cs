// Stand-in for the Miyagi GUI library (not the real library): which parts of the bounds SetBounds applies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

[Flags] public enum BoundsSpecified { None = 0, Left = 1, Top = 2, X = Left, Y = Top, Location = 3, Width = 4, Height = 8, Size = 12, All = 15 }
