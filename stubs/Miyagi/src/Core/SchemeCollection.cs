// Stand-in for the Miyagi GUI library (not the real library): schemes by name; a missing name gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial class SchemeCollection<T> : List<T> where T : class
{
    readonly Func<T, string> key;
    public SchemeCollection(Func<T, string> key) { this.key = key; }
    public T this[string name] => this.LastOrDefault(s => key(s) == name);
    public bool Contains(string name) => this[name] != null;
}
