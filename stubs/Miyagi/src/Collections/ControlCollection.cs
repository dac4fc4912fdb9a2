// Stand-in for the Miyagi GUI library (not the real library): the children of a control or the top-level controls of a gui.
using System;
using System.Collections;
using System.Collections.Generic;
using Miyagi.Controls;

namespace Miyagi.Collections;

public partial class ControlCollection : BaseCollection<BaseControl>
{
    readonly BaseControl owner; readonly Miyagi.Core.Gui gui;
    public ControlCollection(BaseControl owner) { this.owner = owner; }
    public ControlCollection(Miyagi.Core.Gui gui) { this.gui = gui; }
    public BaseControl this[string name] => Items.Find(c => c.Name == name);
    public bool ContainsKey(string name) => this[name] != null;
    public void Add(params BaseControl[] controls) { foreach (var c in controls) base.Add(c); }
    protected override void OnAdded(BaseControl c)
    {
        if (c.Parent != null && c.Parent != owner) c.Parent.Controls.Remove(c);
        if (c.OwnerGui != null && c.OwnerGui != gui) c.OwnerGui.Controls.Remove(c);
        Miyagi.Core.GuiManager.Singleton.OrphanControls.Remove(c);
        c.SetParent(owner, gui);
        owner?.PerformLayout();
    }
    protected override void OnRemoved(BaseControl c)
    {
        if (c.Parent == owner && c.OwnerGui == gui) c.SetParent(null, null);
        owner?.PerformLayout();
    }
}
