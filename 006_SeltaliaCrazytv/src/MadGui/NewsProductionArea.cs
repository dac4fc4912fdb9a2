/*
 * Lays out the news production area: three snippet slots side by side in the top panel, the star
 * bars in the middle and a NewsPanel at the bottom for the finished news. The constructor calls
 * the base InitializeProductionArea, which calls the three overrides below in order. The slot
 * properties are therefore set before the constructor returns. Dispose clears the drop targets on
 * the three slot icons.
 */
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem;


namespace Seltalia.Crazytv.MadGui
{
	public class NewsProductionArea : ProductionArea
	{
		public NewsfeedPanel FirstPanel {get; private set;}
		public NewsfeedPanel SecondPanel {get; private set;}
		public NewsfeedPanel ThirdPanel {get; private set;}
		public NewsPanel BottomNewsPanel{get; private set;}
		
		public NewsProductionArea( string name, string material ) : base( name, material )
		{
			InitializeProductionArea();
		}
		#region Initialize
		protected override bool hasBottomPanel(){return true;}
		protected override Panel InitializeTopPanel()
		{
			FirstPanel = new NewsfeedPanel( Name + "_FirstTopPanel" ) {Dock = DockStyle.Left };
			SecondPanel = new NewsfeedPanel( Name + "_SecondTopPanel" ){ Dock = DockStyle.Left };
			ThirdPanel = new NewsfeedPanel( Name + "_ThirdTopPanel" ){ Dock = DockStyle.Left };
			
			// The width adds up the three panel sizes plus one more panel width; the height grows
			// by 2.
			topPanel = new Panel( Name + "_TopPanel" )
				{ Size = FirstPanel.Size + SecondPanel.Size + ThirdPanel.Size + new Size (FirstPanel.Size.Width , 2), Dock = DockStyle.Left};
			topPanel.Controls.Add( FirstPanel );
			topPanel.Controls.Add( SecondPanel );
			topPanel.Controls.Add( ThirdPanel );

			return topPanel;
		}
		
		protected override Panel InitializeMiddlePanel()
		{
			string starBarMaterial = null;
           	starBarMaterial = "YellowBar";
								
			StarColor halfColor = StarColor.Grey;
			StarColor fullColor = StarColor.Yellow;
			// Fills the base starbars field that the SetStarBar methods index into.
			middlePanel = CreateStarBarsPanel(Name + "_PAMiddlePanel", STARBAR_NUMBER, starBarMaterial ,halfColor, fullColor, out starbars);
			return middlePanel;
		}
		protected override Panel InitializeBottomPanel()
		{
			BottomNewsPanel = new NewsPanel(Name + "_PABottompanel")
                        { Anchor = AnchorStyles.Top, Dock = DockStyle.Bottom, Border = { Size = BorderSize.Zero } };
            return BottomNewsPanel;
		}
		#endregion
		protected override void Dispose ( bool disposing )
		{
	   		if (disposing == true)
	        {
	          	// Removes the drop registrations NewsPopup placed on the slot icons before the
	          	// base disposes.
	          	DragDropData.ClearDrop( FirstPanel.Icon, SecondPanel.Icon, ThirdPanel.Icon );	
				base.Dispose( disposing);	          	
			} 
	    }
	}	
}
