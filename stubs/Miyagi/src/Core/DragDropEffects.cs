// Stand-in for the Miyagi GUI library (not the real library): what a drop does with the dragged data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

[Flags] public enum DragDropEffects { None = 0, Copy = 1, Move = 2, Link = 4, Delete = 8, Scroll = 16, All = Copy | Move | Delete | Scroll, Default = Move, Remove = Delete, DDE = Link, DDE_MOVE = Move }
