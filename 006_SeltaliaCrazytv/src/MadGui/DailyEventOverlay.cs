/*
 * Shows the current daily event: its localized name and description plus, for each of eight
 * audience categories, an arrow icon and a percentage telling how the event shifts that audience's
 * watch count. InitializeOverlay first builds every control with neutral placeholder content.
 * SetOverlayContent then fills them from Game.Instance.DailyEvents.TodaysEvent, so the two must
 * run in that order, as CreateOverlay does. The description label, header and tendency arrays are
 * kept in fields so the content step can write into them after layout. This class never recomputes
 * its size from the description, so it keeps MIN_SIZE.
 */
using System;
using Miyagi.Core;
using Miyagi.Controls;
using Mogre;
using Miyagi.Collections;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui {
    /// <summary>
    /// DailyEventOverlay shows today's event with its description and
    /// the tendency it causes for each audience.
    /// </summary>
    internal class DailyEventOverlay : DoubleColumnedOverlay {
        private static readonly Size MIN_SIZE = new Size(380, 360);
        public static readonly Size BOTTOM_PANEL_SIZE = new Size(380, 190);
        public const int EVENTTOPPANEL_HEIGHT = 50;
        public const int BOTTOMPANEL_HEIGHT = 190;
        private const int MIN_WIDTH = 380;
        private const int MIN_HEIGHT = 360;
        /// <summary>
        /// Number of audience slots; SetupAudiences casts each index 0..7 to AudienceCategory, and
        /// the bottom panel lays them out as two rows of four.
        /// </summary>
        private const int AUDIENCE_ICON_NUMBER = 8;

        #region class members
        private Label descLabel;
        BigSingleAudiencePanel[] audienceIcons = new BigSingleAudiencePanel[AUDIENCE_ICON_NUMBER];
        BaseTexturedControl[] tendencyIcons = new BaseTexturedControl[AUDIENCE_ICON_NUMBER];
        BaseTexturedControl[] durationIcon = new BaseTexturedControl[AUDIENCE_ICON_NUMBER];
        Label[] durationLabels = new Label[AUDIENCE_ICON_NUMBER];
        Label[] tendencyLabels = new Label[AUDIENCE_ICON_NUMBER];
        Panel bottomPanel;
        /// <summary>
        /// Scratch values shared by every pass of the SetupAudiences loop; each pass overwrites
        /// both before copying them into the controls.
        /// </summary>
        String tendencyLabelMaterial;
        String tendencyValue;
        
        #endregion
        
        /// <summary>
        /// Creates a new instance of DailyEventOverlay.
        /// </summary>
        /// <param name="name">Name of the Overlay</param>
        /// <returns>an instance of DailyEventOverlay</returns>
        public static DailyEventOverlay CreateOverlay(String name) {
            DailyEventOverlay overlay = new DailyEventOverlay(name, MIN_SIZE);
            overlay.InitializeOverlay();
            // Writes into descLabel, headerLabel and the tendency arrays, which exist only after
            // InitializeOverlay, so swapping these two calls would leave those references null.
            overlay.SetOverlayContent();
            return overlay;
        }

        private DailyEventOverlay(String name, Size size)
            : base(name, String.Empty, size) {
            String eventName = Game.Instance.DailyEvents.TodaysEvent.StringID;
        }

        protected override void InitializeOverlay() {
            SuspendLayout();

            //----- Main Panel
            Panel mainArea = new Panel(Name + "_mainPanel", String.Empty) {
                Dock = DockStyle.Fill
            };

            //----- Center Panel
            Panel centerPanel = CreateCenterPanel();

            //----- Bottom Panel
            Panel bottomPanel = CreateBottomPanel();

            //----- Top panel. Currently only header.
            Panel topPanel = CreateTopPanel(296);

            mainArea.Controls.Add(centerPanel);
            mainArea.Controls.Add(topPanel);
            mainArea.Controls.Add(bottomPanel);

            //----- Create left side with icon and buttons
            Panel leftSide = CreateLeftArea(Name, false);
            leftSide.Dock = DockStyle.Left;

            Controls.Add(mainArea);
            Controls.Add(leftSide);
            ResumeLayout();
        }

        protected override Panel CreateTopPanel(int width) {
            // Uses the taller 50 px header; this class has not set headline yet when
            // InitializeOverlay calls this, which is why SetOverlayContent later writes
            // headerLabel.Text directly.
            return CreateTopPanel(this, width, EVENTTOPPANEL_HEIGHT, headline);
        }

        protected override Panel CreateCenterPanel() {
            Panel center = new Panel(Name + "_centerPanel") {
                Dock = DockStyle.Fill
            };
            descLabel = CreateDescriptionLabel();
            center.Controls.Add(descLabel);
            return center;
        }

        protected override Panel CreateBottomPanel() {
            bottomPanel = new Panel(Name + "_bottomPanel", String.Empty, BOTTOM_PANEL_SIZE) {
                Dock = DockStyle.Bottom,
            };

            int leftPosition = 0;
            for (int i = 0; i < AUDIENCE_ICON_NUMBER; i++) {
                // leftPosition cycles 0..3, giving x = 0, 74, 148, 222, and the second half of the
                // audiences goes 96 px lower; for i = 5 the icon sits at (74, 96), its arrow at
                // (74, 160) and its label at (95, 164).
                int xPos = leftPosition * 74;
                int yOffset = i < AUDIENCE_ICON_NUMBER / 2 ? 0 : 96;

                //AUDIENCE ICON
                audienceIcons[i] = new BigSingleAudiencePanel(bottomPanel.Name + "_AudienceIcon" + i) {
                    Position = new Position(xPos, yOffset)
                };

                //TENDENCY ICON
                tendencyIcons[i] = new BaseTexturedControl(bottomPanel.Name + "_tendencyIcon" + i, "Tendency_Hold", Constants.STAR_SIZE) {
                    Position = new Position(xPos, yOffset + 64)
                };

                //TENDENCY LABEL
                tendencyLabels[i] = new Label(bottomPanel.Name + "_tendencyLabel" + i) {
                    //hack centered-ish
                    Position = new Position(xPos + 16 + 5, yOffset + 64 + 4),
                    Size = new Size(EVENTTOPPANEL_HEIGHT, Constants.BIGFONT_HEIGHT),
                    TextSchemeName = "bigWhiteFont",
                    TextElement = {
                        Alignment = TextAlignment.Right
                    },
                    Text = "+-0%"
                };

                bottomPanel.Controls.Add(audienceIcons[i]);
                bottomPanel.Controls.Add(tendencyIcons[i]);
                bottomPanel.Controls.Add(tendencyLabels[i]);

                // Wraps after four columns so the second row starts again at x = 0.
                leftPosition = (leftPosition + 1) % (AUDIENCE_ICON_NUMBER / 2);
            }

            return bottomPanel;
        }

        public void SetOverlayContent() {
            this.IconMaterialName = "Newsfeed_Emo";
            // The main icon already exists at this point, so its material is assigned directly as
            // well.
            mainIcon.MaterialSchemeName = this.IconMaterialName;
            // Name and description keys are the event's StringID plus "_name" or "_description";
            // the name is fitted to one line of bigWhiteFont within 220 px.
            headline = MeasuringUtils.ParseOneLineString("bigWhiteFont", ClientMain.AppData.Loc[Game.Instance.DailyEvents.TodaysEvent.StringID + "_name"], 220);
            String desc = ClientMain.AppData.Loc[Game.Instance.DailyEvents.TodaysEvent.StringID + "_description"];
            // 296 is the width given to CreateTopPanel; because descLabel was created before any
            // description existed, its text and size are copied in afterwards.
            this.SetDescription(desc, 296);

            descLabel.Text = formattedDescription;
            descLabel.Size = descriptionSize;

            headerLabel.Text = headline;

            this.SetupAudiences();
        }

        private void SetupAudiences() {
            DailyEvent todaysEvent = Game.Instance.DailyEvents.TodaysEvent;
            for (int i = 0; i < AUDIENCE_ICON_NUMBER; i++) {
                AudienceCategory audienceCategory = (AudienceCategory)i;
                // The loop index itself is the category, so slot i always shows AudienceCategory
                // i, whether or not the event affects it.
                audienceIcons[i][0] = audienceCategory;

                //START: sets star, label and text for each audience.

                if (todaysEvent.Audiences.Contains(audienceCategory) && todaysEvent.CurrentWatchCountMultiplier != 1f) {
                    if (todaysEvent.CurrentWatchCountMultiplier > 1f) {
                        tendencyLabelMaterial = "Tendency_Up";
                        tendencyValue = "+";
                    } else {
                        tendencyLabelMaterial = "Tendency_Down";
                        // Negative percentages already carry their minus sign from ToString, so
                        // only the upward case adds "+".
                        tendencyValue = String.Empty;
                    }
                    // Multiplier minus one in whole percent, cut toward zero by the int cast: 1.5
                    // gives "+50%", 0.75 gives "-25%", and 1.004 gives "+0%" with an up arrow.
                    int watchCount = (int)((todaysEvent.CurrentWatchCountMultiplier - 1) * 100);
                    tendencyValue += watchCount.ToString() + '%';
                } else {
                    tendencyLabelMaterial = "Tendency_Hold";
                    tendencyValue = "+-0%";
                }
                tendencyIcons[i].MaterialSchemeName = tendencyLabelMaterial;
                tendencyLabels[i].Text = tendencyValue;

                //END: for each audience
            }
            
        }       
    }
}
