/*
 * Displays a concept's logo as an icon-sized control and gives it a tooltip built from that
 * concept, or a blank icon with no tooltip when the concept is null.
 */
#region

using System;
using Miyagi.Controls;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Miyagi.Core;

#endregion

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// To distribute concepts
    /// </summary>
    [Network(isNetworked = false)]
    public class GenrePanel : BaseTexturedControl
    {
        public static readonly Size SIZE = Constants.ICON_SIZE;

        private Concept concept;

        public GenrePanel(string name) : base(name, string.Empty, SIZE)
        {
        }

        public Concept Concept
        {
            get { return concept; }
            set
            {
                // The field is stored first because the tooltip lambda reads the field when it
                // runs, not when it is created.
                concept = value;

                OverlayToolTip ott = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
                if (concept == null)
                {
                    // A null concept shows the blank icon and drops any tooltip left from a
                    // previous concept.
                    MaterialSchemeName = "Blank_Icon";
                    ott.RemoveToolTip(this);
                }
                else
                {
                    MaterialSchemeName = concept.LogoMaterial;
                    // The overlay is not built here; this function builds it, and the function is
                    // handed to the tooltip.
                    Func<Overlay> func = () => CategoryOverlay.CreateOverlay(Name + "_Overlay", concept);
                    ott.SetLazyToolTip(this, func);
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing)
            {
                // Drag state and overlays tied to this control are released before the base
                // disposal.
                DragDropData.ClearDrag(this);
                OverlayToolTip.RemoveOverlays(this);
            }
            base.Dispose(disposing);
        }
    }
}
