// Stand-in for the Miyagi GUI library (not the real library): kinds of mouse cursor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public enum CursorType { Normal, HandOpen, HandClosed, No, Help, EditText, Move, ForbiddenMove, Delete, SRLeftRight, SRMiddleTopBottom, SRTopLeft, SRTopRight, SWLeft, SWMiddle, SWTopLeft, SWTopRight, SWDemolish }
