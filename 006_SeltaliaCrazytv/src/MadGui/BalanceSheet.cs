/*
 * Builds and fills a balance-sheet help window for the local player's station. It has a top area
 * that switches between a goal chart and a 4×9 audience grid, a two-column text area with money,
 * share and contract figures, and a bottom strip with the award and forbidden telecast icons, a
 * daily-event icon and a next-day calendar. The constructor and the Initialize methods only create
 * the controls and store them in fields. FillWithData then writes a given day's statistics into
 * those fields and chooses which top view is visible. Dispose detaches the tooltip overlays and
 * releases the chart.
 */
using System;
using System.Collections.Generic;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Miyagi.Layout;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.MadGui.Chart;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Window whose control tree is built once in the constructor and refreshed in place by
    /// FillWithData. IsPublicVersion decides which contract labels exist, so it has to keep the
    /// value it had at construction.
    /// </summary>
    public class BalanceSheet : HelpWindow
    {
        //Constants
        //**********

        private const int MIN_WIDTH = 640;
        private const int MIN_HEIGHT = 768;
        /// <summary>
        /// Same 640×768 as MIN_WIDTH and MIN_HEIGHT, passed to the base window as its size.
        /// </summary>
        private static readonly Size MIN_SIZE = new Size(640, 768);
        /// <summary>
        /// 576×256 is exactly the audience grid: 9 columns × 64 px = 576 and 4 rows × 64 px = 256.
        /// </summary>
        public static readonly Size TOP_PANEL_SIZE = new Size(576, 256);
        #region Audience grid constants

        private const int SHARELABEL_WIDTH = 32;
        private const int SHARELABEL_XOFFSET = 16;
        private const int SHARELABEL_YOFFSET = 13;
        private static readonly Size SHARELABEL_SIZE = new Size(32, Constants.BIGFONT_HEIGHT);
        private static readonly Position SHARELABEL_POSITION = new Position(16, 13);

        private const int TENDENCYLABEL_WIDTH = 46;
        private const int TENDENCYLABEL_XOFFSET = 9;
        /// <summary>
        /// Puts the tendency label 5 px below the bottom of the share label, which starts at y 13
        /// and is BIGFONT_HEIGHT tall.
        /// </summary>
        private static readonly int TENDENCYLABEL_YOFFSET = 13 + SHARELABEL_SIZE.Height + 5;
        private static readonly Position TENDENCYLABEL_POSITION = new Position(9, TENDENCYLABEL_YOFFSET);
        #endregion

        #region income panel constants
        /// <summary>
        /// Padding values here are left, top, right, bottom, as the matching named constants show.
        /// This gives 12 px above and below the text area.
        /// </summary>
        private static readonly Padding TEXTPANEL_MARGIN = new Padding(0, 12, 0, 12);
        /// <summary>
        /// 10 px above and below each text block, so CreateTextPanel adds 20 px to the summed label
        /// heights.
        /// </summary>
        private static readonly Padding SINGLETEXTPANEL_PADDING = new Padding(0, 10, 0, 10);
        private static readonly Padding CALENDARPANEL_LEGEND_MARGIN = new Padding(0, 0, 5, 2);

        #endregion

        #region Telecast group constants
        public static readonly Size TELECASTGROUP_SIZE = new Size(128, 64);
        #endregion

        //Fields
        //*********
        #region audience grid fields
        private Panel topPanel;
        private BaseControl chartControl;
        private Button statsSwitchButton;
        private TableLayoutPanel audienceGridPanel;
        private BaseTexturedControl trendIcon;
        /// <summary>
        /// Filled in column order by AddNumbersToGrid, so entry k sits in grid column k+1 and is
        /// read back as the label for the AudienceCategory whose value is k.
        /// </summary>
        private List<Label> share_labels;
        private List<RealTendencyLabel> tendency_labels;
        private BaseTexturedControl heartIcon;
        /// <summary>
        /// Heart logo placeholders for grid row 2, indexed by audience category like share_labels.
        /// Their material is set per day to the logo of the station loving that category.
        /// </summary>
        private List<BaseTexturedControl> heart_logos;

        private BaseTexturedControl hateIcon;
        /// <summary>
        /// Flash logo placeholders for grid row 3, indexed like heart_logos and filled from the
        /// hating stations.
        /// </summary>
        private List<BaseTexturedControl> flash_logos;
        #endregion

        #region income panel fields
        private Panel textAreaPanel;
        private Panel startMoneyPanel;
        private DescValueLabel startMoneyLabel;
        private Panel incomePanel;
        private DescValueLabel adIncomeLabel;
        private DescValueLabel showsIncomeLabel;
        private DescValueLabel interestLabel;
        private Panel costsPanel;
        private DescValueLabel personalCostsLabel;
        private DescValueLabel constructionCostsLabel;
        private DescValueLabel creditCostsLabel;
        private DescValueLabel penaltyCostsLabel;
        private DescValueLabel formatCostsLabel;
        private DescValueLabel researchCostsLabel;
        private DescValueLabel sabotageCostsLabel;
        private DescValueLabel otherCostsLabel;
        private Panel endMoneyPanel;
        private DescTendencyLabel changedMoneyLabel;
        private DescValueLabel endMoneyLabel;
        private Label calendarLegendLabel;
        private Calendar calendar;
        private Panel sharePanel;
        private DescValueLabel viewersLabel;
        private DescValueLabel totalShareLabel;
        private DescIconLabel focusGroupLabel;
        private Panel contractsPanel;
        private DescValueLabel acceptedAdsLabel;
        private DescValueLabel completedAdsLabel;
        private DescValueLabel failedAdsLabel;
        private DescValueLabel gezLabel;
        #endregion

        #region telecast groups field
        private Panel lowerPanel;
        private BaseTexturedControl forbiddenIcon;
        /// <summary>
        /// Holds exactly one icon (TELECASTGROUP_COLUMNCOUNT - 1). FillWithData and Dispose rely on
        /// index 0.
        /// </summary>
        private List<BaseTexturedControl> liked_telecasts;
        private BaseTexturedControl awardIcon;
        private List<BaseTexturedControl> disliked_telecasts;
        #endregion

        #region DailyEvents fields

        /// <summary>
        /// Second calendar from InitializeCalendarPanel, always set one day after the balance
        /// calendar.
        /// </summary>
        private Calendar nextDayCalendar;
        private Label nextDayLabel;
        private Panel dailyEventPanel;

        private BaseTexturedControl dailyEventIcon;

        private DailyEventOverlay dailyEventOverlay;
        #endregion
        /// <summary>
        /// Recreated on every RefreshChart; the previous instance is disposed first.
        /// </summary>
        private GoalStatsChart chart;
        /// <summary>
        /// Chooses the regulator-income label over the three ad-contract labels. Only the chosen
        /// set is created, so changing this after construction leaves the other branch working on
        /// null labels.
        /// </summary>
        public bool IsPublicVersion;

        public BalanceSheet(string name, bool isPublicVersion)
			: base(name, "Help_Opaque", MIN_SIZE)
		{
            // Must be set before InitializeTextPanel runs, because InitializeLabels and
            // InitializeTextPanel branch on it.
            IsPublicVersion = isPublicVersion;

            // Layout is held until every panel is built and added, then resumed once at the end.
            SuspendLayout();
			// Adds 12 px on the right and bottom on top of whatever padding the base window
			// already has.
			Padding += new Padding(0, 0, EXTRARIGHTPADDING, EXTRABOTTOMPADDING);

		    // Zero-width, 24 px high strip docked to the top that only carries the close button on
		    // its right edge.
		    Panel topRightFiller = new Panel(name + "_EmptyPanel", string.Empty, new Size(0, 24))
		                               {
		                                   Dock = DockStyle.Top
		                               };
            Button exitButton = CreateCloseButton(this);
            exitButton.Dock = DockStyle.Right;
            topRightFiller.Controls.Add(exitButton);

            this.topPanel = new Panel(Name + "_TopPanel", string.Empty, TOP_PANEL_SIZE)
			{
               Dock = DockStyle.Top, MinSize = TOP_PANEL_SIZE
			};

            // 576×64 strip docked to the bottom. InitializeTelecastGroups and
            // InitializeDailyEvents add their icons into it, so it must exist before they run.
            this.lowerPanel = new Panel(Name + "_TelecastGroupsPanel", string.Empty, new Size(TOP_PANEL_WIDTH, TELECASTGROUP_HEIGHT))
			{
				Dock = DockStyle.Bottom
			};

            // Order matters: topPanel must exist for the chart and the grid, InitializeTextPanel
            // uses IsPublicVersion, and the telecast and daily-event code writes into lowerPanel.
            InitializeChartBoard();
            InitializeAudienceGrid();
            InitializeTextPanel();
			InitializeTelecastGroups();
            InitializeDailyEvents();

            // The panels are added only after they are fully built. The top, bottom and fill
            // docking styles set earlier decide where each one ends up.
            Controls.Add(textAreaPanel);
			Controls.Add(topPanel);
            Controls.Add(topRightFiller);
            Controls.Add(dailyEventPanel);
			Controls.Add(lowerPanel);
			ResumeLayout();
		}

        private void InitializeChartBoard()
	    {
            // Delegates to RefreshChart. On this first call chart is still null, so there is
            // nothing to dispose.
            RefreshChart();             
	    }

        /// <summary>
        /// Rebuilds the goal chart from scratch: it disposes the old GoalStatsChart, removes its
        /// control from topPanel, builds a new chart for the current game goal, and re-adds the new
        /// control at x 58 with a centred background caption.
        /// </summary>
        private void RefreshChart()
	    {
	        if (chart != null)
	        {
	            chart.Dispose();
	        }
            chart = new GoalStatsChart(GameSettings.Instance.GoalOfGame.GoalType, true);
            // Detaches the previous chart control before chartControl is overwritten. Without
            // this, the old control would stay in topPanel under the new one.
            if (topPanel.Controls.Contains(chartControl))
	        {
	            topPanel.Controls.Remove(chartControl);
	        }
	        chart.SetUpCharts();
            chart.Refresh();

	        chartControl = chart.GetControl();
            chartControl.Position = new Position(58, 0);
            // Caption docked to fill the chart control, showing GoalStatsChart's background text
            // centred in the big white font.
            Label backGroundLabel = new Label(Name + "_text", Size)
	        {
                Dock = DockStyle.Fill, TextSchemeName = "bigWhiteFont",
                TextElement = {Alignment = TextAlignment.MiddleCenter},
                Text = GoalStatsChart.GetBackgroundText()
	        };
	        chartControl.Controls.Add(backGroundLabel);
            topPanel.Controls.Add(chartControl);
	    }

	    /// <summary>
	    /// Lays out a 4×9 grid of 64 px cells. Row 0 holds one audience icon per category in
	    /// columns 1–8. Rows 1–3 hold a row legend icon in column 0, then share and tendency
	    /// numbers, heart logos and flash logos in columns 1–8.
	    /// </summary>
	    private void InitializeAudienceGrid()
		{
			audienceGridPanel = new TableLayoutPanel(Name + "_AudienceGridPanel", string.Empty, TOP_PANEL_SIZE)
								{
									Dock = DockStyle.Top,
                                    MinSize = TOP_PANEL_SIZE, RowCount = AUDIENCEGRID_ROWCOUNT, ColumnCount = AUDIENCEGRID_COLUMNCOUNT 
								};
			for (int i = 0; i < audienceGridPanel.RowCount; i++)
			{
                // Every row and column is a fixed 64 px, which is what makes the grid fill
                // TOP_PANEL_SIZE exactly.
                audienceGridPanel.RowStyles.Add(new TableLayoutStyle(SizeType.Absolute, 64f));
			}
			for (int i = 0; i < audienceGridPanel.ColumnCount; i++)
			{
                audienceGridPanel.ColumnStyles.Add(new TableLayoutStyle(SizeType.Absolute, 64f));
			}
            // Category i goes to column i+1, so column 0 of row 0 stays empty above the legend
            // icons. This and the later index lookups assume the categories before MassMarket
            // number 0 to 7.
            for (int i = 0; i < (int)AudienceCategory.MassMarket; i++)
            {
                BigSingleAudiencePanel iconPanel = new BigSingleAudiencePanel(audienceGridPanel.Name + "_AudienceIcon" + i);
                iconPanel[0] = (AudienceCategory)i;
                audienceGridPanel.AddControl(iconPanel, 0, i + 1);

            }
            // One material per data row, in row order: chart for row 1, heart for row 2, flash for
            // row 3. Index row-1 selects it.
            string[] infoIconNames = new[] {BALANCE_CHART_MATERIAL, BALANCE_HEART_MATERIAL, BALANCE_FLASH_MATERIAL};
		    BaseTexturedControl[] infoIcons = new BaseTexturedControl[3];
			share_labels = new List<Label>((int)AudienceCategory.MassMarket);
			tendency_labels = new List<RealTendencyLabel>((int)AudienceCategory.MassMarket);
			heart_logos = new List<BaseTexturedControl>((int)AudienceCategory.MassMarket);
			flash_logos = new List<BaseTexturedControl>((int)AudienceCategory.MassMarket);
			// Rows 1–3 get a grid box in every column. The column-0 box carries the row legend;
			// the others get that row's content in left-to-right order.
			for (int row = 1; row < audienceGridPanel.RowCount; row++)
			{
				for (int col = 0; col < audienceGridPanel.ColumnCount; col++)
				{
					BaseTexturedControl gridIcon = CreateGridIcon(row, col);
					audienceGridPanel.AddControl(gridIcon, row, col);
					if (col == 0) //Add corresponding logo
					{
					    infoIcons[row - 1] = AddLogoToGrid(gridIcon, infoIconNames[row - 1]);
					}
                    else
                    {
                        if (row == 1) //add numbers
                        {
                            AddNumbersToGrid(gridIcon);
                        }
                        else if (row == 2)
                        {
                            // Placeholder logo with no material; FillWithData sets the station
                            // logo later.
                            heart_logos.Add(AddLogoToGrid(gridIcon, string.Empty));
                        }
                        else
                        {
                            flash_logos.Add(AddLogoToGrid(gridIcon, string.Empty));
                        }
                    }
                    
				}
			}
		    // The three column-0 logos become the row legend icons and get their description
		    // tooltips.
		    trendIcon = infoIcons[0];
		    heartIcon = infoIcons[1];
		    hateIcon = infoIcons[2];

		    OverlayUtils.SetDescriptionOverlay(trendIcon, "overlay_balance_trend");
		    OverlayUtils.SetDescriptionOverlay(heartIcon, "overlay_balance_heart");
		    OverlayUtils.SetDescriptionOverlay(hateIcon, "overlay_balance_hate");
            

		    // Starts with the right arrow because the grid is the initially visible view and the
		    // arrow leads to the chart.
		    statsSwitchButton = new Button("stats_switch_button", "Arrow_Right", Constants.ICON_SIZE);
            statsSwitchButton.MouseClick += new EventHandler<MouseEventArgs>(statsSwitchButton_MouseClick);
			topPanel.Controls.Add(audienceGridPanel);
            topPanel.Controls.Add(statsSwitchButton);
		}

        private const int EXTRARIGHTPADDING = 12;
        private const int EXTRABOTTOMPADDING = 12;
        private const int AUDIENCEGRID_COLUMNCOUNT = 9;
        private const int AUDIENCEGRID_ROWCOUNT = 4;

        /// <summary>
        /// Toggles between the audience grid and the goal chart. The arrow points left while the
        /// chart is shown and right while the grid is shown.
        /// </summary>
        private void statsSwitchButton_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks with any button other than the input manager's grabbing button are ignored.
            if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
            {
                return;
            }
            if (chartControl.Visible)
            {
                chartControl.Visible = false;
                audienceGridPanel.Visible = true;
                statsSwitchButton.MaterialSchemeName = "Arrow_Right";
            }
            else
            {
                // The chart is rebuilt before it is shown, so it reflects the statistics at the
                // time of the click rather than at the last refresh.
                RefreshChart();
                chartControl.Visible = true;
                audienceGridPanel.Visible = false;
                statsSwitchButton.MaterialSchemeName = "Arrow_Left";
            }
        }

        public const int TOP_PANEL_HEIGHT = 256;
        public const int TOP_PANEL_WIDTH = 576;

        /// <summary>
        /// Builds the text area as a left money column and a right share column, each 280 px wide.
        /// In each column a bottom-docked panel stacks bordered text blocks top to bottom and takes
        /// their total height.
        /// </summary>
        private void InitializeTextPanel()
		{
			textAreaPanel = new Panel(Name + "_TextAreaPanel", string.Empty)
							{
								Dock = DockStyle.Fill, Margin = TEXTPANEL_MARGIN
							};
			textAreaPanel.SuspendLayout();
			
			// The labels must be created first; CreateTextPanel receives them as arguments and
			// would otherwise get null fields.
			InitializeLabels(textAreaPanel.Name);
			#region create Money panel
			Panel leftPanel = new Panel(textAreaPanel.Name + "_leftPanel", string.Empty,
                                        new Size(TEXTPANEL_WIDTH, 0)){Dock = DockStyle.Left};

            Panel bottomMoneyPanel = new Panel(leftPanel.Name + "_bottomText", string.Empty,
                                                                new Size(TEXTPANEL_WIDTH, 0))
                                                    {Dock = DockStyle.Bottom};

			// Running y offset. Each block is placed at it, then the offset grows by that block's
			// height.
			Position currentPosition = Position.Zero;

            startMoneyPanel = CreateTextPanel(textAreaPanel.Name + "_StartMoney", true, startMoneyLabel);
			startMoneyPanel.Position = currentPosition;
			currentPosition.Offset(0, startMoneyPanel.Height);

			incomePanel = CreateTextPanel(textAreaPanel.Name + "_income", true,
										  adIncomeLabel, showsIncomeLabel, interestLabel);
			incomePanel.Position = currentPosition;
			currentPosition.Offset(0, incomePanel.Height);

			costsPanel = CreateTextPanel(textAreaPanel.Name + "_costs", true,
				personalCostsLabel, constructionCostsLabel, creditCostsLabel, penaltyCostsLabel,
				formatCostsLabel, researchCostsLabel, sabotageCostsLabel, otherCostsLabel); 
			costsPanel.Position = currentPosition;
			currentPosition.Offset(0, costsPanel.Height);

			// Last money block has no border, unlike the three above it.
			endMoneyPanel = CreateTextPanel(textAreaPanel.Name + "_endMoney", false, changedMoneyLabel, endMoneyLabel);
			endMoneyPanel.Position = currentPosition;
			currentPosition.Offset(0, endMoneyPanel.Height);
			
            bottomMoneyPanel.Controls.Add(startMoneyPanel);
            bottomMoneyPanel.Controls.Add(incomePanel);
            bottomMoneyPanel.Controls.Add(costsPanel);
            bottomMoneyPanel.Controls.Add(endMoneyPanel);
            // The container's height is the final offset, the sum of the four block heights.
            bottomMoneyPanel.Height = currentPosition.Y;
            leftPanel.Controls.Add(bottomMoneyPanel);
				                           #endregion

			#region create Share and Calendar  panels
			Panel rightPanel = new Panel(textAreaPanel.Name + "_rightPanel", string.Empty,
                                         new Size(TEXTPANEL_WIDTH, 0))
                                   {Dock = DockStyle.Right};

            // Calendar header docked at the top of the right column. It fills the
            // calendarLegendLabel and calendar fields through the out arguments.
            Panel calendarPanel = InitializeCalendarPanel(rightPanel.Name, out calendarLegendLabel, out calendar);
            Panel bottomSharePanel = new Panel(rightPanel.Name + "_bottomText", string.Empty,
                                                                new Size(TEXTPANEL_WIDTH, 0))
                                                    {Dock = DockStyle.Bottom};

			currentPosition = Position.Zero;
			sharePanel = CreateTextPanel(textAreaPanel.Name + "_sharePanel", true, viewersLabel, totalShareLabel, focusGroupLabel);
			sharePanel.Position = currentPosition;
			currentPosition.Offset(0, sharePanel.Height);
            // Public version shows only the regulator income. Otherwise the accepted, completed
            // and failed ad counts are shown; these are the labels InitializeLabels created for
            // that mode.
            if (IsPublicVersion)
            {
                contractsPanel = CreateTextPanel(textAreaPanel.Name + "_contractsPanel", false, gezLabel);
            }
            else
            {
                contractsPanel = CreateTextPanel(textAreaPanel.Name + "_adContractsPanel", false, acceptedAdsLabel, completedAdsLabel, failedAdsLabel);
            }
			contractsPanel.Position = currentPosition;
			currentPosition.Offset(0, contractsPanel.Height); 

            bottomSharePanel.Controls.Add(sharePanel);
            bottomSharePanel.Controls.Add(contractsPanel);
            bottomSharePanel.Height = currentPosition.Y;
            rightPanel.Controls.Add(calendarPanel);
            rightPanel.Controls.Add(bottomSharePanel);
			#endregion

		    textAreaPanel.Controls.Add(leftPanel);
		    textAreaPanel.Controls.Add(rightPanel);

		    textAreaPanel.ResumeLayout();
		}

		/// <summary>
		/// Creates every figure label at 280 px total width with an 82 px value area, and takes
		/// each description from the localization table. Only one of the two contract label sets is
		/// created, chosen by IsPublicVersion.
		/// </summary>
		private void InitializeLabels(string baseName)
		{
			#region create money labels
            ILocalization loc = GuiManager.Singleton.Loc;

            startMoneyLabel = new DescValueLabel(baseName + "_startMoneyLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                  {
                                      Description = loc["balance_start_money"]
                                  };
            adIncomeLabel = new DescValueLabel(baseName + "_adIncomeLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                {
                                    Description = loc["balance_ad_income"]
                                };
            showsIncomeLabel = new DescValueLabel(baseName + "_showsIncomeLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                   {
                                       Description = loc["balance_shows_income"]
                                   };
            interestLabel = new DescValueLabel(baseName + "_interestLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                {
                                    Description = loc["balance_interest"]
                                };

            personalCostsLabel = new DescValueLabel(baseName + "_personalCostsLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                     {
                                         Description = loc["balance_personnel_cost"]
                                     };
            constructionCostsLabel = new DescValueLabel(baseName + "_constructionCostsLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                         {
                                             Description = loc["balance_construction_cost"]
                                         };
            creditCostsLabel = new DescValueLabel(baseName + "_creditCostsLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                   {
                                       Description = loc["balance_credit_cost"]
                                   };
            penaltyCostsLabel = new DescValueLabel(baseName + "_penaltyCostsLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                    {
                                        Description = loc["balance_penalty_cost"]
                                    };
            formatCostsLabel = new DescValueLabel(baseName + "_formatCostsLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                   {
                                       Description = loc["balance_format_cost"]
                                   };
            researchCostsLabel = new DescValueLabel(baseName + "_researchCostsLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                     {
                                         Description = loc["balance_research_cost"]
                                     };
            sabotageCostsLabel = new DescValueLabel(baseName + "_sabotageCostsLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                     {
                                         Description = loc["balance_sabotage_cost"]
                                     };
            otherCostsLabel = new DescValueLabel(baseName + "_otherCostsLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                  {
                                      Description = loc["balance_other_cost"]
                                  };

            changedMoneyLabel = new DescTendencyLabel(baseName + "_changedMoneyLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                    {
                                        Description = loc["balance_changed_money"]
                                    };
            endMoneyLabel = new DescValueLabel(baseName + "_endMoneyLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                {
                                    Description = loc["balance_end_money"]
                                };
            #endregion
			#region create share calendar labels

            viewersLabel = new DescValueLabel(baseName + "_viewersLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                               {
                                   Description = loc["balance_viewers"]
                               };
            // Marked as a percentage so the number is shown as a share rather than a plain count.
            totalShareLabel = new DescValueLabel(baseName + "_totalShareLabel", TEXTPANEL_WIDTH, TEXTPANEL_QUANTITY_WIDTH)
                                  {
                                      Description = loc["balance_total_share"], IsPercentageValue = true
                                  };
            // Shows an icon of the most important audience in place of a number, sized like a
            // small icon.
            focusGroupLabel = new DescIconLabel(baseName + "_focusGroupLabel", TEXTPANEL_WIDTH,
                                                            Constants.SMALLICON_SIZE)
                                  {
                                      Description = loc["balance_focus_group"]
                                  };

            if (IsPublicVersion)
            {
                gezLabel = new DescValueLabel(baseName + "_gezLabel", TEXTPANEL_WIDTH,
                                                           TEXTPANEL_QUANTITY_WIDTH)
                                 {
                                     Description = loc["balance_public_regulator"]
                                 };
            }
            else
            {
                acceptedAdsLabel = new DescValueLabel(baseName + "_acceptedAdsLabel", TEXTPANEL_WIDTH,
                                                                   TEXTPANEL_QUANTITY_WIDTH)
                                       {
                                           Description = loc["balance_accepted_ads"]
                                       };
                completedAdsLabel = new DescValueLabel(baseName + "_completedAdsLabel", TEXTPANEL_WIDTH,
                                                                    TEXTPANEL_QUANTITY_WIDTH)
                                        {
                                            Description = loc["balance_completed_ads"]
                                        };
                failedAdsLabel = new DescValueLabel(baseName + "_failedAdsLabel", TEXTPANEL_WIDTH,
                                                                TEXTPANEL_QUANTITY_WIDTH)
                                     {
                                         Description = loc["balance_failed_ads"]
                                     };
            }
		    #endregion
		}

        private const int CALENDARPANEL_LEGEND_RIGHTMARGIN = 5;
        private const int CALENDARPANEL_LEGEND_BOTTOMMARGIN = 2;


        /// <summary>
        /// Builds a 48 px high header with a bottom-left legend text filling the space left of a
        /// right-docked calendar. The out parameters share names with fields, so inside this method
        /// they refer only to whatever the caller passed, and the second caller gets the next-day
        /// pair.
        /// </summary>
        private Panel InitializeCalendarPanel(string baseName, out Label calendarLegendLabel, out Calendar calendar)
		{
            Panel calendarPanel = new Panel(baseName + "_CalendarPanel", string.Empty, new Size(TEXTPANEL_WIDTH, 48))
				                      {
				                          Dock = DockStyle.Top
				                      };
            calendarLegendLabel = new Label(calendarPanel.Name + "_Legend")
						  {
						      Dock = DockStyle.Fill, Margin = CALENDARPANEL_LEGEND_MARGIN, 
                              TextSchemeName = "bigWhiteFont", TextElement = { Alignment = TextAlignment.BottomLeft },
                              Text = GuiMgr.Loc["balance_day"]
						  };

			calendar = new Calendar(calendarPanel.Name + "_Calendar")
			           	{
			           		Dock = DockStyle.Right
			           	}; 
            calendarPanel.Controls.Add(calendarLegendLabel);
            calendarPanel.Controls.Add(calendar);
			return calendarPanel;
		}

		
		/// <summary>
		/// Adds the forbidden-telecast group at x 256 and the award group at x 448 in the bottom
		/// strip, each with a legend icon and one telecast slot. Both legend icons get description
		/// tooltips.
		/// </summary>
		private void InitializeTelecastGroups()
		{
			Panel dislikedTelecasts = CreateTelecastGroup(lowerPanel.Name + "_Disliked", BALANCE_PROHIBITED_MATERIAL, out disliked_telecasts, out forbiddenIcon);
		    dislikedTelecasts.Position = new Position(TOP_PANEL_HEIGHT, 0);

            Panel likedTelecasts = CreateTelecastGroup(lowerPanel.Name + "_Liked", BALANCE_TROPHY_MATERIAL, out liked_telecasts, out awardIcon);
		    likedTelecasts.Position = new Position(448, 0);

			this.lowerPanel.Controls.Add(dislikedTelecasts);
			this.lowerPanel.Controls.Add(likedTelecasts);

		    OverlayUtils.SetDescriptionOverlay(forbiddenIcon, "overlay_balance_forbidden");
		    OverlayUtils.SetDescriptionOverlay(awardIcon, "overlay_balance_award");
		}


        private void InitializeDailyEvents()
        {
            // Grid box with an exclamation-mark icon on top. Hovering that icon shows the
            // daily-event overlay.
            BaseTexturedControl dailyEventsBigIcon = new BaseTexturedControl(Name + "_DailyEventBG", BALANCE_GRIDBOX_MATERIAL,
                                                    Constants.ICON_SIZE);
		    dailyEventIcon = new BaseTexturedControl(Name + "_DailyEventIcon", "Balance_Exclamation_mark", Constants.ICON_SIZE);
			dailyEventsBigIcon.Controls.Add(dailyEventIcon);

			lowerPanel.Controls.Add(dailyEventsBigIcon);

            dailyEventPanel = new Panel(Name + "_DailyEventsPanel", string.Empty, 
                                        new Size(TELECASTGROUP_PANEL_WIDTH, TELECASTGROUP_HEIGHT))
			{
                Dock = DockStyle.Bottom,
			};

            // Reuses the calendar header builder for the next-day calendar, then replaces the
            // legend text from "balance_day" with the next-day events text.
            Panel calendarPanel = InitializeCalendarPanel(dailyEventPanel.Name + "_Calendar", out nextDayLabel, out nextDayCalendar);
            dailyEventPanel.Controls.Add(calendarPanel);
            
            nextDayLabel.Text = GuiMgr.Loc["nextday_events"];

		    dailyEventOverlay = DailyEventOverlay.CreateOverlay("DailyEventOverlay");

            // The overlay is attached only when the default GUI's tooltip is an OverlayToolTip;
            // with any other tooltip the icon has none.
            OverlayToolTip ott = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            if (ott != null)
                ott.SetSharedToolTip(dailyEventIcon, dailyEventOverlay);
        }

        private const int TELECASTGROUP_COLUMNCOUNT = 2;
        public const int TELECASTGROUP_HEIGHT = 64;
        public const int TELECASTGROUP_WIDTH = 128;
        private const int TELECASTGROUP_PANEL_WIDTH = 288;

		#region Helper Methods
		private BaseTexturedControl CreateGridIcon(int row, int col)
		{
			// Name encodes row and column so every grid cell control gets its own name.
			return CreateGridIcon(audienceGridPanel.Name + "_GridIcon" + row + "_" + col);
		}
		
		private BaseTexturedControl CreateGridIcon(string name)
		{
			BaseTexturedControl gridIcon = new BaseTexturedControl(name, BALANCE_GRIDBOX_MATERIAL, Constants.ICON_SIZE);
			return gridIcon;
		}

		/// <summary>
		/// Adds a logo of the same size as the grid box as its child. An empty material leaves a
		/// blank slot that later code can fill by setting MaterialSchemeName.
		/// </summary>
		private BaseTexturedControl AddLogoToGrid(BaseTexturedControl gridIcon, string logoMaterial)
		{
			BaseTexturedControl logo = new BaseTexturedControl(gridIcon.Name + "_Logo", logoMaterial, gridIcon.Size);
			gridIcon.Controls.Add(logo);
			return logo;
		}

		/// <summary>
		/// Adds a centred share number and, 5 px below it, a tendency label to one grid box. Both
		/// are appended to their lists, so the call order sets their indices.
		/// </summary>
		private void AddNumbersToGrid(BaseTexturedControl gridIcon)
		{
			// create new Labels
			Label shareLabel = new Label(gridIcon.Name + "_ShareLabel", SHARELABEL_SIZE, SHARELABEL_POSITION)
			{
                TextSchemeName = "bigWhiteFont", TextElement = { Alignment = TextAlignment.MiddleCenter }
			};
            RealTendencyLabel tendencyLabel = new RealTendencyLabel(gridIcon.Name + "_TendencyLabel", TENDENCYLABEL_WIDTH, TextAlignment.TopLeft)
			{
                Position = TENDENCYLABEL_POSITION
			};
			
			gridIcon.Controls.Add(shareLabel);
			gridIcon.Controls.Add(tendencyLabel);
			share_labels.Add(shareLabel);
			tendency_labels.Add(tendencyLabel);
		}

		private Panel CreateTelecastGroup(string baseName, string firstLogoMaterial, out List<BaseTexturedControl> telecastIcons, out BaseTexturedControl legendIcon)
		{
            // Fixed 128×64 (min and max are equal) left-to-right flow: the legend box first, then
            // the telecast slots.
            Panel group = new FlowLayoutPanel(baseName + "_TelecastGroup", string.Empty,TELECASTGROUP_SIZE)
                              {
                                  FlowDirection = FlowDirection.LeftToRight, MinSize = TELECASTGROUP_SIZE,
                                  MaxSize = TELECASTGROUP_SIZE
                              };

		    telecastIcons = new List<BaseTexturedControl>(TELECASTGROUP_COLUMNCOUNT);

			BaseTexturedControl icon = CreateGridIcon(group.Name + "_GridIcon");

			legendIcon = AddLogoToGrid(icon, firstLogoMaterial);
			group.Controls.Add(icon);

			// Creates TELECASTGROUP_COLUMNCOUNT - 1 slots, which is one with the current value of
			// 2.
			for (int i = 0; i < TELECASTGROUP_COLUMNCOUNT - 1; i++)
			{
				icon = new BaseTexturedControl(group.Name + "_TelecastLogo" + i, string.Empty, Constants.ICON_SIZE);
				group.Controls.Add(icon);
                telecastIcons.Add(icon);
			}

			return group;
		}

        /// <summary>
        /// Stacks the given labels from y 0 downward and sizes the block to fit. For example, three
        /// labels of height h give a height of 3h + 20 (10 px padding top and bottom) and a width
        /// of 280, since the horizontal padding is 0. With no labels the block is just 20 px high.
        /// </summary>
        private Panel CreateTextPanel(string baseName, bool needsBorder, params Panel[] textLabels)
        {
            Panel panel = new Panel(baseName + "_TextPanel", "ItemPanel") {Padding = SINGLETEXTPANEL_PADDING};
            if (needsBorder)
            {
                panel.Border.Size = ItemPanel.BORDERSIZE;
            }
            panel.SuspendLayout();
            int currentY = 0;
            foreach (Panel label in textLabels)
            {
                label.Position = new Position(0, currentY);
                currentY += label.Height;
                panel.Controls.Add(label);
            }
            panel.Size = new Size(TEXTPANEL_WIDTH + panel.Padding.Horizontal, currentY + panel.Padding.Vertical);
            panel.ResumeLayout();
            return panel;
        }

	    private const int TEXTPANEL_WIDTH = 280;
        private const int TEXTPANEL_VERTICALMARGIN = 12;
        private const int TEXTPANEL_QUANTITY_WIDTH = 82;
        private const int SINGLETEXTPANEL_VERTICALPADDING = 10;

        /// <summary>
        /// Shows or hides the detail figures and both calendar legends at once. Start money, the
        /// calendars and the block frames are not in the list and stay visible.
        /// </summary>
        private void DisplayLabels(bool visible)
        {
            nextDayLabel.Visible =
                calendarLegendLabel.Visible =
                changedMoneyLabel.Visible =
                constructionCostsLabel.Visible =
                contractsPanel.Visible =
                costsPanel.Visible =
                creditCostsLabel.Visible =
                endMoneyLabel.Visible =
                focusGroupLabel.Visible =
                formatCostsLabel.Visible =
                interestLabel.Visible =
                otherCostsLabel.Visible =
                penaltyCostsLabel.Visible =
                personalCostsLabel.Visible =
                researchCostsLabel.Visible =
                sabotageCostsLabel.Visible =
                sharePanel.Visible =
                showsIncomeLabel.Visible =
                totalShareLabel.Visible =
                viewersLabel.Visible = visible;
            // Touches only the label set that exists for the construction-time IsPublicVersion
            // value.
            if (IsPublicVersion)
            {
                gezLabel.Visible = visible;
            }
            else
            {
                acceptedAdsLabel.Visible =
            adIncomeLabel.Visible =
            completedAdsLabel.Visible =
            failedAdsLabel.Visible =
            visible;
            }
        }
		#endregion

        /// <summary>
        /// Tooltip overlays are registered by control and are detached here before the controls are
        /// disposed; the chart goes with them, so its materials do not outlive the sheet.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                chart.Dispose();
                OverlayToolTip.RemoveOverlays(trendIcon, heartIcon, hateIcon, focusGroupLabel, forbiddenIcon, awardIcon);
                // These lists hold the telecast icons that FillWithData gives lazy tooltips.
                OverlayToolTip.RemoveOverlays(liked_telecasts.ToArray());
                OverlayToolTip.RemoveOverlays(disliked_telecasts.ToArray());
            }
            base.Dispose(disposing);

        }
		/// <summary>
		/// Writes one day's figures into the sheet. When firstInit is true, only the current money
		/// is shown as start money, the other figures are hidden, the forbidden slot gets a blank
		/// icon and the grid view is forced. Otherwise every figure is filled and shown.
		/// </summary>
		public void FillWithData(int day, bool firstInit)
		{
            Logging.Info("Showing Balance Sheet for day {0} (current day is {1})", 
                day, Game.Instance.Time.WorkDay);
			Station localStation = Game.Instance.GetLocalPlayer().Station;
			StationStats stats = localStation.Stats;


            if (!firstInit)
            {
                // MassMarket has no grid column and is skipped. Each other category's value is
                // used directly as its index into the four grid lists.
                foreach (AudienceCategory category in Enum.GetValues(typeof(AudienceCategory)))
                {
                    if (category != AudienceCategory.MassMarket)
                    {
                        // A category with no loving station today gets an empty material, which
                        // clears the slot left from an earlier call.
                        heart_logos[(int)category].MaterialSchemeName =
                            Game.Instance.StatsOfToday.LoveStation[category] != null
                                ? Game.Instance.StatsOfToday.LoveStation[category].TV_logo
                                : string.Empty;
                        flash_logos[(int)category].MaterialSchemeName =
                            Game.Instance.StatsOfToday.HateStation[category] != null
                                ? Game.Instance.StatsOfToday.HateStation[category].TV_logo
                                : string.Empty;
                        // Image values and their differences are read for the requested day, not
                        // for the current one.
                        share_labels[(int)category].Text = "" + stats.Image[category][day];
                        tendency_labels[(int)category].Number = stats.ImageDifference[category][day];
                    }
                }
                
                // Money rows come from the station's statistics of today and the end money from
                // its current balance, whatever day is passed.
                startMoneyLabel.Number = stats.StatsOfToday.MoneyAtBeginOfDay;
                adIncomeLabel.Number = stats.StatsOfToday.Income[MoneyIncreaseReason.AdvertisementSigned];
                showsIncomeLabel.Number = stats.StatsOfToday.Income[MoneyIncreaseReason.Gameshow];
                interestLabel.Number = stats.StatsOfToday.Income[MoneyIncreaseReason.InterestYield];

                personalCostsLabel.Number = stats.StatsOfToday.Outgo[MoneyDecreaseReason.PersonellCosts];
                constructionCostsLabel.Number = stats.StatsOfToday.Outgo[MoneyDecreaseReason.BuildingCosts];
                creditCostsLabel.Number = stats.StatsOfToday.Outgo[MoneyDecreaseReason.BankCosts];
                penaltyCostsLabel.Number = stats.StatsOfToday.Outgo[MoneyDecreaseReason.AdvertisementFailed];
                formatCostsLabel.Number = stats.StatsOfToday.Outgo[MoneyDecreaseReason.BuyMedia];
                researchCostsLabel.Number = stats.StatsOfToday.Outgo[MoneyDecreaseReason.Research];
                sabotageCostsLabel.Number = stats.StatsOfToday.Outgo[MoneyDecreaseReason.Sabotage];
                // The "other" row shows only the ForbiddenFormat outgo.
                otherCostsLabel.Number = stats.StatsOfToday.Outgo[MoneyDecreaseReason.ForbiddenFormat];

                changedMoneyLabel.Number = stats.StatsOfToday.MoneyDifference;
                endMoneyLabel.Number = localStation.Money;
                calendar.Day = day;
                // For example, showing day 5 sets the next-day calendar to 6.
                nextDayCalendar.Day = calendar.Day + 1;

                viewersLabel.Number = stats.DayWatchAmount[day];
                totalShareLabel.Number = stats.MarketShare[day];

                // AUDIENCE_MATERIALS is indexed by the audience enum value to pick the focus group
                // icon.
                focusGroupLabel.IconMaterial = Constants.AUDIENCE_MATERIALS[(int)stats.StatsOfToday.MostImportantAudience];
                if (IsPublicVersion)
                {
                    gezLabel.Number = stats.StatsOfToday.GEZIncome;
                }
                else
                {
                    acceptedAdsLabel.Number = stats.StatsOfToday.AdvertisementCount;
                    completedAdsLabel.Number = stats.StatsOfToday.AdvertisementSuccessCount;
                    failedAdsLabel.Number = stats.StatsOfToday.AdvertisementFailCount;
                }
                DisplayLabels(true);
            }
            else
            {
                // On the first showing there is no day to report yet, so the current balance
                // appears as start money and everything else is hidden.
                startMoneyLabel.Number = localStation.Money;
                DisplayLabels(false);
            }

		    // GetMediaMaterial turns the media manager's award and forbidden categories into genre
		    // materials. A null category gives an empty material.
		    liked_telecasts[0].MaterialSchemeName = GetMediaMaterial(Game.Instance.MediaManager.AwardCategory);
            disliked_telecasts[0].MaterialSchemeName = !firstInit
                                     ? GetMediaMaterial(Game.Instance.MediaManager.ForbiddenCategory)
                                     : "Blank_Icon";

            // Tooltips are registered only when the default tooltip is an OverlayToolTip.
            OverlayToolTip ott = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            if (ott != null)
            {      
                // The focus-group tooltip is the overlay that NewsfeedPanel keeps for today's most
                // important audience.
                ott.SetSharedToolTip(focusGroupLabel, NewsfeedPanel.overlays[stats.StatsOfToday.MostImportantAudience]);

                // The lambdas read the icon's material name when they run, not when they are
                // registered. The localized genre name and description are built from that name as
                // it is at that moment.
                Func<Overlay> tmp_genre_overlay = () => SimpleOverlay.CreateOverlay(liked_telecasts[0].Name + "_Overlay",string.Empty,Size.Zero, 
                                Loc.ConstructedLocaleText("overlay_subcategory_{0}_name", liked_telecasts[0].MaterialSchemeName),
                                Loc.ConstructedLocaleText("overlay_subcategory_{0}_description", liked_telecasts[0].MaterialSchemeName));
                ott.SetLazyToolTip(liked_telecasts[0], tmp_genre_overlay);
                Func<Overlay> tmp_genre_overlay2 = () => SimpleOverlay.CreateOverlay(disliked_telecasts[0].Name + "_Overlay", string.Empty, Size.Zero,
                                Loc.ConstructedLocaleText("overlay_subcategory_{0}_name", disliked_telecasts[0].MaterialSchemeName),
                                Loc.ConstructedLocaleText("overlay_subcategory_{0}_description", disliked_telecasts[0].MaterialSchemeName));
                ott.SetLazyToolTip(disliked_telecasts[0], tmp_genre_overlay2);
            }
            // The first showing always starts on the audience grid.
            if (firstInit)
		    {
                chartControl.Visible = false;
            }
            // If the chart is the active view, it is rebuilt so it shows the new data, and the
            // grid is hidden.
            if (chartControl.Visible)
            {
                audienceGridPanel.Hide(false);
                RefreshChart();
            }
            else
            {
                audienceGridPanel.Visible = true;
            }
		    // Refreshes the daily-event overlay's content on every call, including the first.
		    dailyEventOverlay.SetOverlayContent();
		}

        /// <summary>
        /// Maps a media category to the material of its genre by casting the genre to the enum of
        /// its top-level type. Movie, Series and Show are handled; any other type throws, which
        /// makes FillWithData throw as well.
        /// </summary>
        private static string GetMediaMaterial(MediaCategory category)
        {
            if (category == null)
                return string.Empty;
            switch (category.topLevelCategory)
            {
                case TelecastType.Movie:
                    return GameData.Instance.GenreData.GetMaterialName((GenreMovie) category.genre);
                case TelecastType.Series:
                    return GameData.Instance.GenreData.GetMaterialName((GenreSeries) category.genre);
                case TelecastType.Show:
                    return GameData.Instance.GenreData.GetMaterialName((GenreShow) category.genre);
                default:
                    throw new NotImplementedException();
            }           
        }

	}
}
