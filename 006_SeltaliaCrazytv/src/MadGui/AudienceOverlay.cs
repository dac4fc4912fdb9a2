/*
 * Shows one audience category in three parts. The top has a headline, a wrapped description and a
 * large audience icon. Below it are six sub-category icons, each with a tooltip overlay, and that
 * audience's time-consumption chart. CreateOverlay constructs the overlay and then calls
 * InitializeOverlay, which sets the headline and description text first, because the top panel
 * reads them. Disposing removes the tooltip overlays registered on the category icons, and
 * BeforeDisplay raises the info game event for the audience before the base display step.
 */
using System;
using System.Collections.Generic;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// An overlay that shows all the categories in that Audience demographic with an icon as well as a headline
    /// </summary>
    [GameSystem.Network.Network(isNetworked = false)]
    public class AudienceOverlay : Overlay
    {

        #region Constants

        /// <summary>
        /// Narrowest content width. The description wraps to 550 − 96 = 454 pixels, and the center
        /// panel grows past this width only when the chart is wider.
        /// </summary>
        private const int MIN_WIDTH = 550;
        private static readonly int TITLE_YOFFSET = 30;
        private const int AUDIENCEICON_XOFFSET = 470;
        /// <summary>
        /// Number of sub-category icons. GetCategorys must return at least this many entries, or
        /// the list indexing in CreateCenterPanel fails.
        /// </summary>
        private const int AUDIENCE_CATEGORIES = 6;

        #endregion

        #region Fields
        private AudienceCategory audience;

        private BaseTexturedControl audienceIcon;
        private BaseTexturedControl[] audienceCategory = new BaseTexturedControl[AUDIENCE_CATEGORIES];
        #endregion

        #region Initialization
        /// <summary>
        /// This method initializes a new instance of the <see cref="AudienceOverlay"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="audience">The audience.</param>
        /// <param name="description">The description.</param>
        public static AudienceOverlay CreateOverlay(string name, AudienceCategory audience, string description)
        {
            AudienceOverlay tmp = new AudienceOverlay(name, audience, description, Size.Zero);

            tmp.InitializeOverlay();

            return tmp;
        }


        private AudienceOverlay(string name, AudienceCategory audience, string description, Size size)
            : base(name, string.Empty, size)
        {
            this.audience = audience;
        }

        protected override void InitializeOverlay()
        {
            this.SuspendLayout();

            // Runs before CreateTopPanel, which reads the headline and description it sets.
            SetOverlayContent();

            Panel top_panel = this.CreateTopPanel(MIN_WIDTH);
            Panel center_panel = this.CreateCenterPanel();

            // The width comes from the center panel, which is at least MIN_WIDTH and wider when
            // the chart is.
            this.MinSize = new Size(center_panel.Width, top_panel.Height + center_panel.Height);
            this.Size = this.MinSize;

            Button close_button = HelpWindow.CreateCloseButton(this);
            // Placed at the top, 30 pixels left of the center panel's right edge.
            close_button.Position = new Position(center_panel.Right - 30, 0);

            this.Controls.Add(center_panel);
            this.Controls.Add(top_panel);
            this.Controls.Add(close_button);

            this.ResumeLayout();
        }





        protected override Miyagi.Controls.Panel CreateTopPanel(int width)
        {

            Panel topPanel = new Panel(this.Name  + "_topPanel")
            {
                Dock = DockStyle.Top
            };
            Position position = Position.Zero;

            // The headline starts 30 pixels down. The position then moves by the headline's
            // height, so the description follows directly below.
            position.Offset(0, TITLE_YOFFSET);
            Label headlineLabel = new Label(this.Name  + "_topLabel", new Size(width, Constants.BIGFONT_HEIGHT))
            {
                Position = position,
                TextSchemeName = "bigWhiteFont",
                TextElement = { Alignment = TextAlignment.TOP_LEFT },
                Text = this.headline
            };

            position.Offset(0, headlineLabel.Height);

            Label descrLabel = this.CreateDescriptionLabel();
            descrLabel.Position = position;

            // The icon is shifted 470 pixels right of the description, just past its 454-pixel
            // wrap width.
            position.Offset(AUDIENCEICON_XOFFSET, 0);
            // AUDIENCE_MATERIALS is indexed by the enum's integer value, so every audience value
            // needs an entry there.
            this.audienceIcon = new BaseTexturedControl(this.Name  + "_audienceIcon",
                                                        Constants.GetBigVersion(Constants.AUDIENCE_MATERIALS[(int)this.audience]),
                                                        Constants.ICON_SIZE)
            {
                Position = position
            };

            // The header ends at whichever is lower: the description or the icon.
            topPanel.Height = Math.Max(descrLabel.Bottom, this.audienceIcon.Bottom);

            topPanel.Controls.Add(headlineLabel);
            topPanel.Controls.Add(descrLabel);
            topPanel.Controls.Add(this.audienceIcon);

            return topPanel;
        }

        protected override Miyagi.Controls.Panel CreateCenterPanel()
        {
            Panel mainPanel = new Panel(this.Name  + "_mainPanel", string.Empty)
            {
                Dock = DockStyle.Fill        
            };
        

            Label categoryLabel = new Label(this.Name  + "_categoryLabel")
            {
                AutoSize = true,
                Position = new Position(0, 32),
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.TOP_LEFT },
                Text = GuiMgr.Loc["genres"]
            };

            List<string> subCategories = GameData.Instance.AudienceData.GetCategorys(this.audience.ToString());

            for (int i = 0; i < AUDIENCE_CATEGORIES; i++)
            {
                // Icons are 80 pixels apart, starting at 72: x = 72, 152, …, 472.
                int xpos = 80 * i + 72;
                int ypos = 0;

                this.audienceCategory[i] = new BaseTexturedControl(this.Name  + "_audienceCategory" + i,
                                                                   subCategories[i], Constants.ICON_SIZE)
                {
                    Position = new Position(xpos, ypos)
                };

                mainPanel.Controls.Add(this.audienceCategory[i]);

                OverlayToolTip tooltip = GuiMgr.DefaultGui.ToolTip as OverlayToolTip;

                string headline = Loc.ConstructedLocaleText("overlay_subcategory_{0}_name", subCategories[i]);
                string description = Loc.ConstructedLocaleText("overlay_subcategory_{0}_description", subCategories[i]);

                // Copied into a loop-local variable so each tooltip lambda captures its own icon
                // rather than the shared loop index.
                BaseControl target = this.audienceCategory[i];

                // The tooltip gets a factory rather than an overlay, so the overlay is created on
                // demand. Dispose removes these overlays again.
                tooltip.SetLazyToolTip(target, () => SimpleOverlay.CreateOverlay(target.Name + "_Overlay", string.Empty, Size.Zero, headline, description));
            }

            // Taken from a shared instance, keyed by audience, instead of being created here.
            BaseTexturedControl timeConsumptionChart = TimeConsumationWatchChart.Instance.Control[audience];
            timeConsumptionChart.Anchor = AnchorStyles.Top;
            timeConsumptionChart.Position = new Position(0, 75);

            // Adjust width of overlay dynamically.
            mainPanel.Width = Math.Max(MIN_WIDTH, timeConsumptionChart.Right);

            mainPanel.Controls.Add(timeConsumptionChart);
            mainPanel.Controls.Add(categoryLabel);

            // The chart is the lowest control, so the panel height ends at its bottom.
            mainPanel.Height = timeConsumptionChart.Bottom;

            return mainPanel;
        }

        protected override void Dispose( bool disposing )
        {
        	if (disposing)
        	{
        		// Only on explicit disposal are the tooltip overlays attached to the category
        		// icons removed.
        		OverlayToolTip.RemoveOverlays( audienceCategory );
        	}

            base.Dispose( disposing );
        }
        #endregion

        #region SetContent
        private void SetOverlayContent()
        {
            // The locale keys are built from the enum's name, so each audience value needs
            // matching name and description entries.
            this.headline = Loc.ConstructedLocaleText("overlay_audience_{0}_name", this.audience.ToString());

            string descrText = Loc.ConstructedLocaleText("overlay_audience_{0}_description", this.audience.ToString());


            this.SetDescription(descrText, MIN_WIDTH - 96);
        }
        #endregion

        internal override void BeforeDisplay()
        {
            this.CallGameEventInfo(new GameState.GameEvents.Conditions.Condition_Info(this.audience));
            base.BeforeDisplay();
        }
    }
}
