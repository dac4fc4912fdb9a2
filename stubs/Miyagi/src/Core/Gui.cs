// Stand-in for the Miyagi GUI library (not the real library): a layer of top-level controls with its own tooltip.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial class Gui : IDisposable
{
    ToolTip toolTip;
    public Gui(string name) { Name = name; Controls = new ControlCollection(this); }
    public string Name { get; }
    public ControlCollection Controls { get; }
    public bool Visible { get; set; } = true;
    public int ZOrder { get; set; }
    public bool ZOrderTree { get; set; }
    public bool InGame { get; set; }
    public bool IsDisposed { get; private set; }
    public SpriteRenderer SpriteRenderer { get; } = new SpriteRenderer();
    public ToolTip ToolTip { get => toolTip; set { toolTip?.Hide(); toolTip = value; } }
    public event EventHandler<DragEventArgs> DragDropInProgress;
    internal void RaiseDragDropInProgress(DragEventArgs e) => DragDropInProgress?.Invoke(this, e);
    public void Show(bool visible) => Visible = visible;
    readonly List<Action> delayed = new List<Action>();
    public void AddDelayedAction(Action action) { lock (delayed) delayed.Add(action); }
    public void Update()
    {
        Action[] run; lock (delayed) { run = delayed.ToArray(); delayed.Clear(); }
        foreach (var a in run) a();
        foreach (var c in Controls) if (c.Visible) c.RunUpdate();
    }
    public BaseControl GetControl(string name) => Find(Controls, name);
    internal static BaseControl Find(IEnumerable<BaseControl> cs, string name) { foreach (var c in cs) { if (c.Name == name) return c; var r = Find(c.Controls, name); if (r != null) return r; } return null; }
    public BaseControl HitTest(Position p)
    {
        if (!Visible) return null;
        foreach (var c in Controls.Reverse()) { if (!c.Enabled) continue; var hit = c.HitTest(p); if (hit != null) return hit; }
        return null;
    }
    public void Dispose()
    {
        if (IsDisposed) return; IsDisposed = true;
        foreach (var c in Controls.ToArray()) c.Dispose();
        toolTip?.Dispose();
        GuiManager.Singleton.Guis.Remove(this);
    }
}
