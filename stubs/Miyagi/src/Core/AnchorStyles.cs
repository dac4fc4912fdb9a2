// Stand-in for the Miyagi GUI library (not the real library): edges a control is anchored to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

[Flags] public enum AnchorStyles { None = 0, Top = 1, Bottom = 2, Left = 4, Right = 8, Center = 16, Middle = 32, Horizontal = Left | Right, BottomLeft = Bottom | Left }
