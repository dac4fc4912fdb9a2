/*
 * Shows the share of stations used by the kitchen as an 8-segment bar above a room, hidden when
 * there are no kitchen stations. Each Update works out the segment and swaps the bar's material
 * only when the segment changes.
 */
using System;
using Mogre;
using Miyagi.Core;
using Miyagi.Controls;
using Miyagi.Collections;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.Client.Visualization;

namespace Seltalia.Crazytv.MadGui.InGame
{
	/// <summary>
	/// In-game display showing the share of stations in use by the kitchen as a segmented bar
	/// </summary>
	[Network(isNetworked = false)]
	public class KitchenInGame : InGameControl
	{
		// hunger progress bar (changes texture only every 1/8)
		private const int KITCHENPANEL_WIDTH= 200;
		private const int KITCHENPANEL_HEIGHT= 50;
		private const int KITCHENPANEL_BARSEGMENTS= 8;
		private static readonly Size KITCHENPANEL_SIZE = new Size(KITCHENPANEL_WIDTH, KITCHENPANEL_HEIGHT);
		private BaseTexturedControl KitchenBar;

		/// <summary>
		/// Segment last shown, kept so the material changes only on a new segment.
		/// </summary>
		private int currentbarSegment;

		private const string KITCHENPANEL_ELEMENT_RESEARCH_BASE = "3dFastForward";

		public KitchenInGame(Room room) : base(room.Id + "KitchenDisplay", string.Empty, KITCHENPANEL_SIZE, room)
		{
			// Zero distance, scale and fade factors, set before layout.
			this.FullVisibleAt = 0;
			this.ScaleFactor = 0;
			this.FadeFactor = 0;
			
			this.SuspendLayout();


			// Starts at segment 0, the same material ResetProgressBar uses.
			currentbarSegment= 0;
			Position ResearchBarpanelPosition = Position.Zero;
			this.KitchenBar= new BaseTexturedControl(this.Name + "_Kitchenbar", GetMaterial(currentbarSegment), new Size(KITCHENPANEL_WIDTH, KITCHENPANEL_HEIGHT))
			{
				Position = ResearchBarpanelPosition
			};
			this.Controls.Add(this.KitchenBar);

			this.ResumeLayout();
			this.Visible= true;
		}

		public override void Update()
		{
			base.Update();

			if (Game.Instance.KitchenStations.Count == 0) {
				ResetProgressBar();
			} else {
				int pastbarSegment= currentbarSegment;
				float work = (float)Game.Instance.KitchenStations.Count / (float)Game.Instance.Stations.Count;
				// Rounds up, so any kitchen use lights a segment. For example, 3 of 10 stations
				// gives 0.3 × 8 = 2.4, which becomes segment 3.
				currentbarSegment = Mogre.Math.ICeil(work * KITCHENPANEL_BARSEGMENTS);
				if (currentbarSegment != pastbarSegment) {
					KitchenBar.MaterialSchemeName = GetMaterial(currentbarSegment);
				}
				// Shows the bar again after ResetProgressBar hid it.
				this.Visible= true;
			}
		}

		private string GetMaterial(int element)
		{
			// Pads to two digits: segment 3 becomes "3dFastForward03", and 10 or more adds no
			// zero.
			if (element < 10) {
				return string.Format("{0}0{1}", KITCHENPANEL_ELEMENT_RESEARCH_BASE, element);
			} else {
				return string.Format("{0}{1}", KITCHENPANEL_ELEMENT_RESEARCH_BASE, element);
			}
		}

		/// <summary>
		/// Hides the bar and returns it to segment 0, so the bar starts from the empty material
		/// when stations return.
		/// </summary>
		private void ResetProgressBar()
		{
			this.Visible = false;
			currentbarSegment= 0;
			this.KitchenBar.MaterialSchemeName = GetMaterial(currentbarSegment);
		}
	}
}
