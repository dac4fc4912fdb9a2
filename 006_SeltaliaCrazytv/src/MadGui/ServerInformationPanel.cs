/*
 * Builds one 588 by 20 row of the server browser from a network session, holding the session so
 * the caller can join it. The constructor copies the display values out of the session into
 * properties, then lays them out as four left-docked columns: name with an optional padlock,
 * player count, win condition and ping. An empty overlay panel the size of the row is added last
 * and exposed to callers.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    public class ServerInformationPanel : Panel
    {
        /// <summary>
        /// The full width of the panel including all children.
        /// </summary>
        public static readonly int WIDTH = 588;
        private static readonly Size MIN_SIZE = new Size(WIDTH, HEIGHT);
        /// <summary>
        /// Labels are 200 wide and as tall as the row.
        /// </summary>
        private static readonly Size LABEL_SIZE = new Size(200, HEIGHT);
        private const int HEIGHT = 20;

        /// <summary>
        /// The session which will be joined on click
        /// </summary>
        public Seltalia.Network.Session session;

        public string ServerName { get; set; }
        public int MaxPlayers { get; set; }
        public int PlayerCount { get; set; }
        public string Condition { get; set; }
        public int Ping { get; set; }
        public bool IsPrivate { get; private set; }

        public Panel ClickOverlay {get;private set;}
        private Panel serverNamePanel;
        private Panel playersPanel;
        private Panel conditionPanel;
        private Panel pingPanel;

        public ServerInformationPanel(string name, string material, Seltalia.Network.Session session)
            : base(name, material)
        {
            SuspendLayout();
            Size = MIN_SIZE;
            this.session = session;

            // Sessions whose map value is "running" show their name through the localized
            // "Running" format; others show the plain game mode name.
            ServerName = (session.GameMode.map == "running" ? GuiMgr.Loc.Format("Running", session.GameMode.name) : session.GameMode.name);
            PlayerCount = session.playerCount;
            MaxPlayers = session.GameMode.playerMax;
            // The localized text for the win condition key is used as a format string, with the
            // amount formatted for that key filling its placeholder.
            Condition = String.Format(GuiMgr.Loc[GameSettings.WinConditionIds[session.GameMode.WinConditionKey]], GameCreationPopup.FormatWinConditionAmount(session.GameMode.WinConditionKey, session.GameMode.WinConditionValue));
            Ping = session.ping;
            // Private means password protected; it controls only whether the padlock is shown.
            IsPrivate = session.GameMode.passwordProtected;

            // A Panel container holding the different server information panels.
            Panel mainPanel = new Panel(name + "_mainPanel", string.Empty, MIN_SIZE);
            // Filling the row lets the left-docked columns take their set widths: 200 + 80 + 250 +
            // 58 = 588.
            mainPanel.Dock = DockStyle.Fill;

            serverNamePanel = LayoutUtils.CreateStandardContainer(mainPanel.Name + "_ServerNamePanel", false);
            serverNamePanel.Width = 200;
            serverNamePanel.Dock = DockStyle.Left;
            serverNamePanel.Margin = Miyagi.Core.Padding.Zero;
            serverNamePanel.Padding = Miyagi.Core.Padding.Zero;
            // The padlock starts hidden and becomes visible only for password-protected sessions.
            BaseTexturedControl padlockIcon = new BaseTexturedControl(mainPanel.Name + "_Padlock", "ProgramPanel_Padlock", Constants.VERYSMALLICON_SIZE);
            padlockIcon.Visible = false;
            padlockIcon.Position = new Position(3, 0);
            if (IsPrivate)
            {
                padlockIcon.Visible = true;
            }
            Label serverNameLabel = new Label(serverNamePanel.Name + "_Label", LABEL_SIZE);
            // The name label starts at x 20, leaving room for the padlock at x 3.
            serverNameLabel.Position = new Position(20, 0);
            serverNameLabel.TextSchemeName = "mediumWhiteFont";
            serverNameLabel.TextElement.Alignment = TextAlignment.TopLeft;
            serverNameLabel.Text = ServerName;

            serverNamePanel.Controls.Add(padlockIcon);
            serverNamePanel.Controls.Add(serverNameLabel);

            playersPanel = LayoutUtils.CreateStandardContainer(mainPanel.Name + "_PlayersPanel", false);
            playersPanel.Width = 80;
            playersPanel.Dock = DockStyle.Left;
            playersPanel.Margin = Miyagi.Core.Padding.Zero;
            playersPanel.Padding = Miyagi.Core.Padding.Zero;

            Label playersLabel = new Label(playersPanel.Name + "_Label", LABEL_SIZE);
            playersLabel.Dock = DockStyle.Fill;
            playersLabel.TextSchemeName = "mediumWhiteFont";
            playersLabel.TextElement.Alignment = TextAlignment.TopRight;
            // Shown as current over maximum, for example "3 / 8".
            playersLabel.Text = PlayerCount.ToString() + " / " + MaxPlayers.ToString();

            playersPanel.Controls.Add(playersLabel);

            conditionPanel = LayoutUtils.CreateStandardContainer(mainPanel.Name + "_ConditionPanel", false);
            conditionPanel.Width = 250;
            conditionPanel.Dock = DockStyle.Left;
            conditionPanel.Margin = Miyagi.Core.Padding.Zero;
            conditionPanel.Padding = Miyagi.Core.Padding.Zero;

            // The condition column is the widest, 250 pixels, since it carries localized
            // sentences.
            Label conditionLabel = new Label(conditionPanel.Name + "_Label", LABEL_SIZE);
            conditionLabel.Dock = DockStyle.Fill;
            conditionLabel.TextSchemeName = "mediumWhiteFont";
            conditionLabel.TextElement.Alignment = TextAlignment.TopRight;
            conditionLabel.Text  = Condition;

            conditionPanel.Controls.Add(conditionLabel);

            pingPanel = LayoutUtils.CreateStandardContainer(mainPanel.Name + "_pingPanel", true);
            // The ping column takes whatever width is left so the columns add up to WIDTH; with
            // the set widths this is 588 - 200 - 80 - 250 = 58.
            pingPanel.Width = WIDTH - serverNamePanel.Width - playersPanel.Width - conditionPanel.Width;
            pingPanel.Dock = DockStyle.Left;
            pingPanel.Margin = Miyagi.Core.Padding.Zero;
            pingPanel.Padding = Miyagi.Core.Padding.Zero;

            Label pingLabel = new Label(pingPanel.Name + "_Label", LABEL_SIZE);
            pingLabel.Dock = DockStyle.Fill;
            pingLabel.TextSchemeName = "mediumWhiteFont";
            pingLabel.TextElement.Alignment = TextAlignment.TopRight;
            // The ping number is shown as it is, with no unit.
            pingLabel.Text  = Ping.ToString();

            pingPanel.Controls.Add(pingLabel);

            // An empty, material-less panel the size of the whole row, reachable through the
            // public ClickOverlay property.
            ClickOverlay = new Panel(mainPanel.Name + "_ClickOverlay", string.Empty);
            ClickOverlay.Size = MIN_SIZE;

            mainPanel.Controls.Add(pingPanel);
            mainPanel.Controls.Add(conditionPanel);
            mainPanel.Controls.Add(playersPanel);
            mainPanel.Controls.Add(serverNamePanel);
            // The overlay is added after all four columns.
            mainPanel.Controls.Add(ClickOverlay);
            Controls.Add(mainPanel);
            // Balances the SuspendLayout at the start of the constructor, so the layout runs once
            // with all columns in place.
            ResumeLayout();
        }
    }
}
