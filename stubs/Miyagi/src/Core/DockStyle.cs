// Stand-in for the Miyagi GUI library (not the real library): how a control is docked in its parent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

[Flags] public enum DockStyle { None = 0, Top = 1, Bottom = 2, Left = 4, Right = 8, Fill = 16, FillHorizontally = 32, FILL = Fill, LEFT = Left }
