/*
 * Builds a fixed-size popup where the player drops a sabotage onto a slot, picks one rival station
 * and starts the sabotage. InitializeMainPanel lists every station from the game state with a
 * checkbox. It hides the local player's own checkbox and keeps the others in
 * stationSelectionButtons, in station order. Dropping a Sabotage calls FillSlot, which stores it
 * in the sabotage field and shows its title, defuse time, duration and price; FillSlot(null) hides
 * them again. Clicking the play switch maps the checked box back to a station, dispatches a
 * trigger message carrying both object ids, and then clears the slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameSystem.Network;
using static Seltalia.Crazytv.GameState.TechData;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class SabotagePopup : Popup, IPreCheck
    {
        private static readonly int MIN_WIDTH = 535;

        private const int MIN_HEIGHT = 577;

        /// <summary>
        /// Used both as the size passed to the base constructor and as MinSize, and since
        /// ResizeMode is None the popup stays 535 by 577.
        /// </summary>
        private static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);

        /// <summary>
        /// The row height comes from SABOTAGE_STATION_PANEL_HEIGHT, which is a const, so it can be
        /// read here even though it is declared further down.
        /// </summary>
        private static readonly Size SABOTAGE_PLAYER_PANEL_SIZE = new Size(428, SABOTAGE_STATION_PANEL_HEIGHT);
        private static readonly Size SABOTAGE_PANEL_SIZE = new Size(428, 80);
        private static readonly Size LABEL_SIZE = new Size(200, 20);
        private static readonly Padding TOPPANEL_PADDING = new Padding(15, 10, 0, 0);

        private const string SABOTAGE_BG_MATERIAL = "Sabotage_Bg";
        private const string SABOTAGE_BOMB_MATERIAL = "Sabotage_bomb";
        private const int ENEMY_STATION_COUNT = 7;
        private const int SABOTAGE_STATION_PANEL_HEIGHT = 48;

        /// <summary>
        /// The private constructor only sets size rules, and InitializePopup must run afterwards to
        /// build the controls, so this method does both in that order.
        /// </summary>
        public static SabotagePopup CreatePopup(string name)
        {
            SabotagePopup popup = new SabotagePopup(name, "Popup_Menu", MIN_SIZE);
            popup.InitializePopup();
            return popup;
        }

        private Panel mainPanel;
        private Panel menubar_up;
        private Panel menubar_down;
        private BrokenUselessStartStopButton menubar_playswitch;
        private ListPanel stationListPanel;
        /// <summary>
        /// Holds only the checkboxes of stations other than the local player's, in the order those
        /// stations appear in gameState.Stations; OnPlayStopButtonClicked relies on that order to
        /// turn an index back into a station.
        /// </summary>
        private List<CheckBox> stationSelectionButtons = new List<CheckBox>();

        private BaseTexturedControl sabotageIcon;
        private Label sabotageTitle;
        private TimePanel duration;
        private TimePanel defuseTime;
        private BaseTexturedControl pliersIcon;
        private BaseTexturedControl durationIcon;
        private BaseTexturedControl billIcon;
        private Label priceLabel;

        /// <summary>
        /// The sabotage currently in the slot, or null when the slot is empty; only FillSlot sets
        /// or clears it, and OnPlayStopButtonClicked checks it before triggering.
        /// </summary>
        private Sabotage sabotage;

        private SabotagePopup(string name, string material, Size size)
            : base(name, material, size)
        {
            MinSize = MIN_SIZE;
            ResizeMode = ResizeModes.None;
        }

        protected override void InitializePopup()
        {
            // Layout is suspended while the child controls are built and added, and resumed once
            // at the end.
            SuspendLayout();

            InitializeMenubars();
            InitializeMainPanel();

            Controls.Add(mainPanel);
            Controls.Add(menubar_up);
            Controls.Add(menubar_down);

            ResumeLayout();
        }

        private void InitializeMenubars()
        {
            menubar_up = LayoutUtils.CreateMenubar(Name + "_menubar_up", DockStyle.Top, true);
            Button closeButton = LayoutUtils.CreateCloseButton(this);
            Label headlineLabel = new Label(menubar_up.Name + "_Label")
                                      {
                                          Dock = DockStyle.Fill,
                                          TextSchemeName = "bigBlueFont",
                                          TextElement = {Alignment = TextAlignment.Center},
                                          Text = GuiManager.Singleton.Loc["sabotages"]
                                      };
            menubar_up.Controls.Add(headlineLabel);
            menubar_up.Controls.Add(closeButton);

            menubar_down = LayoutUtils.CreateMenubar(Name + "_menubar_down", DockStyle.Bottom, true);
            menubar_playswitch = new BrokenUselessStartStopButton(menubar_down.Name + "_PlaySwitch") {Anchor = AnchorStyles.Right};
            // Only the input manager's grabbing mouse button starts the sabotage; clicks with
            // other buttons are ignored.
            menubar_playswitch.MouseClick += (sender, e) =>
                                                 {
                                                     if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                                                     {
                                                         OnPlayStopButtonClicked();
                                                     }
                                                 };
            menubar_down.Controls.Add(menubar_playswitch);
        }

        private void InitializeMainPanel()
        {
            mainPanel = new Panel(Name + "_mainPanel", string.Empty) {Dock = DockStyle.Fill};

            stationListPanel = new ListPanel(mainPanel.Name + "_topPanel", 1) {Padding = TOPPANEL_PADDING, ElementHeight = SABOTAGE_STATION_PANEL_HEIGHT, Dock = DockStyle.Fill};

            for (int i = 0; i < ClientMain.App.gameState.Stations.Count; i++)
            {
                Station station = ClientMain.App.gameState.Stations[i];
                SPSabotagePanel stationPanel = new SPSabotagePanel(mainPanel + "SaboPanel" + i, string.Empty, station);
                stationListPanel.AddControl(stationPanel);

                // The local player's own station stays in the list for display, but its checkbox
                // is hidden and not collected, so it can never be picked as a target.
                if (ClientMain.App.gameState.Stations[i] == ClientMain.App.gameState.GetLocalPlayer().Station)
                {
                    stationPanel.CheckBox.Visible = false;
                }
                else
                {
                    stationSelectionButtons.Add(stationPanel.CheckBox);
                }
            }
            // The checkboxes are grouped through RadioButtonHelper only when there is more than
            // one station; every collected checkbox is registered, and the first is also passed to
            // the helper's constructor.
            if (ClientMain.App.gameState.Stations.Count > 1)
            {
                RadioButtonHelper radioButtonHelper = new RadioButtonHelper(null, stationSelectionButtons[0]);
                foreach (CheckBox stationSelectionButton in stationSelectionButtons)
                {
                    radioButtonHelper.Register(stationSelectionButton);
                }
            }

            Panel bottomPanel = new Panel(mainPanel.Name + "_bottomPanel", string.Empty)
                                    {
                                        Padding = new Padding(15, 10, 0, 0),
                                        Height = 100,
                                        Dock = DockStyle.Bottom
                                    };

            
            Panel sabotagePanel = new Panel(bottomPanel.Name + "_sabotagePanel", SABOTAGE_BG_MATERIAL, SABOTAGE_PANEL_SIZE) {Position = new Position(40, 0)};

            sabotageIcon = new BaseTexturedControl(sabotagePanel.Name + "_sabotageIcon", "Blank_Icon_Lightgrey", Constants.ICON_SIZE) {Position = new Position(9, 7)};
            // The slot accepts dropped Sabotage objects and hands them to FillSlot; dragging out
            // of the slot runs the callback built by disposeComplete, which deletes this popup.
            DragDropData.EnableDrop(sabotageIcon, FillSlot, null, typeof (Sabotage));
            DragDropData.EnableDrag(sabotageIcon, null, null, DragDropEffects.Move, disposeComplete(this));

            sabotageTitle = new Label(sabotagePanel.Name + "_sabotageTitle", LABEL_SIZE) {TextSchemeName = "bigWhiteFont", TextElement = {Alignment = TextAlignment.Left}, Position = new Position(85, 7), Text = "Sabotage"};

            pliersIcon = new BaseTexturedControl(sabotagePanel.Name + "_pliers", "Research_Pliers", Constants.PLIERS_SIZE) {Position = new Position(85, 30)};
            // Both time panels sit 32 pixels to the right of the pliers icon, so with the pliers
            // at X 85, defuseTime and duration both start at X 117.
            defuseTime = new TimePanel(sabotagePanel.Name + "_defuseTime", string.Empty) {TextSchemeName = "mediumWhiteFont", Position = new Position(pliersIcon.Position.X + 32, pliersIcon.Position.Y), Time = new TimeData(1, 0)};

            durationIcon = new BaseTexturedControl(sabotagePanel.Name + "_durationicon", "ProgramPanel_Duration", Constants.VERYSMALLICON_SIZE) {Position = new Position(90, 51)};
            duration = new TimePanel(sabotagePanel.Name + "_durationTime", string.Empty) {TextSchemeName = "mediumWhiteFont", Position = new Position(pliersIcon.Position.X + 32, durationIcon.Position.Y + 2), Time = new TimeData(1, 0)};

            // The bill icon sits at X 90 + 128 = 218, and the price label starts 32 + 8 pixels
            // further along, at 258; both are aligned to the duration row.
            billIcon = new BaseTexturedControl(sabotagePanel.Name + "_billIcon", "Employee_Money", Constants.MONEY_SIZE) {Position = new Position(durationIcon.Position.X + 128, durationIcon.Position.Y - 2)};
            priceLabel = new Label(sabotagePanel.Name + "_priceLabel") {Size = new Size(55, Constants.MEDIUMFONT_HEIGHT), TextSchemeName = "mediumWhiteFont", TextElement = {Alignment = TextAlignment.Right}, Position = new Position(billIcon.Position.X + 32 + 8, durationIcon.Position.Y + 2)};

            // Every control except the slot icon starts hidden; FillSlot shows the details once a
            // sabotage is dropped.
            sabotageTitle.Visible = false;
            pliersIcon.Visible = false;
            defuseTime.Visible = false;
            durationIcon.Visible = false;
            duration.Visible = false;
            billIcon.Visible = false;
            priceLabel.Visible = false;

            sabotagePanel.Controls.Add(sabotageIcon);
            sabotagePanel.Controls.Add(sabotageTitle);
            sabotagePanel.Controls.Add(pliersIcon);
            sabotagePanel.Controls.Add(defuseTime);
            sabotagePanel.Controls.Add(durationIcon);
            sabotagePanel.Controls.Add(billIcon);
            sabotagePanel.Controls.Add(duration);
            sabotagePanel.Controls.Add(priceLabel);
            bottomPanel.Controls.Add(sabotagePanel);

            mainPanel.Controls.Add(stationListPanel);
            mainPanel.Controls.Add(bottomPanel);
            {
                // Each icon shares its tooltip overlay with the matching time panel, so hovering
                // either one shows the same duration or defuse text.
                OverlayToolTip tt = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
                tt.SetSharedToolTip(durationIcon, SabotagePanel.DurationOverlay);
                tt.SetSharedToolTip(duration, SabotagePanel.DurationOverlay);
                tt.SetSharedToolTip(pliersIcon, SabotagePanel.DefuseOverlay);
                tt.SetSharedToolTip(defuseTime, SabotagePanel.DefuseOverlay);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal are the tooltip overlays and the slot's drop registration
            // removed, before the base class disposes the controls.
            if (disposing)
            {
                OverlayToolTip.RemoveOverlays(duration, durationIcon, pliersIcon, defuseTime, sabotageIcon);
                DragDropData.ClearDrop(sabotageIcon);
            }
            base.Dispose(disposing);
        }

        private void FillSlot(object obj)
        {
            // A null argument empties the slot: the field is cleared, the icon goes back to a
            // blank material, and the detail controls and the icon's description tooltip are
            // removed.
            if (obj is null)
            {
                sabotage = null;
                sabotageIcon.MaterialSchemeName = "Blank_Icon";
                sabotageTitle.Visible = false;
                pliersIcon.Visible = false;
                defuseTime.Visible = false;
                durationIcon.Visible = false;
                duration.Visible = false;
                billIcon.Visible = false;
                priceLabel.Visible = false;

                OverlayToolTip.RemoveOverlays(sabotageIcon);
                return;
            }

            // The drop registration only offers Sabotage objects, so this cast matches what the
            // slot accepts; the labels are filled from the sabotage before they are made visible.
            sabotage = (Sabotage)obj;
            sabotageIcon.MaterialSchemeName = sabotage.LogoMaterial;
            sabotageTitle.Text = sabotage.Title;
            priceLabel.Text = NumberUtils.FormatMoney(sabotage.Price);
            duration.Time = new TimeData(0, sabotage.EffectDuration);
            defuseTime.Time = new TimeData(0, sabotage.DefuseTimeInMinutes);
            AudioManager.PlayEffect("sciencestart");

            sabotageTitle.Visible = true;
            pliersIcon.Visible = true;
            defuseTime.Visible = true;
            durationIcon.Visible = true;
            duration.Visible = true;
            billIcon.Visible = true;
            priceLabel.Visible = true;

            SPSabotagePanel.SetDescriptionOverlay(sabotageIcon, sabotage);

            // Dropping a spying tool also dispatches a condition event with the
            // sabotage_spying_tool_enabled modifier.
            if (obj is SabotageSpyingTool)
            {
                CallConditionEventMessage condition = new CallConditionEventMessage(new Condition_Sabotage(null, Modifier.sabotage_spying_tool_enabled));
                Dispatcher.Dispatch(condition);
            }
      }

        /// <summary>
        /// Returns a delegate that ignores the control it is given and deletes the captured popup
        /// through RemoveSabotage.
        /// </summary>
        private static Action<BaseControl> disposeComplete(SabotagePopup self)
        {
            return delegate
                       {
                           self.RemoveSabotage();
                       };
        }

        private void RemoveSabotage()
        {
            ClientMain.ModeGame.DeletePopup(this);
        }

        private void OnPlayStopButtonClicked()
        {
            // Nothing is sent and the switch does not change while the slot is empty.
            if (sabotage is null)
                return;

            // Only the first checked box is used. If none is checked, no message is sent, but the
            // switch still advances and the slot is still cleared.
            for (int i = 0; i < stationSelectionButtons.Count; i++)
            {
                if (stationSelectionButtons[i].Checked)
                {
                    // Checkbox i maps to the i-th station in Stations order, skipping the local
                    // player's station.
                    Station localStation = ClientMain.App.gameState.GetLocalPlayer().Station;
                    // For example, with Stations A, B, C and D and B local, the checkbox list
                    // holds A, C and D; if index 1 is checked, skipping B gives [A, C, D], and
                    // ElementAt(1) picks C.
                    Station targetStation = ClientMain.App.gameState.Stations.Where(s => s != localStation).ElementAt(i);
                    Dispatcher.Dispatch(new TriggerSabotageSingleplayerMessage(sabotage.ObjectId, targetStation.ObjectId));
                    break;
                }
            }

            // After each attempt the switch advances its state and FillSlot(null) empties the slot
            // for the next sabotage.
            menubar_playswitch.AdvanceState();
            FillSlot(null);
        }

        /// <summary>
        /// Accepts every item and gives no rejection key, so this popup adds no restriction of its
        /// own to drops.
        /// </summary>
        public bool IsAllowed(GameObject item, out string rejectionMotiveKey)
        {
            rejectionMotiveKey = null;
            return true;
        }

        /// <summary>
        /// The popup reports itself as the owning form.
        /// </summary>
        public Form OwnerControl { get { return this; } }
    }
}
