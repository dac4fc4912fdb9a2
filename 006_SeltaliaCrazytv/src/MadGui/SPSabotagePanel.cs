/*
 * Builds one fixed-size row of the station sabotage list for a single Station and keeps its row of
 * active-sabotage icons in step with that station's ActiveSabotages collection. The constructor
 * lays out a checkbox, a background strip, the floor and station icons, a bomb icon and two labels
 * inside an inner panel. It then draws the sabotage icons once and subscribes to the collection's
 * add and remove events, so every later change redraws the icons. Dispose undoes those
 * subscriptions and the tooltips, and SetDescriptionOverlay gives each sabotage icon a tooltip
 * that is built only when needed.
 */
using System;
using System.Collections.Generic;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Class representing a panel shown in the Stationservice used to organize sabotage
    /// </summary>
    [Network(isNetworked = false)]
    public class SPSabotagePanel : Panel
    {
        /// <summary>
        /// The full width of the panel including all children.
        /// </summary>
        public static readonly int WIDTH = 466;
        /// <summary>
        /// HEIGHT is a const, so it already has its value here even though it is declared further
        /// down; the row is 466 by 48.
        /// </summary>
        private static readonly Size MIN_SIZE = new Size(WIDTH, HEIGHT);
        private static readonly Size LABEL_SIZE = new Size(200, 20);
        private const int HEIGHT = 48;
        private const int SMALLICON_YOFFSET = 7;

        /// <summary>
        /// This is the background material of the station row.
        /// </summary>
        private const string SABOTAGE_PLAYER_BG_MATERIAL = "Sabotage_Player_bg";
        /// <summary>
        /// The background strip is 428 wide and sits at x 38, so it ends at 466, the full row
        /// width.
        /// </summary>
        private static readonly Size SABOTAGE_PLAYER_PANEL_SIZE = new Size(428, HEIGHT);

        /// <summary>
        /// This base material contains the floor icon. Depending on the floor,
        /// the material name is extended by a digit.
        /// </summary>
        private const string FLOOR_MATERIAL_BASE = "Elevator_Floors_";

        /// <summary>
        /// This is the floor the station is located on.
        /// </summary>
        public int Floor { get; set; }

        /// <summary>
        /// This is the material name of the station logo.
        /// </summary>
        public string StationIconMaterial { get; set; }

        /// <summary>
        /// This is the name of the station.
        /// </summary>
        public string StationName { get; set; }

        /// <summary>
        /// This is the name of the company that owns the station.
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// This is the CheckBox used to indicate, that this station is about to be bombed.
        /// </summary>
        public CheckBox CheckBox { get; private set; }

        /// <summary>
        /// This is a reference to the station.
        /// </summary>
        private Station station;

        /// <summary>
        /// Inner container holding every child control; the sabotage icons are added to and removed
        /// from it as well.
        /// </summary>
        private Panel stationPanel;
        private BaseTexturedControl bomb;
        /// <summary>
        /// Icons currently shown for the station's active sabotages; kept so the next change can
        /// remove, dispose and untooltip exactly these before drawing new ones.
        /// </summary>
        private readonly List<BaseTexturedControl> activeSabotagesIcons = new List<BaseTexturedControl>();

        /// <summary>
        /// The station must not be null: its floor, name id and ActiveSabotages are read here, and
        /// its events are subscribed to at the end.
        /// </summary>
        public SPSabotagePanel(string name, string material, Station station)
            : base(name, material)
        {
            SuspendLayout();
            Size = MIN_SIZE;
            this.station = station;

            Floor = station.FloorLevel;
            StationIconMaterial = "Blank_Icon";
            StationName = GuiManager.Singleton.Loc[station.NameId];
            CompanyName = GuiManager.Singleton.Loc[station.NameId];
            
            // Every child name is built from this panel's name, so two rows need different names
            // to get distinct control names.
            stationPanel = new Panel(Name + "_stationPanel", string.Empty, MIN_SIZE);
            
            // The checkbox is created here but only exposed through the CheckBox property; this
            // class never reads its state.
            CheckBox chkBox = new CheckBox(stationPanel.Name + "_chkBox", "Balance_RadioButton", Constants.SMALLICON_SIZE);
            chkBox.Position = new Position(0, 5);
            CheckBox = chkBox;

            Panel panel = new Panel(stationPanel.Name + "_stationSabotage", SABOTAGE_PLAYER_BG_MATERIAL, SABOTAGE_PLAYER_PANEL_SIZE);
            panel.Position = new Position(38, 0);
            
            // floor level icon
            string iconMaterial = FLOOR_MATERIAL_BASE;
            // Floors below 10 get a leading zero, so floor 3 uses "Elevator_Floors_03" and floor
            // 12 uses "Elevator_Floors_12".
            if (Floor < 10) iconMaterial += "0";
            BaseTexturedControl floorIcon = new BaseTexturedControl(stationPanel.Name + "_floorIcon", iconMaterial + Floor, Constants.SMALLICON_SIZE);
            floorIcon.Position = new Position(46, SMALLICON_YOFFSET);
            
            // station logo
            BaseTexturedControl stationLogo = new BaseTexturedControl(stationPanel.Name + "_stationLogo", StationIconMaterial, Constants.SMALLICON_SIZE);
            stationLogo.Position = new Position(215, SMALLICON_YOFFSET);

            // bomb
            bomb = new BaseTexturedControl(stationPanel.Name + "_bomb", "Sabotage_bomb", new Size(24, 28));
            // The bomb is kept in a field because Dispose must remove its tooltip later.
            bomb.Position = new Position(267, SMALLICON_YOFFSET);
            
            // The station name sits on the upper line at y 7 and the company name below it at y
            // 25, both centered in a 200-wide label starting at x 85.
            Label stationLabel = new Label(stationPanel.Name + "_stationLabel", LABEL_SIZE);
            stationLabel.TextSchemeName = "smallWhiteFont";
            stationLabel.TextElement.Alignment = TextAlignment.MiddleCenter;
            stationLabel.Text = StationName;
            stationLabel.Position = new Position(85, SMALLICON_YOFFSET);

            Label companyLabel = new Label(stationPanel.Name + "_companyLabel", LABEL_SIZE);
            companyLabel.TextSchemeName = "smallWhiteFont";
            companyLabel.TextElement.Alignment = TextAlignment.MiddleCenter;
            companyLabel.Text = CompanyName;
            companyLabel.Position = new Position(85, 25);

            stationPanel.Controls.Add(chkBox);
            stationPanel.Controls.Add(panel);
            stationPanel.Controls.Add(floorIcon);
            stationPanel.Controls.Add(stationLogo);
            stationPanel.Controls.Add(bomb);
            stationPanel.Controls.Add(stationLabel);
            stationPanel.Controls.Add(companyLabel);
            // Only the inner panel is a direct child of this row; all other controls hang off it.
            Controls.Add(stationPanel);

            // The first draw happens by calling the event handler directly; it ignores both
            // arguments, so passing nulls is enough.
            OnActiveSabotagesChanged(null, null);

            // Both additions and removals run the same full rebuild rather than adding or removing
            // a single icon.
            station.ActiveSabotages.gameObjectAdded += OnActiveSabotagesChanged;
            station.ActiveSabotages.gameObjectRemoved += OnActiveSabotagesChanged;

            // The bomb's tooltip is a fixed single-line text, separate from the per-sabotage
            // tooltips.
            OverlayUtils.SetSingleLineOverlay(bomb, "overlay_sabotage_already_done");
        }

        /// <summary>
        /// Rebuilds the sabotage icons from scratch: it removes and disposes the old ones, then
        /// creates one icon per current sabotage, left to right.
        /// </summary>
        public void OnActiveSabotagesChanged(object sender, GameObjectEventArgs e)
        {
            SuspendLayout();

            // Tooltips are removed before the icons are disposed, while the controls still exist.
            OverlayToolTip.RemoveOverlays(activeSabotagesIcons.ToArray());

            for (int i = 0; i < activeSabotagesIcons.Count; i++)
            {
                stationPanel.Controls.Remove(activeSabotagesIcons[i]);
                activeSabotagesIcons[i].Dispose();
            }
            activeSabotagesIcons.Clear();

            // With an empty collection the list stays empty and no icons are shown.
            for (int i = 0; i < station.ActiveSabotages.Count; i++)
            {
                // Icons are 38 apart starting at x 305, so the first three land at 305, 343 and
                // 381.
                int x = 305 + 38 * i;
                int y = SMALLICON_YOFFSET;
                // The index in the name keeps icon names unique within one rebuild; names can
                // repeat across rebuilds because the old icons are gone by then.
                BaseTexturedControl current = new BaseTexturedControl(stationPanel.Name + "_activeSabotage" + i, station.ActiveSabotages[i].LogoMaterial, Constants.SMALLICON_SIZE);
                current.Position = new Position(x, y);
                stationPanel.Controls.Add(current);
                activeSabotagesIcons.Add(current);

                SetDescriptionOverlay(current, station.ActiveSabotages[i]);
            }
            ResumeLayout();
        }

        /// <summary>
        /// Unsubscribing matters because the station outlives this row; otherwise its events would
        /// keep calling the rebuild on a disposed panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                station.ActiveSabotages.gameObjectAdded -= OnActiveSabotagesChanged;
                station.ActiveSabotages.gameObjectRemoved -= OnActiveSabotagesChanged;

                OverlayToolTip.RemoveOverlays(bomb);
                OverlayToolTip.RemoveOverlays(activeSabotagesIcons.ToArray());
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Attaches a sabotage tooltip to any control; the headline and description are read once
        /// now, while the overlay itself is created only when the tooltip is first needed.
        /// </summary>
        public static void SetDescriptionOverlay(BaseControl target, Sabotage sabotage)
        {
            OverlayToolTip overlayToolTip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            var headline = SabotageOverlay.GetName(sabotage);
            var description = SabotageOverlay.GetDescription(sabotage);
            // The overlay is named after the target, so every target gets its own overlay name.
            Func<Overlay> func = () => SimpleOverlay.CreateOverlay(target.Name + "_Overlay", string.Empty, Size.Zero, headline, description);
            overlayToolTip.SetLazyToolTip(target, func);
        }
    }
}
