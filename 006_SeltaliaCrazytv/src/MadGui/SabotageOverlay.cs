/*
 * Shows the details of one sabotage: its localized name and description, defuse time, effect
 * duration and formatted price, next to its logo. CreateOverlay builds it at a starting size and
 * runs InitializeOverlay. InitializeOverlay loads the name and description first, so the final
 * height can be taken from the description before the panels are assembled. The defuse and
 * duration rows are registered with shared tooltips on the GUI's default tooltip, and Dispose
 * removes those same two again. GetName and GetDescription are static, so the texts can be looked
 * up without an overlay instance.
 */
using System;
using Miyagi.Core;
using Miyagi.Controls;
using Mogre;
using Miyagi.Collections;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util;

namespace Seltalia.Crazytv.MadGui {
    /// <summary>
    /// SabotageOverlay provides the player with information about a given sabotage:
    /// its description, defuse time, effect duration and price.
    /// </summary>
    [Network(isNetworked = false)]
    public class SabotageOverlay : DoubleColumnedOverlay {
        /// <summary>
        /// Only the starting size; InitializeOverlay replaces Size and MinSize with a height based
        /// on the description.
        /// </summary>
        private static readonly Size MIN_SIZE = new Size(345, 200);
        public static readonly Size BOTTOM_PANEL_SIZE = new Size(261, BOTTOMPANEL_HEIGHT);
        public const int BOTTOMPANEL_HEIGHT = 68;
        private const int MIN_WIDTH = 345;
        private const int MIN_HEIGHT = 200;
        private const int BOTTOMLABEL_WIDTH = 100;
        private const int BOTTOMPANEL_ELEMENT_XOFFSET = 20;
        private const int BOTTOMPANEL_TOPMARGIN = 10;

        private Sabotage sabotage;
        /// <summary>
        /// Kept as fields because the duration and defuse rows must be handed to
        /// OverlayToolTip.RemoveOverlays again in Dispose.
        /// </summary>
        private OverlayLabel duration, defuse, cost;

        public static SabotageOverlay CreateOverlay(String name, Sabotage sabotage) {
            SabotageOverlay catOverlay = new SabotageOverlay(name, sabotage, MIN_SIZE);
            catOverlay.InitializeOverlay();
            return catOverlay;
        }

        private SabotageOverlay(String name, Sabotage sabotage, Size size)
            : base(name, String.Empty, size) {
            this.sabotage = sabotage;
        }

        protected override void InitializeOverlay() {
            SuspendLayout();
            SetOverlayContent();
            // Height is the description height + 68 for the bottom panel + 10 margin + 32; a
            // description 80 high gives 345 x 190, which needs SetOverlayContent to have run
            // first.
            Size minSize = new Size(MIN_WIDTH, descriptionSize.Height + BOTTOMPANEL_HEIGHT + BOTTOMPANEL_TOPMARGIN + 32);
            MinSize = Size = minSize;

            //----- Main Panel
            Panel mainArea = new Panel(Name + "_mainArea", String.Empty) {
                Dock = DockStyle.Fill
            };

            //----- Top Panel
            Panel topPanel = CreateTopPanel(261);

            //----- Center Panel (contains the description)
            Panel centerPanel = CreateCenterPanel();

            //----- Bottom Panel: defuse time, duration and price
            Panel bottomPanel = CreateBottomPanel();

            mainArea.Controls.Add(centerPanel);
            mainArea.Controls.Add(topPanel);
            mainArea.Controls.Add(bottomPanel);

            //----- Create left side with icon and buttons
            Panel leftSide = CreateLeftArea(Name, false);
            leftSide.Dock = DockStyle.Left;

            // ---- final setup
            Controls.Add(mainArea);
            Controls.Add(leftSide);
            ResumeLayout();

        }

        protected override Panel CreateCenterPanel() {
            Panel center = new Panel(Name + "_mainPanel", String.Empty) {
                Dock = DockStyle.Fill
            };

            Label description = CreateDescriptionLabel();
            center.Controls.Add(description);
            return center;
        }

        protected override Panel CreateBottomPanel() {
            // 261 wide and 68 high, docked at the bottom with a 10 px gap above it.
            Panel bottomPanel = new Panel(Name + "_bottomPanel", String.Empty, BOTTOM_PANEL_SIZE) {
                Dock = DockStyle.Bottom,
                Margin = new Padding(0, BOTTOMPANEL_TOPMARGIN, 0, 0)
            };

            defuse = new OverlayLabel(Name + "_defuse", BOTTOM_PANEL_SIZE.Width, Constants.PLIERS_SIZE, GuiMgr.Loc["overlay_sabotage_defusetime_name"],
                "Research_Pliers");
            defuse.Value = String.Format("{0}", sabotage.DefuseTimeInMinutes);

            duration = new OverlayLabel(Name + "_duration", BOTTOM_PANEL_SIZE.Width, Constants.VERYSMALLICON_SIZE, GuiMgr.Loc["overlay_sabotage_duration_short"],
                "ProgramPanel_Duration");
            // Rows are stacked by setting each Top to the previous row's Bottom: defuse, then
            // duration, then cost.
            duration.Top = defuse.Bottom;
            duration.Value = String.Format("{0}", sabotage.EffectDuration);

            cost = new OverlayLabel(Name + "_price", BOTTOM_PANEL_SIZE.Width, Constants.MONEY_SIZE, GuiMgr.Loc["overlay_sabotage_cost"],
                "Employee_Money");
            cost.Top = duration.Bottom;
            // The price goes through NumberUtils.FormatMoney, while both time values are printed
            // as plain numbers.
            cost.Value = NumberUtils.FormatMoney(sabotage.Price);

            bottomPanel.Controls.Add(defuse);
            bottomPanel.Controls.Add(duration);
            bottomPanel.Controls.Add(cost);

            // Direct cast, so the default GUI tooltip has to be an OverlayToolTip or this throws
            // InvalidCastException.
            OverlayToolTip tooltip = (OverlayToolTip)GuiManager.Singleton.DefaultGui.ToolTip;
            // Only duration and defuse get shared tooltips, the same two controls cleared in
            // Dispose; cost has none.
            tooltip.SetSharedToolTip(duration, SabotagePanel.DurationOverlay);
            tooltip.SetSharedToolTip(defuse, SabotagePanel.DefuseOverlay);

            return bottomPanel;
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                // On explicit disposal only, undoes the tooltip registration from
                // CreateBottomPanel before the base class disposes.
                OverlayToolTip.RemoveOverlays(duration, defuse);
            }
            base.Dispose(disposing);
        }

        private void SetOverlayContent() {
            IconMaterialName = sabotage.LogoMaterial;
            headline = GetName(sabotage);
            string description = GetDescription(sabotage);
            // Width 261 matches the top panel width passed in InitializeOverlay.
            SetDescription(description, 261);
        }

        public static String GetName(Sabotage sabotage) {
            // The localization key is built from the sabotage name, so a sabotage named X is
            // looked up as "overlay_research_X_name".
            return GuiMgr.Loc[string.Format("overlay_research_{0}_name", sabotage.Name)];
        }

        public static String GetDescription(Sabotage sabotage) {
            // The description text comes from TechOverlay, looked up by the sabotage's name and
            // level.
            return TechOverlay.GetDescription(sabotage.Name, sabotage.Level);
        }
    }
}
