// Stand-in for the Miyagi GUI library (not the real library): how a table row or column is sized.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public enum SizeType { Absolute, Relative, Percent = Relative, AutoSize }
