/*
 * Window that pages through GameEventManager.BigMessageHistory, showing a header, wrapped body
 * text, up to three summary rows with symbols, and previous and next arrows. SetContent picks a
 * page, fills the controls, stacks them vertically and resizes the window to fit. On the last
 * page, next dispatches a Condition_Next. If the latest message offers an exit button, next also
 * dispatches ExitGameMessage and leaves to the main menu or to the mission sequence. currentPage
 * is the shared index that the button handlers read and SetContent writes.
 */
using System;

using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Util.LogSystem;
using ClientMain=Seltalia.Crazytv.ClientMain;
using Math=System.Math;

namespace Seltalia.Crazytv.MadGui
{
	public class MissionWindow : HelpWindow
	{
	    private const int MIN_WIDTH = 375;
	    private const int MIN_HEIGHT = 450;
	    private static readonly Size MIN_SIZE = new Size(375, 450);
		/// <summary>
		/// Creates a new <see cref="MissionWindow"/>.
		/// </summary>
		/// <param name="name">The name of the object.</param>
		public MissionWindow(string name)
			: base(name, "Help_Opaque", MIN_SIZE)
		{
			// give the Header priority over its margin
			this.MinSize = Size.Zero;
			// create all the buttons
			SuspendLayout();
			// The header has a fixed height of 30. The text label's height is set later from its
			// measured content in SetContent.
			header = new Label(Name + "_header", new Size(ClientSize.Width, 30)) { TextSchemeName = "bigWhiteFont" };
			text = new Label(Name + "_text") { Width = ClientSize.Width, Top = header.Bottom, TextSchemeName = "mediumWhiteFont", TextElement = { Alignment = TextAlignment.Center } };
			summaries = new Label[3];
			containers = new Panel[summaries.Length];
			symbols = new BaseTexturedControl[summaries.Length];
			for (int i = 0; i < summaries.Length; i++)
			{
				// Each summary row is a 32-high container. The label is as wide as the container
				// minus 32 and minus SUMMARY_XOFFSET (10), and the symbol sits 10 to the right of
				// the label.
				containers[i] = new Panel(Name + "_Container" + i, string.Empty, new Size(this.ClientSize.Width, 32));
				summaries[i] = new Label(Name + "_summary" + i) {Width = containers[i].Width - 32 - SUMMARY_XOFFSET, TextSchemeName = "smallWhiteFont", TextElement = { Alignment = TextAlignment.Center }};
				symbols[i] = new BaseTexturedControl(Name + "_symbol" + i, string.Empty, Constants.SMALLICON_SIZE) { Left = summaries[i].Right + SUMMARY_XOFFSET };

				containers[i].Controls.Add(summaries[i]);
				containers[i].Controls.Add(symbols[i]);
				Controls.Add(containers[i]);
			}
			buttonContainer = new Panel(Name + "_buttonContainer", string.Empty, new Size(this.ClientSize.Width, 32));
			// Next sits at the right edge and previous 32 to its left. Both stay hidden until
			// SetContent decides whether to show them.
			next = new Button(Name + "_next", "Arrow_Right", Constants.SMALLICON_SIZE) { Left = buttonContainer.Width - 32, Visible = false };
			next.MouseClick += this.next_MouseClick;
			previous = new Button(Name + "_prev", "Arrow_Left", Constants.SMALLICON_SIZE) { Left = next.Left - 32, Visible = false };
			previous.MouseClick += this.previous_MouseClick;
			buttonContainer.Controls.Add(previous);
			buttonContainer.Controls.Add(next);
			Controls.Add(header);
			Controls.Add(text);
			Controls.Add(buttonContainer);

            // The bar with the close button is added only outside the tutorial.
            if (!GameSettings.Instance.IsTutorial)
            {
                var bottomPanel = new Panel(name + "_EmptyPanel", string.Empty, new Size(0, 24)) { Dock = DockStyle.Bottom };
                var closeButton = CreateCloseButton(this);
                closeButton.Dock = DockStyle.Right;
                bottomPanel.Controls.Add(closeButton);
                Controls.Add(bottomPanel);
            }

			// resume the layout, leave visible false 
			ResumeLayout();
			// The window starts hidden; SetContent makes it visible when the history has messages.
			Visible = false;

			// if there is something already in there, show it. otherwise being Invisible
			if(GameEventManager.BigMessageHistory.Count > 0)
				SetContent();
		}

