/*
 * Floating notification made of an optional icon and a text label, sized to fit its contents after
 * construction.
 */
using System;
using Mogre;
using Miyagi.Core;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Crazytv.GameState;
using Miyagi.Controls;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui.InGame
{
	/// <summary>
	/// Inheriting class for a notification text, for example showing progess, display emotes, displaying float money
	/// </summary>
	public class TextNotificationInGame : NotificationInGame
	{
		private static readonly Size TEXTNOTIFICATIONSIZE = new Size(150, 32);

		private string text;

		private BaseTexturedControl iconControl;
		private Label textLabel;

		/// <summary>
		/// Passes Size.Zero to the base, because the real size is known only once the label is
		/// measured.
		/// </summary>
		public TextNotificationInGame(string text, string textScheme, string iconMaterial, ILocatable boundPosition ) : base(string.Empty, Size.Zero, boundPosition)
		{
			this.text = text;

			this.SuspendLayout();


			//Add Icontexture
			if(!string.IsNullOrEmpty(iconMaterial))
				this.iconControl = new BaseTexturedControl(this.Name + "_Icon", iconMaterial, new Size(28, 20));

			//Add Text
			this.textLabel = new Label(this.Name + "_Label")
			{
					TextSchemeName = textScheme,
					TextElement = 
					{
							Alignment = TextAlignment.Near
					},
					Text = this.text,
					Position = new Position(this.iconControl == null ? 0: this.iconControl.Width + 4,0),
					AutoSize= false
			};
			//Preferedwidth is maximum width
			if (this.iconControl != null)
				Controls.Add(iconControl);
			// Added before sizing; PreferredSize is read on the next line.
			Controls.Add(textLabel);
			textLabel.Size = textLabel.PreferredSize;

			// The width covers the label's X offset plus its width, and the height is the taller
			// of label and icon. With an icon 28 wide, the label starts at 32, so the width is 32
			// plus the label's width.
			this.Size = new Size(this.textLabel.Width + this.textLabel.Position.X, System.Math.Max(this.textLabel.Height, this.iconControl != null ? this.iconControl.Height : 0));

			this.ResumeLayout();
			this.Visible = true;
		}

	}
}
