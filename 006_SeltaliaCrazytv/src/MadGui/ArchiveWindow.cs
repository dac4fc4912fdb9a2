/*
 * Wraps an archive panel in a popup-styled form and passes its telecast and advertising-contract
 * lists straight through to that panel.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.MadGui
{
    public class ArchiveWindow : Form
    {
        private ExecutiveArchivePanel panel;

        public GameObjectList<Telecast> Telecasts
        {
            get { return panel.Telecasts;  }
            set { panel.Telecasts = value; }
        }

        public GameObjectList<AdvertisingContract> AdvertisingContracts
        {
            get { return panel.AdvertisingContracts; }
            set { panel.AdvertisingContracts = value; }
        }

        public ArchiveWindow(string name) : base(name, "Popup", Size.Zero)
        {
            Padding = Popup.PADDING;
            Border.Size = Popup.BORDERSIZE;
            InnerBorder.Size = Popup.INNER_BORDERSIZE;
            // The panel gets its own close button rather than relying on a popup's.
            panel = new ExecutiveArchivePanel(name + "_archive_panel", true, null);
            panel.CreateNonPopupCloseButton();
            Controls.Add(panel);
            // The window fits the panel's width, with a fixed client height of 520.
            Size = SizeFromClientSize(new Size(panel.Width, 520));
        }

        internal void UpdateContent()
        {
            // Refreshing always switches the panel to the programs view.
            panel.AssignContent(ExecArchiveView.Programs);
        }
    }
}
