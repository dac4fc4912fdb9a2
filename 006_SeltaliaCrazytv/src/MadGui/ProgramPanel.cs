/*
 * Binds one broadcast program to the shared content-panel layout and keeps its star bar and price
 * current while it is shown. The Program setter moves the rating-change subscription from the old
 * program to the new one, and Dispose drops it. A rating change therefore redraws only the panel
 * that currently shows that program.
 */
#region

using System;
using Miyagi.Controls;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

#endregion

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class ProgramPanel : ViewableContentPanel
    {
        private Telecast program;

        public ProgramPanel(string name, bool IsSchedulerVersion) : base(name, IsSchedulerVersion)
        {
        }

        public Telecast Program
        {
            get { return program; }
            set
            {
                // Unsubscribing from the previous program first stops its rating changes from
                // redrawing this panel once it shows something else.
                if (program != null)
                {
                    program.Rating.UnregisterChangeEventMethod(ReInitializeStarBar);
                }
                program = value;
                OverlayToolTip ott = GuiMgr.DefaultGui.ToolTip as OverlayToolTip;
                if (program == null)
                {
                    DragDropData.ClearDrag(icon);
                    DragDropData.ClearDrop(icon);
                    ott.RemoveToolTip(icon);
                }
                else
                {
                    Func<Overlay> func = () => ViewableContentOverlay.CreateOverlay(icon.Name + "_Overlay", program);
                    ott.SetLazyToolTip(icon, this, func);
                    // Subscribed after the tooltip is set; from here on, each rating change calls
                    // ReInitializeStarBar.
                    program.Rating.RegisterChangeEventMethod(ReInitializeStarBar);
                }
                Refresh();
            }
        }

        public void Refresh()
        {
            if (program == null)
            {
                Clear();
            }
            else
            {
                Refresh(program.ToString(), program.LogoMaterial, program.TargetAudiences,
                        program.Rating, program.IsPostProduced, program.Duration, program.Price);
            }
        }

        protected override StarsPanel CreateStarsPanel(string baseName)
        {
            return RegularStarsPanel.CreateYellowStarsPanel(baseName);
        }

        private void ReInitializeStarBar()
        {
            // Novelty gives the star count, and the rest of the rating value gives the remainder:
            // a value of 5 with novelty 2 calls SetStars(2, 3).
            starsPanel.SetStars(program.Rating.Novelty, program.Rating.Value - program.Rating.Novelty);
            // The price is read again, so a rating change also updates the money text.
            money.Text = NumberUtils.FormatMoney(program.Price);
        }

        protected override void Dispose(bool disposing) {
            if (disposing)
            {
                if (program != null)
                {
                    // The rating holds a delegate bound to this panel, so unsubscribing here stops
                    // it from calling into a disposed panel.
                    program.Rating.UnregisterChangeEventMethod(ReInitializeStarBar);
                }
                base.Dispose(disposing);
            }
        }
    }
}
