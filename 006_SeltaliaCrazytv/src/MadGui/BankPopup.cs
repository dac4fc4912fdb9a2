/*
 * Shows the bank window for a room: a top menubar with a title and a close button, a bottom
 * menubar, and one or two BankContentPanel instances stacked in a padded main panel. The small
 * version holds only the credit panel, while the large one puts the investment panel above it. The
 * popup listens to the room's sabotage event to flag a financial crisis on the investment panel.
 * When disposed, it compares the station's next credit volume with the value captured at
 * construction and dispatches a borrow condition event.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    public class BankPopup : Popup, IRoomPopup
    {
        /// <summary>
        /// Both sizes share this width and differ only in height: 300 for small and 472 for large.
        /// </summary>
        internal const int MIN_WIDTH = 307;
        private const int MIN_SMALL_HEIGHT = 300;
        private const int MIN_LARGE_HEIGHT = 472;

        private static readonly Size LARGE_SIZE = new Size(MIN_WIDTH, MIN_LARGE_HEIGHT);
        private static readonly Size SMALL_SIZE = new Size(MIN_WIDTH, MIN_SMALL_HEIGHT);

        internal static readonly Padding MAINPANEL_PADDING = new Padding(7, 0, 7, 0);

        [Network(isNetworked = false)]
        private Room room;
        private Panel mainPanel;
        private Label menubarLabel;
        private BankContentPanel investmentPanel;
        private BankContentPanel creditPanel;
        private bool smallVersion;

        /// <summary>
        /// Next credit volume captured when the popup opens; Dispose compares the station's value
        /// against it to detect a change made while the popup was open.
        /// </summary>
        private int previousCreditVolume;

        public PopupType PopupType
        {
            get
            {
                return PopupType.Bank;
            }
        }

        /// <summary>
        /// The constructor is private, so this factory is the way in; it builds the popup at the
        /// matching size and then lays out its controls.
        /// </summary>
        public static BankPopup CreatePopup(string name, Room room, bool smallVersion)
        {
            BankPopup popup = null;
            popup = new BankPopup(name, MAIN_MATERIAL, smallVersion ? SMALL_SIZE : LARGE_SIZE, room, smallVersion);
            popup.InitializePopup();
            return popup;
        }

        private BankPopup(string name, string material, Size size, Room room, bool smallVersion)
            : base(name, material, size)
        {
            this.room = room;
            this.smallVersion = smallVersion;
            // Setting MinSize to the initial size and ResizeMode to None keeps the popup at a
            // fixed size.
            MinSize = Size;
            ResizeMode = ResizeModes.None;
            // Subscribes to the room's sabotage event, which this class unsubscribes from in
            // Dispose.
            room.SabotageTriggered += OnFinancialCrisis;
            this.previousCreditVolume = Game.Instance.GetLocalPlayer().Station.NextCreditVolume;
        }

        protected override void InitializePopup()
        {
            SuspendLayout();
            Panel menubar = LayoutUtils.CreateMenubar(Name, DockStyle.Top, false);
            Button menubarClose = LayoutUtils.CreateCloseButton(this);
            menubarLabel = new Label(menubar.Name + "_menubarLabel")
            {
                Dock = DockStyle.Fill,
                TextSchemeName = "bigBlueFont",
                TextElement = { Alignment = TextAlignment.HorizontalRight },
                Text = GuiMgr.Loc["bank_name"],
            };
            menubar.Controls.Add(menubarLabel);
            menubar.Controls.Add(menubarClose);
            Panel menubar2 = LayoutUtils.CreateMenubar(Name, DockStyle.Bottom, false);
            
            mainPanel = new Panel(Name + "_MainPanel")
            {
                Dock = DockStyle.Fill,  
                Padding = MAINPANEL_PADDING,
            };
            if (!smallVersion)
            {
                // Each content panel spans the client width minus the 14 pixels of horizontal main
                // padding.
                investmentPanel = new BankContentPanel(mainPanel.Name + "investement", ClientSize.Width - MAINPANEL_PADDING.Horizontal, false);
                mainPanel.Controls.Add(investmentPanel);
            }

            creditPanel = new BankContentPanel(mainPanel.Name + "credit", ClientSize.Width - MAINPANEL_PADDING.Horizontal, true);
            // This relies on the investment panel having been built above whenever the popup is
            // not the small version.
            creditPanel.Top = smallVersion ? 0 : investmentPanel.Bottom;
            mainPanel.Controls.Add(creditPanel);

            Controls.Add(mainPanel);
            Controls.Add(menubar);
            Controls.Add(menubar2);
            ResumeLayout();
        }

        private void OnFinancialCrisis()
        {
            // The small version has no investment panel, so there is nothing to mark.
            if (smallVersion)
            {
                return;
            }

            investmentPanel.SetFinanceCrisisIcon();
        }

        protected override void Dispose(bool disposing)
        {
            // Nothing is sent when the volume is unchanged. A drop is reported as its positive
            // size with the flag true; for example, going from 5000 down to 3000 gives
            // Condition_Borrow(2000, true).
            if (disposing && this.previousCreditVolume != Game.Instance.GetLocalPlayer().Station.NextCreditVolume)
            {
                CallConditionEventMessage message;
                if (this.previousCreditVolume > Game.Instance.GetLocalPlayer().Station.NextCreditVolume)
                {
                    message = new CallConditionEventMessage(new GameState.GameEvents.Conditions.Condition_Borrow(this.previousCreditVolume - Game.Instance.GetLocalPlayer().Station.NextCreditVolume, true));
                }
                else
                {
                    // An increase reports the amount newly borrowed with the flag false.
                    message = new CallConditionEventMessage(new GameState.GameEvents.Conditions.Condition_Borrow(Game.Instance.GetLocalPlayer().Station.NextCreditVolume - this.previousCreditVolume, false));
                }
                Dispatcher.Dispatch(message);
            }
            if (disposing)
            {
                // Unsubscribing stops the room from calling into a disposed popup.
                room.SabotageTriggered -= OnFinancialCrisis;
            }
            base.Dispose(disposing);
        }
    }
}
