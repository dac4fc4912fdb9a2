// Stand-in for the Miyagi GUI library (not the real library): a named skin; only the name and its material names are kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial class MaterialScheme
{
    public string Name { get; set; }
    public NameTable Textures { get; } = new NameTable();
    public MaterialScheme(string name) { Name = name; }
}
