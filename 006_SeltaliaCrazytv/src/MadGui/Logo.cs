/*
 * Obsolete fixed-size textured frame that holds one inner icon control. Subclasses supply the
 * frame material, size and padding, and the icon fills the frame minus that padding.
 */
using System;

using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    [Obsolete("Not used anymore")]
	public abstract class Logo : BaseTexturedControl
	{
		private readonly BaseTexturedControl logo;

		protected abstract string GetFrameMaterial();
		protected abstract Size GetSize();
		protected abstract Padding GetPadding();

		/// <summary>
		/// Creates a new <see cref="Logo"/>.
		/// </summary>
		/// <param name="name">The name of the object.</param>
		public Logo(string name)
			: base(name, string.Empty, Size.Zero)
		{
			// These abstract getters run inside the base constructor, before any subclass
			// constructor body, so overrides must not rely on subclass fields set there. Setting
			// MinSize and MaxSize equal to Size locks the frame size.
			this.Size = this.MinSize = this.MaxSize = this.GetSize();
			this.Padding = this.GetPadding();
			this.MaterialSchemeName = GetFrameMaterial();
			// For a 100 by 60 frame with 5 padding on every side, the icon is 90 by 50.
			int width = this.Size.Width - this.Padding.Horizontal;
			int height = this.Size.Height - this.Padding.Vertical;
			Size iconSize = new Size(width, height);
			this.logo = new BaseTexturedControl(name + "_LogoIcon", string.Empty, iconSize) { MinSize = iconSize, MaxSize = iconSize };
			this.Controls.Add(this.logo);
		}

		public BaseTexturedControl Icon { get { return this.logo; } }
	}
}
