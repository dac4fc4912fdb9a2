/*
 * Builds an info panel for one advertisement contract with three parts: a header (the advertiser's
 * name, a status line and the target audiences), a grid of four contract figures, and a row
 * showing penalty and earnings. The private constructor copies the ad's numbers into int fields,
 * and CreateOverlay then calls InitializeOverlay, which lays out the panels from those fields. The
 * bottom panel copies column positions from controls the center panel made, so the center panel
 * has to be built first. Each time the overlay is about to show, BeforeDisplay fills the audience
 * slots, rewraps the status text from the target ItemPanel and resizes the header and the overlay
 * to fit.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// The overlay called when clicking on the info button 
    /// on the AdContractButton.
    /// 
    /// It shows general data about the project ad contract
    /// like profit or necessary audiences.
    /// </summary>
    [GameSystem.Network.Network(isNetworked = false)]
    public class AdContractOverlay : DoubleColumnedOverlay
    {
        /// <summary>
        /// Fixed size of the penalty/earnings panel. Its two rows are 25 pixels apart, and the
        /// second row's description label ends at 25 + 5 + 20 = 50, inside the 60-pixel height.
        /// </summary>
        public static readonly Size BOTTOM_PANEL_SIZE = new Size(320, 60);

        #region Constants 

        /// <summary>
        /// Width part of the minimum size. The height is summed from the three panels in
        /// InitializeOverlay and again in FillData.
        /// </summary>
        private const int MIN_WIDTH = 320;

        public const int BOTTOMPANEL_HEIGHT = 60;

        /// <summary>
        /// Amount of center elements to display
        /// </summary>
        private const int CENTERELEMENT_NUMBER = 4;
        /// <summary>
        /// Amount of bottom elements to display
        /// </summary>
        private const int BOTTOMELEMENT_NUMBER = 2;

        /// <summary>
        /// Offset of the description label
        /// when aligned top to the value label
        /// </summary>
        private const int DESCLABEL_YOFFSET = 10;

        /// <summary>
        /// Horizontal distance between the value label
        /// and the icon
        /// </summary>
        private const int VALUELABEL_XOFFSET = 20;

        /// <summary>
        /// Shared size of every text label in both grids. Its 20-pixel height decides where the
        /// center panel ends.
        /// </summary>
        private static readonly Size LABEL_SIZE = new Size(120, 20);

        #endregion

        #region Fields

        /// <summary>
        /// The contract shown. It is read once for the numeric copies, and again in BeforeDisplay
        /// for the audiences and the info event.
        /// </summary>
        private Advertisement ad;
        private Button close_button;

        /// <summary>
        /// Kept as a field because FillData fills its slots and moves it below the resized status
        /// label.
        /// </summary>
        private AudiencePanel audiencePanel;
        /// <summary>
        /// FillData changes its text and height, which pushes every control below it down.
        /// </summary>
        private Miyagi.Controls.Label statusLabel;

        /// <summary>
        /// Parallel arrays with one entry per center row; index i refers to the same row in all
        /// four arrays.
        /// </summary>
        private Label[] descriptionLabelCenter = new Label[CENTERELEMENT_NUMBER];
        private BaseTexturedControl[] centerIcon = new BaseTexturedControl[CENTERELEMENT_NUMBER];
        private Label[] valueLabelCenter = new Label[CENTERELEMENT_NUMBER];
        private Label[] subLabel = new Label[CENTERELEMENT_NUMBER];

        /// <summary>
        /// One entry per bottom row. Bottom row i takes its X positions from center row i.
        /// </summary>
        private Label[] descriptionLabelBottom = new Label[BOTTOMELEMENT_NUMBER];
        private BaseTexturedControl[] bottomIcon = new BaseTexturedControl[BOTTOMELEMENT_NUMBER];
        private Label[] valueLabelBottom = new Label[BOTTOMELEMENT_NUMBER];

        /// <summary>
        /// Values copied from the ad in SetOverlayContent. The panels format them once, when they
        /// are built.
        /// </summary>
        private int viewersPerBreak;
        private int techLevel;
        private int broadcasts;
        private int timeLimit;
        private int profit;
        private int penalty;
        #endregion

        #region Initialization

        /// <summary>
        /// This method initializes a new instance of the <see cref="AdContractOverlay"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="ad">The ad.</param>
        /// <param name="description">The description.</param>
        public static AdContractOverlay CreateOverlay(string name, Advertisement ad, string description)
        {
            // The zero size is replaced by the computed minimum size inside InitializeOverlay.
            AdContractOverlay tmp = new AdContractOverlay(name, ad, Size.Zero);
            tmp.InitializeOverlay();
            return tmp;
        }

        /// <summary>
        /// This method initializes a new instance of the <see cref="AdContractOverlay"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="ad">The ad.</param>
        /// <param name="size">The size.</param>
        private AdContractOverlay(string name, Advertisement ad, Size size)
            : base(name, string.Empty, size)
        {
            this.ad = ad;

            // Runs before InitializeOverlay, because the center and bottom panels read the fields
            // it sets.
            SetOverlayContent();
        }

        protected override void InitializeOverlay()
        {
            // Layout stays suspended until every panel is created and added and the size is set.
            this.SuspendLayout();

            Panel middleArea = new Panel(this.Name + "_mainArea", string.Empty) { Dock = DockStyle.Fill };

            // The header width is 236 minus the panel margins. The close button and the audience
            // panel are placed from its right edge.
            Panel top_panel = this.CreateTopPanel(236 - DoubleColumnedOverlay.PANEL_MARGIN.Horizontal);
            // The center panel is built before the bottom panel, because CreateBottomPanel reads
            // centerIcon and valueLabelCenter positions.
            Panel center_panel = this.CreateCenterPanel();
            Panel bottom_panel = this.CreateBottomPanel();

            middleArea.Controls.Add(center_panel);
            middleArea.Controls.Add(top_panel);
            middleArea.Controls.Add(bottom_panel);

            Panel left_area = this.CreateLeftArea(this.Name, true);

            left_area.Dock = DockStyle.Left;

            // The minimum height is the three stacked panels plus their vertical margins. FillData
            // repeats this sum after the header height changes.
            this.MinSize = new Size(MIN_WIDTH, top_panel.Height + top_panel.Margin.Vertical +
                                               center_panel.Height + center_panel.Margin.Vertical +
                                               bottom_panel.Height + bottom_panel.Margin.Vertical);
            this.Size = this.MinSize;

            this.Controls.Add(middleArea);
            this.Controls.Add(left_area);

            this.ResumeLayout();
        }
        #endregion

        #region Create subpanel

        protected override Miyagi.Controls.Panel CreateTopPanel(int width)
        {
            Panel panel = new Panel(this.Name + "_topPanel", "ItemPanel")
            {
                Dock = DockStyle.Top,
                Border = { Size = ItemPanel.BORDERSIZE },
                Padding = ItemPanel.PADDING,
                Margin = DoubleColumnedOverlay.PANEL_MARGIN
            };

            this.close_button = HelpWindow.CreateCloseButton(this);
            // The close button sits 35 pixels in from the header width, and the name label stops
            // 32 pixels before the button.
            this.close_button.Left = width - 35;

            Label channelNameLabel = new Label(this.Name + "_nameLabel")
            {
                Width = this.close_button.Left - 32,
                TextSchemeName = "bigWhiteFont",
                TextElement = { Alignment = TextAlignment.TOP_CENTER }
            };

            int height;

            // Wraps the localized advertiser name to the label width and returns the wrapped
            // height, so a long name makes the label taller and moves the rows below it down.
            channelNameLabel.Text = MeasuringUtils.ParseDescriptionString(channelNameLabel.TextSchemeName, GuiMgr.Loc[ad.AdvertisingCompany.Id], channelNameLabel.Width, out height);

            channelNameLabel.Height = height;

            this.statusLabel = Overlay.CreateStatusLabel(Name, width);
            this.statusLabel.Top = channelNameLabel.Bottom;

            // Placed 96 pixels in from the right edge, directly below the status line.
            this.audiencePanel = new RegularAudiencePanel(Name + "_audiencePanel")
            {
                Left = width - 96,
                Top = this.statusLabel.Bottom,
            };

            // Spans from the left edge to DESCLABEL_YOFFSET pixels before the audience panel, and
            // shares the panel's top and height.
            Label targetLabel = new Label(this.Name + "_targetLabel")
            {
                Top = this.audiencePanel.Top,
                Size = new Size(this.audiencePanel.Left - DESCLABEL_YOFFSET, this.audiencePanel.Height),
                TextSchemeName = "smallWhiteFont",
                TextElement = { Alignment = TextAlignment.TOP_LEFT },
                Text = GuiMgr.Loc["audiences"]
            };

            panel.Controls.Add(this.close_button);
            panel.Controls.Add(channelNameLabel);
            panel.Controls.Add(this.statusLabel);
            panel.Controls.Add(targetLabel);
            panel.Controls.Add(this.audiencePanel);

            // The audience panel is the lowest control in the header, so the header ends at its
            // bottom plus the padding.
            panel.Height = this.audiencePanel.Bottom + panel.Padding.Vertical;

            return panel;
        }

        protected override Miyagi.Controls.Panel CreateCenterPanel()
        {
            Panel centerPanel = new Panel(this.Name + "_centerPanel", "ItemPanel")
            {
                Dock = DockStyle.Top,
                Border = { Size = ItemPanel.BORDERSIZE },
                Padding = ItemPanel.PADDING,
                Margin = DoubleColumnedOverlay.PANEL_MARGIN
            };

            // These arrays match by index: description key, optional sub line, icon material and
            // value for each row. Only row 0 has a sub line; the other rows get empty text.
            string[] descKeys = { "overlay_adcontract_audience", "overlay_adcontract_techlevel", "overlay_adcontract_adbreaks", "overlay_adcontract_deadline" };
            string[] subKeys = { "overlay_adcontract_sub_breaks", null, null, null };
            string[] materialNames = { "AdPanel_AudiencePer", "AdPanel_TechLevel", "AdPanel_Broadcast", "AdPanel_Hourglass" };
            int[] centerTextNumbers = { viewersPerBreak, techLevel, broadcasts, timeLimit };

            for (int i = 0; i < CENTERELEMENT_NUMBER; i++)
            {
                int xpos = 0;
                // Rows are 37 pixels apart: y = 0, 37, 74, 111.
                int ypos = (37) * i;

                this.descriptionLabelCenter[i] = new Label(this.Name + "_descLabelCenter" + i)
                {
                    Size = LABEL_SIZE,
                    Position = new Position(xpos, ypos + DESCLABEL_YOFFSET),
                    TextSchemeName = "mediumWhiteFont",
                    TextElement = { Alignment = TextAlignment.TOP_LEFT },
                    Text = GuiMgr.Loc[descKeys[i]]
                };

                // Sits one medium-font line below the description label.
                this.subLabel[i] = new Label(this.Name + "_subLabel" + i)
                {
                    Size = LABEL_SIZE,
                    Position = new Position(xpos, ypos + Constants.MEDIUMFONT_HEIGHT + DESCLABEL_YOFFSET),
                    TextSchemeName = "smallWhiteFont",
                    TextElement = { Alignment = TextAlignment.TOP_LEFT },
                    Text = subKeys[i] == null ? string.Empty : GuiMgr.Loc[subKeys[i]]
                };

                this.centerIcon[i] = new BaseTexturedControl(this.Name + "CenterIcon" + i, materialNames[i], Constants.SMALLICON_SIZE)
                {
                    Position = new Position(xpos + 85, ypos)
                };

                // Starts 20 pixels left of the icon, at x = 85 − 20 = 65. Being 120 wide and
                // right-aligned, its text ends at x = 185, and it sits 12 pixels below the icon's
                // top.
                this.valueLabelCenter[i] = new Label(this.Name + "valueLabel" + i)
                {
                    Size = LABEL_SIZE,
                    Position = new Position(this.centerIcon[i].Position.X - VALUELABEL_XOFFSET, this.centerIcon[i].Position.Y + 12),
                    TextSchemeName = "mediumWhiteFont",
                    TextElement = { Alignment = TextAlignment.RIGHT_CENTER },
                    Text = NumberUtils.FormatMoney(centerTextNumbers[i])
                };

                centerPanel.Controls.Add(this.descriptionLabelCenter[i]);
                centerPanel.Controls.Add(this.subLabel[i]);
                centerPanel.Controls.Add(this.centerIcon[i]);
                centerPanel.Controls.Add(this.valueLabelCenter[i]);
            }

            // The last control added is the fourth value label at y = 111 + 12, so its bottom of
            // 143 is the lowest point of the grid. The padding is then added.
            centerPanel.Height = centerPanel.Controls[centerPanel.Controls.Count - 1].Bottom + centerPanel.Padding.Vertical;


            return centerPanel;
        }

        protected override Miyagi.Controls.Panel CreateBottomPanel()
        {
            // Unlike the header and center panels, this panel has a fixed size and an empty style
            // name instead of "ItemPanel".
            Panel bottomPanel = new Panel(this.Name + "_bottomPanel", string.Empty, BOTTOM_PANEL_SIZE)
            {
                Dock = DockStyle.Bottom,
                Margin = PANEL_MARGIN,
                Padding = CENTERPANEL_PADDING
            };

            string[] descKeys = { "advertising_penalty", "advertising_earnings" };
            string[] materialNames = { "Employee_Money_Red", "Employee_Money" };
            // Row 0 is the penalty with the red money icon; row 1 is the earnings.
            int[] textNumbers = { penalty, profit };

            for (int i = 0; i < BOTTOMELEMENT_NUMBER; i++)
            {
                int xpos = 0;
                int ypos = 25 * i;

                this.descriptionLabelBottom[i] = new Label(this.Name + "descLabeBottom" + i)
                {
                    Size = LABEL_SIZE,
                    Position = new Position(xpos, ypos + 5),
                    TextSchemeName = "mediumWhiteFont",
                    TextElement = { Alignment = TextAlignment.TOP_LEFT },
                    Text = GuiMgr.Loc[descKeys[i]]
                };

                // The icon and value columns reuse the X positions of center rows 0 and 1, so both
                // grids line up.
                this.bottomIcon[i] = new BaseTexturedControl(this.Name + "bottomIcon" + i, materialNames[i], Constants.MONEY_SIZE)
                {
                    Position = new Position(this.centerIcon[i].Position.X, ypos)
                };

                this.valueLabelBottom[i] = new Label(this.Name + "_valueLabelBottom" + i)
                {
                    Size = LABEL_SIZE,
                    Position = new Position(valueLabelCenter[i].Position.X, descriptionLabelBottom[i].Position.Y),
                    TextSchemeName = "mediumWhiteFont",
                    TextElement = { Alignment = TextAlignment.TOP_RIGHT },
                    Text = NumberUtils.FormatMoney(textNumbers[i])
                };

                bottomPanel.Controls.Add(this.descriptionLabelBottom[i]);
                bottomPanel.Controls.Add(this.bottomIcon[i]);
                bottomPanel.Controls.Add(this.valueLabelBottom[i]);
            }

            return bottomPanel;
        }

        #endregion

        #region SetContent

        /// <summary>
        /// Pulls the AD data from ad object and assigns it 
        /// to a field to summarize it
        /// </summary>
        private void SetOverlayContent()
        {
            this.IconMaterialName = this.ad.AdvertisingCompany.ButtonLogoMaterial;

            // A null viewers-per-break or broadcast count is shown as 0.
            this.viewersPerBreak = this.ad.ViewersPerBreak == null ? 0 : (int)this.ad.ViewersPerBreak;
            this.techLevel = ad.TechLevel;
            this.broadcasts = this.ad.Broadcasts == null ? 0 : (int)this.ad.Broadcasts;
            this.timeLimit = ad.TimeLimit;
            this.profit = ad.Value;
            this.penalty = ad.Penalty;
        }

        #endregion

        #region Methods
        internal override void BeforeDisplay()
        {
            // Raises the info game event for this ad. Then FillData refreshes the layout, and the
            // base display step runs last, once the sizes are final.
            this.CallGameEventInfo(new GameState.GameEvents.Conditions.Condition_Info(this.ad));

            FillData();

            base.BeforeDisplay();
        }

        private void FillData()
        {
            // Audience slots are filled only when the contract has at most three target audiences.
            // With four or more, no slot is set; with fewer, the remaining slots are not touched.
            if (ad.TargetAudiences.Count <= 3)
            {
                for (int i = 0; i < ad.TargetAudiences.Count; i++)
                {
                    this.audiencePanel[i] = ad.TargetAudiences[i];
                }
            }

            if (this.Target != null)
            {
                // Controls are found by the name suffixes given in the create methods, so renaming
                // a control there breaks the lookup here.
                BaseControl nameLabel = GuiMgr.GetControl(this.Name + "_nameLabel");

                // The cast requires Target to be an ItemPanel. Its inactive reason key, if any,
                // becomes the status text.
                string contractDescription = ((ItemPanel)this.Target).InactiveReasonKey;

                if (string.IsNullOrEmpty(contractDescription))
                {
                    // With no reason, the label is emptied but keeps one line of height and sits
                    // flush under the name label.
                    this.statusLabel.Text = string.Empty;

                    this.statusLabel.Height = GuiMgr.TextSchemes[statusLabel.TextSchemeName].CharHeight;
                    this.statusLabel.Top = nameLabel.Bottom;
                }
                else
                {
                    string desc = GuiMgr.Loc[contractDescription];

                    int height;
                    // Wraps the text to the label width. The returned height becomes the label
                    // height, so a multi-line reason pushes the audience row down.
                    desc = MeasuringUtils.ParseString(GuiMgr.TextSchemes[statusLabel.TextSchemeName], desc, this.statusLabel.Width, false, out height);

                    this.statusLabel.Text = desc;
                    this.statusLabel.TextElement.Alignment = TextAlignment.TOP_CENTER;
                    // The 7-pixel gap under the name label is added only when there is a reason to
                    // show.
                    this.statusLabel.Top = nameLabel.Bottom + 7;
                    this.statusLabel.Height = height;

                }

                // Stacks the controls below the status label again and recomputes the header
                // height the same way CreateTopPanel does.
                this.audiencePanel.Top = this.statusLabel.Bottom;

                BaseControl topPanel = GuiMgr.GetControl(this.Name + "_topPanel");
                BaseControl centerPanel = GuiMgr.GetControl(this.Name + "_centerPanel");
                BaseControl bottomPanel = GuiMgr.GetControl(this.Name + "_bottomPanel");
                BaseControl targetLabel = GuiMgr.GetControl(this.Name + "_targetLabel");

                targetLabel.Top = this.audiencePanel.Top;

                topPanel.Height = this.audiencePanel.Bottom + topPanel.Padding.Vertical;

                // Same sum as in InitializeOverlay, now using the updated header height.
                this.MinSize = new Size(MIN_WIDTH, topPanel.Height + topPanel.Margin.Vertical +
                                               centerPanel.Height + centerPanel.Margin.Vertical +
                                               bottomPanel.Height + bottomPanel.Margin.Vertical);
                this.Size = this.MinSize;
            }
        }
        #endregion
    }
}
