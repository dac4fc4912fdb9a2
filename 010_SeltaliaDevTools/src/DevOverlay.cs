using System.Collections.Generic;
using Mogre;

namespace Seltalia.DevTools
{
	/// <summary>
	/// One shown overlay per z-order, each holding a panel that the developer tools' elements are
	/// put in, since an overlay takes only containers.
	/// </summary>
	public static class DevOverlay
	{
		private static readonly Dictionary<ushort, OverlayContainer> panels = new Dictionary<ushort, OverlayContainer>();

		public static void AddToDefaultOverlay(OverlayElement element, ushort zorder)
		{
			OverlayContainer panel;
			if (!panels.TryGetValue(zorder, out panel))
			{
				Overlay overlay = OverlayManager.Singleton.Create("DevOverlay " + zorder);
				overlay.ZOrder = zorder;
				panel = (OverlayContainer) OverlayManager.Singleton.CreateOverlayElement("Panel", "DevOverlay panel " + zorder);
				overlay.Add2D(panel);
				overlay.Show();
				panels[zorder] = panel;
			}
			panel.AddChild(element);
		}

		public static void RemoveFromParentOverlay(OverlayElement element)
		{
			if (element.Parent != null)
				element.Parent.RemoveChild(element.Name);
		}
	}
}
