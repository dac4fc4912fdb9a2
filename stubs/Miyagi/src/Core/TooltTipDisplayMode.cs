// Stand-in for the Miyagi GUI library (not the real library): how a tooltip window shows its background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public enum TooltTipDisplayMode { Normal, NoBackground }
