/*
 * Lays out the studio production view as three stacked panels: a concept slot docked at the top, a
 * middle panel of star bars, and a program slot docked at the bottom. TopConceptPanel,
 * BottomProgramPanel and Icon are set only in the Initialize*Panel overrides. StudioPopup reads
 * those properties to fill the slots, and it sets the star bars through this area. Dispose removes
 * the drop target that StudioPopup registers on the top slot's icon.
 */
using System.Collections.Generic;
using Miyagi.Core;
using Miyagi.Controls;
using Mogre;
using Miyagi;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui
{
    public class StudioProductionArea : ProductionArea
    {
        #region variables

        public ConceptPanel TopConceptPanel { get; private set; }
        public ProgramPanel BottomProgramPanel { get; private set; }
        public Button Icon { get; private set; }

        #endregion

        #region OW Setup

        public StudioProductionArea(string name, string material) : base(name, material)
        {
            this.InitializeProductionArea();
        }

        protected override bool hasBottomPanel()
        {
            return true;
        }

        protected override Panel InitializeTopPanel()
        {
            TopConceptPanel = new ConceptPanel(this.Name + "_PATopPanel", false)
            {
                Anchor = AnchorStyles.Top,
                Padding = ItemPanel.PADDING,
                Border = {Size = ItemPanel.BORDERSIZE},
                Dock = DockStyle.Top,
            };
            Icon = new Button(TopConceptPanel.Name + "_Icon", "Blank_Icon", Constants.ICON_SIZE)
            {
                Anchor = AnchorStyles.Center,
                MinSize = Constants.ICON_SIZE,
                MaxSize = Constants.ICON_SIZE,
            };
            // The icon button is taken off the GUI manager's orphan list and is not added to any
            // panel here.
            GuiManager.Singleton.OrphanControls.Remove(Icon);

            return TopConceptPanel;
        }

        protected override Panel InitializeMiddlePanel()
        {
            string starFile = null;
            starFile = "StarBar_Filling_Yellow";
            StarColor firstGoldColor = StarColor.Green;
            StarColor goldColor = StarColor.Yellow;

            // Builds StudioPopup.STARBAR_NUMBER (5) bars into the inherited starbars field, with a
            // green first star, yellow for the rest and a yellow filling texture. That count
            // matches the loop bounds StudioPopup uses when it sets bar values.
            Panel middlePanel = CreateStarBarsPanel(this.Name + "_PAMiddlePanel", StudioPopup.STARBAR_NUMBER, starFile, firstGoldColor, goldColor, out starbars);
            return middlePanel;
        }

        protected override Panel InitializeBottomPanel()
        {
            BottomProgramPanel = new ProgramPanel(this.Name + "_PABottompanel", false)
            {
                Anchor = AnchorStyles.Top,
                Dock = DockStyle.Bottom,
                Border = { Size = BorderSize.Zero },
            };

            return BottomProgramPanel;
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clear Item when closed
                DragDropData.ClearDrop(TopConceptPanel.Icon);
                base.Dispose(disposing);
            }
        }
        #endregion
    }

}
