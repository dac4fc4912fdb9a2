// Stand-in for the Miyagi GUI library (not the real library): a container control.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class Panel : BaseTexturedControl
{
    public Panel() : this(null) { }
    public Panel(string name) : base(name) { }
    public Panel(string name, string material) : base(name, material) { }
    public Panel(string name, string material, Size size) : base(name, material, size) { }
    public Panel(string name, string material, Size size, Position position) : base(name, material, size, position) { }
    public Panel(string name, Size size) : base(name, string.Empty, size) { }
    public Panel(string name, Size size, Position position) : base(name, string.Empty, size, position) { }
}
