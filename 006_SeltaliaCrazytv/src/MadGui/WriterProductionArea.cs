/*
 * Builds the writers-room production area from three panels: a top bar with the concept icon and
 * an editable title box, a middle panel of five green star bars, and a bottom concept panel. After
 * the Initialize overrides have run, WritersPopup reads icon, title and BottomConceptPanel to wire
 * up drops, title edits and display of the produced concept.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
	public class WriterProductionArea : ProductionArea
	{
		private TextBox title;
		private Button icon;

		public WriterProductionArea(string name, string material) : base(name, material)
		{
			InitializeProductionArea();
		}

		#region Properties

		public ConceptPanel BottomConceptPanel { get; private set; }

		public Button Icon
		{
			get { return icon; }
		}

		public TextBox Title
		{
			get { return title; }
		}

		#endregion

		#region overriden methods

		/// <summary>
		/// Some production types work with a bottom panel while others don't. Override this method to return false if you do not need one.
		/// </summary>
		protected override bool hasBottomPanel()
		{
			return true;
		}

		protected override Panel InitializeTopPanel()
		{
			topPanel = new Panel(Name + "_TopPanel", "ItemPanel", ItemPanel.SIZE)
						   {
							   Border = {Size = ItemPanel.BORDERSIZE},
							   Padding = ItemPanel.PADDING,
							   Margin = ItemPanel.MARGIN,
							   Dock = DockStyle.Top
						   };
			// Setting MinSize and MaxSize to the same value keeps the left-docked icon at a fixed
			// size. It shows "Concept_Blank" until a concept or telecast sets its
			// MaterialSchemeName.
			icon = new Button(topPanel.Name + "_Icon", "Concept_Blank", Constants.ICON_SIZE)
				{
					Dock = DockStyle.Left,
					MinSize = Constants.ICON_SIZE,
					MaxSize = Constants.ICON_SIZE
				};

			// The length limit comes from WritersPopup, which also decides each frame whether this
			// box is read-only. The box starts empty.
			title = new TextBox(topPanel.Name + "_TitleBox")
				{
					Dock = DockStyle.Fill,
					TextSchemeName = "mediumWhiteFont",
					TextElement = {Alignment = TextAlignment.Middle},
					MaxCharacterLimit = WritersPopup.CONCEPT_TITLE_MAX_CHAR_LIMIT,
					Text = ""
				};

			topPanel.Controls.Add(title);
			topPanel.Controls.Add(icon);
			return topPanel;
		}

		/// <summary>
		/// Initializes the middle panel.
		/// </summary>
		protected override Panel InitializeMiddlePanel()
		{
			string starBarLeftMaterial = null;

			starBarLeftMaterial = "StarBar_Filling_Green";

			StarColor normalBackgroundColor = StarColor.Grey;
			StarColor normalFillColor = StarColor.Green;

			Position starBarPos;
			// Creates five bars, matching the five star levels that
			// WritersPopup.UpdateStarProgress writes. The bars land in the starbars field through
			// the out parameter, and the returned position is not used here.
			Panel starBarsPanel = CreateStarBarsPanel(
				Name + "_PAMiddlePanel",
				5,
				starBarLeftMaterial,
				normalBackgroundColor,
				normalFillColor,
				out starbars,
				out starBarPos);

			return starBarsPanel;
		}

		protected override Panel InitializeBottomPanel()
		{
			BottomConceptPanel = new ConceptPanel(Name + "_PABottompanel", false)
									   {
										   Anchor = AnchorStyles.Middle,
										   Dock = DockStyle.Bottom,
										   Border = {Size = BorderSize.Zero}
									   };

			return BottomConceptPanel;
		}

		#endregion

		#region Destroy

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Removes the drop handling that WritersPopup registered on this icon with
				// DragDropData.EnableDrop.
				DragDropData.ClearDrop(Icon);
				base.Dispose(disposing);
			}
		}

		#endregion
	}
}
