/*
 * Builds a fixed-size dialog. The list fills the body, and a 40-pixel strip at the bottom holds a
 * 64 by 32 button panel docked right, with the Ok and Cancel icons next to each other.
 */
using System.Collections.Generic;
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Modal dialog listing text lines to choose from. The Ok button ends it with DialogResult.Ok,
    /// the Cancel button with DialogResult.Cancel; SelectedItem is the chosen line or null.
    /// </summary>
    public class StringListDialog : OldDialog
    {
        private static readonly Size SIZE = new Size(452, 320);

        private TextListPanel listPanel;

        public StringListDialog(string name, List<string> items)
            : base(name, "Help_Opaque", SIZE)
        {
            Padding = HelpWindow.PADDING;
            Border.Size = HelpWindow.BORDERSIZE;
            InnerBorder.Size = HelpWindow.INNER_BORDERSIZE;
            // Min and max size are both set to the initial 452 by 320, so the dialog cannot be
            // resized.
            MinSize = MaxSize = Size;
            Modal = true;
            StartPosition = StartPosition.CenterParent;

            // Layout is suspended while the children are created and docked, and resumed only
            // after all of them are added.
            SuspendLayout();
            listPanel = new TextListPanel(Name + "_TextListPanel", "smallWhiteFont") { Dock = DockStyle.Fill };
            listPanel.AddLine(items);

            Panel bottomPanel = new Panel(Name + "_BottomPanel", string.Empty, new Size(Width, 40)) { Dock = DockStyle.Bottom };
            Panel buttons = new Panel(bottomPanel.Name + "_Buttons", string.Empty, new Size(64, 32)) { Dock = DockStyle.Right };
            Button okButton = new Button(buttons.Name + "_OkButton", Constants.CONFIRM_OK_MATERIAL, Constants.SMALLICON_SIZE, Position.Zero);
            okButton.MouseClick += (sender, e) =>
                                       {
                                           // A result is set only by a click with the input
                                           // manager's grabbing mouse button; clicks with other
                                           // buttons leave the dialog open.
                                           if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                                               DialogResult = DialogResult.Ok;
                                       };
            // Cancel sits at x 32, right beside Ok at x 0, inside the 64-pixel-wide button panel.
            Button cancelButton = new Button(buttons.Name + "_CancelButton", Constants.CONFIRM_CANCEL_MATERIAL, Constants.SMALLICON_SIZE, new Position(32, 0));
            cancelButton.MouseClick += (sender, e) =>
                                           {
                                               if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                                                   DialogResult = DialogResult.Cancel;
                                           };
            buttons.Controls.Add(okButton);
            buttons.Controls.Add(cancelButton);
            bottomPanel.Controls.Add(buttons);

            Controls.Add(listPanel);
            Controls.Add(bottomPanel);
            ResumeLayout();
        }

        public string SelectedItem
        {
            // An empty selection is reported as null, the same as no selection, so callers need
            // only one null check.
            get { return string.IsNullOrEmpty(listPanel.Selected) ? null : listPanel.Selected; }
        }
    }
}
