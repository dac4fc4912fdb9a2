/*
 * Builds a non-networked info overlay for one programme concept: its subcategory name as headline,
 * a description, one icon per target audience and a red status line when the player's tech tree
 * does not allow making that kind of telecast. CreateOverlay constructs it at a starting size and
 * runs InitializeOverlay. InitializeOverlay loads the texts first, derives the final size from the
 * description, and then assembles the top, center and bottom panels and the left column.
 * BeforeDisplay reports the concept's telecast to the game events before the base display logic
 * runs.
 */
using System;
using Miyagi.Core;
using Miyagi.Controls;
using Mogre;
using Miyagi.Collections;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;
using static Seltalia.Crazytv.GameState.TechData;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameState.GameEvents;

namespace Seltalia.Crazytv.MadGui {
    /// <summary>
    /// CatOverlay shows the description of a movie genre (like Tourism),
    /// Filling it with logo, description and target audiences.
    /// </summary>	
    [Network(isNetworked = false)]
    public class CategoryOverlay : DoubleColumnedOverlay {
        /// <summary>
        /// Only the size handed to the constructor; InitializeOverlay replaces both Size and
        /// MinSize with a height derived from the description.
        /// </summary>
        private static readonly Size MIN_SIZE = new Size(345, 170);
        /// <summary>
        /// Only the width of this size is used by CreateBottomPanel; the bottom panel's height is
        /// STATUS_LABEL_TOP plus LABEL_SIZE.Height, 40 + 20 = 60.
        /// </summary>
        public static readonly Size BOTTOM_PANEL_SIZE = new Size(345, BOTTOMPANEL_HEIGHT);
        public const int BOTTOMPANEL_HEIGHT = 32;
        private const int MIN_WIDTH = 345;
        private const int MIN_HEIGHT = 170;
        private const int ICONS_LEFTBORDER_DISTANCE = 190;
        private const int STATUS_LABEL_TOP = 40;
        private static readonly Size LABEL_SIZE = new Size(200, 20);

        private Concept concept;
        /// <summary>
        /// One control per entry of concept.TargetAudiences, in the same order, filled in
        /// CreateBottomPanel.
        /// </summary>
        private BaseTexturedControl[] targetIcons;

        /// <summary>
        /// The private constructor only stores the concept, so an overlay becomes usable only once
        /// InitializeOverlay has run here.
        /// </summary>
        public static CategoryOverlay CreateOverlay(String name, Concept concept) {
            CategoryOverlay catOverlay = new CategoryOverlay(name, concept, MIN_SIZE);
            catOverlay.InitializeOverlay();
            return catOverlay;
        }

        private CategoryOverlay(String name, Concept concept, Size size)
            : base(name, String.Empty, size) {
            this.concept = concept;
        }

        protected override void InitializeOverlay() {
            SuspendLayout();
            // Must come before the size calculation, because descriptionSize is read on the next
            // line after the description has been passed to SetDescription; it also sets headline
            // ahead of panel creation.
            SetOverlayContent();
            // Height is the description height + 40 + 20 for the status row + 32; a description
            // 100 high gives an overlay of 345 x 192.
            Size minSize = new Size(MIN_WIDTH, descriptionSize.Height + STATUS_LABEL_TOP + LABEL_SIZE.Height + 32);
            Size = minSize;
            MinSize = minSize;
            IconMaterialName = concept.LogoMaterial;

            //----- Main Panel
            Panel mainArea = new Panel(Name + "_mainPanel", String.Empty) {
                Dock = DockStyle.Fill
            };

            //----- Top Panel
            Panel topPanel = this.CreateTopPanel(261);

            //----- Center Panel (contains the description)
            Panel centerPanel = CreateCenterPanel();

            //----- Bottom Panel (target audiences, status info)
            Panel bottomPanel = CreateBottomPanel();

            mainArea.Controls.Add(centerPanel);
            mainArea.Controls.Add(bottomPanel);
            mainArea.Controls.Add(topPanel);

            //----- Create left side with icon and buttons
            Panel leftSide = CreateLeftArea(Name, false);
            leftSide.Dock = DockStyle.Left;

            // ---- final setup
            Controls.Add(mainArea);
            Controls.Add(leftSide);
            ResumeLayout();
        }

