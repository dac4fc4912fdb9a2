// Stand-in for the Miyagi GUI library (not the real library): the texture file a control shows; only the name is kept.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class TextureInfo { public string FileName { get; set; } }
