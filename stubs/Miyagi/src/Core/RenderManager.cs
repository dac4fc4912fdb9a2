// Stand-in for the Miyagi GUI library (not the real library): switches gui renderers on and off; draws nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial class RenderManager
{
    public void EnableRenderer(SpriteRenderer r) { if (r != null) r.Enabled = true; }
    public void DisableRenderer(SpriteRenderer r) { if (r != null) r.Enabled = false; }
}