        protected override Panel CreateCenterPanel() {
            Panel center = new Panel(Name + "_centerPanel", String.Empty) {
                Dock = DockStyle.Fill
            };

            Label description = CreateDescriptionLabel();
            center.Controls.Add(description);
            return center;
        }

        protected override Panel CreateBottomPanel() {
            Panel targetAudiencePanel = new Panel(Name + "_bottomPanel", String.Empty, new Size(BOTTOM_PANEL_SIZE.Width, STATUS_LABEL_TOP + LABEL_SIZE.Height)) {
                Dock = DockStyle.Bottom
            };

            Position labelPosition = new Position(0, 5);
            Label targetLabel = new Label(this.Name + "_targetLabel") {
                Size = LABEL_SIZE,
                Position = labelPosition,
                TextSchemeName = "mediumWhiteFont",
                TextElement = {
                    Alignment = TextAlignment.Left
                },
                Text = GuiMgr.Loc["audiences"]
            };

            //---- position of the target icons is dependent upon the length of the output text, so it ends at position x
            targetIcons = new BaseTexturedControl[this.concept.TargetAudiences.Count];
            for (int i = 0; i < this.concept.TargetAudiences.Count; i++) {
                // Icons start 20 px past the rendered width of the "audiences" text and step 32 px
                // each; with text 90 wide they land at x = 110, 142, 174.
                int width = 32 * i + Label.GetTextRect(targetLabel.TextSchemeName, targetLabel.Text).Width + 20;
                int height = 0;

                // The audience enum value indexes AUDIENCE_MATERIALS, so each audience picks its
                // own material.
                targetIcons[i] = new BaseTexturedControl(this.Name + "_targetIcon" + i, Constants.AUDIENCE_MATERIALS[(int)this.concept.TargetAudiences[i]],
                    Constants.SMALLICON_SIZE) {
                        Position = new Position(width, height)
                    };

                targetAudiencePanel.Controls.Add(targetIcons[i]);
            }

            // Red text at y = 40, below the icon row; its text stays unset unless one of the
            // checks below applies.
            Label statusLabel = new Label(targetAudiencePanel.Name + "_statusLabel", LABEL_SIZE) {
                Position = new Position(0, STATUS_LABEL_TOP),
                TextSchemeName = "bigWhiteFont",
                TextElement = {
                    Alignment = TextAlignment.Left,
                    Colour = Mogre.ColourValue.Red
                }
            };

            //---- update available contents
            if (ClientMain.App.Player.Station.TechTree.modifyValue(Modifier.make_movie_concept) <= 0 && concept.Telecast is Movie) {
                statusLabel.Text = GuiManager.Singleton.Loc["no_movies"];
            }
            if (ClientMain.App.Player.Station.TechTree.modifyValue(Modifier.make_show_concept) <= 0 && concept.Telecast is Show) {
                statusLabel.Text = GuiManager.Singleton.Loc["no_shows"];
            }

            targetAudiencePanel.Controls.Add(statusLabel);
            targetAudiencePanel.Controls.Add(targetLabel);
            return targetAudiencePanel;
        }

        private void SetOverlayContent() {
            headline = ViewableContentOverlay.GetSubcategoryName(concept.Telecast);
            string description = ViewableContentOverlay.GetSubcategoryDescription(concept.Telecast);
            SetDescription(description, 261);
        }

        internal override void BeforeDisplay() {
            // Passes the concept's telecast as an info condition to the game events before the
            // base class shows the overlay.
            CallGameEventInfo(new Condition_Info(concept.Telecast));
            base.BeforeDisplay();
        }
    }
}
