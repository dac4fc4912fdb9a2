// Stand-in for the Miyagi GUI library (not the real library): text lookup the GUI uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial interface ILocalization
{
    string this[string key] { get; }
    string Format(string key, object arg0);
    string Format(string key, object arg0, object arg1);
    string Format(string key, object arg0, object arg1, object arg2);
    string Format(string key, object[] args);
}
