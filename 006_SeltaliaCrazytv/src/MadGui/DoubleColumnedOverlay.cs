/*
 * Base for overlays with a fixed left column of 84 by 144: a subclass calls CreateLeftArea to get
 * a panel holding an icon control, keeps that control in mainIcon for later changes, and supplies
 * its own bottom area through CreateBottomPanel. The constructor only passes name, material and
 * size on to Overlay.
 */
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
	public abstract class DoubleColumnedOverlay : Overlay
	{
		private readonly Size LEFTAREA_SIZE = new Size(LEFTAREA_WIDTH, 144);
        protected static readonly Padding PANEL_MARGIN = new Padding(0, 0, 30, 0);
        protected static readonly Padding CENTERPANEL_PADDING = new Padding(0, 10, 0, 0);

        public const int LEFTAREA_WIDTH = 84;
        private const int LEFTAREA_HEIGHT = 144;

		protected string IconMaterialName;
		protected BaseTexturedControl mainIcon;

		protected DoubleColumnedOverlay(string name, string material, Size size)
			: base(name, material, size)
		{
		}

		protected Panel CreateLeftArea(string name, bool hasLogo)
		{
			// The top padding of 10 pushes the icon down inside the 144-high column.
			Panel leftPanel = new Panel(name + "_leftPanel", string.Empty, this.LEFTAREA_SIZE) { Padding = new Padding(0,10,0,0) };
			// Only an exact empty string falls back to Blank_Icon; a null IconMaterialName is
			// passed on unchanged as the icon material.
			var frameMaterial = IconMaterialName == string.Empty ? "Blank_Icon" : IconMaterialName;
			if(!hasLogo)
			{
				mainIcon = new BaseTexturedControl(name + "_mainIcon", frameMaterial, Constants.ICON_SIZE);
				leftPanel.Controls.Add(mainIcon);
			}
			else
			{
				mainIcon = new BaseTexturedControl(name + "_mainIcon", frameMaterial, Constants.ICON_SIZE);
				leftPanel.Controls.Add(mainIcon);
			}
			return leftPanel;
		}

		protected abstract Panel CreateBottomPanel();
	}
}
