/*
 * Builds the end-of-game popup. CreatePopup stores the win flag and then runs InitializePopup.
 * That method lays out a 100-pixel-high upper band and places the goal statistics chart below it.
 * The band has an icon panel on the left, whose icon depends on the win flag, and on the right a
 * header plus a summary text taken from the chart class. The chart object is kept for the popup's
 * lifetime and disposed with it.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.MadGui.Chart;
using Seltalia.Crazytv.Client;

namespace Seltalia.Crazytv.MadGui
{
    public class GameOverPopup : Popup
    {
        /// <summary>
        /// Fixed popup size of 510 by 530, built from the two constants below.
        /// </summary>
        internal static readonly Size SIZE = new Size(WIDTH, HEIGHT);
        internal const int UPPER_PANEL_HEIGHT = 100;
        const int UPPER_LEFT_WIDTH = 100;
        internal const int WIDTH = 510;
        internal const int HEIGHT = 530;

        private BaseControl chartControl;
        private GoalStatsChart chart;

        private Panel upperPanel;
        private Panel upperLeftPanel;
        private Panel upperRightPanel;
        private Label header;

        private bool wonGame;

        public static GameOverPopup CreatePopup(string name, bool winner)
        {
            GameOverPopup popup = new GameOverPopup(name, MAIN_MATERIAL, SIZE);
            // wonGame is set before InitializePopup runs, because the icon choice in
            // InitializePopup reads it.
            popup.wonGame = winner;
            popup.InitializePopup();

            return popup;
        }

        private GameOverPopup(string name, string material, Size size)
            : base(name, material, size)
        {
            // Pinning MinSize to the initial size and turning resizing off keeps the fixed pixel
            // layout built in InitializePopup valid.
            this.MinSize = this.Size;
            this.ResizeMode = ResizeModes.None;
        }

        protected override void InitializePopup()
        {
            this.SuspendLayout();
            this.upperPanel = new Panel("game_over_text_panel", string.Empty, new Size(WIDTH, UPPER_PANEL_HEIGHT));
            this.Controls.Add(this.upperPanel);

            this.upperLeftPanel = new Panel("game_over_left_panel", string.Empty, new Size(UPPER_LEFT_WIDTH, UPPER_PANEL_HEIGHT));
            this.upperPanel.Controls.Add(this.upperLeftPanel);

            // Left is the panel width minus 64, which gives 36 in the 100-wide left panel.
            BaseTexturedControl iconControl = new BaseTexturedControl("game_over_icon", this.wonGame ? "Balance_Trophy" : "Balance_Flash")
            {
                TextSchemeName = "mediumWhiteFont",
                Left = this.upperLeftPanel.Width - 64,
                Size = Constants.ICON_SIZE
            };

            this.upperLeftPanel.Controls.Add(iconControl);

            // The right panel starts at x = 100 and takes the remaining 410 pixels, so the two
            // panels together fill the 510 width.
            this.upperRightPanel = new Panel("game_over_right_panel", string.Empty, new Size(WIDTH - UPPER_LEFT_WIDTH, UPPER_PANEL_HEIGHT), new Position(UPPER_LEFT_WIDTH, 0));
            this.upperPanel.Controls.Add(this.upperRightPanel);

            // The header takes the top half of the right panel, 50 of its 100 pixels. The text
            // label below reuses this size and starts at the header's bottom.
            this.header = new Label(Name + "_header", new Size(this.upperRightPanel.Width, this.upperRightPanel.Height / 2))
            {
                Text = GuiMgr.Loc["game_over_statistic"]
            };
            this.upperRightPanel.Controls.Add(this.header);

            Label text = new Label(Name + "_text", this.header.Size)
            {
                Top = this.header.Bottom,
                TextSchemeName = "bigWhiteFont",
                Text = GoalStatsChart.GetBackgroundText()
            };

            this.upperRightPanel.Controls.Add(text);

            InitializeChart();

            this.ResumeLayout();
        }

        private void InitializeChart()
        {
            chart = new GoalStatsChart(GameSettings.Instance.GoalOfGame.GoalType, false);
            chart.SetUpCharts();
            chart.Refresh();

            chartControl = chart.GetControl();
            // y = 100 equals UPPER_PANEL_HEIGHT, so the chart sits directly under the upper band.
            chartControl.Position = new Position(20, 100);

            Controls.Add(chartControl);
        }

        protected override void Dispose(bool disposing)
        {
            // The chart is created by InitializePopup, which CreatePopup runs for every popup it
            // makes.
            chart.Dispose();
            base.Dispose(disposing);
        }
    }
}
