// Stand-in for the Miyagi GUI library (not the real library): names by key; a missing key gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial class NameTable : Dictionary<string, string>
{
    public new string this[string key] { get => key != null && TryGetValue(key, out var v) ? v : null; set => base[key] = value; }
}
