using System;
using Miyagi.Collections;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameActions.ClientToServer;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Class to create a new <see cref="T:Seltalia.Crazytv.MadGui.Popup" /> which shows a disconnect screen.
    /// </summary>
    [Obsolete("with a popup we can't guarantee that the options that we want will be confirmed or something")]
    public class DisconnectedPopup : Popup
    {
        /// <summary>
        /// Fixed size of the popup, passed to the base constructor and also set as the minimum so
        /// it cannot shrink below this.
        /// </summary>
        private static readonly Size MIN_SIZE = new Size(256, 224);

        /// <summary>
        /// The text telling us that the game exited
        /// </summary>
        private Label infoText;

        /// <summary>
        /// The button to resume the game
        /// </summary>
        private Button resumeButton;

        /// <summary>
        /// Whether the connection to the server was lost
        /// </summary>
        private bool serverLost;

        /// <summary>
        /// Creates a new <see cref="T:Seltalia.Crazytv.MadGui.DisconnectedPopup" /> popup menu
        /// </summary>
        /// <param name="name">The unique identifying name.</param>
        /// <returns>
        /// </returns>
        public static DisconnectedPopup CreatePopup(string name, bool serverLost)
        {
            //only hide the pda, when we have a pda (which might not be the case when starting a network game !)
            if (ClientMain.ModeProxy.Exists<ModeGame>() && ClientMain.ModeGame.Pda != null)
            {
                // Hidden so it does not overlap the popup; Dispose shows it again under the same
                // check.
                ClientMain.ModeGame.Pda.Visible = false;
            }
            DisconnectedPopup popup = new DisconnectedPopup(name, "Popup_Menu");
            // Must be set before InitializePopup, which picks the text and button caption from
            // this flag.
            popup.serverLost = serverLost;
            // Called here rather than in the constructor because the layout depends on serverLost,
            // which is only known after construction.
            popup.InitializePopup();
            return popup;
        }

        protected override void Dispose(bool disposing)
        {
            // Mirrors the check in CreatePopup so the pda is only made visible again if a game
            // mode with a pda still exists.
            if (disposing && ClientMain.ModeProxy.Exists<ModeGame>() && ClientMain.ModeGame.Pda != null)
            {
                ClientMain.ModeGame.Pda.Visible = true;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up all needed components
        /// </summary>
        private DisconnectedPopup(string name, string material) : base(name, material, MIN_SIZE)
        {
            base.MinSize = MIN_SIZE;
            ResizeMode = ResizeModes.None;
        }

        protected override void InitializePopup()
        {
            SuspendLayout();
            // Server lost takes priority; otherwise the text depends on whether this instance is
            // hosting (Server not null) or is a client.
            string infotextStr = serverLost ? GuiMgr.Loc["disconnect_infoText_we_lost_the_sever"] : ClientMain.App.Server != null ? GuiMgr.Loc["disconnect_infoText_server"] : GuiMgr.Loc["disconnect_infoText_client"];
            //create the text
            const int Margin = 16;
            infoText = new Label(Name + "_infoText")
            {
                TextSchemeName = "mediumWhiteFont",
                Left = Margin,
                Size = new Size(base.ClientSize.Width - 2 * Margin, Constants.MEDIUMFONT_HEIGHT * 3),
                TextElement =
                {
                    Alignment = TextAlignment.MiddleCenter
                }
            };
            //parse the string
            int lineCount;
            // Wraps the text to the label width; the label is sized for three lines of medium
            // font, so longer text may not fit.
            infoText.Text = MeasuringUtils.ParseDescriptionString(infoText.TextSchemeName, infotextStr, infoText.Width, out lineCount);
            Controls.Add(infoText);
            //create the resume button
            if (ClientMain.App.Server != null || serverLost)
            {
                // Only the host, or a client that lost the server, gets a button; other clients can only wait or leave.
                resumeButton = new Button(Name + "_resumeButton", "Gamecreation_Button_on")
                {
                    Size = new Size((base.ClientSize.Width - 40) / 2, 32),
                    Position = new Position(infoText.Left, infoText.Bottom),
                    Text = serverLost ? GuiMgr.Loc["disconnect_infoText_we_lost_the_sever"] : ClientMain.App.Server != null ? GuiMgr.Loc["disconnect_resumeButton_server"] : GuiMgr.Loc["disconnect_resumeButton_client"]
                };
                resumeButton.TextElement.Alignment = TextAlignment.TopRight;
                resumeButton.MouseClick += OnResumeWithoutLostPlayersClicked;
                Controls.Add(resumeButton);
            }
            ResumeLayout();
        }

        private void OnResumeWithoutLostPlayersClicked(object sender, MouseEventArgs e)
        {
            // Ignores clicks from any button other than the one the input manager grabs with.
            if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
            {
                return;
            }
            if (serverLost)
            {
                // With the server gone there is no game to resume, so the only way out is the main
                // menu.
                ClientMain.App.BackToMainMenu();
                return;
            }
            if (ClientMain.App.Server != null)
            {
                // Unpause locally before telling the others that the game continues without the
                // lost players.
                ClientMain.App.Server.Paused = false;
                Dispatcher.Dispatch(new ResumeDisconnectedGameMessage());
            }
        }
    }
}
