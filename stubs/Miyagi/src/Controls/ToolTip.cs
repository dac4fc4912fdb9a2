// Stand-in for the Miyagi GUI library (not the real library): shows a window with data for the control under the mouse.
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class ToolTip : IDisposable
{
    protected readonly List<BaseControl> controls = new List<BaseControl>();
    protected readonly Dictionary<BaseControl, object> tooltip_data = new Dictionary<BaseControl, object>();
    ToolTipWindow window;
    public ToolTip(string name, string material) { Name = name; Material = material; }
    public string Name { get; }
    public string Material { get; }
    public int AutoPopDelay { get; set; } = 5000;
    public int InitialDelay { get; set; } = 500;
    public int ReshowDelay { get; set; } = 100;
    public bool Active { get; set; } = true;
    public BaseControl ShownFor { get; private set; }
    public ToolTipWindow Window => window ??= InitializeWindow(Name + "_Window", Material);
    protected virtual ToolTipWindow InitializeWindow(string name, string material) => new ToolTipWindow(name, material);
    public virtual void SetToolTip(BaseControl control, object data)
    {
        if (control == null) throw new ArgumentNullException(nameof(control));
        if (data == null) { RemoveToolTip(control); return; }
        if (!controls.Contains(control)) controls.Add(control);
        tooltip_data[control] = data;
    }
    public virtual void RemoveToolTip(BaseControl control)
    {
        if (control == null) throw new ArgumentNullException(nameof(control));
        if (ShownFor == control) Hide();
        controls.Remove(control); tooltip_data.Remove(control);
    }
    public object GetData(BaseControl control) => control != null && tooltip_data.TryGetValue(control, out var d) ? d : null;
    public bool HasToolTip(BaseControl control) => control != null && tooltip_data.ContainsKey(control);
    internal void Show(BaseControl control, Position at)
    {
        if (!Active || !tooltip_data.TryGetValue(control, out var data)) return;
        Window.ShowData(data); ShownFor = control; Window.Position = at + new Position(16, 16); Window.Visible = true;
    }
    internal void Hide() { ShownFor = null; if (window != null) window.Visible = false; }
    public void Dispose() { Dispose(true); }
    protected virtual void Dispose(bool disposing) { if (disposing) { window?.Dispose(); controls.Clear(); tooltip_data.Clear(); } }
}
