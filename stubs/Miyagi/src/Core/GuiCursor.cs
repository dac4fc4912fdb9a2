// Stand-in for the Miyagi GUI library (not the real library): the mouse cursor of the GUI; keeps the active cursor type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial class GuiCursor
{
    CursorType active;
    public event EventHandler ActiveCursorChanged;
    public virtual CursorType ActiveCursor { get => active; set { if (active != value) { active = value; OnActiveCursorChanged(); ActiveCursorChanged?.Invoke(this, EventArgs.Empty); } } }
    protected virtual void OnActiveCursorChanged() { }
}
