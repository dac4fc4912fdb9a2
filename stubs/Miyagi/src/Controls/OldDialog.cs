// Stand-in for the Miyagi GUI library (not the real library): a modal form that ends with a dialog result.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class OldDialog : Form
{
    public OldDialog(string name, string material) : this(name, material, Size.Empty) { }
    public OldDialog(string name, string material, Size size) : base(name, material, size) { Modal = true; }
}
