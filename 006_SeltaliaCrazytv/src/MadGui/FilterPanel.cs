/*
 * Abstract base for fixed-size rows of filter buttons, each button housed in its own container
 * panel. It creates the two empty lists that subclasses fill in matching order, exposes them, and
 * turns short filter keys into material names.
 */
using System.Collections.Generic;
using Miyagi.Controls;
using Seltalia.Crazytv.GameSystem.Network;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public abstract class FilterPanel : Panel
    {
        public const int PANEL_HEIGHT = 32;
        public static readonly Size CONTAINER_SIZE = new Size(55, 32);
        public const int CONTAINER_WIDTH = 55;
        public const int CONTAINER_HEIGHT = 32;
        protected List<Panel> buttonContainer;
        protected List<Button> filterButtons;

        public FilterPanel(string name, string material, Size size) : base(name, material, size)
        {
            buttonContainer = new List<Panel>();
            filterButtons = new List<Button>();

            SuspendLayout();
            // Min and max size both equal the given size, so the panel keeps exactly that size.
            MinSize = MaxSize = size;
            ResumeLayout();
        }

        public List<Button> FilterButtons {
            get { return filterButtons; }
        }

        public List<Panel> ButtonContainer {
            get { return buttonContainer; }
        }

        protected string GetButtonMaterial(string filter)
        {
            // For example, "Ego_Off" becomes "Popup_Filter_Ego_Off".
            return string.Format("Popup_Filter_{0}", filter);
        }
    }
}
