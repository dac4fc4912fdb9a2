// Stand-in for the Miyagi GUI library (not the real library): a cursor shown through a Windows Forms form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public partial class FormsCursor : GuiCursor
{
    public System.Windows.Forms.Form Form { get; }
    public FormsCursor(System.Windows.Forms.Form form) { Form = form; }
    protected virtual System.Windows.Forms.Cursor GetCursorByType(CursorType value) => System.Windows.Forms.Cursors.Default;
    protected override void OnActiveCursorChanged()
    {
        var c = GetCursorByType(ActiveCursor);
        if (Form != null && c != null && !Form.IsDisposed) Form.Cursor = c;
    }
}
