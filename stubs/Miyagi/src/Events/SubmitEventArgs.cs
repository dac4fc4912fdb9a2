// Stand-in for the Miyagi GUI library (not the real library): data submitted by a control (the text of a text box on Enter).
using System;
using Miyagi.Core;
using Miyagi.Controls;

namespace Miyagi.Events;

public partial class SubmitEventArgs : EventArgs
{
    public object Data { get; }
    public SubmitEventArgs(object data) { Data = data; }
}
