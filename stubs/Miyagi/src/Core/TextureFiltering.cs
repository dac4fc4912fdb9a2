// Stand-in for the Miyagi GUI library (not the real library): texture filtering of a control's skin (kept, not used).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public enum TextureFiltering { None, Point, Bilinear, Trilinear, Anisotropic }
