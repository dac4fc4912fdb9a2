/*
 * Abstract base panel for production areas. Subclasses supply the top, middle and optional bottom
 * panels through the abstract factories, and InitializeProductionArea assembles them. The star bar
 * setters change a bar only when the new value differs, and CreateStarBarsPanel stacks a column of
 * bars and returns them through an out array.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Types;


namespace Seltalia.Crazytv.MadGui
{
	public abstract class ProductionArea : Panel
	{
		public const int WIDTH = 310;
		public static readonly Padding MARGIN = new Padding( 0, 10, 0, 10 );
		public static readonly BorderSize BORDERSIZE = new BorderSize( 0, 2, 0, 0 );
		public static readonly Padding PADDING = new Padding( 0, 0, 2, 0 );
		private const int VERTICAL_MARGIN = 10;
		private const int RIGHTBORDER = 2;
		public const int  STARBAR_NUMBER = 5;
		private const int ICON_BOTTOMMARGIN = 16;
		private const int STARBAR_BOTTOMMARGIN = 12;
		private const int CLOCKBAR_BOTTOMMARGIN = 16;
		
		private const int STARBAR_YOFFSET = 3;
		
		
		
		
 		protected Panel topPanel;
		protected Panel middlePanel;
		protected StarBar[] starbars;
		protected LabeledSliderBar clockBar;
		protected Panel bottomPanel;
		
		private static readonly Padding MIDDLEPANEL_PADDING = new Padding(0,VERTICAL_MARGIN,0,2);
		
		public ProductionArea( string name, string material) : base(name, material)
		{

		}
		protected abstract bool hasBottomPanel();
		#region Initialize
		/// <summary>
		/// Subclasses must call this from their constructor. It builds top, middle, then bottom,
		/// adds them to Controls with layout suspended, and adds the bottom panel only when one was
		/// created.
		/// </summary>
		protected void InitializeProductionArea()
		{
			Border.Size = BORDERSIZE;
			Margin = MARGIN;
			Padding = PADDING;
			
			SuspendLayout();
			InitializeTopArea();
			InitializeMiddleArea();
			InitializeBottomArea();
			Controls.Add(middlePanel);
			Controls.Add(topPanel );
			if(bottomPanel != null)
			{
				Controls.Add(bottomPanel);
			}			
			ResumeLayout();
		}
		protected abstract Panel InitializeTopPanel();
		private void InitializeTopArea()
		{
			topPanel = InitializeTopPanel();
		}
		
		protected abstract Panel InitializeMiddlePanel();
		private void InitializeMiddleArea()
		{
			middlePanel = InitializeMiddlePanel();
		}
		
		protected abstract Panel InitializeBottomPanel();
		/// <summary>
		/// bottomPanel stays null when the subclass has no bottom panel; InitializeProductionArea
		/// checks for that.
		/// </summary>
		private void InitializeBottomArea()
		{
			if(!hasBottomPanel())
			{
				return;
			}
			bottomPanel  = InitializeBottomPanel();
		}
		
		//ProductionStarBars
		public void SetStarBarValue( int starbarIndex, int value )
		{
			// Assigns only on change, since popups call these setters on every simulation tick;
			// the index must name a bar that was created.
			if(starbars[starbarIndex].Value == value)
			{
				return;
			}
			
			starbars[starbarIndex].Value = value;
		}
		public void SetStarBarMax( int starbarIndex, int max )
		{
			if(starbars[starbarIndex].Max == max)
			{
				return;
			}
			starbars[starbarIndex].Max = max;
		}
		public void SetStarBarTime( int starbarIndex, int minutes )
		{
			// Compares whole minutes and stores them as a TimeData built from 0 and minutes.
			if(starbars[starbarIndex].Time.GetMinutes() == minutes)
			{
				return;
			}
			starbars[starbarIndex].Time = new  Seltalia.Crazytv.GameState.TimeData(0,minutes);
		}
		/// <summary>
		/// Convenience overload that discards the final position.
		/// </summary>
		protected static Panel CreateStarBarsPanel( string baseName, int starbarNumber, string barMaterial, StarColor halfColor, StarColor fullColor,out StarBar[] starbars)
		{
			Position position;
			return CreateStarBarsPanel(baseName, starbarNumber, barMaterial, halfColor, fullColor, out starbars, out position);
		}
		/// <summary>
		/// Bars start at Position.Zero, or at PostProductionArea.STARBAR_POSITION when there is one
		/// bar. After each bar the position moves down by StarBar.SIZE.Height + 3. Example with
		/// three bars: y = 0, h + 3 and 2(h + 3).
		/// </summary>
		protected static Panel CreateStarBarsPanel( string baseName, int starbarNumber, string barMaterial, StarColor halfColor, StarColor fullColor,out StarBar[] starbars, out Position position)
		{
			Panel StarBarsPanel = new Panel( baseName + "_StarBarsPanel", "ItemPanel")
				{
					Border = { Size = ItemPanel.BORDERSIZE	},
					Padding = MIDDLEPANEL_PADDING,
					Margin = ItemPanel.MARGIN,					
					Dock= DockStyle.Top
				};
			position = Position.Zero;
			if(starbarNumber == 1)
			{
				position = PostProductionArea.STARBAR_POSITION;
			}
			// The array always has five entries; entries at or above starbarNumber stay null.
			starbars = new StarBar[5];
			for(int starbarIndex = 0; starbarIndex < starbarNumber; starbarIndex ++)
			{

				starbars[starbarIndex] = new StarBar( baseName + "_StarBar" + starbarIndex, barMaterial, halfColor, fullColor )
				{ Anchor = AnchorStyles.Top, Position = position};
								
				StarBarsPanel.Controls.Add( starbars[starbarIndex] );
				position.Offset( 0, StarBar.SIZE.Height + 3 );
			}
			// The out position ends STARBAR_BOTTOMMARGIN below the last bar's slot.
			position.Offset(0, STARBAR_BOTTOMMARGIN);
			return StarBarsPanel;
		}			
		#endregion
	}

	
}
