// Stand-in for the Miyagi GUI library (not the real library): the size of a skin border; only the numbers are kept.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class Border
{
    public BorderSize Size { get; set; }
    public string MaterialName { get; set; }
}
