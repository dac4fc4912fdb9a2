// Stand-in for the Miyagi GUI library (not the real library): the renderer of one gui; draws nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial class SpriteRenderer { public bool Enabled { get; set; } = true; }
