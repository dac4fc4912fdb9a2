// Stand-in for the Miyagi GUI library (not the real library): mouse buttons.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public enum MouseButton { Left, Right, Middle, None }
