// Stand-in for the Miyagi GUI library (not the real library): the filled part of a progress bar.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class ProgressBarElement
{
    public Orientation Orientation { get; set; } = Orientation.Horizontal;
    public Position Offset { get; set; }
    public string MaterialName { get; set; }
}
