/*
 * Builds a column of nine rows for choosing audience categories in the statistics view. Row 0 is
 * an All toggle and rows 1 to 8 are the categories, each an icon at x 0 beside a checkbox at x 32,
 * spaced 34 units apart. Clicking an icon flips its checkbox. Every checkbox change goes through
 * SetAudience, which updates SelectedAudiences, keeps the All box in step and raises
 * SelectionChanged.
 */
using System;
using System.Collections.Generic;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class StatAudienceSelectionPanel : Panel
    {
        private const int DISTANCE = 34;
        private const int ICON_OFFSET = 32;
        private const int COUNT = 9;

        public event Action SelectionChanged;

        /// <summary>
        /// Exposes the live list, so outside code that sets a box still drives SetAudience through
        /// that box's CheckedChanged handler.
        /// </summary>
        public List<CheckBox> CheckBoxes
        {
            get { return checkBoxes; }
        }

        public List<AudienceCategory> SelectedAudiences { get; private set; }
        
        /// <summary>
        /// Index 0 is All and index k is AudienceCategory k - 1; the icon list uses the same
        /// indexes.
        /// </summary>
        private List<CheckBox> checkBoxes = new List<CheckBox>(COUNT);
        private List<Button> iconButtons = new List<Button>(COUNT);

        public StatAudienceSelectionPanel(string name) : base(name)
        {
            Size = new Size(68, 320);
            SelectedAudiences = new List<AudienceCategory>();

            SuspendLayout();
            for (int i = 0; i < COUNT; ++i)
            {
                // Row 0 uses the All material and row i takes AUDIENCE_MATERIALS[i - 1], so that
                // array is read in category order.
                iconButtons.Add(new Button(name + "Icon" + i)
                                  {
                                      MaterialSchemeName = (i == 0) ? "IconAll" : Constants.AUDIENCE_MATERIALS[i - 1],
                                      Size = Constants.SMALLICON_SIZE,
                                      Position = new Position(0, i*DISTANCE)
                                  });
                iconButtons[i].MouseClick += _MouseClick;

                checkBoxes.Add(new CheckBox(name + "CheckBox" + i, "Confirm_Checkbox")
                                   {Size = Constants.SMALLICON_SIZE, Position = new Position(ICON_OFFSET, i*DISTANCE)});
                checkBoxes[i].CheckedChanged += _CheckedChanged;

                Controls.Add(iconButtons[i]);
                Controls.Add(checkBoxes[i]);

                if(i == 0) OverlayUtils.SetSingleLineOverlay(iconButtons[0], "sort_all");
                else
                {
                    // Category rows share tooltips from AudiencePanel.overlays, keyed by the
                    // category for that row.
                    OverlayToolTip tooltip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
                    tooltip.SetSharedToolTip(iconButtons[i], AudiencePanel.overlays[(AudienceCategory) (i - 1)]); 
                }
            }
            ResumeLayout();
        }

        /// <summary>
        /// Only the mouse button the input manager treats as grabbing counts. Icon i toggles
        /// checkbox i; for example, the fourth icon flips checkBoxes[3], which selects or clears
        /// category 2.
        /// </summary>
        private void _MouseClick(object sender, MouseEventArgs e)
        {
            if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
                return;
            int index = iconButtons.IndexOf(sender as Button);
            checkBoxes[index].Checked = !checkBoxes[index].Checked;
        }

        private void _CheckedChanged(object sender, EventArgs e)
        {
            SetAudience(checkBoxes.IndexOf(sender as CheckBox));
        }

        /// <summary>
        /// Uses the same cascade as the money panel: All copies its state to the boxes that differ,
        /// and each nested call toggles one category. All turns off at zero selected or on at
        /// eight, and SelectionChanged is raised once per call, nested calls included.
        /// </summary>
        private void SetAudience(int index)
        {
            if (index == 0)
            {
                bool state = checkBoxes[0].Checked;
                for(int i = 1; i < checkBoxes.Count; ++i)
                {
                    if(checkBoxes[i].Checked != state) checkBoxes[i].Checked = state;
                }
            }
            else
            {
                AudienceCategory current = (AudienceCategory) (index-1);
                if (SelectedAudiences.Contains(current)) SelectedAudiences.Remove(current);
                else SelectedAudiences.Add(current);

                if((SelectedAudiences.Count == 0 && checkBoxes[0].Checked) 
                    || (SelectedAudiences.Count == 8 && !checkBoxes[0].Checked))
                {
                    checkBoxes[0].Checked = !checkBoxes[0].Checked;
                }
            }

            if(SelectionChanged != null) SelectionChanged();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clears subscribers so the disposed panel drops its references to listeners.
                SelectionChanged = null;
                OverlayToolTip.RemoveOverlays(iconButtons.ToArray());
            }
            base.Dispose(disposing);
        }
    }
}
