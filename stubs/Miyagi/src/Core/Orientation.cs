// Stand-in for the Miyagi GUI library (not the real library): horizontal or vertical.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public enum Orientation { Horizontal, Vertical }
