// Stand-in for the Miyagi GUI library (not the real library): data being dragged and the effects the source and target allow.
using System;
using Miyagi.Core;
using Miyagi.Controls;

namespace Miyagi.Events;

public partial class DragEventArgs : EventArgs
{
    public object Data { get; }
    public DragDropEffects AllowedEffects { get; }
    public DragDropEffects Effects { get; set; }
    public int X { get; set; }
    public int Y { get; set; }
    public DragEventArgs(object data, DragDropEffects allowedEffects) { Data = data; AllowedEffects = allowedEffects; }
}