		private void next_MouseClick(object sender, MouseEventArgs e)
		{
			if(e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
				return;
			// On the last page, every click dispatches the condition.
			if (currentPage == GameEventManager.BigMessageHistory.Count - 1)
			{
			    Condition cond = new Condition_Next();
			    Dispatcher.Dispatch(new CallConditionEventMessage(cond));
			    // also check for quitbutton to handle win/fail messages
			    if (GameEventManager.ClientInstance.LastBigMessage.HasExitGameButton && currentPage == GameEventManager.BigMessageHistory.Count - 1)
			    {
			    	// Any latest message other than one named "win" starts with advanceInMissions
			    	// true. The tutorial_1 check below can still turn it off.
			    	bool advanceInMissions = GameEventManager.ClientInstance.LastBigMessage.Name != "win";

					// tutorial std ending does not advance (defeat)
			    	try
			    	{
			    	    if (GameEventManager.BigMessageHistory != null && GameEventManager.BigMessageHistory.Count > 0 && GameSettings.Instance.Mission == "tutorial_1")
			    	    {
			    	        // Here currentPage equals Count - 1, so the modulo picks the last
			    	        // message. If this check throws, the error is logged and
			    	        // advanceInMissions keeps its earlier value.
			    	        if (GameEventManager.BigMessageHistory[currentPage % GameEventManager.BigMessageHistory.Count].Name == "Tutorial.10")
			    	        {
			    	            advanceInMissions = false;
			    	        }
			    	    }
			    	}
			    	catch (Exception ex)
			    	{
			    		Logging.Error(ex);
			    	}

                    Dispatcher.Dispatch(new ExitGameMessage(advanceInMissions));
					// With advance set, or when the game is neither a mission nor a tutorial, the
					// player goes to the main menu; otherwise the player goes to the mission
					// sequence.
					if (advanceInMissions || (!GameSettings.Instance.IsMission && !GameSettings.Instance.IsTutorial))
					{
						ClientMain.App.QuitToMainMenu();
					}
					else
			        {
			            string nextMissionName;
						int difficulty;
						GameSettings.Instance.TryGetNextMissionName(out nextMissionName, out difficulty);
			            ClientMain.App.QuitToMissionSequence(GameSettings.Instance);
			        }
			        // Returning here skips the page step below.
			        return;
			    }
			}
			// On the last page this index equals Count, so SetContent does nothing unless the
			// dispatched condition has already added a new message, which is then shown.
			SetContent(currentPage + 1, false);
		}

		private void previous_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
				return;
			// Previous is shown only when currentPage is above 0, so a click from the window keeps
			// the index at 0 or above.
			SetContent(currentPage - 1, false);
		}

		/// <summary>
		/// Shows the newest message.
		/// </summary>
		public void SetContent()
		{
			SetContent(GameEventManager.BigMessageHistory.Count - 1, false);
		}

		public void SetContent(bool forceShowNextButton)
		{
			SetContent(GameEventManager.BigMessageHistory.Count - 1, forceShowNextButton);
		}

		/// <param name="currentPage">0-based index.</param>
		/// <param name="forceShowNextButton">forces the visibility of the next button even when there are no more messages left</param>
		private void SetContent(int currentPage, bool forceShowNextButton)
		{
			var messages = GameEventManager.BigMessageHistory;
			// An index at or past the end leaves the page unchanged: with 3 messages, index 3
			// returns here.
			if (messages.Count <= currentPage)
				return;
			this.currentPage = currentPage;
			var info = messages[currentPage % GameEventManager.BigMessageHistory.Count];
			// Next also shows on the last page when the message asks for it or offers an exit.
			this.next.Visible = currentPage < messages.Count - 1 || info.ShowNextButton || info.HasExitGameButton;
			this.previous.Visible = currentPage > 0;
			this.header.Text = info.Header;
			SetSummary(0, info.Summary1, info.SymbolMaterial1);
			SetSummary(1, info.Summary2, info.SymbolMaterial2);
			SetSummary(2, info.Summary3, info.SymbolMaterial3);
			int yoffset;
			// The text is wrapped to the label width, and its measured height comes back through
			// yoffset. The label takes that height so AdjustPositions can stack the rows under it.
			this.text.Text = MeasuringUtils.ParseDescriptionString(this.text.TextSchemeName, info.Text,  this.text.Width, out yoffset);
			this.text.Height = yoffset;
			AdjustPositions();
			SetVisibility(true);
		}
		private void SetSummary(int index, string summary, string symbolMaterial)
		{
			// Only an exact empty string collapses and hides the row; null goes through the other
			// branch.
			if (summary == string.Empty)
			{
				containers[index].Height = 0;
			}
			else
			{
				Label l = summaries[index];
				int yoffset;
				l.Text = MeasuringUtils.ParseDescriptionString(l.TextSchemeName, summary,  l.Width, out yoffset);
				// The row is as tall as the taller of its text and its symbol: 14 of text with a
				// 32 symbol gives 32.
				l.Height = containers[index].Height = Math.Max(yoffset, symbols[index].Height);
			}
			symbols[index].MaterialSchemeName = symbolMaterial;
			containers[index].Visible = summary != string.Empty;
		}
		/// <summary>
		/// Adjusts the positions of the header, the text and the button.
		/// </summary>
		private void AdjustPositions()
		{
			// adjust the positions of the panels
			containers[0].Top = this.text.Bottom + 30;
			// Each row starts at the bottom of the one above, so collapsed rows of height 0 take
			// no space.
			containers[1].Top = containers[0].Bottom;
			containers[2].Top = containers[1].Bottom;
			buttonContainer.Top = containers[2].Bottom;
			// The window width stays the same, and the client height ends at the bottom of the
			// button row.
			Size = SizeFromClientSize(new Size(ClientSize.Width, buttonContainer.Bottom));
		}

		public void SetVisibility(bool visible)
		{
			// With an empty history the window stays hidden even when visible is true.
			Visible = visible && GameEventManager.BigMessageHistory.Count > 0;
		}

		private Label header;
		private Label text;
		private Panel[] containers;
		private Label[] summaries;
		private BaseTexturedControl[] symbols;
        private const int SUMMARY_XOFFSET = 10;
		private Panel buttonContainer;
		private Button next;
		private Button previous;
		/// <summary>
		/// Index into BigMessageHistory of the page on screen; only SetContent changes it, after
		/// checking the bounds.
		/// </summary>
		int currentPage;
	}
}
