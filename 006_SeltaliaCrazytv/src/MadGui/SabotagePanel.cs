/*
 * Displays one sabotage as an item panel row: a title, the defuse time beside a pliers icon, the
 * effect duration, the price, and a bomb button that starts the sabotage. Assigning Sabotage
 * copies its logo, title, price and both times (given in minutes) into the controls. The bomb
 * button stays hidden until Clickable is set. A click with the grabbing button opens a
 * confirmation dialog, and confirming sends a TriggerSabotageMessage for the room under the
 * player's avatar. Three tooltip overlays are static: Init creates them before any panel is built,
 * and Cleanup disposes them.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Network;
using Rectangle = System.Drawing.Rectangle;
using Point = Miyagi.Core.Position;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class SabotagePanel : ItemPanel
    {
        private BaseTexturedControl pliersIcon;
        private BaseTexturedControl durationIcon;
        private BaseTexturedControl billIcon;
        private Label title;
        private TimePanel defuseTime;
        private TimePanel duration;
        private Label priceLabel;
        private Button activateIcon;

        public const int LABELWIDTH = 200;

        /// <summary>
        /// Static and shared by every panel: each constructor attaches these to its children, so
        /// Init must have run first.
        /// </summary>
        internal static Overlay DurationOverlay;
        internal static Overlay DefuseOverlay;



        private static Overlay activateOverlay;

        private GameState.Sabotage sabotage;

        public bool Clickable
        {
            get { return activateIcon.Visible; }
            set { activateIcon.Visible = value; }
        }

        /// <summary>
        /// The price is read back from the label rather than stored: commas are stripped and the
        /// rest parsed, so "12,500" returns 12500. The setter formats the value through
        /// NumberUtils.FormatMoney.
        /// </summary>
        public int Price
        {
            get
            {
                var resultText = priceLabel.Text;
                while (resultText.Contains(","))
                    resultText = priceLabel.Text.Replace(",", string.Empty);

                return Convert.ToInt32(resultText);
            }
            set { priceLabel.Text = NumberUtils.FormatMoney(value); }
        }

        public GameState.TimeData Duration
        {
            get { return duration.Time; }
            set { duration.Time = value; }
        }

        public GameState.TimeData DefuseTime
        {
            get { return defuseTime.Time; }
            set { defuseTime.Time = value; }
        }

        /// <summary>
        /// Every displayed field is taken from the sabotage when it is assigned. EffectDuration and
        /// DefuseTimeInMinutes are passed as the minutes of a TimeData with zero hours.
        /// </summary>
        public GameState.Sabotage Sabotage
        {
            get { return sabotage; }
            set
            {
                sabotage = value;
                Icon.MaterialSchemeName = sabotage.LogoMaterial;
                title.Text = sabotage.Title;
                Price = sabotage.Price;

                duration.Time = new GameState.TimeData(0, sabotage.EffectDuration);
                defuseTime.Time = new GameState.TimeData(0, sabotage.DefuseTimeInMinutes);
            }
        }

        public static void Init()
        {
            DefuseOverlay = OverlayUtils.InitializeDescriptionOverlay("SabotagePanel_Defuse_Overlay",
                                                                      "Research_Pliers",
                                                                      Constants.PLIERS_SIZE,
                                                                      "overlay_sabotage_defusetime");
            DurationOverlay = OverlayUtils.InitializeDescriptionOverlay("SabotagePanel_Duration_Overlay",
                                                                        "ProgramPanel_Duration",
                                                                        Constants.VERYSMALLICON_SIZE,
                                                                        "overlay_sabotage_duration");
            activateOverlay = OverlayUtils.InitializeDescriptionOverlay("SabotagePanel_activate_Overlay",
                                                                      "Research_Bomb_Small",
                                                                      Constants.SMALLICON_SIZE,
                                                                      "overlay_sabotage_activate");
        }

        public SabotagePanel(string name)
            : base(name)
        {
            SuspendLayout();

            title = new Label(name + "_titleLabel")
            {
                Size = new Size(LABELWIDTH, Constants.BIGFONT_HEIGHT),
                TextSchemeName = "bigWhiteFont",
                TextElement = { Alignment = TextAlignment.Left },
                Position = new Point(72, 0)
            };

            // Layout trace: the title sits at (72, 0). smallIconOffset starts at (72, 24), and
            // Offset(5, 21) moves it to (77, 45) for the duration icon. Both time panels sit 32 to
            // the right of the pliers (X 104), at Y 24 and 45. The bill icon goes to X 173 (77 +
            // 96), Y 43, and the price label to X 197, Y 45.
            var bigIconOffset = title.Position;
            var smallIconOffset = new Point(bigIconOffset.X, 24);

            pliersIcon = new BaseTexturedControl(name + "_pliersIcon", "Research_Pliers", Constants.PLIERS_SIZE) { Position = new Point(title.Position.X, 24) };

            smallIconOffset.Offset(5, 21);
            durationIcon = new BaseTexturedControl(name + "_durationicon", "ProgramPanel_Duration", Constants.VERYSMALLICON_SIZE) { Position = smallIconOffset };

            defuseTime = new TimePanel(name + "_defuseTime", string.Empty)
            {
                TextSchemeName = "mediumWhiteFont",
                Position = new Point(pliersIcon.Position.X + 32, pliersIcon.Position.Y),
                Time = new GameState.TimeData(1, 0)
            };

            duration = new TimePanel(name + "_durationTime", string.Empty)
            {
                TextSchemeName = "mediumWhiteFont",
                Position = new Point(pliersIcon.Position.X + 32, durationIcon.Position.Y),
                Time = new GameState.TimeData(1, 0)
            };

            billIcon = new BaseTexturedControl(name + "_billIcon", "Employee_Money", Constants.MONEY_SIZE)
            {
                Position = new Point(durationIcon.Position.X + 64 + 32, durationIcon.Position.Y - 2),
            };

            priceLabel = new Label(name + "_priceLabel")
            {
                Size = new Size(55, Constants.MEDIUMFONT_HEIGHT),
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.Right },
                Position = new Point(billIcon.Position.X + 16 + 8, durationIcon.Position.Y)
            };

            // Placed 32 pixels from the right edge, directly below the title; clicking it starts
            // the trigger flow.
            activateIcon = new Button(name + "_activateIcon", "Research_Bomb_Small", Constants.SMALLICON_SIZE, new Point(Width - 32, title.Bottom));
            activateIcon.MouseClick += TriggerSabotageMouseClicked;

            Controls.Add(title);
            Controls.Add(pliersIcon);
            Controls.Add(durationIcon);

            Controls.Add(defuseTime);
            Controls.Add(duration);

            Controls.Add(billIcon);
            Controls.Add(priceLabel);
            Controls.Add(activateIcon);

            ResumeLayout();

            // The button starts hidden, so a new panel cannot trigger anything until a caller sets
            // Clickable.
            Clickable = false;

            var overlayToolTip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            // Built on demand: the closure reads the sabotage field and the Sabotage property when
            // the tooltip opens, so it shows the latest assignment.
            overlayToolTip.SetLazyToolTip(Icon, () => SabotageOverlay.CreateOverlay(sabotage.Name + "_Overlay", Sabotage));

            // Duration and defuse time each have one overlay shared by the icon and the value, so
            // hovering either shows the same description.
            overlayToolTip.SetSharedToolTip(durationIcon, DurationOverlay);
            overlayToolTip.SetSharedToolTip(duration, DurationOverlay);
            overlayToolTip.SetSharedToolTip(pliersIcon, DefuseOverlay);
            overlayToolTip.SetSharedToolTip(defuseTime, DefuseOverlay);
            overlayToolTip.SetSharedToolTip(activateIcon, activateOverlay);
        }

        public bool ShowMoney
        {
            // Write-only; shows or hides the bill icon and the price label together.
            set { priceLabel.Visible = billIcon.Visible = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only on explicit disposal: removes the tooltips from the six controls that got
                // one and clears drag data, before the base class disposes.
                OverlayToolTip.RemoveOverlays(Icon, duration, durationIcon, pliersIcon, defuseTime, activateIcon);
                DragDropData.ClearDrag(icon);
            }
            base.Dispose(disposing);
        }

        private void TriggerSabotageMouseClicked(object sender, MouseEventArgs e)
        {
            // Only the input manager's grabbing button counts; clicks with any other button are
            // ignored.
            if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
                return;

            // Outside multiplayer only a SabotageCaliper may be triggered; any other kind returns
            // here without opening a dialog.
            if (!GameState.GameSettings.Instance.IsMultiplayer && !(Sabotage is GameState.SabotageCaliper))
                return;

            // The sabotage is not sent here: the dialog's callback, run on confirmation, calls
            // TriggerSabotageConfirmed.
            SabotageDialog.Get(TopLevelControl as Miyagi.Controls.Form, "ConfirmSabotage", Sabotage, ConfirmationMode.Other, "confirmation_sabotage_use", (sabotage) => TriggerSabotageConfirmed());
        }

        private void TriggerSabotageConfirmed()
        {
            // The target is the room that contains the player's avatar cell on the current station
            // floor; if there is none, no message is dispatched.
            var room = ClientMain.App.Scene.CurrentStation.Floor.GetRoomAtCell(ClientMain.App.Player.Avatar.CellPosition);

            if (room != null)
                Dispatcher.Dispatch(new TriggerSabotageMessage(Sabotage.ObjectId, room.ObjectId));
        }

        /// <summary>
        /// Disposes and nulls all three static overlays; the null checks make repeated calls, or
        /// calls before Init, harmless.
        /// </summary>
        public static void Cleanup()
        {
            if (DefuseOverlay != null)
                DefuseOverlay.Dispose();

            DefuseOverlay = null;

            if (DurationOverlay != null)
                DurationOverlay.Dispose();

            DurationOverlay = null;

            if (activateOverlay != null)
                activateOverlay.Dispose();

            activateOverlay = null;
        }
    }
}
