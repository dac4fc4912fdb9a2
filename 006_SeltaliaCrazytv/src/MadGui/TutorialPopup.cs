/*
 * Builds a fixed-size popup of three side-by-side tutorial cards, each showing a picture, a
 * localized headline and description, and a play button that starts a single-player tutorial game
 * on Easy. CreatePopup constructs the popup, whose constructor loads the three localized
 * descriptions, and then calls InitializePopup, which builds the cards through
 * InitializeTutorialScreens and adds them to the popup. Each card is a left-docked container
 * holding a top menubar, a bottom menubar with the play button, and a main panel split into a
 * picture panel above a text panel. All three play buttons share one click handler, which tells
 * them apart by comparing the sender with the stored button fields. The textHeight field carries
 * each measured text height from the measuring call to the label it sizes.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
	public class TutorialPopup : Popup
	{
		#region Constants
		/// <summary>
		/// Three cards of 242 each take 726 of this 762 width.
		/// </summary>
		private static readonly int			MIN_WIDTH				= 762;
		/// <summary>
		/// Used both as the size the popup is created with and as its minimum; resizing is turned
		/// off in the constructor.
		/// </summary>
		private static readonly Size		MIN_SIZE				= new Size( MIN_WIDTH, 492 );
		/// <summary>
		/// Only the second card's title label in its top menubar uses this size.
		/// </summary>
		private static readonly Size		LABEL_SIZE				= new Size( 200, 20 );
		/// <summary>
		/// The photo sits at x 17, so 17 + 208 + 17 fills the 242-wide card. Its width is also the
		/// wrap width for every headline and description.
		/// </summary>
		private static readonly Size		PHOTO_SIZE				= new Size( 208, 132 );

		private const int					MIN_HEIGHT				= 492;
		private const int					TUTORIAL_SCREEN_WIDTH	= 242;
		/// <summary>
		/// Fits the photo, which starts at y 12 and is 132 high, so it ends at y 144 inside this
		/// 155.
		/// </summary>
		private const int					TOPPANEL_HEIGHT			= 155;
		#endregion

		#region Constructor
		/// <summary>
		/// The constructor is private, so this is how a popup is made. InitializePopup runs only
		/// after construction, so the localized descriptions are already loaded when the cards are
		/// built.
		/// </summary>
		public static TutorialPopup CreatePopup ( string name )
		{
			TutorialPopup tutorialPopup = new TutorialPopup( name, "Popup_Menu", TutorialPopup.MIN_SIZE );
			tutorialPopup.InitializePopup();
			return tutorialPopup;
		}

		private TutorialPopup ( string name, string material, Size size ) : base( name, material, size )
		{
			MinSize			= MIN_SIZE;

			ResizeMode		= ResizeModes.None;

			// Only the descriptions are read here; the headlines are read while each card is
			// built.
			this.descriptionOne = GuiManager.Singleton.Loc[ "tutorial_description_0" ];
			this.descriptionTwo = GuiManager.Singleton.Loc[ "tutorial_description_1" ];
			this.descriptionThree = GuiManager.Singleton.Loc[ "tutorial_description_2" ];
		}

		/// <summary>
		/// Layout is suspended while the cards are built and added, then resumed once.
		/// </summary>
		protected override void InitializePopup ()
		{
			SuspendLayout();

			InitializeTutorialScreens();

			// All three cards are docked Left, and they are added in reverse order, three first.
			// Keep this order when changing the cards, since the docking places them by it.
			Controls.Add( this.tutorialScreenThree );
			Controls.Add( this.tutorialScreenTwo );
			Controls.Add( this.tutorialScreenOne );

			ResumeLayout();
		}

		/// <summary>
		/// Every card has the same structure and differs only in its texture and text keys and in
		/// what its top menubar holds. The card fields are null until this has run, so
		/// InitializePopup must call it before adding them.
		/// </summary>
		private void InitializeTutorialScreens ()
		{
			SuspendLayout();

			#region Tutorial Screen One
			// The first two cards pass false here, and the third passes true.
			this.tutorialScreenOne = LayoutUtils.CreateStandardContainer( Name + "_Tutorial1", false );
			this.tutorialScreenOne.Margin = Padding.Zero;
			this.tutorialScreenOne.Padding = Padding.Zero;
			this.tutorialScreenOne.Width = TUTORIAL_SCREEN_WIDTH;
			this.tutorialScreenOne.Dock = DockStyle.Left;

			// The first card's top menubar is left empty. The second card's holds a title, and the
			// third card's holds the close button.
			this.tutorialOneMenubar_up = LayoutUtils.CreateMenubar( this.tutorialScreenOne.Name + "_Tut1_menubar_up", DockStyle.Top, true );
			this.tutorialOneMenubar_down = LayoutUtils.CreateMenubar( this.tutorialScreenOne.Name + "_Tut1_menubar_down", DockStyle.Bottom, false );

			this.tutorialOne_playswitch = new StartStopButton( this.tutorialOneMenubar_down.Name + "_PlaySwitch" );
			this.tutorialOne_playswitch.Anchor = AnchorStyles.Center | AnchorStyles.Middle;
			// All play buttons share StartTutorial, which picks the map by comparing the sender
			// with these fields.
			this.tutorialOne_playswitch.MouseClick += this.StartTutorial;

			this.tutorialOneMenubar_down.Controls.Add( this.tutorialOne_playswitch );

			// The main panel fills what the two menubars leave, and it is added to the card before
			// them.
			Panel tutorialOnePanel = new Panel( this.tutorialScreenOne.Name + "_mainPanel", string.Empty );
			tutorialOnePanel.Dock = DockStyle.Fill;

			this.tutorialScreenOne.Controls.Add( tutorialOnePanel );

			this.tutorialScreenOne.Controls.Add( this.tutorialOneMenubar_up );
			this.tutorialScreenOne.Controls.Add( this.tutorialOneMenubar_down );

			Panel topPanelOne = new Panel( tutorialOnePanel.Name + "_topPanel", string.Empty );
			topPanelOne.Dock = DockStyle.Top;
			topPanelOne.Height = TutorialPopup.TOPPANEL_HEIGHT;

			// The texture index 0 matches the map name "tutorial_0" that this card's button
			// starts.
			BaseTexturedControl photoOne = new BaseTexturedControl( topPanelOne.Name + "_photo", "Menu/Tutorial/0", PHOTO_SIZE );
			photoOne.Position = new Position( 17 , 12 );

			topPanelOne.Controls.Add( photoOne );

			// The text panel is docked Fill, so it takes the space below the picture panel.
			Panel bottomPanelOne = new Panel( tutorialOnePanel.Name + "_bottomPanel", string.Empty );
			bottomPanelOne.Dock = DockStyle.Fill;
			bottomPanelOne.Height = TutorialPopup.TOPPANEL_HEIGHT;

			string headlineOne = GuiManager.Singleton.Loc[ "tutorial_description_0_header" ];
			// ParseDescriptionString wraps the text to the photo width and writes its height into
			// textHeight. For example, a headline wrapped to two lines gives a label 208 wide and
			// two lines high.
			string headlineOneParsedText = MeasuringUtils.ParseDescriptionString( "mediumWhiteFont", headlineOne, photoOne.Width, out textHeight );
			Size size = new Size( photoOne.Width, textHeight );
			Label headlineOneLabel = new Label( bottomPanelOne.Name + "_headLine", size );
			headlineOneLabel.TextSchemeName = "mediumWhiteFont";
			headlineOneLabel.TextElement.Alignment = TextAlignment.Left;
			headlineOneLabel.Text = headlineOneParsedText;
			headlineOneLabel.Position = new Position( 17, 0 );

			// The description always sits at y 45, whatever height the headline measured.
			string descriptionOneParsedText = MeasuringUtils.ParseDescriptionString( "smallWhiteFont", this.descriptionOne, photoOne.Width, out textHeight );
			// These size variables are reused for the second and third cards.
			Size _size = new Size( photoOne.Width, textHeight );
			Label descriptionOneLabel = new Label( bottomPanelOne.Name + "_descLabel", _size );
			descriptionOneLabel.TextSchemeName = "smallWhiteFont";
			descriptionOneLabel.TextElement.Alignment = TextAlignment.Left;
			descriptionOneLabel.Text = descriptionOneParsedText;
			descriptionOneLabel.Position = new Position( 17, 45 );

			bottomPanelOne.Controls.Add( headlineOneLabel );
			bottomPanelOne.Controls.Add( descriptionOneLabel );

			// The text panel is added before the picture panel; both share the main panel.
			tutorialOnePanel.Controls.Add( bottomPanelOne );
			tutorialOnePanel.Controls.Add( topPanelOne );
			#endregion

			#region Tutorial Screen Two
			this.tutorialScreenTwo = LayoutUtils.CreateStandardContainer( Name + "_Tutorial2", false );
			this.tutorialScreenTwo.Margin = Padding.Zero;
			this.tutorialScreenTwo.Padding = Padding.Zero;
			this.tutorialScreenTwo.Width = TUTORIAL_SCREEN_WIDTH;
			this.tutorialScreenTwo.Dock = DockStyle.Left;


			//top
			this.tutorialTwoMenubar_up = LayoutUtils.CreateMenubar( this.tutorialScreenTwo.Name + "_Tut2_menubar_up", DockStyle.Top, true );

			// Docked Fill inside the menubar, centered, showing the localized "tutorial" string.
			Label headerTwoLabel = new Label( tutorialScreenTwo.Name + "_headLabel", LABEL_SIZE );
			headerTwoLabel.Dock = DockStyle.Fill;
			headerTwoLabel.TextSchemeName = "bigWhiteFont";
			headerTwoLabel.TextElement.Alignment= TextAlignment.Center;
			headerTwoLabel.Text = GuiManager.Singleton.Loc[ "tutorial" ];

			this.tutorialTwoMenubar_up.Controls.Add( headerTwoLabel );


			// bottom
			this.tutorialTwoMenubar_down = LayoutUtils.CreateMenubar( this.tutorialScreenTwo.Name + "_Tut2_menubar_down", DockStyle.Bottom, false );

			this.tutorialTwo_playswitch = new StartStopButton( this.tutorialTwoMenubar_down.Name + "_PlaySwitch" );
			this.tutorialTwo_playswitch.Anchor = AnchorStyles.Center | AnchorStyles.Middle;
			this.tutorialTwo_playswitch.MouseClick += this.StartTutorial;

			this.tutorialTwoMenubar_down.Controls.Add( this.tutorialTwo_playswitch );

			// main
			Panel tutorialTwoPanel = new Panel( this.tutorialScreenTwo.Name + "_mainPanel", string.Empty );
			tutorialTwoPanel.Dock = DockStyle.Fill;

			this.tutorialScreenTwo.Controls.Add( tutorialTwoPanel );

			this.tutorialScreenTwo.Controls.Add( this.tutorialTwoMenubar_up );
			this.tutorialScreenTwo.Controls.Add( this.tutorialTwoMenubar_down );

			Panel topPanelTwo = new Panel( tutorialTwoPanel.Name + "_topPanel", string.Empty );
			topPanelTwo.Dock = DockStyle.Top;
			topPanelTwo.Height = TutorialPopup.TOPPANEL_HEIGHT;

			BaseTexturedControl photoTwo = new BaseTexturedControl( topPanelTwo.Name + "_photo", "Menu/Tutorial/1", PHOTO_SIZE );
			photoTwo.Position = new Position( 17 , 12 );

			topPanelTwo.Controls.Add( photoTwo );

			Panel bottomPanelTwo = new Panel( tutorialTwoPanel.Name + "_bottomPanel", string.Empty );
			bottomPanelTwo.Dock = DockStyle.Fill;
			bottomPanelTwo.Height = TutorialPopup.TOPPANEL_HEIGHT;

			string headlineTwo = GuiManager.Singleton.Loc[ "tutorial_description_1_header" ];
			// photoOne's width is used for every card; each photo is built from PHOTO_SIZE, so the
			// widths match.
			string headlineTwoParsedText = MeasuringUtils.ParseDescriptionString( "mediumWhiteFont", headlineTwo, photoOne.Width, out textHeight );
			size = new Size( photoOne.Width, textHeight );
			Label headlineTwoLabel = new Label( bottomPanelTwo.Name + "_headLine", size );
			headlineTwoLabel.TextSchemeName = "mediumWhiteFont";
			headlineTwoLabel.TextElement.Alignment = TextAlignment.Left;
			headlineTwoLabel.Text = headlineTwoParsedText;
			headlineTwoLabel.Position = new Position( 17, 0 );

			string descriptionTwoParsedText = MeasuringUtils.ParseDescriptionString( "smallWhiteFont", this.descriptionTwo, photoOne.Width, out textHeight );
			_size = new Size( photoOne.Width, textHeight );
			Label descriptionTwoLabel = new Label( bottomPanelTwo.Name + "_descLabel", _size );
			descriptionTwoLabel.TextSchemeName = "smallWhiteFont";
			descriptionTwoLabel.TextElement.Alignment = TextAlignment.Left;
			descriptionTwoLabel.Text = descriptionTwoParsedText;
			descriptionTwoLabel.Position = new Position( 17, 45 );

			bottomPanelTwo.Controls.Add( headlineTwoLabel );
			bottomPanelTwo.Controls.Add( descriptionTwoLabel );

			tutorialTwoPanel.Controls.Add( bottomPanelTwo );
			tutorialTwoPanel.Controls.Add( topPanelTwo );
			#endregion

			#region Tutorial Screen Three
			// Only this card passes true to CreateStandardContainer.
			this.tutorialScreenThree = LayoutUtils.CreateStandardContainer( Name + "_Tutorial3", true );
			this.tutorialScreenThree.Margin = Padding.Zero;
			this.tutorialScreenThree.Padding = Padding.Zero;
			this.tutorialScreenThree.Width = TUTORIAL_SCREEN_WIDTH;
			this.tutorialScreenThree.Dock = DockStyle.Left;


			// top
			this.tutorialThreeMenubar_up = LayoutUtils.CreateMenubar( this.tutorialScreenThree.Name + "_Tut3_menubar_up", DockStyle.Top, true );

			// CreateCloseButton receives the popup itself, and the button goes in this card's top
			// menubar.
			Button closeTutorial = LayoutUtils.CreateCloseButton( this );

			this.tutorialThreeMenubar_up.Controls.Add( closeTutorial );


			// bottom
			this.tutorialThreeMenubar_down = LayoutUtils.CreateMenubar( this.tutorialScreenThree.Name + "_Tut3_menubar_down", DockStyle.Bottom, true );

			this.tutorialThree_playswitch = new StartStopButton( this.tutorialThreeMenubar_down.Name + "_PlaySwitch" );
			this.tutorialThree_playswitch.Anchor = AnchorStyles.Center | AnchorStyles.Middle;
			this.tutorialThree_playswitch.MouseClick += this.StartTutorial;

			this.tutorialThreeMenubar_down.Controls.Add( this.tutorialThree_playswitch );


			Panel tutorialThreePanel = new Panel( tutorialScreenThree.Name + "_mainPanel", string.Empty );
			tutorialThreePanel.Dock = DockStyle.Fill;

			this.tutorialScreenThree.Controls.Add( tutorialThreePanel );


			this.tutorialScreenThree.Controls.Add( this.tutorialThreeMenubar_up );
			this.tutorialScreenThree.Controls.Add( this.tutorialThreeMenubar_down );


			Panel topPanelThree = new Panel( tutorialThreePanel.Name + "_topPanel", string.Empty );
			topPanelThree.Dock = DockStyle.Top;
			topPanelThree.Height = TutorialPopup.TOPPANEL_HEIGHT;

			BaseTexturedControl photoThree = new BaseTexturedControl( topPanelThree.Name + "_photo", "Menu/Tutorial/2", PHOTO_SIZE );
			photoThree.Position = new Position( 17 , 12 );

			topPanelThree.Controls.Add( photoThree );

			Panel bottomPanelThree = new Panel( tutorialThreePanel.Name + "_bottomPanel", string.Empty );
			bottomPanelThree.Dock = DockStyle.Fill;
			bottomPanelThree.Height = TutorialPopup.TOPPANEL_HEIGHT;

			string headlineThree = GuiManager.Singleton.Loc[ "tutorial_description_2_header" ];
			string headlineThreeParsedText = MeasuringUtils.ParseDescriptionString( "mediumWhiteFont", headlineThree, photoOne.Width, out textHeight );
			size = new Size( photoOne.Width, textHeight );
			Label headlineThreeLabel = new Label( bottomPanelThree.Name + "_headLine", size );
			headlineThreeLabel.TextSchemeName = "mediumWhiteFont";
			headlineThreeLabel.TextElement.Alignment = TextAlignment.Left;
			headlineThreeLabel.Text = headlineThreeParsedText;
			headlineThreeLabel.Position = new Position( 17, 0 );

			string descriptionThreeParsedText = MeasuringUtils.ParseDescriptionString( "smallWhiteFont", this.descriptionThree, photoOne.Width, out textHeight );
			_size = new Size( photoOne.Width, textHeight );
			Label descriptionThreeLabel = new Label( bottomPanelThree.Name + "_descLabel", _size );
			descriptionThreeLabel.TextSchemeName = "smallWhiteFont";
			descriptionThreeLabel.TextElement.Alignment = TextAlignment.Left;
			descriptionThreeLabel.Text = descriptionThreeParsedText;
			descriptionThreeLabel.Position = new Position( 17, 45 );

			bottomPanelThree.Controls.Add( headlineThreeLabel );
			bottomPanelThree.Controls.Add( descriptionThreeLabel );

			tutorialThreePanel.Controls.Add( bottomPanelThree );
			tutorialThreePanel.Controls.Add( topPanelThree );
			#endregion

			ResumeLayout();
		}
		#endregion

		/// <summary>
		/// Clicks with any button other than the input manager's grabbing mouse button are ignored.
		/// The sender is compared by reference, so at most one branch runs. For example, a click on
		/// tutorialTwo_playswitch starts "tutorial_1" on Easy.
		/// </summary>
		private void StartTutorial ( object sender, MouseEventArgs e )
		{
			if ( e.MouseButton != BaseControl.GuiMgr.InputManager.GrabbingMouseButton )
				return;

			if ( sender == this.tutorialOne_playswitch )
				ClientMain.App.StartSingleplayerGame( new GameSettings( "tutorial_0" , GameSettings.DifficultyEnum.Easy ) );

			if ( sender == this.tutorialTwo_playswitch )
				ClientMain.App.StartSingleplayerGame( new GameSettings( "tutorial_1" , GameSettings.DifficultyEnum.Easy ) );

			if ( sender == this.tutorialThree_playswitch )
				ClientMain.App.StartSingleplayerGame( new GameSettings( "tutorial_2" , GameSettings.DifficultyEnum.Easy ) );
		}

		#region Controls
		/// <summary>
		/// Card containers, kept as fields so InitializePopup can add them after they are built.
		/// </summary>
		private Panel	tutorialScreenOne;
		private Panel	tutorialScreenTwo;
		private Panel	tutorialScreenThree;

		/// <summary>
		/// Menubars of each card; the bottom ones host the play buttons.
		/// </summary>
		private Panel	tutorialOneMenubar_down;
		private Panel	tutorialTwoMenubar_down;
		private Panel	tutorialThreeMenubar_down;
		private Panel	tutorialOneMenubar_up;
		private Panel	tutorialTwoMenubar_up;
		private Panel	tutorialThreeMenubar_up;

		/// <summary>
		/// Kept so StartTutorial can tell which card's button was clicked.
		/// </summary>
		private StartStopButton	tutorialOne_playswitch;
		private StartStopButton	tutorialTwo_playswitch;
		private StartStopButton	tutorialThree_playswitch;
		#endregion

		#region Variables
		/// <summary>
		/// Localized description texts, filled in the constructor before the cards are built.
		/// </summary>
		private string		descriptionOne;
		private string		descriptionTwo;
		private string		descriptionThree;

		/// <summary>
		/// Scratch output of each ParseDescriptionString call, overwritten by every headline and
		/// description measurement.
		/// </summary>
		private int			textHeight;
		#endregion
	}
}
