// Stand-in for the Miyagi GUI library (not the real library): the window a tooltip shows its data in (nested in ToolTip).
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Controls;

public partial class ToolTip
{
    public partial class ToolTipWindow : Panel
    {
        public ToolTipWindow(string name, string material) : base(name, material) { Visible = false; }
        public TooltTipDisplayMode ToolTipDisplayMode { get; set; }
        internal void ShowData(object data) => SetData(data);
        protected virtual void SetData(object data) { Text = data?.ToString() ?? string.Empty; }
    }
}
