/*
 * Builds the overlay for one room type, keyed by roomTypeId: an image column on the left, and on
 * the right a top panel, a status and description panel and a bottom bar with the building cost.
 * CreateOverlay is the only way in. It constructs the overlay at zero size, then InitializeOverlay
 * assigns the icon, headline and description and assembles the panels. The final size is taken
 * from the heights of the built panels. The cost text is fixed when the overlay is built, while
 * the status line is recomputed in BeforeDisplay each time the overlay is shown.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class RoomOverlay : DoubleColumnedOverlay
    {
        /// <summary>
        /// Equals the bottom panel width, so the bottom bar spans the full overlay width.
        /// </summary>
        private const int MIN_WIDTH = 345;

        /// <summary>
        /// The forward reference to BOTTOMPANEL_HEIGHT is fine because a const is resolved at
        /// compile time, not in field initialisation order.
        /// </summary>
        public static readonly Size BOTTOM_PANEL_SIZE = new Size(345, BOTTOMPANEL_HEIGHT);

        public const int BOTTOMPANEL_HEIGHT = 32;

        /// <summary>
        /// Key for every room lookup here: icon material, locale keys, building cost, lock and
        /// affordability checks.
        /// </summary>
        private string roomTypeId;

        private Label price;
        /// <summary>
        /// Kept as a field so BeforeDisplay can rewrite its text on every display without
        /// rebuilding the panel.
        /// </summary>
        private Label statusLabel;

        public static RoomOverlay CreateOverlay (string name, string roomTypeId)
        {
            // The size starts at zero because InitializeOverlay replaces it with one measured from
            // the built panels.
            RoomOverlay retVal = new RoomOverlay (name, roomTypeId, Size.Zero);
            // The constructor only stores roomTypeId, so the overlay has no content until this
            // call.
            retVal.InitializeOverlay();
            return retVal;
        }

        private RoomOverlay (string name, string roomTypeId, Size size)
            : base (name, string.Empty, size)
        {
            this.roomTypeId = roomTypeId;
        }

        protected override void InitializeOverlay()
        {
            SuspendLayout();

            // Runs first so the icon, headline and description are assigned before any panel is
            // created.
            SetOverlayContent();

            Panel mainArea = new Panel (Name + "_mainArea") {Dock = DockStyle.Fill};

            // 261 is the same width used for the center panel and for wrapping the description in
            // SetOverlayContent.
            Panel topArea = CreateTopPanel (261);
            Panel bottomArea = CreateBottomPanel();
            Panel mainPanel = CreateCenterPanel();

            mainArea.Controls.Add (mainPanel);
            mainArea.Controls.Add (topArea);
            mainArea.Controls.Add (bottomArea);

            Panel imagePanel = CreateLeftArea (Name, false);
            imagePanel.Dock = DockStyle.Left;

            Controls.Add (mainArea);
            Controls.Add (imagePanel);
            // The height is the sum of the three stacked panels; for example, a 40 px top, 32 px
            // bottom and 90 px center give 345 x 162, which also becomes the minimum size.
            MinSize = Size = new Size (MIN_WIDTH,
                                       topArea.Height + bottomArea.Height + mainPanel.Height);

            ResumeLayout();
        }

        protected override Panel CreateCenterPanel()
        {
            // Docked to the top and given an explicit height below, so its Height can be summed in
            // InitializeOverlay.
            Panel infoPanel = new Panel (Name + "_mainPanel") {Width = 261, Dock = DockStyle.Top};

            statusLabel = CreateStatusLabel (Name, infoPanel.Width);

            Label descriptionLabel = CreateDescriptionLabel();
            // Stacks the description directly under the status line.
            descriptionLabel.Top = statusLabel.Bottom;

            infoPanel.Controls.Add (statusLabel);
            infoPanel.Controls.Add (descriptionLabel);

            // The panel ends exactly at the description's bottom edge, so the overlay height
            // includes no extra space.
            infoPanel.Height = descriptionLabel.Bottom;

            return infoPanel;
        }

        protected override Panel CreateBottomPanel()
        {
            Panel bottomPanel = new Panel (Name + "_bottomPanel", string.Empty, BOTTOM_PANEL_SIZE)
                                    {
                                        Dock = DockStyle.Bottom
                                    };

            // The cost caption sits 15 px down, while the icon is at 5 and the amount at 8.
            Position position = new Position (0, 15);
            Label priceLabel = new Label (Name + "_targetLabel")
                                   {
                                       Position = position,
                                       TextSchemeName = "mediumWhiteFont",
                                       TextElement = {Alignment = TextAlignment.MiddleLeft},
                                       Text = GuiMgr.Loc ["overlay_rooms_cost"]
                                   };

            // Placed 10 px after the measured width of the cost caption: a caption measuring 60 px
            // puts the icon at x = 70.
            BaseTexturedControl buildingIcon = new BaseTexturedControl (Name + "_billIcon",
                                                                        "Employee_Money",
                                                                        Constants.MONEY_SIZE)
                                                   {
                                                       Position =
                                                           new Position (Label.GetTextRect (priceLabel.TextSchemeName,
                                                                                            priceLabel.Text).Width +
                                                                         10,
                                                                         5)
                                                   };

            // Starts 50 px after the icon, so with the icon at 70 the amount starts at x = 120.
            price = new Label (Name + "_price")
                {
                    AutoSize = true,
                    Position = new Position (buildingIcon.Position.X + 50, 8),
                    TextSchemeName = "mediumWhiteFont",
                    TextElement = {Alignment = TextAlignment.MiddleCenter},
                    Text = NumberUtils.FormatMoney (Room.GetBuildingCosts (roomTypeId))
                };

            bottomPanel.Controls.Add (priceLabel);
            bottomPanel.Controls.Add (buildingIcon);
            bottomPanel.Controls.Add (price);

            return bottomPanel;
        }

        private void SetOverlayContent ()
        {
            IconMaterialName = GameData.Instance.RoomData.GetIconMaterial (roomTypeId);
            headline = Loc.ConstructedLocaleText ("overlay_rooms_{0}_name", roomTypeId);
            string desc = Loc.ConstructedLocaleText ("overlay_rooms_{0}_description", roomTypeId);
            SetDescription (desc, 261);
        }

        internal override void BeforeDisplay ()
        {
            base.BeforeDisplay();

            // Locked takes priority over unaffordable, so only one reason is shown. If the room is
            // neither, the label is cleared.
            if (Room.IsLocked (roomTypeId))
                statusLabel.Text = GuiManager.Singleton.Loc ["overlay_rooms_locked"];
            else if (!Room.EnoughMoneyForRoom (roomTypeId))
                statusLabel.Text = GuiManager.Singleton.Loc ["not_enough_money"];
            else
                statusLabel.Text = string.Empty;
        }
    }
}
