/*
 * Builds the post-production layout from three stacked panels: a top program panel that shows the
 * telecast being worked on, a middle panel with one yellow-on-grey star bar, and a bottom program
 * panel that shows the result. The popup that owns this area fills both program panels and
 * registers the top panel's icon as a drop target. Disposing the area removes that drop
 * registration.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{

    public class PostProductionArea : ProductionArea
    {
        public static readonly Position STARBAR_POSITION=new Position(0,10);

        public ProgramPanel TopProgramPanel{get; private set;}
        /// <summary>
        /// Stays without a program until the popup copies the top panel's program into it.
        /// </summary>
        public ProgramPanel BottomProgrammPanel{get; private set;}

        public PostProductionArea(string name,string material)
            : base(name,material)
        {
            // The panel names below are prefixed with Name, so setup runs only after the base
            // constructor has finished.
            InitializeProductionArea();
        }

        protected override bool hasBottomPanel()
        {
            return true;
        }

        protected override Panel InitializeTopPanel()
        {
            TopProgramPanel=new ProgramPanel(Name+"_PATopPanel",false)
                                {
                                    Dock=DockStyle.Top
                                };

            return TopProgramPanel;
        }

        protected override Panel InitializeMiddlePanel()
        {
            string starbackground=null;
            starbackground="YellowBar";

            StarColor background=StarColor.Grey;
            StarColor foreground=StarColor.Yellow;

            // PostProductionPopup.STARBAR_NUMBER is 1, so a single bar is created and index 0 is
            // the only index the popup passes to the star bar setters.
            var middlePanel=CreateStarBarsPanel(Name+"_PAMiddlePanel",
                                         PostProductionPopup.STARBAR_NUMBER,
                                         starbackground,
                                         background,
                                         foreground,
                                         out starbars);

            return middlePanel;
        }

        protected override Panel InitializeBottomPanel()
        {
            BottomProgrammPanel=new ProgramPanel(Name+"_PABottomPanel",false)
                                    {
                                        Dock=DockStyle.Bottom,
                                        MaterialSchemeName=String.Empty
                                    };

            return BottomProgrammPanel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the drop handler that PostProductionPopup.CreatePopup registered on this
                // icon, before the base class disposes the panels.
                DragDropData.ClearDrop(TopProgramPanel.Icon);
                base.Dispose(disposing);
            }
        }
    }
}
