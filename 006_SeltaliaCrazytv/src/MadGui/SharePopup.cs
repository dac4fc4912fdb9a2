/*
 * Builds a popup that lists every station's market share for the previous work day, read from the
 * game's global state. CreatePopup constructs the popup at a fixed size and then runs
 * InitializePopup, which adds the centre grid, a top bar with a localised title and close button,
 * and a plain bottom bar. The grid has a header row plus one row per station: the localised
 * station name on the left and the formatted share on the right. Nothing is refreshed afterwards,
 * so the figures reflect the game state at creation time.
 */
using Seltalia.Crazytv.GameState;
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Layout;

namespace Seltalia.Crazytv.MadGui
{
    public class SharePopup : Popup
    {
        private static readonly Padding TEXTPANEL_PADDING = new Padding(10);
        /// <summary>
        /// Content width of 215 plus the horizontal padding of the popup frame and of the text
        /// grid, so the grid's inner area stays 215 wide whatever the paddings are.
        /// </summary>
        private static readonly int WIDTH = 215+Popup.PADDING.Horizontal + TEXTPANEL_PADDING.Horizontal;
        /// <summary>
        /// 13 rows of 24 pixels, plus vertical paddings. Static initialisers run in textual order,
        /// so TEXTPANEL_PADDING is declared above WIDTH and HEIGHT.
        /// </summary>
        private static readonly int HEIGHT = 24*13+Popup.PADDING.Vertical + TEXTPANEL_PADDING.Vertical;
        /// <summary>
        /// Fixed size handed to the constructor by CreatePopup; the popup is not sized from its
        /// contents.
        /// </summary>
        private static readonly Size SIZE = new Size(WIDTH,HEIGHT);

        private const int TEXTPANEL_HEIGHT = 24;

        private const int TEXTPANEL_PADDING_ALL = 10;
        private const int TEXT_FIELDS = 9;
        
        /*
         * creates a popup and calls initpopup
         */
        public static SharePopup CreatePopup(string name)
        {
            // The constructor does not build any controls, so InitializePopup must run before the
            // popup is shown; this factory does both in order.
            SharePopup popup = new SharePopup(name, OPAQUE_MATERIAL, SIZE);
            popup.InitializePopup();
            return popup;
        }

        /*
         * constructor, not use public!
         */
        public SharePopup(String name, string material, Size size) : base(name, material, size)
        {
        }

        /**
         * Overrides initialize-method of base-class, adds up and down menubar and body
        */
        protected override void InitializePopup()
        {
            // Layout is suspended while the three children are added and resumed once at the end,
            // so docking is worked out with all of them present.
            SuspendLayout();
            InitCenterPanel();
            InitMenubarUp();
            InitMenubarDown();
            ResumeLayout();
            
        }


        /*
         * creates the up menubar with title and close button
         */
        protected void InitMenubarUp()
        {
            // Bar docked to the top of the popup; the title label and close button are added while
            // the bar's own layout is suspended.
            Panel menubarUp = LayoutUtils.CreateMenubar(Name, DockStyle.Top, true);
            menubarUp.SuspendLayout();

            Label title = new Label(Name + "_menuBarUp_Title", Constants.MENUBAR_SIZE)
            {
                TextSchemeName = "bigBlueFont",
                TextElement =
                {
                    Alignment = TextAlignment.BottomCenter
                },
                Margin = Constants.MENUBAR_TEXT_MARGIN,
                Dock = DockStyle.FillHorizontally
            };

            menubarUp.Controls.Add(title);

            // Title text comes from the localisation table under the share-button key.
            title.Text = GuiMgr.Loc["stats_button_share"];

            //Anbringen des Close-Buttons
            Button closeButton = LayoutUtils.CreateCloseButton(this);
            // The close button is created bound to this popup and sits in the same bar as the
            // title.
            menubarUp.Controls.Add(closeButton);

            menubarUp.ResumeLayout();
            Controls.Add(menubarUp);
        }

        /*
         * creates the bottom menubar
         */
        protected void InitMenubarDown()
        {
            // Bottom bar is added empty and only frames the popup.
            Panel menubarDown = LayoutUtils.CreateMenubar(Name, DockStyle.Bottom, true);

            Controls.Add(menubarDown);
        }

        /*
         * creates panel with share-information
         */
        protected void InitCenterPanel()
        {
            // Two-column grid: column 0 holds station names and column 1 holds the values, with
            // TEXT_FIELDS rows.
            TableLayoutPanel textPanel = new TableLayoutPanel(Name + "_gridPanel")
                                             {
                                                 Padding = TEXTPANEL_PADDING,
                                                 Dock = DockStyle.FillHorizontally,
                                                 RowCount = TEXT_FIELDS,
                                                 ColumnCount = 2,
                                             };
            // Columns split the width 60/40 between names and values.
            textPanel.ColumnStyles.Add(new TableLayoutStyle(SizeType.Percent, 0.6f));
            textPanel.ColumnStyles.Add(new TableLayoutStyle(SizeType.Percent, 0.4f));

            int i;
            for (i = 0; i < textPanel.RowCount; i++)
            {
                // Every row has the same absolute height of TEXTPANEL_HEIGHT (24), the same row
                // height used in HEIGHT.
                textPanel.RowStyles.Add(new TableLayoutStyle(SizeType.Absolute, TEXTPANEL_HEIGHT));
            }

            Label forName = new Label(Name + "_yesterday")
            {
                Dock = DockStyle.FillHorizontally,
                TextSchemeName = "mediumWhiteFont",
                Text = GuiMgr.Loc["yesterday"],
            };
            // Header goes in the value column of row 0, leaving the name column of that row empty.
            textPanel.AddControl(forName, column: 1, row: 0);

            // Station rows start at row 1, below the header, and this counter also makes each
            // label name unique.
            int labelIdIndex = 1;

            //loop all stations and add 2 labels to TextPanel for name and stats
            int today = Game.Instance.Time.WorkDay;
            // Stations are listed in the order Game.Instance.Stations yields them, one grid row
            // each.
            foreach (Station station in Game.Instance.Stations)
            {
                Label nameLabel = new Label(Name + "_player" + labelIdIndex)
                                   {
                                       Dock = DockStyle.FillHorizontally,
                                       TextSchemeName = "mediumWhiteFont",
                                       Text = GuiMgr.Loc[station.NameId],
                                   };
                textPanel.AddControl(nameLabel, column:0,row: labelIdIndex);

                // Reads the share at index WorkDay - 1: on work day 5 this is MarketShare[4]; on
                // work day 1 a dash is shown, so the array is not read at all.
                Label valueLabel = new Label(Name + "_yesterdayShare" + labelIdIndex)
                                   {
                                       Dock = DockStyle.FillHorizontally,
                                       TextSchemeName = "mediumWhiteFont",
                                       TextElement = {Alignment = TextAlignment.RightCenter},
                                       Text = today==1 ? "-": NumberUtils.FormatPercentage(station.Stats.MarketShare[today-1])
                                   };
                textPanel.AddControl(valueLabel, column:1,row: labelIdIndex);

                labelIdIndex++;
            }

            // The grid is added before the menubars, matching the order used in InitializePopup.
            Controls.Add(textPanel);
        }
    }

}
