/*
 * Builds and runs the game-setup popup where the host or single player picks player slots,
 * stations, audience sizes, start options, the on-air window and the win condition before a game
 * starts. CreatePopup builds every control once. User edits write into the GameSettings reached
 * through the current ModeMenu and then call its OnGuiChangedGameSettings. SetGameSettings works
 * the other way: it repaints the controls from a settings object and enables only what the local
 * side may change. Per-slot controls sit in parallel lists indexed 0 to 7 by player slot. In
 * single player a timer posts idle chat lines from AI slots, and slot changes post AI join and
 * leave lines.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Mogre;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;
using Seltalia.Util;
using System.Collections.Generic;
using System.Timers;

using MouseEventArgs = Miyagi.Events.MouseEventArgs;
using Random = Seltalia.Util.Random;
using System;
using Miyagi.Events;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Every control is built in code when CreatePopup runs. Most later behaviour either pushes
    /// control state into gameSettings or, through SetGameSettings, pulls it back out.
    /// </summary>
    public class GameCreationPopup : Popup
    {
        private static readonly int MIN_WIDTH = 810;
        private static readonly Size MIN_SIZE = new Size(MIN_WIDTH, 670);
        private static readonly Size LABEL_SIZE = new Size(200, 20);
        private static readonly Size CHATTEXTBOX_SIZE = new Size(240, 20);
        private static readonly Size WINLABEL_SIZE = new Size(248, 16);
        /// <summary>
        /// Each of the eight player rows is 432 by 32 and they stack from Top 0. The last row ends
        /// at 8 * 32 = 256, which fits inside the 264-high top area.
        /// </summary>
        private static readonly Size GC_PLAYER_PANEL_SIZE = new Size(432, 32);
        /// <summary>
        /// Audience panels are laid out two per row, so a row is 2 * 216 = 432 wide and eight
        /// panels take four rows, 4 * 33 = 132 high.
        /// </summary>
        private static readonly Size GC_TARGET_PANEL_SIZE = new Size(216, 33);
        /// <summary>
        /// Three option buttons start at x 95 and step by 65, so they sit at 95, 160 and 225 and
        /// the last ends at 290.
        /// </summary>
        private static readonly Size GC_BUTTON_SIZE = new Size(65, 33);
        private static readonly Size GC_CHATFRAME_SIZE = new Size(300, 260);
        private static readonly Padding LEFTPANEL_PADDING = new Padding(9, 6, 9, 6);
        private static readonly Size PLAYERPOPUP_SIZE = new Size(152, 136);

        /// <summary>
        /// These bounds are passed to Random.Next, and the result becomes Timer.Interval in
        /// milliseconds. AI idle chat lines therefore come roughly 10 to 30 seconds apart.
        /// </summary>
        private const int KI_CHAT_WAITING_MIN = 10000;
        private const int KI_CHAT_WAITING_MAX = 30000;

        private const int MIN_HEIGHT = 670;
        private const int PROGRESSBAR_WIDTH = 150;
        private const int LEFTPANEL_WIDTH = 450;
        private const int LEFTTOPAREA_HEIGHT = 264;
        private const int LEFTBOTTOM_AREA = 130;
        private const int PLAYERNAME_MAX_CHAR_LIMIT = 50;
        private const int PLAYERNAME_XOFFSET = 15;
        private const int PLAYERNAME_WIDTH = 186;
        private const int PLAYERARROW_XOFFSET = 11;
        private const int PLAYERSTATIONICON_XOFFSET = 19;
        private const int PLAYERSTATIONNAME_HORIZONTALOFFSET = 8;
        private const int PLAYERPOPUP_WIDTH = 152;
        private const int PLAYERPOPUP_HEIGHT = 136;
        private const int PLAYERPOPUP_TOPPANEL_HEIGHT = 28;

        /// <summary>
        /// Number of player slots. The left panel builds one row per slot, and every per-slot list
        /// below is indexed by that slot number.
        /// </summary>
        public const int PLAYER_COUNT = 8;
        private const int TARGET_COUNT = 8;
        private const int WIN_CONDITIONS = 8;
        /// <summary>
        /// One localisation key per column, ordered from low to high. The column index chosen here
        /// is the value HighlightButton stores in the matching setting.
        /// </summary>
        private static readonly string[] BUTTON_TEXT_IDS_0 = { "game_creation_money_little", "game_creation_money_medium", "game_creation_money_lots" };
        private static readonly string[] BUTTON_TEXT_IDS_1 = { "game_creation_formats_few", "game_creation_formats_medium", "game_creation_formats_lots" };
        private static readonly string[] BUTTON_TEXT_IDS_2 = { "game_creation_floor_small", "game_creation_floor_medium", "game_creation_floor_huge" };
        private const int BUTTON_XOFFSET = 95;
        private const int PLAYER_START_OPTION = 1;

        /// <summary>
        /// AlterAirTimeDuration enables the hour arrows only while airTime is above 8 and below
        /// MAX_DAY_LENGTH. The broadcast length therefore moves one hour at a time between 8 and
        /// 16.
        /// </summary>
        private const int MIN_DAY_LENGTH = 8;
        private const int MAX_DAY_LENGTH = 16;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread. It is enabled only in single
        /// player. Its first tick uses the timer's default 100 ms interval, after which
        /// SendKiChatWaiting sets a random longer interval on every tick.
        /// </summary>
        private System.Timers.Timer Timer = new System.Timers.Timer();

        /// <summary>
        /// Whole hours on a 0 to 24 scale. The code keeps endTime - startTime equal to airTime. The
        /// defaults give a 16:00 to 24:00 window of 8 hours, and SetGameSettings overwrites them
        /// from OnAirHour and OnAirDuration.
        /// </summary>
        private int startTime = 16;
        private int endTime = 24;
        private int airTime = 8;

        /// <summary>
        /// Set by CreatePopup before any control is built, because the layout code reads it
        /// (check-button visibility, the server-name menubar, the timer).
        /// </summary>
        private bool multiplayer;

        //menubuttons
        private TableLayoutPanel menubar_up;
        /// <summary>
        /// These three stay null in single player, because InitializeMenubarUp only creates them in
        /// multiplayer. SetGameSettings and Dispose guard their use accordingly.
        /// </summary>
        private TextBox serverName;
        private CheckBox chkPassword;
        private TextBox password;
        //playersettings
        private Panel main_panel;


        /// <summary>
        /// These arrays hold the same button objects as the individual fields below. The position
        /// of a button inside its array is the value written to the setting when it is clicked.
        /// </summary>
        private Button[] entryFeeButtons;
        private Button[] archiveSizeButtons;
        private Button[] floorSizeButtons;
        private Button littleEntryFee;
        private Button mediumEntryFee;
        private Button highEntryFee;
        private Button littleArchive;
        private Button mediumArchive;
        private Button highArchive;
        private Button littleFloor;
        private Button mediumFloor;
        private Button highFloor;
        /// <summary>
        /// One shared slot for whichever station or player dialog is open. Opening a new dialog or
        /// toggling readiness disposes the previous one, so at most one is shown at a time.
        /// </summary>
        private Panel optionDialog;
        private Button arrowLeft;
        private Button arrowRight;
        private Button hourArrowLeft;
        private Button hourArrowRight;
        private Label airTimeDuration;
        private Label startTimeLabel;
        private Label endTimeLabel;

        /// <summary>
        /// This list and the other per-slot lists below it are filled in the same loop, one entry
        /// per slot. Index i in each list refers to player slot i.
        /// </summary>
        private List<Button> playerOptionList = new List<Button>();
        /// <summary>
        /// Parallel lists for the rows of the open player-option dialog: entry k of each belongs to
        /// option k. ShowPlayerOptionDialog clears both whenever it replaces an earlier dialog.
        /// </summary>
        private List<Panel> optionPanelList = new List<Panel>();
        private List<Label> optionLabelList = new List<Label>();
        private List<Button> confirmButtons = new List<Button>();
        private List<TextBox> playerNames = new List<TextBox>();
        private List<TextBox> stationNames = new List<TextBox>();
        private List<Button> playerOptionButtons = new List<Button>();
        private List<Button> stationLogoButtons = new List<Button>();
        private List<Button> teamColorButtons = new List<Button>();
        private List<Button> stationStatusButtons = new List<Button>();

        /// <summary>
        /// Fixed category order. It places the eight audience panels and is the iteration order
        /// whenever sliders and ViewerCount are synchronised.
        /// </summary>
        private Seltalia.Crazytv.GameState.AudienceCategory[] audienceOrder;
        private Dictionary<Seltalia.Crazytv.GameState.AudienceCategory, LabeledSliderBar> audienceSliders;
        /// <summary>
        /// For each slot, the row index last picked in the player-option dialog. The dialog
        /// highlights that row when reopened. The default 1 means "open" in multiplayer and
        /// "ai_easy" in single player, because the option lists differ.
        /// </summary>
        private int[] playerOptionValues = new int[] { 1, 1, 1, 1, 1, 1, 1, 1 };

        private CheckBox sabotageAllowed;
        private CheckBox dailyEventsEnabled;
        private CheckBox userContent;

        /// <summary>
        /// The single slider shared by all win conditions. UpdateSliderBar reloads its range
        /// whenever another condition is chosen.
        /// </summary>
        private SliderBar viewerSlider;
        private TextBox chatText;
        private ChatHistoryPanel chatMessagelist;
        private Label sliderLabel;
        /// <summary>
        /// The eight win-condition checkboxes, in creation order. A box's index here is the
        /// WinConditionNr it stands for.
        /// </summary>
        private List<CheckBox> WinConditionButtons {
            get;
            set;
        }
        private List<Label> winConditionLabels = new List<Label>();

        //menubar down
        private TableLayoutPanel menubar_down;
        private Button start_button;
        private Button characterEditor_button;

        /// <summary>
        /// Every read and write of settings in this popup goes through the current mode cast to
        /// ModeMenu. The popup keeps no copy of its own. While the current mode is not a ModeMenu
        /// the cast yields null, and any access throws.
        /// </summary>
        private Seltalia.Crazytv.GameState.GameSettings gameSettings
        {
            get
            {
                return ((ClientMain.ModeProxy.CurrentMode as ModeMenu).gameSettings);
            }
        }

        /// <summary>
        /// Single player always counts as server. In multiplayer the answer comes from the live
        /// Multiplayer object, and is false while that object is null.
        /// </summary>
        private bool IsServer
        {
            get
            {
                return (!multiplayer) || (ClientMain.App.Multiplayer != null && ClientMain.App.Multiplayer.IsServer); 
            }
        }

        /// <summary>
        /// Shared by every popup instance. Index 0 is the not-ready or private tooltip and index 1
        /// the ready or public one, chosen by TogglePlayerPanel and ToggleStationStatus.
        /// </summary>
        private static Overlay[] checkOverlay;
        private static Overlay[] stationOverlay;

        /// <summary>
        /// Must run before any readiness or station toggle, because those hand these overlays to
        /// SwitchOverlay. Cleanup is its counterpart.
        /// </summary>
        public static void Init()
        {
            checkOverlay = new Overlay[2];
            checkOverlay[0] = OverlayUtils.InitializeSingleLineOverlay("GameCreation_NotReady", "overlay_creation_not_ready");
            checkOverlay[1] = OverlayUtils.InitializeSingleLineOverlay("GameCreation_Ready", "overlay_creation_ready");

            stationOverlay = new Overlay[2];
            stationOverlay[0] = OverlayUtils.InitializeDescriptionOverlay("GameCreation_Private", "overlay_creation_private");
            stationOverlay[1] = OverlayUtils.InitializeDescriptionOverlay("GameCreation_Public", "overlay_creation_public");
        }

        /// <summary>
        /// Private, so instances only come from CreatePopup, which sets the mode flag before
        /// building controls. Resizing is disabled at the 810 by 670 minimum size.
        /// </summary>
        private GameCreationPopup(string name, string material, Size size)
            : base(name, material, size)
        {
            MinSize = MIN_SIZE;
            ResizeMode = ResizeModes.None;
        }

        /// <summary>
        /// The order matters: multiplayer must be set before InitializePopup, because the layout
        /// code reads it to decide visibility and which menubar cells to fill.
        /// </summary>
        public static GameCreationPopup CreatePopup(string name, bool multiplayer)
        {
            GameCreationPopup popup = new GameCreationPopup(name, "Popup_Menu", MIN_SIZE);
            popup.multiplayer = multiplayer;
            popup.InitializePopup();
            return popup;
        }

        /// <summary>
        /// Builds the three areas with layout suspended, then adds them to the popup. The AI chat
        /// timer is wired last and started only in single player.
        /// </summary>
        protected override void InitializePopup()
        {
            SuspendLayout();
            InitializeMenubarUp();
            InitializeMainPanel();

            InitializeMenubarDown();

            Controls.Add(main_panel);
            Controls.Add(menubar_up);
            Controls.Add(menubar_down);

            ResumeLayout();
            Timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
            Timer.Enabled = !multiplayer;
        }

        /// <summary>
        /// Builds the top bar as eight proportional cells. Only multiplayer fills the server-name
        /// and password cells. Both modes put the close button in the last cell.
        /// </summary>
        private void InitializeMenubarUp()
        {
            // The eight fractions add up to exactly 1.0 (0.15 + 0.335 + 0.05 + 0.04 + 0.14 + 0.175
            // + 0.055 + 0.055), so the cells span the full bar width.
            List<float> proportions = new List<float>();
            proportions.Add(0.15f);
            proportions.Add(0.335f);
            proportions.Add(0.05f);
            proportions.Add(0.04f);
            proportions.Add(0.14f);
            proportions.Add(0.175f);
            proportions.Add(0.055f);
            proportions.Add(0.055f);

            Panel[] cells;
            menubar_up = LayoutUtils.CreateTableMenubar(Name, DockStyle.Top, true, proportions, out cells);
            menubar_up.SuspendLayout();

            // Multiplayer is the property wrapping the multiplayer field that CreatePopup has
            // already set.
            if (Multiplayer)
            {
                // Cell 3 holds only the small password checkbox, so its border and padding are
                // removed to let the icon fill it.
                cells[3].Border.Size = BorderSize.Zero;
                cells [3].Padding = Padding.Zero;

                Label serverTitle = new Label(menubar_up.Name + "_serverTitle")
                {
                    Dock = DockStyle.Fill,
                    TextSchemeName = "bigBlueFont",
                    Text = GuiMgr.Loc["servername"],
                    TextElement = { Alignment = TextAlignment.Top }
                };
                cells [0].Controls.Add(serverTitle);
                serverName = new TextBox(menubar_up.Name + "_serverName")
                {
                    Dock = DockStyle.Fill,
                    TextSchemeName = "bigBlueFont",
                    TextElement = { Alignment = TextAlignment.Left, Offset = new Position(2, 0) },
                    Text = GuiMgr.Loc["servername"]
                };
                // The server name is committed when the box loses focus, not on each keystroke.
                // ChangeServerName sends an update only if the text differs from the setting.
                serverName.LostFocus += (sender, e) => { ChangeServerName(); };
                cells [1].Controls.Add(serverName);
                BaseTexturedControl penSymbol1 = new BaseTexturedControl(menubar_up.Name + "_penSymbol1", "Menu_Pen", Constants.SMALLICON_SIZE)
                {
                    Anchor = AnchorStyles.Right
                };
                cells [2].Controls.Add(penSymbol1);
                // Checked is set in the initializer before CheckedChanged is hooked on the next
                // statement, so the initial true does not run ToggleServerPassword.
                chkPassword = new CheckBox(menubar_up.Name + "_chkPassword", "Confirm_Checkbox", Constants.SMALLICON_SIZE)
                {
                    Checked = true
                };
                chkPassword.CheckedChanged += (sender, e) => { ToggleServerPassword(); };
                cells [3].Controls.Add(chkPassword);
                Label passwordTitle = new Label(menubar_up.Name + "_passwordTitle")
                {
                    Dock = DockStyle.Fill,
                    TextSchemeName = "bigBlueFont",
                    Text = GuiMgr.Loc["password"],
                    TextElement = { Alignment = TextAlignment.Right }
                };
                cells [4].Controls.Add(passwordTitle);
                password = new TextBox(menubar_up.Name + "_password")
                {
                    Dock = DockStyle.Fill,
                    TextSchemeName = "bigBlueFont",
                    TextElement = { Alignment = TextAlignment.Left, Offset = new Position(2, 0) }
                };
                // As with the server name, the password is committed on focus loss, and only if it
                // changed.
                password.LostFocus += (sender, e) => { ChangePassword(); };
                cells [5].Controls.Add(password);
                BaseTexturedControl penSymbol2 = new BaseTexturedControl(menubar_up.Name + "_penSymbol2", "Menu_Pen", Constants.SMALLICON_SIZE)
                {
                    Anchor = AnchorStyles.Right
                };
                cells [6].Controls.Add(penSymbol2);

                OverlayUtils.SetDescriptionOverlay(chkPassword, "overlay_creation_pass");
            }
            else
            {
                // Single player shows no server fields. Stripping every cell border leaves only
                // the close button visible in the bar.
                foreach (var cell in cells)
                {
                    cell.Border.Size = BorderSize.Zero;
                }
            }

            {
                // Both modes get the close button in cell 7. OnClose cancels game creation through
                // ModeMenu.
                Button closeButton = LayoutUtils.CreateCloseButton(this, OnClose);
                cells [7].Controls.Add(closeButton);

            }

            menubar_up.ResumeLayout();
        }

        /// <summary>
        /// The left and right halves are built fully before being added to the fill-docked main
        /// panel.
        /// </summary>
        private void InitializeMainPanel()
        {
            SuspendLayout();
            main_panel = new Panel(Name + "_mainPanel", string.Empty)
            {
                Dock = DockStyle.Fill
            };
            Panel leftPanel = InitializeLeftMainPanel();
            Panel rightPanel = InitializeRightMainPanel();
            main_panel.Controls.Add(rightPanel);
            main_panel.Controls.Add(leftPanel);

            ResumeLayout();
        }

        /// <summary>
        /// Bottom bar split 6 / 87 / 7 percent. The middle cell holds the character-editor button
        /// and the last holds the start button. The first cell stays empty.
        /// </summary>
        private void InitializeMenubarDown()
        {
            List<float> proportions = new List<float>();
            proportions.Add(0.06f);
            proportions.Add(0.87f);
            proportions.Add(0.07f);

            Panel[] cells;
            menubar_down = LayoutUtils.CreateTableMenubar(Name, DockStyle.Bottom, true, proportions, out cells);
            menubar_down.SuspendLayout();

            characterEditor_button = new Button(Name + "CharEdit", "FunkyMan", new Size(44, 32))
            {
                Anchor = AnchorStyles.Left
            };
            // Reacts only to the input manager's grabbing mouse button. Any other button click is
            // ignored, as in every click handler of this popup.
            characterEditor_button.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs args) =>
            {
                if (args.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                {
                    CharacterEditorPopup popup = new CharacterEditorPopup("characterEditor", ClientMain.AppData.FullUserApplicationDataPath, ClientMain.AppData.Misc_language);
                    popup.DisplayMode = DisplayMode.Ingame;
                    // The stored avatar file name is prefixed with "Undefined: " before being
                    // passed to Load.
                    popup.Load("Undefined: " + ClientMain.AppData.Avatar_File_Name);
                    // When the editor accepts a character, popup_ActorAccepted applies the chosen
                    // file to the local player and stores it in the app config.
                    popup.ActorAccepted += new EventHandler<SubmitEventArgs>(popup_ActorAccepted);
                    (ClientMain.ModeProxy.CurrentMode as ModeMenu).MyGui.Controls.Add(popup);
                    // The centred position is computed after the editor is added to the menu GUI.
                    popup.Position = ModeGui.CalculateCenteredPopupPosition(popup);
                }
            });
            cells[1].Controls.Add(characterEditor_button);

            start_button = new Button(menubar_down.Name + "Save", "Gamecreation_Start", Constants.SMALLICON_SIZE)
            {
                Anchor = AnchorStyles.Right
            };
            // The start button acts on mouse press, not on click. Whether the game may start is
            // left to ModeMenu.OnGuiStartGame.
            start_button.MousePressed += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs args) =>
            {
                if (args.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                {
                    StartGame();
                }
            });
            cells[2].Controls.Add(start_button);

            menubar_down.ResumeLayout();
            OverlayUtils.SetSingleLineOverlay(start_button, "overlay_creation_start");
            OverlayUtils.SetSingleLineOverlay(characterEditor_button, "to_charactereditor");
        }

        /// <summary>
        /// Applies the avatar file from the editor to the local player. This handler works on
        /// GameSettings.Instance directly, not on the gameSettings property.
        /// </summary>
        void popup_ActorAccepted(object sender, SubmitEventArgs e)
        {
            string filename = (sender as CharacterEditorPopup).PersonName;

           
	            //Set avatar for local user
	            if (GameSettings.Instance.IsMultiplayer)
	            {
	                // In multiplayer the Players list is rebuilt from the player slots first, so
	                // the search below runs over current players.
	                GameSettings.Instance.PopulateStationsAndPlayersFromPlayerSlotsAndDefineGoal();

	                foreach (GameSettings.PlayerSetting player in GameSettings.Instance.Players)
	                {
	                    // The local player is found by matching uniquePlayerID against the local
	                    // multiplayer player's UniqueId. The updated settings are then sent to the
	                    // server.
	                    if (player.uniquePlayerID == ClientMain.App.Multiplayer.LocalPlayer.UniqueId)
	                    {
	                        player.SetAvatar(filename);
	                    }
	                }
	                (ClientMain.ModeProxy.CurrentMode as ModeMenu).sendGameSettingsToServer(GameSettings.Instance);
	            }
	            else
	            {
	                // In single player the local player is assumed to be Players[0].
	                GameSettings.Instance.Players[0].SetAvatar(filename);
	            }

                // In both modes the file name is also saved to the app config, so the next editor
                // session loads this avatar.
                ClientMain.AppData.Avatar_File_Name = filename;
                ClientMain.AppData.Config.Save();
            
        }

        /// <summary>
        /// Builds the left half top to bottom: eight player rows, eight audience panels with
        /// sliders, then the start-option buttons, checkboxes and on-air controls. It returns the
        /// assembled panel.
        /// </summary>
        private Panel InitializeLeftMainPanel()
        {
            Panel lefthandSide = new Panel(main_panel.Name + "_leftPanel")
            {
                Padding = LEFTPANEL_PADDING,
                Width = LEFTPANEL_WIDTH,
                Dock = DockStyle.Left
            };
            Panel leftTop = new Panel(lefthandSide.Name + "_topArea")
            {
                Dock = DockStyle.Top,
                Height = LEFTTOPAREA_HEIGHT
            };

            // Every slot starts with option row 1 selected each time the left panel is built.
            playerOptionValues = new int[] { 1, 1, 1, 1, 1, 1, 1, 1 };

            // The loop variable i of a C# for statement is shared by all iterations. The handlers
            // below therefore never capture i, and instead look up their control's index in the
            // matching list when they fire.
            for (int i = 0; i < 8; i++)
            {
                // Rows stack at Top = i * 32, giving 0, 32, ..., 224 for slots 0 to 7.
                Panel playerPanel = new Panel(leftTop.Name + "_playerBG" + i, "Gamecreation_Player_bg", GC_PLAYER_PANEL_SIZE)
                {
                    Top = i * GC_PLAYER_PANEL_SIZE.Height
                };

                {
                    TextBox playerName = new TextBox(leftTop + "_playerName" + i, string.Empty, new Size(PLAYERNAME_WIDTH, playerPanel.Height))
                    {
                        TextSchemeName = "mediumWhiteFont",
                        TextElement = { Alignment = TextAlignment.Left, Offset = new Position(2, 0) },
                        MaxCharacterLimit = PLAYERNAME_MAX_CHAR_LIMIT,
                        Text = "Player_" + i,
                        Left = PLAYERNAME_XOFFSET
                    };
                    playerNames.Add(playerName);
                    // IndexOf turns the captured text box back into its slot number at event time.
                    // Pressing Enter, or leaving the box, commits the name through
                    // ChangePlayerName.
                    playerName.KeyPressed += new EventHandler<KeyboardEventArgs>((object sender, KeyboardEventArgs e) =>
                    {
                        PlayerNameOnKeyPressed(playerName, e, playerNames.IndexOf(playerName));
                    });
                    playerName.LostFocus += new EventHandler((object sender, EventArgs e) =>
                    {
                        ChangePlayerName(playerName, playerNames.IndexOf(playerName));
                    });

                    // The name box spans x 15 to 201, so the option arrow starts at 201 + 11 =
                    // 212. The station icon follows 19 pixels after the arrow.
                    Button playerOption = new Button(leftTop.Name + "_playerOption" + i, "BArrow", ScrollUtils.ARROW_SIZE)
                    {
                        Left = playerName.Right + PLAYERARROW_XOFFSET,
                        Anchor = AnchorStyles.Top
                    };
                    playerOptionList.Add(playerOption);
                    playerOption.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
                    {
                        if (e.MouseButton == Miyagi.Core.GuiManager.Singleton.InputManager.GrabbingMouseButton)
                        {
                            ShowPlayerOptionDialog(playerOption, playerOptionList.IndexOf(playerOption));
                        }
                    });
                    Button playerStation = new Button(leftTop.Name + "_playerStation" + i, "Blank_Icon", Constants.SMALLICON_SIZE)
                    {
                        Left = playerOption.Right + PLAYERSTATIONICON_XOFFSET,
                        TextureFiltering = TextureFiltering.Point
                    };
                    stationLogoButtons.Add(playerStation);
                    playerStation.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
                    {
                        if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                        {
                            ShowStationDialog(playerStation, stationLogoButtons.IndexOf(playerStation));
                        }
                    });

                    // The ready check sits 32 pixels from the row's right edge, at 432 - 32 = 400.
                    // It is visible only in multiplayer.
                    Button checkButton = new Button(leftTop.Name + "_checkButton" + i, "Balance_Check_On", Constants.SMALLICON_SIZE)
                    {
                        Left = playerPanel.Width - 32,
                        Visible = multiplayer
                    };
                    confirmButtons.Add(checkButton);
                    checkButton.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
                    {
                        if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                        {
                            TogglePlayerPanel(checkButton, confirmButtons.IndexOf(checkButton));
                        }
                    });

                    // The public/private switch sits one icon width left of the check button, at
                    // 368.
                    Button publicPrivateSwitch = new Button(leftTop.Name + "_publicPrivateSwitch" + i, "Gamecreation_Button_tvstation_on", Constants.SMALLICON_SIZE)
                    {
                        Left = checkButton.Left - 32
                    };
                    stationStatusButtons.Add(publicPrivateSwitch);
                    publicPrivateSwitch.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
                    {
                        if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                        {
                            ToggleStationStatus(publicPrivateSwitch, stationStatusButtons.IndexOf(publicPrivateSwitch));
                        }
                    });

                    // In single player only slot 0's public/private switch is shown. In
                    // multiplayer every slot shows one.
                    if (!gameSettings.IsMultiplayer
                        && i != 0)
                    {
                        publicPrivateSwitch.Visible = false;
                    }

                    // The station name fills the gap between the station icon and the switch, less
                    // 16 pixels. It is disabled and is written only from code.
                    TextBox stationName = new TextBox(leftTop + "_stationName" + i, string.Empty, new Size(publicPrivateSwitch.Left - playerStation.Right - MAX_DAY_LENGTH, playerPanel.Height))
                    {
                        Left = playerStation.Right + PLAYERSTATIONNAME_HORIZONTALOFFSET,
                        TextSchemeName = "mediumWhiteFont",
                        TextElement = { Alignment = TextAlignment.Left },
                        Text = "Station_" + i,
                        Enabled = false
                    };
                    stationNames.Add(stationName);

                    //Assemble PlayerPanel
                    playerPanel.Controls.Add(playerName);
                    playerPanel.Controls.Add(playerOption);
                    playerPanel.Controls.Add(playerStation);
                    playerPanel.Controls.Add(stationName);
                    playerPanel.Controls.Add(publicPrivateSwitch);
                    playerPanel.Controls.Add(checkButton);

                    //assemble to leftTopArea
                    leftTop.Controls.Add(playerPanel);
                }
            }

            // The middle area fills whatever height the top and bottom areas leave.
            Panel mid = new Panel(lefthandSide.Name + "_middleArea", string.Empty)
            {
                Dock = DockStyle.Fill
            };

            this.audienceOrder = new Seltalia.Crazytv.GameState.AudienceCategory[] 
            {
                    Seltalia.Crazytv.GameState.AudienceCategory.Hippie,
                    Seltalia.Crazytv.GameState.AudienceCategory.Macho,
                    Seltalia.Crazytv.GameState.AudienceCategory.Yuppie,
                    Seltalia.Crazytv.GameState.AudienceCategory.Intellectual, 
                    Seltalia.Crazytv.GameState.AudienceCategory.Pensionist, 
                    Seltalia.Crazytv.GameState.AudienceCategory.Housewife, 
                    Seltalia.Crazytv.GameState.AudienceCategory.Nerd, 
                    Seltalia.Crazytv.GameState.AudienceCategory.Emo
            };

            // The slider width is the panel width less 42: 216 - 32 - 10 = 174.
            int targetBarWidth = GC_TARGET_PANEL_SIZE.Width - 32 - 10;
            // (int)56.6f truncates to 56, so each labelled slider is 58 high.
            int targetBarHeight = (int)56.6f + 2;
            
            this.audienceSliders = new Dictionary<Seltalia.Crazytv.GameState.AudienceCategory, LabeledSliderBar>();

            // One slider per category. Its range, step and start value come from
            // ViewerConfigInterval and ViewerCount in the current settings.
            foreach (Seltalia.Crazytv.GameState.AudienceCategory category in this.audienceOrder)
            {
                LabeledSliderBar sliderBar = new LabeledSliderBar(string.Format("{0}_{1}", mid.Name, category), "Options_Slider", targetBarWidth, targetBarHeight, NumberUtils.FormatSpectators);

                int audienceIncrement = gameSettings.ViewerConfigInterval[category].Increment;
                int audienceMax = (int)gameSettings.ViewerConfigInterval[category].Max;
                int audienceMin = (int)gameSettings.ViewerConfigInterval[category].Min;
                sliderBar.Max = audienceMax;
                sliderBar.Min = audienceMin;
                sliderBar.Step = audienceIncrement;
                sliderBar.Value = (int)gameSettings.ViewerCount[category];

                // ChangesFinished calls UpdateAudiences(true). All slider values are copied into
                // ViewerCount, and a change is reported only if some count differed.
                sliderBar.ChangesFinished += delegate() { UpdateAudiences(true); };

                audienceSliders[category] = sliderBar;
            }

            // Column is i % 2 and row is i / 2. For example, i = 5 gives x = 216 and y = 33 * 2 =
            // 66, the right panel of the third row.
            for (int i = 0; i < 8; i++)
            {
                int xOffset = (i % 2 != 0) ? GC_TARGET_PANEL_SIZE.Width : 0;
                int yOffset = GC_TARGET_PANEL_SIZE.Height * (i / 2);

                BaseTexturedControl targetBG = new BaseTexturedControl(mid.Name + "_targetPanel" + i, "Gamecreation_Target_bg", GC_TARGET_PANEL_SIZE)
                {
                    Position = new Position(xOffset, yOffset)
                };

                // Each icon shows the category at the same position in audienceOrder that the
                // slider below is keyed by, so icon and slider always match.
                RegularSingleAudiencePanel audienceIconList = new RegularSingleAudiencePanel(mid + "_audienceIcon" + i)
                {
                    Position = new Position(10, 1),
                    [0] = this.audienceOrder[i]
                };

                // The slider starts where the category icon ends, inside the same background
                // panel.
                LabeledSliderBar sliderBar = this.audienceSliders[this.audienceOrder[i]];
                sliderBar.Left = audienceIconList.Right;

                //Assemble TargetBG
                targetBG.Controls.Add(audienceIconList);
                targetBG.Controls.Add(sliderBar);

                //assemble mid panel
                mid.Controls.Add(targetBG);
            }

            // The bottom area is fixed at 130 pixels high and holds three option rows plus the
            // on-air row.
            Panel bot = new Panel(lefthandSide.Name + "_bottomArea", string.Empty)
            {
                Dock = DockStyle.Bottom,
                Height = LEFTBOTTOM_AREA
            };

            string[] titleLabelTxt = new string[]
            {
                    GuiMgr.Loc["entry_fee"], 
                    GuiMgr.Loc["start_formats"], 
                    GuiMgr.Loc["floor_size"]
            };
            string[] checkLabelTxt = new string[] 
            { 
                GuiMgr.Loc["sabotage"], 
                GuiMgr.Loc["daily_events"], 
                GuiMgr.Loc["user_content"]
            };

            // The middle button of each group starts highlighted. SetGameSettings later repaints
            // the highlight from the stored setting.
            this.entryFeeButtons = new Button[]
            {
                littleEntryFee = new Button(bot.Name + "littleEntryFee", "Gamecreation_Button_off"),
                mediumEntryFee = new Button(bot.Name + "mediumEntryFee", "Gamecreation_Button_on"),
                highEntryFee = new Button(bot.Name + "highEntryFee", "Gamecreation_Button_off")
            };
            this.archiveSizeButtons = new Button[]
            {
                littleArchive = new Button(bot.Name + "littleArchive", "Gamecreation_Button_off"),
                mediumArchive = new Button(bot.Name + "mediumArchive", "Gamecreation_Button_on"),
                highArchive = new Button(bot.Name + "highArchive", "Gamecreation_Button_off")
            };
            this.floorSizeButtons = new Button[]
            {
                littleFloor = new Button(bot.Name + "littleFloor", "Gamecreation_Button_off"),
                mediumFloor = new Button(bot.Name + "mediumFloor", "Gamecreation_Button_on"),
                highFloor = new Button(bot.Name + "highFloor", "Gamecreation_Button_off")
            };

            // Each row pairs a three-way choice with a checkbox. Row 0 is entry fee with sabotage,
            // row 1 start formats with daily events, and row 2 floor size with user content. Rows
            // sit at y = 0, 33 and 66.
            for (int row = 0; row < 3; row++)
            {
                int x = 0;
                int y = row * GC_BUTTON_SIZE.Height;

                Label titleLabel = new Label(bot.Name + "_titleLabel" + row, new Size(LABEL_SIZE.Width - 7, LABEL_SIZE.Height))
                {
                    TextSchemeName = "smallWhiteFont",
                    Text = titleLabelTxt[row],
                    Position = new Position(x, y + 7)
                };
                bot.Controls.Add(titleLabel);

                for (int column = 0; column < 3; column++)
                {
                    Button amountButton;
                    // Columns 0, 1 and 2 are placed at x = 95, 160 and 225.
                    int posX = column * GC_BUTTON_SIZE.Width + BUTTON_XOFFSET;

                    if (row == 0)
                    {
                        amountButton = entryFeeButtons[column];
                        // amountButton is declared inside the loop body, so each handler captures
                        // its own button. HighlightButton receives the button that was clicked
                        // together with its group.
                        amountButton.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
                        {
                            if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                            {
                                HighlightButton(amountButton, entryFeeButtons);
                            }
                        });
                        amountButton.Text = GuiMgr.Loc[BUTTON_TEXT_IDS_0[column]];
                    }
                    else if (row == 1)
                    {
                        amountButton = archiveSizeButtons[column];
                        amountButton.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
                        {
                            if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                            {
                                HighlightButton(amountButton, archiveSizeButtons);
                            }
                        });
                        amountButton.Text = GuiMgr.Loc[BUTTON_TEXT_IDS_1[column]];
                    }
                    else
                    {
                        amountButton = floorSizeButtons[column];
                        amountButton.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
                        {
                            if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                            {
                                HighlightButton(amountButton, floorSizeButtons);
                            }
                        });
                        amountButton.Text = GuiMgr.Loc[BUTTON_TEXT_IDS_2[column]];
                    }

                    amountButton.Size = GC_BUTTON_SIZE;
                    amountButton.Position = new Position(posX, y);
                    amountButton.TextSchemeName = "smallWhiteFont";
                    amountButton.TextElement.Alignment = TextAlignment.Right;

                    bot.Controls.Add(amountButton);
                }

                // The checkbox label starts after the three buttons: 95 + 3 * 65 + 15 = 305.
                Label checkboxLabel = new Label(bot.Name + "_checkBoxLabel" + row, LABEL_SIZE);
                checkboxLabel.TextSchemeName = "smallWhiteFont";
                checkboxLabel.Text = checkLabelTxt[row];
                checkboxLabel.Position = new Position(BUTTON_XOFFSET + GC_BUTTON_SIZE.Width * 3 + PLAYERNAME_XOFFSET, y + 7);
                bot.Controls.Add(checkboxLabel);

                // Checkboxes start checked, at x 393 and 7 pixels above the row. Their handlers
                // are attached after the initializer, so this initial state sends no setting
                // change.
                CheckBox checkbox = new CheckBox(bot.Name + "_checkBox" + row, "Confirm_Checkbox", Constants.CHECK_SIZE)
                {
                    Position = new Position(393, y - 7),
                    Checked = true
                };
                bot.Controls.Add(checkbox);

                // The row number decides which setting a checkbox drives. Each handler passes the
                // new Checked value to a method that writes it only if it differs from the
                // setting.
                if (row == 0)
                {
                    this.sabotageAllowed = checkbox;
                    this.sabotageAllowed.CheckedChanged += new EventHandler((object sender, EventArgs e) =>
                    {
                        this.SabotgeAllowedChanged(checkbox.Checked);
                    });
                }
                else if (row == 1)
                {
                    this.dailyEventsEnabled = checkbox;
                    this.dailyEventsEnabled.CheckedChanged += new EventHandler((object sender, EventArgs e) =>
                    {
                        this.DailyEventsEnabledChanged(checkbox.Checked);
                    });
                }
                else if (row == 2)
                {
                    this.userContent = checkbox;
                    this.userContent.CheckedChanged += new EventHandler((object sender, EventArgs e) =>
                    {
                        this.UserContentEnabledChanged(checkbox.Checked);
                    });
                }
            }


            // The on-air title sits at y 105, beside the on-air panel that starts at 3 * 33 = 99.
            Label airTimeLabel = new Label(bot.Name + "_airtimeLabel", LABEL_SIZE)
            {
                TextSchemeName = "mediumWhiteFont",
                Text = GuiMgr.Loc["airtime"],
                Position = new Position(0, 105)
            };
            bot.Controls.Add(airTimeLabel);

            // The panel is 3 * 65 + 4 = 199 wide and aligns with the option buttons above it.
            Panel airTimePanel = new Panel(bot.Name + "_airtimePanel", "Gamecreation_Settings")
            {
                Size = new Size((GC_BUTTON_SIZE.Width * 3) + 4, GC_BUTTON_SIZE.Height),
                Position = new Position(93, GC_BUTTON_SIZE.Height * 3)
            };

            arrowLeft = new Button(airTimePanel.Name + "arrowLeft", "LArrow", ScrollUtils.ARROW_SIZE)
            {
                Position = new Position(5, 8)
            };
            arrowLeft.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
            {
                if (e.MouseButton == Miyagi.Core.GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    AlterAirTime(arrowLeft);
                }
            });
            // The initial text is not zero-padded. AlterAirTime applies the "0" prefix for hours
            // below 10 when it next refreshes the labels.
            startTimeLabel = new Label(airTimePanel.Name + "timeFromLabel", LABEL_SIZE)
            {
                TextSchemeName = "bigWhiteFont",
                Text = string.Format("{0}:00", startTime),
                Position = new Position(40, 8)
            };
            Label dashLabel = new Label(airTimeLabel.Name + "_dashLabel", LABEL_SIZE)
            {
                TextSchemeName = "bigWhiteFont",
                Text = "-",
                Position = new Position(97, 8)
            };
            endTimeLabel = new Label(airTimePanel.Name + "timeToLabel", LABEL_SIZE)
            {
                TextSchemeName = "bigWhiteFont",
                Text = string.Format("{0}:00", endTime),
                Position = new Position(120, 8)
            };
            // The right arrow starts grey because the default end hour is already 24.
            arrowRight = new Button(airTimePanel.Name + "arrowRight", "RArrow_Grey", ScrollUtils.ARROW_SIZE)
            {
                Position = new Position(GC_BUTTON_SIZE.Width * 3 - ScrollUtils.ARROW_SIZE.Width - 2, 8)
            };
            arrowRight.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
            {
                if (e.MouseButton == Miyagi.Core.GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    AlterAirTime(arrowRight);
                }
            });
            airTimePanel.Controls.Add(arrowLeft);
            airTimePanel.Controls.Add(startTimeLabel);
            airTimePanel.Controls.Add(dashLabel);
            airTimePanel.Controls.Add(endTimeLabel);
            airTimePanel.Controls.Add(arrowRight);

            // The duration panel sits just right of the on-air panel, at x 95 + 199 + 5 = 299.
            Panel daysPanel = new Panel(bot.Name + "_hoursPanel", "Gamecreation_Settings_hours_bg")
            {
                Size = new Size(132, 32),
                Position = new Position(BUTTON_XOFFSET + airTimePanel.Width + 5, airTimePanel.Position.Y)
            };

            // The left hour arrow starts disabled because the default airTime of 8 is already the
            // minimum.
            hourArrowLeft = new Button(airTimePanel.Name + "hourArrowLeft", "LArrow_Grey", ScrollUtils.ARROW_SIZE)
            {
                Position = new Position(5, 8),
                Enabled = false
            };
            hourArrowLeft.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
            {
                if (e.MouseButton == Miyagi.Core.GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    AlterAirTimeDuration(hourArrowLeft);
                }
            });
            hourArrowRight = new Button(airTimePanel.Name + "hourArrowRight", "RArrow", ScrollUtils.ARROW_SIZE)
            {
                Position = new Position(daysPanel.Width - ScrollUtils.ARROW_SIZE.Width - 5, 8)
            };
            hourArrowRight.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
            {
                if (e.MouseButton == Miyagi.Core.GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    AlterAirTimeDuration(hourArrowRight);
                }
            });

            // The hour count is formatted through the "hour" localisation key, with airTime as its
            // argument.
            airTimeDuration = new Label(airTimePanel.Name + "_airTimeDuration", new Size(60, 20))
            {
                TextSchemeName = "bigWhiteFont",
                Text = GuiMgr.Loc.Format("hour", airTime),
                Position = new Position(40, 8)
            };

            daysPanel.Controls.Add(hourArrowLeft);
            daysPanel.Controls.Add(hourArrowRight);
            daysPanel.Controls.Add(airTimeDuration);

            bot.Controls.Add(airTimePanel);
            bot.Controls.Add(daysPanel);
            lefthandSide.Controls.Add(mid);
            lefthandSide.Controls.Add(leftTop);
            lefthandSide.Controls.Add(bot);

            // These tooltips, like those on the option buttons, are removed again in Dispose.
            OverlayUtils.SetDescriptionOverlay(this.sabotageAllowed, "overlay_creation_allow_sabotage");
            OverlayUtils.SetDescriptionOverlay(this.dailyEventsEnabled, "overlay_creation_allow_dayevents");
            OverlayUtils.SetDescriptionOverlay(this.userContent, "overlay_creation_allow_usercontent");


            this.SetOverlaysForButtons("overlay_creation_money", this.entryFeeButtons, BUTTON_TEXT_IDS_0);
            this.SetOverlaysForButtons("overlay_creation_formats", this.archiveSizeButtons, BUTTON_TEXT_IDS_1);
            this.SetOverlaysForButtons("overlay_creation_floor", this.floorSizeButtons, BUTTON_TEXT_IDS_2);

            return lefthandSide;
        }

        /// <summary>
        /// Builds the keys baseKey_low, baseKey_medium and baseKey_high by button position. A
        /// buttons array longer than three would run past the suffix array and throw.
        /// </summary>
        private void SetOverlaysForButtons(string baseKey, Button[] buttons, string[] textIds)
        {
            string[] suffixes = new string[] { "low", "medium", "high" };

            for (int i = 0; i < buttons.Length; i++)
            {
                OverlayUtils.SetSingleLineOverlay(buttons[i], baseKey + "_" + suffixes[i]);
            }
        }

        /// <summary>
        /// Replaces the tooltip on a control with one of the shared static overlays, removing
        /// whatever tooltip was set before.
        /// </summary>
        private void SwitchOverlay(BaseControl target, Overlay overlay)
        {
            OverlayToolTip.RemoveOverlays(target);
            OverlayToolTip toolTip = GuiMgr.DefaultGui.ToolTip as OverlayToolTip;
            toolTip.SetSharedToolTip(target, overlay);
        }

        /// <summary>
        /// Builds the right half: the chat frame on top and the win-condition panel with its slider
        /// below.
        /// </summary>
        private Panel InitializeRightMainPanel()
        {
            Panel right = new Panel(main_panel.Name + "_rightPanel", string.Empty)
            {
                Padding = LEFTPANEL_PADDING,
                Dock = DockStyle.Fill
            };

            Panel rightTop = new Panel(right.Name + "_rightTopPanel", string.Empty)
            {
                Height = 279,
                Dock = DockStyle.Top
            };

            Panel chatFrame = new Panel(rightTop.Name + "_chatPanel", "Options_Chat_frame", GC_CHATFRAME_SIZE);

            Label topLabel = new Label(rightTop.Name + "_chatTopLabel", LABEL_SIZE)
            {
                TextSchemeName = "bigBlueFont",
                TextElement = { Alignment = TextAlignment.Center },
                Text = GuiMgr.Loc["CHAT"],
                Position = new Position(50, 5)
            };

            // Chat lines are 16 pixels high in a 288 by 197 list inside the 300 by 260 frame.
            chatMessagelist = new ChatHistoryPanel(rightTop.Name + "_chatMessageList", "smallWhiteFont");
            chatMessagelist.ElementHeight = 16;
            chatMessagelist.Size = new Size(288, 197);
            chatMessagelist.Position = new Position(6, 25);
            chatMessagelist.Padding = new Padding(4, 5, 4, 13);
            chatMessagelist.MaterialSchemeName = "ItemPanel_Highlighted";

            // DefocusOnSubmit is false, so the chat box keeps focus after sending and several
            // lines can be typed in a row.
            chatText = new TextBox(rightTop.Name + "_EnterTextBox", string.Empty, CHATTEXTBOX_SIZE)
            {
                DefocusOnSubmit = false,
                Position = new Position(20, chatFrame.Height - 28),
                TextSchemeName = "smallWhiteFont",
                TextElement = { Alignment = TextAlignment.Bottom }
            };
            // Every key press is forwarded. SendChatText itself ignores everything except Enter on
            // a non-empty box.
            chatText.KeyPressed += new EventHandler<KeyboardEventArgs>((object sender, KeyboardEventArgs e) =>
            {
                SendChatText(e);
            });

            Button sendButton = new Button(rightTop.Name + "_sendButton", "Chat_Send", Constants.STAR_SIZE)
            {
                Position = new Position(GC_CHATFRAME_SIZE.Width - 32, GC_CHATFRAME_SIZE.Height - 32)
            };
            sendButton.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
            {
                if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                {
                    SendChatText(e);
                }
            });
            chatFrame.Controls.Add(sendButton);
            chatFrame.Controls.Add(topLabel);
            chatFrame.Controls.Add(chatText);
            chatFrame.Controls.Add(chatMessagelist);
            rightTop.Controls.Add(chatFrame);

            Panel rightBot = new Panel(right.Name + "_rightBottompanel")
            {
                Dock = DockStyle.Fill
            };
            WinConditionButtons = new List<CheckBox>();

            // Win-condition rows start at y 32 and step by 23, so the last, i = 7, sits at 193.
            for (int i = 0; i < 8; i++)
            {
                int xOffset = 18;
                int yOffset = i * 23 + 32;

                CheckBox checkBox = new CheckBox(rightBot.Name + "_chkBox" + i, "Balance_RadioButton_Small", Constants.STAR_SIZE)
                {
                    Position = new Position(xOffset, yOffset)
                };
                // Choosing a condition first sets whether the slider and its label are visible,
                // then loads that condition's range into the slider.
                checkBox.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
                {
                    if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                    {
                        // The checkboxes are named with the suffix _chkBox0 to _chkBox7, so only
                        // condition 3 ends in "3". That condition hides the slider and its amount
                        // label.
                        if ((sender as CheckBox).Name.EndsWith("3"))
                        {
                            viewerSlider.Visible = false;
                            sliderLabel.Visible = false;
                        }
                        else
                        {
                            viewerSlider.Visible = true;
                            sliderLabel.Visible = true;
                        }

                        UpdateSliderBar(checkBox, true);
                    }
                });
                rightBot.Controls.Add(checkBox);

                WinConditionButtons.Add(checkBox);

                Label winLabel = new Label(rightBot.Name + "_winLabel" + i, WINLABEL_SIZE)
                {
                    TextSchemeName = "smallWhiteFont",
                    Position = new Position(xOffset + 28, yOffset + 4)
                };
                winConditionLabels.Add(winLabel);
                rightBot.Controls.Add(winLabel);
            }

            Panel winPanel = new Panel(rightBot.Name + "_winPanel", "Options_Frame", GC_CHATFRAME_SIZE)
            {
                Enabled = false
            };
            rightBot.Controls.Add(winPanel);

            Label winLabelTitle = new Label(rightBot.Name + "_winLabel", LABEL_SIZE)
            {
                TextSchemeName = "bigBlueFont",
                TextElement = { Alignment = TextAlignment.Center },
                Text = GuiMgr.Loc["win_condition"],
                Position = new Position(50, 8)
            };
            winPanel.Controls.Add(winLabelTitle);

            // Every win-condition checkbox is registered with one RadioButtonHelper, which is
            // constructed with the first box.
            RadioButtonHelper helper = new RadioButtonHelper(null, WinConditionButtons[0]);

            foreach (CheckBox checkBox in WinConditionButtons)
            {
                helper.Register(checkBox);
            }
            viewerSlider = new SliderBar(rightBot.Name + "_viewerSlider", "Options_Slider", PROGRESSBAR_WIDTH);
            viewerSlider.Position = new Position(10, winPanel.Height - viewerSlider.Height - 10);
            // ChangesFinished stores the final value and reports the change. Changed only
            // refreshes the amount label and condition labels while the slider moves, without
            // touching the settings.
            viewerSlider.ChangesFinished += delegate
            {
                UpdateWinConditionLabels(true);
            };
            viewerSlider.Changed += delegate
            {
                sliderLabel.Text = FormatWinConditionAmount(gameSettings.WinConditionNr, viewerSlider.Value); 
                UpdateWinConditionLabels(false); 
            };
            rightBot.Controls.Add(viewerSlider);

            // The amount label sits 10 pixels right of the slider and 4 pixels below its top.
            sliderLabel = new Label(rightBot.Name + "_sliderLabel", LABEL_SIZE, new Position(viewerSlider.Right + 10, viewerSlider.Top + 4));
            rightBot.Controls.Add(sliderLabel);

            right.Controls.Add(rightBot);
            right.Controls.Add(rightTop);
            return right;
        }

        /// <summary>
        /// Closing only asks ModeMenu to cancel creation for the current mode, single player or
        /// multiplayer.
        /// </summary>
        private void OnClose()
        {
            (ClientMain.ModeProxy.CurrentMode as ModeMenu).CancelGameCreation(multiplayer);
        }

        /// <summary>
        /// Removes the tooltips this popup attached. chkPassword exists only in multiplayer, hence
        /// its null check.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.chkPassword != null)
                {
                    OverlayToolTip.RemoveOverlays(this.chkPassword);
                }
                OverlayToolTip.RemoveOverlays(this.sabotageAllowed, this.dailyEventsEnabled, this.userContent, this.start_button);
                OverlayToolTip.RemoveOverlays(this.entryFeeButtons);
                OverlayToolTip.RemoveOverlays(this.archiveSizeButtons);
                OverlayToolTip.RemoveOverlays(this.floorSizeButtons);
                OverlayToolTip.RemoveOverlays(this.stationStatusButtons.ToArray());
                OverlayToolTip.RemoveOverlays(this.confirmButtons.ToArray());
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The setting is written and reported only when the text really differs, so repeated focus
        /// changes send nothing.
        /// </summary>
        private void ChangeServerName()
        {
            if (gameSettings.ServerName != serverName.Text)
            {
                gameSettings.ServerName = serverName.Text;
                (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
            }
        }

        /// <summary>
        /// Same pattern as ChangeServerName, for the password text.
        /// </summary>
        private void ChangePassword()
        {
            if (gameSettings.Password != password.Text)
            {
                gameSettings.Password = password.Text;
                (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
            }
        }

        /// <summary>
        /// Flips a slot between public and private station. It returns silently when ModeMenu's
        /// IMayChangeThisSlot is false or the slot is a computer slot.
        /// </summary>
        private void ToggleStationStatus(Button button, int index)
        {
            if (!(ClientMain.ModeProxy.CurrentMode as ModeMenu).IMayChangeThisSlot(index)
                || (ClientMain.ModeProxy.CurrentMode as ModeMenu).SlotIndexIsComputer(index))
            {
                return;
            }

            // toggle local state
            if (button.MaterialSchemeName == "Gamecreation_Button_tvstation_on")
            {
                button.MaterialSchemeName = "Gamecreation_Button_tvstation_off";
                gameSettings.PlayerSlots[index].PublicStation = false;
                this.SwitchOverlay(button, stationOverlay[0]);
            }
            else
            {
                button.MaterialSchemeName = "Gamecreation_Button_tvstation_on";
                gameSettings.PlayerSlots[index].PublicStation = true;
                this.SwitchOverlay(button, stationOverlay[1]);
            }

            // The logo depends on both the station index and the public flag. After a flip it is
            // looked up again, and the name id is derived from the logo material.
            string newLogoMatName = (ClientMain.ModeProxy.CurrentMode as ModeMenu).StationsData.GetStationLogoMaterial(gameSettings.PlayerSlots[index].StationIndex, gameSettings.PlayerSlots[index].PublicStation);
            gameSettings.PlayerSlots[index].StationLogo = newLogoMatName;
            stationLogoButtons[index].MaterialSchemeName = newLogoMatName;
            // Station name ids are "station_name_" plus the logo material name, so the displayed
            // name follows the logo.
            gameSettings.PlayerSlots[index].StationNameId = "station_name_" + newLogoMatName;
            ((Label)stationNames[index]).Text = ClientMain.App.Loc[gameSettings.PlayerSlots[index].StationNameId];
            (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
        }

        /// <summary>
        /// Toggles a slot's ready state. A ready slot locks its name, option arrow, station logo
        /// and status switch, and a not-ready slot unlocks them.
        /// </summary>
        private void TogglePlayerPanel(Button button, int index)
        {
            if (!(ClientMain.ModeProxy.CurrentMode as ModeMenu).IMayChangeThisSlot(index))
                return;

            // Any open option dialog is disposed first, so it cannot change a slot that is about
            // to be locked.
            if (optionDialog != null)
            {
                optionDialog.Dispose();
            }

            if (button.MaterialSchemeName == "Balance_Check_On")
            {
                // toggle local state
                button.MaterialSchemeName = "Balance_Check_Off";
                playerNames[index].Enabled = true;
                playerOptionList[index].Enabled = true;
                stationLogoButtons[index].Enabled = true;
                stationStatusButtons[index].Enabled = true;

                gameSettings.PlayerSlots[index].Ready = false;
                this.SwitchOverlay(button, checkOverlay[0]);
            }
            else
            {
                // toggle local state
                button.MaterialSchemeName = "Balance_Check_On";
                playerNames[index].Enabled = false;
                playerOptionList[index].Enabled = false;
                stationLogoButtons[index].Enabled = false;
                stationStatusButtons[index].Enabled = false;

                gameSettings.PlayerSlots[index].Ready = true;
                this.SwitchOverlay(button, checkOverlay[1]);
            }
            
            (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
        }

        /// <summary>
        /// Unchecking clears the password first. The box is enabled and the flag stored only when
        /// the checkbox state differs from PasswordProtected. If SetGameSettings changes Checked to
        /// match the setting, the comparison finds them equal and nothing is reported.
        /// </summary>
        private void ToggleServerPassword()
        {
            if (!this.chkPassword.Checked)
            {
                this.password.ClearText();
            }

            if (gameSettings.PasswordProtected != this.chkPassword.Checked)
            {
                this.password.Enabled = this.chkPassword.Checked;
            
                gameSettings.PasswordProtected = this.chkPassword.Checked;
                (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
            }
        }

        /// <summary>
        /// Writes the sabotage flag and reports it only when it differs from the stored value.
        /// </summary>
        private void SabotgeAllowedChanged(bool sabotageAllowed)
		{
			if (sabotageAllowed != this.gameSettings.IsSabotageAllowed)
			{
				this.gameSettings.IsSabotageAllowed = sabotageAllowed;
				(ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
			}
		}

        /// <summary>
        /// Same pattern for daily events.
        /// </summary>
        private void DailyEventsEnabledChanged(bool dailyEventsEnabled)
        {
            if (dailyEventsEnabled != this.gameSettings.DailyEventsEnabled)
            {
                this.gameSettings.DailyEventsEnabled = dailyEventsEnabled;
                (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
            }
        }

        /// <summary>
        /// Same pattern for user content.
        /// </summary>
        private void UserContentEnabledChanged(bool userContentEnabled)
        {
            if (userContentEnabled != this.gameSettings.UseCustomContent)
            {
                this.gameSettings.UseCustomContent = userContentEnabled;
                (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
            }
        }

        /// <summary>
        /// Shared by the Enter key in the chat box and a click on the send button. Empty text is
        /// never sent.
        /// </summary>
        private void SendChatText(System.EventArgs e)
        {
            if (string.IsNullOrEmpty(chatText.Text))
            {
                return;
            }

            // Only Enter from the keyboard, or the grabbing mouse button, counts as a send. Any
            // other key or button leaves the text in place.
            if (e is KeyboardEventArgs && (e as KeyboardEventArgs).KeyCode == System.ConsoleKey.Enter
                || e is MouseEventArgs && (e as MouseEventArgs).MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
            {
                // send message to server which then redirects to the other clients and displays it on us locally
                if (multiplayer)
                {
                    (ClientMain.ModeProxy.CurrentMode as ModeMenu).sendChatMessageToServer(chatText.Text);
                }
                else
                {
                    // Single player has no server, so the line is shown locally under slot 0's
                    // name, in the chat colour of slot 0's station.
                    SetChatText(gameSettings.PlayerSlots[0].PlayerName + ": " + chatText.Text, (ClientMain.ModeProxy.CurrentMode as ModeMenu).StationsData.GetChatColor(gameSettings.PlayerSlots[0].StationIndex));
                }

                chatText.ClearText();
            }
        }

        /// <summary>
        /// Appends one line to the chat history in the given colour.
        /// </summary>
        public void SetChatText(string text, ColourValue color)
        {
            chatMessagelist.AddLine(text, color);
        }

        /// <summary>
        /// Same as the two-argument overload, with an explicit font name.
        /// </summary>
        public void SetChatText(string text, string fontName, ColourValue color)
        {
            chatMessagelist.AddLine(text, fontName, color);
        }

        /// <summary>
        /// Only the local player's own slot is written. For any other slot the edit is dropped and
        /// no update is sent.
        /// </summary>
        public void ChangePlayerName(TextBox playerName, int index)
        {
            if (!(ClientMain.ModeProxy.CurrentMode as ModeMenu).SlotIndexIsMe(index))
            {
                return;
            }

            gameSettings.PlayerSlots[index].PlayerName = playerName.Text;
            if (!gameSettings.IsMultiplayer)
            {
                // In single player slot 0's text box is also saved as the app's player name, so it
                // survives a restart.
                ClientMain.AppData.Player_Name = playerNames[0].Text;
                ClientMain.AppData.Config.Save();
            }

            (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
        }

        /// <summary>
        /// Commits a name when Enter is pressed. Other keys only edit the text box.
        /// </summary>
        public void PlayerNameOnKeyPressed(TextBox playerName, KeyboardEventArgs e, int index)
        {
            if (e.KeyCode == System.ConsoleKey.Enter)
            {
                ChangePlayerName(playerName, index);
            }
        }

        /// <summary>
        /// Opens a logo picker for a slot, listing one logo per station. Each logo is drawn in the
        /// slot's current public or private variant.
        /// </summary>
        private void ShowStationDialog(Button overlay, int index)
        {
            if (!(ClientMain.ModeProxy.CurrentMode as ModeMenu).IMayChangeThisSlot(index))
            {
                return;
            }

            if (optionDialog != null)
            {
                optionDialog.Dispose();
            }

            // Subtracting the popup's Position from the mouse position places the dialog at the
            // cursor, relative to this popup.
            optionDialog = new Panel(overlay.Name + "_TeamColorDialog", "Gamecreation_Frame_Tvstation", new Size(204, 168))
            {
                Position = GuiMgr.InputManager.MousePosition - Position
            };

            Label topLabel = new Label(optionDialog.Name + "_optionTopLabel", new Size(120, 20))
            {
                TextSchemeName = "bigBlueFont",
                TextElement = { Alignment = TextAlignment.Right },
                Text = GuiMgr.Loc["logo"],
                Position = new Position(45, 10)
            };
            optionDialog.Controls.Add(topLabel);

            ListPanel optionList = new ListPanel(optionDialog.Name + "OptionList", 4)
            {
                ElementHeight = 40,
                Size = new Size(180, 120),
                Position = new Position(10, 35)
            };

            for (int i = 0; i < (ClientMain.ModeProxy.CurrentMode as ModeMenu).StationsData.GetStationCount(); i++)
            {
                Panel logoBackground = new Panel(optionDialog.Name + "_logoBackground" + i, "Gamecreation_Popup_tvstation_bg", Constants.CHECK_SIZE);

                // i is shared across iterations, so it is copied into a per-iteration local. Each
                // logo's handler then reports its own station index.
                int stationIndex = i;
                BaseTexturedControl logo = new BaseTexturedControl(logoBackground.Name + "_logo", (ClientMain.ModeProxy.CurrentMode as ModeMenu).StationsData.GetStationLogoMaterial(i, gameSettings.PlayerSlots[index].PublicStation), Constants.SMALLICON_SIZE)
                {
                    Position = new Position(4, 4),
                    TextureFiltering = TextureFiltering.Point
                };
                logo.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
                {
                    if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                    {
                        SelectStationLogo(logo, index, stationIndex);
                    }
                });
                logoBackground.Controls.Add(logo);
                optionList.AddControl(logoBackground);
            }

            optionDialog.Controls.Add(optionList);
            Controls.Add(optionDialog);
        }

        /// <summary>
        /// Permission is checked again when a logo is picked. The dialog is disposed whether or not
        /// the slot changed.
        /// </summary>
        private void SelectStationLogo(BaseTexturedControl logo, int index, int stationIndex)
        {
            if ((ClientMain.ModeProxy.CurrentMode as ModeMenu).IMayChangeThisSlot(index))
            {
                gameSettings.PlayerSlots[index].StationIndex = stationIndex;
                gameSettings.PlayerSlots[index].StationLogo = logo.MaterialSchemeName;
                gameSettings.PlayerSlots[index].StationNameId = "station_name_" + gameSettings.PlayerSlots[index].StationLogo;
                ((Label)stationNames[index]).Text = ClientMain.App.Loc[gameSettings.PlayerSlots[index].StationNameId];
                (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
            }

            optionDialog.Dispose();
        }

        /// <summary>
        /// Only the host, or a single player, may change slot types. Clients return at once.
        /// </summary>
        private void ShowPlayerOptionDialog(Button button, int index)
        {
            if (multiplayer && !ClientMain.App.Multiplayer.IsServer)
            {
                return;
            }

            // The earlier dialog's rows are dropped from the parallel lists, so list position k
            // matches row k of the new dialog.
            if (optionDialog != null)
            {
                optionPanelList.Clear();
                optionLabelList.Clear();
                optionDialog.Dispose();
            }

            optionDialog = new Panel(button.Name + "_TeamColorDialog", "Gamecreation_Frame_Player", PLAYERPOPUP_SIZE)
            {
                Position = GuiMgr.InputManager.MousePosition - Position,
                Border = { Size = CharacterEditorPopup.BORDERSIZE },
                Padding = CharacterEditorPopup.PADDING,
            };

            Label topLabel = new Label(optionDialog.Name + "_optionTopLabel")
            {
                Height = PLAYERPOPUP_TOPPANEL_HEIGHT,
                Dock = DockStyle.Top,
                TextSchemeName = "bigBlueFont",
                TextElement = { Alignment = TextAlignment.Right },
                Text = GuiMgr.Loc["player"]
            };

            ListPanel optionList = new ListPanel(optionDialog.Name + "OptionList", PLAYER_START_OPTION)
            {
                Dock = DockStyle.Fill,
                ElementHeight = 16,
                Margin = new Padding(4)
            };

            // Multiplayer offers locked, open and kick. Single player offers open and three AI
            // levels. The row index stored in playerOptionValues therefore means different things
            // in each mode.
            string[] availablePlayerOptions;
            if (multiplayer)
            {
                availablePlayerOptions = new string[] { GuiMgr.Loc["locked"], GuiMgr.Loc["open"], GuiMgr.Loc["kick"] };
            }
            else
            {
                availablePlayerOptions = new string[] { GuiMgr.Loc["open"], GuiMgr.Loc["ai_easy"], GuiMgr.Loc["ai_normal"], GuiMgr.Loc["ai_hard"] };
            }

            for (int i = 0; i < availablePlayerOptions.Length; i++)
            {
                Panel optionPanel = new Panel(optionDialog.Name + "optionPanel" + i, "ItemPanel", new Size(PLAYERPOPUP_WIDTH, 16));
                Label optionLabel = new Label(optionPanel.Name + "option" + i)
                {
                    Dock = DockStyle.Fill,
                    TextSchemeName = "smallWhiteFont",
                    TextElement = { Alignment = TextAlignment.Bottom },
                    Text = availablePlayerOptions[i]
                };
                optionPanel.Controls.Add(optionLabel);

                optionPanelList.Add(optionPanel);
                optionLabelList.Add(optionLabel);
                optionLabel.MouseClick += new EventHandler<MouseEventArgs>((object sender, MouseEventArgs e) =>
                {
                    if (e.MouseButton == Miyagi.Core.GuiManager.Singleton.InputManager.GrabbingMouseButton)
                    {
                        SelectPlayerOption(optionLabel, index);
                    }
                });
                optionList.AddControl(optionPanel);
            }
            // Highlights the row last chosen for this slot. The stored index must be below the
            // option count, which holds for the values SelectPlayerOption stores.
            optionPanelList[playerOptionValues[index]].MaterialSchemeName = "ItemPanel_Highlighted";
            optionDialog.Controls.Add(optionList);
            optionDialog.Controls.Add(topLabel);
            Controls.Add(optionDialog);
        }

        /// <summary>
        /// Applies a chosen option row to a slot. The row's position is stored and highlighted, and
        /// the action is decided by comparing the label text with the localised option names.
        /// </summary>
        private void SelectPlayerOption(Label label, int index)
        {
            if (multiplayer && !ClientMain.App.Multiplayer.IsServer)
            {
                return;
            }
            foreach (Panel playerPanel in optionPanelList)
            {
                playerPanel.MaterialSchemeName = "ItemPanel";
            }

            optionPanelList[optionLabelList.IndexOf(label)].MaterialSchemeName = "ItemPanel_Highlighted";
            // The stored index is the row position, not a slot type. For example, picking
            // "ai_normal" in single player stores 2.
            playerOptionValues[index] = optionLabelList.IndexOf(label);
            // Non-human slots map the label text to a new slot type. For human slots only "kick"
            // acts, so any other choice there changes nothing but still closes the dialog.
            if (gameSettings.PlayerSlots[index].PlayerSlotType != GameSettings.PlayerSlotType.human)
            {
                if (label.Text == GuiMgr.Loc["locked"])
                {
                    ChangePlayerSlot(index, GameSettings.PlayerSlotType.closed);
                }
                else if (label.Text == GuiMgr.Loc["open"])
                {
                    ChangePlayerSlot(index, GameSettings.PlayerSlotType.open);
                }
                else if (label.Text == GuiMgr.Loc["ai_easy"])
                {
                    ChangePlayerSlot(index, GameSettings.PlayerSlotType.ki_easy);
                }
                else if (label.Text == GuiMgr.Loc["ai_normal"])
                {
                    ChangePlayerSlot(index, GameSettings.PlayerSlotType.ki_normal);
                }
                else if (label.Text == GuiMgr.Loc["ai_hard"])
                {
                    ChangePlayerSlot(index, GameSettings.PlayerSlotType.ki_hard);
                }

            }
            else
            {
                // Kicking tells ModeMenu to remove the player, then closes the slot locally.
                if (label.Text == GuiMgr.Loc["kick"])
                {
                    (ClientMain.ModeProxy.CurrentMode as ModeMenu).KickPlayer(index, ModeMenu.MessageType.kickPlayer);
                    ChangePlayerSlot(index, GameSettings.PlayerSlotType.closed);
                }
            }

            // Every choice, acted on or not, closes the dialog and reports a settings change.
            optionDialog.Dispose();
            (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
        }

        /// <summary>
        /// Changes a slot's type and resets its station, readiness and name. Around the change it
        /// posts AI chat lines, before the old type is lost and after the new one is set.
        /// </summary>
        private void ChangePlayerSlot(int index, GameSettings.PlayerSlotType changeTo)
        {
            bool wasKi = gameSettings.PlayerSlots[index].PlayerSlotType == GameSettings.PlayerSlotType.ki_easy
                || gameSettings.PlayerSlots[index].PlayerSlotType == GameSettings.PlayerSlotType.ki_normal
                || gameSettings.PlayerSlots[index].PlayerSlotType == GameSettings.PlayerSlotType.ki_hard;

            if (wasKi)
            {
                // PlayerSlot is a struct (it is used as a Nullable), so the chat methods receive a
                // copy of the slot as it is before the change.
                SendKiChatILeft(gameSettings.PlayerSlots[index]);
            }

            // The slot is closed between the two leave messages, so it fails the AI type test in
            // GetRandomKiSlot. Another AI slot then comments on the departure.
            gameSettings.PlayerSlots[index].PlayerSlotType = GameSettings.PlayerSlotType.closed;

            if (wasKi)
            {
                SendKiChatOtherLeft(gameSettings.PlayerSlots[index]);
            }

            // The target type is set before picking a station, because
            // ModeMenu.GetUnusedStationIndex is consulted with the slot already changed.
            gameSettings.PlayerSlots[index].PlayerSlotType = changeTo;

            int unusedStationIndex = (ClientMain.ModeProxy.CurrentMode as ModeMenu).GetUnusedStationIndex();
            gameSettings.PlayerSlots[index].StationIndex = unusedStationIndex;
            // The logo variant follows Stations[0].IsPublicStation, not this slot's own
            // PublicStation flag.
            gameSettings.PlayerSlots[index].StationLogo = (ClientMain.ModeProxy.CurrentMode as ModeMenu).StationsData.GetStationLogoMaterial(unusedStationIndex, gameSettings.Stations[0].IsPublicStation);
            gameSettings.PlayerSlots[index].StationNameId = "station_name_" + gameSettings.PlayerSlots[index].StationLogo;

            gameSettings.PlayerSlots[index].Ready = false;

            string firstName;
            string lastName;
            // A fresh name is drawn for every change. The join messages below therefore use the
            // new name, while the leave messages above used the old one.
            ClientApp.GetNonBlackListedName(ClientMain.AppData.Loc, ClientMain.AppData.Misc_language, "name_f_\\d+_first", "name_f_\\d+_last", out firstName, out lastName);
            gameSettings.PlayerSlots[index].PlayerName = firstName + " " + lastName;

            // Closed and open slots lose their station (index -1) and logo. AI slots are marked
            // ready at once, while every other type stays not ready from the reset above.
            switch (changeTo)
            {
                case GameSettings.PlayerSlotType.closed:
                    gameSettings.PlayerSlots[index].StationIndex = -1;
                    gameSettings.PlayerSlots[index].CloseSlot();
                    gameSettings.PlayerSlots[index].SetLogoToEmpty();
                    break;
                case GameSettings.PlayerSlotType.open:
                    gameSettings.PlayerSlots[index].StationIndex = -1;
                    gameSettings.PlayerSlots[index].OpenSlot();
                    gameSettings.PlayerSlots[index].SetLogoToEmpty();
                    break;
                case GameSettings.PlayerSlotType.ki_easy:
                case GameSettings.PlayerSlotType.ki_normal:
                case GameSettings.PlayerSlotType.ki_hard:
                    gameSettings.PlayerSlots[index].Ready = true;
                    break;
            }

            bool isKi = gameSettings.PlayerSlots[index].PlayerSlotType == GameSettings.PlayerSlotType.ki_easy
                || gameSettings.PlayerSlots[index].PlayerSlotType == GameSettings.PlayerSlotType.ki_normal
                || gameSettings.PlayerSlots[index].PlayerSlotType == GameSettings.PlayerSlotType.ki_hard;

            // An AI that has just joined greets a random AI or human slot other than itself.
            if (isKi)
            {
                SendKiChatIJoined(gameSettings.PlayerSlots[index]);
            }

            // Any change to a type other than closed or open also lets another AI slot, if there
            // is one, comment on the newcomer.
            if (changeTo != GameSettings.PlayerSlotType.closed
                && changeTo != GameSettings.PlayerSlotType.open)
            {
                SendKiChatOtherJoined(gameSettings.PlayerSlots[index]);
            }
        }

        /// <summary>
        /// Copies every audience slider into ViewerCount. A viewer-count win condition rescales the
        /// win slider to its possibly new range, and a change is reported when requested.
        /// </summary>
        private void UpdateAudiences(bool updateGameSettings)
        {
            bool changed = false;

            foreach (Seltalia.Crazytv.GameState.AudienceCategory category in this.audienceOrder)
            {
                // changed is an OR over all categories, so a single differing slider is enough to
                // report.
                changed |= gameSettings.ViewerCount[category] != this.audienceSliders[category].Value;
                gameSettings.ViewerCount[category] = this.audienceSliders[category].Value;
            }

            // Only viewer-count win conditions depend on the audience, so other conditions keep
            // their slider range.
            if (gameSettings.WinConditionConfigInterval[gameSettings.WinConditionNr] is GameSettings.ConfigIntervallWatcherCount)
            {
                float scalarValue = viewerSlider.GetValueScalar();
                viewerSlider.Min = gameSettings.WinConditionConfigInterval[gameSettings.WinConditionNr].Min;
                viewerSlider.Max = gameSettings.WinConditionConfigInterval[gameSettings.WinConditionNr].Max;
                viewerSlider.Step = gameSettings.WinConditionConfigInterval[gameSettings.WinConditionNr].Increment;
                // The old position is kept as a fraction of the range. For example, 0.5 with a new
                // Min of 1000 and Max of 5000 gives 1000 + (int)(0.5 * 4000) = 3000.
                viewerSlider.Value = viewerSlider.Min + (int)(scalarValue * (viewerSlider.Max - viewerSlider.Min));
            }

            // The rescaled win value is stored only together with an audience change. Without one,
            // nothing is written or sent.
            if(updateGameSettings)
            {
                if (changed)
                {
                    gameSettings.WinConditionSliderValue = viewerSlider.Value;
                    (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
                }
            }
            
        }

        /// <summary>
        /// The reverse of UpdateAudiences: copies ViewerCount into the sliders. SetGameSettings
        /// calls it with false, so no update is sent.
        /// </summary>
        private void UpdateAudienceSliders(bool updateGameSettings)
        {
            bool changed = false;

            foreach (Seltalia.Crazytv.GameState.AudienceCategory category in this.audienceOrder)
            {
                changed |= gameSettings.ViewerCount[category] != this.audienceSliders[category].Value;
                this.audienceSliders[category].Value = gameSettings.ViewerCount[category];
            }

            if (updateGameSettings)
            {
                if (changed)
                {
                    (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
                }
            }
            
        }

        /// <summary>
        /// Condition 0 is shown as money and condition 1 as spectators. Every other condition shows
        /// the bare number, so index 4 with amount 5 gives "5".
        /// </summary>
        public static string FormatWinConditionAmount(int checkBoxIndex, int amount)
        {
            if (checkBoxIndex == 0)
            {
                return NumberUtils.FormatMoney(amount);
            }
            else if(checkBoxIndex == 1)
            {
                return NumberUtils.FormatSpectators(amount);
            }

            return amount.ToString();
        }

        /// <summary>
        /// Rewrites all eight condition labels. The checked condition shows the slider's value and
        /// the others show their interval's Start, each filled into that condition's localised
        /// format.
        /// </summary>
        private void UpdateWinConditionLabels(bool updateGameSettings)
        {
            int i;
            for (i = 0; i < WinConditionButtons.Count; i++)
            {
                // Only the checked condition follows the slider, so the unchecked labels keep
                // their default amounts while the slider moves.
                int amount = (WinConditionButtons[i].Checked) ? viewerSlider.Value : gameSettings.WinConditionConfigInterval[i].Start;
                this.winConditionLabels[i].Text = string.Format(GuiMgr.Loc[GameSettings.WinConditionIds[i]], FormatWinConditionAmount(i, amount));
            }

            if (updateGameSettings)
            {
                gameSettings.WinConditionSliderValue = viewerSlider.Value;
                (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
            }
        }


        /// <summary>
        /// Loads the chosen condition's Min, Max and Step into the shared slider and resets it to
        /// the condition's Start. WinConditionNr is written even when updateGameSettings is false.
        /// </summary>
        private void UpdateSliderBar(CheckBox box, bool updateGameSettings)
        {
            int index = WinConditionButtons.IndexOf(box);
            gameSettings.WinConditionNr = (byte)index;
            viewerSlider.Min = gameSettings.WinConditionConfigInterval[index].Min;
            viewerSlider.Max = gameSettings.WinConditionConfigInterval[index].Max;
            viewerSlider.Step = gameSettings.WinConditionConfigInterval[index].Increment;

            // Choosing a condition always resets the slider to that condition's Start and discards
            // the previous amount.
            viewerSlider.Value = gameSettings.WinConditionConfigInterval[index].Start;
            sliderLabel.Text = FormatWinConditionAmount(index, viewerSlider.Value);

            if(updateGameSettings)
            {
                gameSettings.WinConditionNr = (byte)WinConditionButtons.IndexOf(box);
                gameSettings.WinConditionSliderValue = viewerSlider.Value;
                (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
            }
        }

        /// <summary>
        /// Makes one button of a three-button group the only highlighted one. Its position in the
        /// group becomes the matching setting.
        /// </summary>
        private void HighlightButton(Button but, Button[] buttonList)
        {
            foreach (Button button in buttonList)
            {
                if (button.MaterialSchemeName == "Gamecreation_Button_on")
                {
                    button.MaterialSchemeName = "Gamecreation_Button_off";
                }
            }

            but.MaterialSchemeName = "Gamecreation_Button_on";

            // Each button belongs to exactly one group, so only one setting changes. For example,
            // clicking highArchive matches archiveSizeButtons[2] and sets StartArchiveFilled to 2.
            for (byte i = 0; i < 3; i++)
            {
                if (but == entryFeeButtons[i])
                {
                    gameSettings.StartMoneyAmount = i;
                }

                if (but == archiveSizeButtons[i])
                {
                    gameSettings.StartArchiveFilled = i;
                }

                if (but == floorSizeButtons[i])
                {
                    gameSettings.FloorSize = i;
                }
            }

            (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
        }

        /// <summary>
        /// Changes the broadcast length by one hour. The window is then stretched or shrunk by one
        /// hour to match, and a change is reported only when an arrow was pressed.
        /// </summary>
        private void AlterAirTimeDuration(Button but)
        {
            if (but == hourArrowLeft)
            {
                airTime -= 1;
            }
            else if (but == hourArrowRight)
            {
                airTime += 1;
            }

            // The left arrow works only above 8 hours and the right only below 16, and only for
            // the server side.
            hourArrowLeft.Enabled = IsServer && (airTime > 8);
            hourArrowRight.Enabled = IsServer && (airTime < MAX_DAY_LENGTH);

            if (hourArrowLeft.Enabled)
            {
                hourArrowLeft.MaterialSchemeName = "LArrow";
            }
            else
            {
                hourArrowLeft.MaterialSchemeName = "LArrow_Grey";
            }

            if (hourArrowRight.Enabled)
            {
                hourArrowRight.MaterialSchemeName = "RArrow";
            }
            else
            {
                hourArrowRight.MaterialSchemeName = "RArrow_Grey";
            }
            // These start and end arrow states are provisional. AlterAirTime(null) below
            // recomputes them after the window has moved.
            arrowLeft.Enabled = IsServer && (startTime > 0);
            arrowRight.Enabled = IsServer && (endTime < 24);

            if (arrowLeft.Enabled)
            {
                arrowLeft.MaterialSchemeName = "LArrow";
            }
            else
            {
                arrowLeft.MaterialSchemeName = "LArrow_Grey";
            }

            if (arrowRight.Enabled)
            {
                arrowRight.MaterialSchemeName = "RArrow";
            }
            else
            {
                arrowRight.MaterialSchemeName = "RArrow_Grey";
            }

            // The end hour grows when possible, otherwise the start moves earlier. For example, 16
            // to 24 with airTime 9 becomes 15 to 24. A shorter airTime pulls the end back by one
            // hour.
            if (endTime - startTime < airTime)
            {
                if (endTime < 24)
                {
                    endTime++;
                }
                else
                {
                    startTime--;
                }
            }
            else if (endTime - startTime > airTime)
            {
                endTime--;
            }

            airTimeDuration.Text = GuiMgr.Loc.Format("hour", airTime);

            // Passing null refreshes the time labels and arrows without moving the window and
            // without reporting, since that method reports only for a real button.
            AlterAirTime(null);

            // A null button marks a refresh from SetGameSettings. It must not write settings or
            // send an update back.
            if (but != null)
            {
                gameSettings.OnAirHour = startTime;
                gameSettings.OnAirDuration = endTime - startTime;
                (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
            }
        }

        /// <summary>
        /// Shifts the whole on-air window by one hour while keeping its length. With null it only
        /// refreshes the arrows and labels.
        /// </summary>
        private void AlterAirTime(Button but)
        {
            if (but == arrowLeft)
            {
                startTime -= 1;
                endTime -= 1;
            }
            else if (but == arrowRight)
            {
                startTime += 1;
                endTime += 1;
            }

            // Left works only while the start is after 0 and right only while the end is before
            // 24, so the window stays between 0 and 24.
            arrowLeft.Enabled = IsServer && (startTime > 0);
            arrowRight.Enabled = IsServer && (endTime < 24);

            if (arrowLeft.Enabled)
            {
                arrowLeft.MaterialSchemeName = "LArrow";
            }
            else
            {
                arrowLeft.MaterialSchemeName = "LArrow_Grey";
            }

            if (arrowRight.Enabled)
            {
                arrowRight.MaterialSchemeName = "RArrow";
            }
            else
            {
                arrowRight.MaterialSchemeName = "RArrow_Grey";
            }

            // Hours below 10 get a leading zero, so 9 shows as "09:00".
            if (startTime < 10)
            {
                startTimeLabel.Text = string.Format("0{0}:00", startTime);
            }
            else
            {
                startTimeLabel.Text = string.Format("{0}:00", startTime);
            }

            if (endTime < 10)
            {
                endTimeLabel.Text = string.Format("0{0}:00", endTime);
            }
            else
            {
                endTimeLabel.Text = string.Format("{0}:00", endTime);
            }

            // Only a real arrow press writes OnAirHour and OnAirDuration and reports them.
            // Refreshes with null are silent.
            if (but != null)
            {
                gameSettings.OnAirHour = startTime;
                gameSettings.OnAirDuration = endTime - startTime;
                (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiChangedGameSettings();
            }
        }

        /// <summary>
        /// Starting, including any checks, is left entirely to ModeMenu.OnGuiStartGame.
        /// </summary>
        private void StartGame()
        {
            (ClientMain.ModeProxy.CurrentMode as ModeMenu).OnGuiStartGame();
        }

        /// <summary>
        /// Elapsed runs on a timer thread, so SendKiChatWaiting is handed to the popup's Gui
        /// through AddDelayedAction instead of being run here. Nothing happens while Gui is null.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (Gui != null)
            {
                Gui.AddDelayedAction(this.SendKiChatWaiting);
            }
        }

        /// <summary>
        /// Collects every AI or human slot whose name differs from notMe's and returns one at
        /// random.
        /// </summary>
        private GameSettings.PlayerSlot GetRandomKiOrHumanSlot(GameSettings.PlayerSlot? notMe)
        {
            List<GameSettings.PlayerSlot> candidates = new List<GameSettings.PlayerSlot>();
            foreach (GameSettings.PlayerSlot slot in gameSettings.PlayerSlots)
            {
                if (slot.PlayerSlotType == GameSettings.PlayerSlotType.ki_easy
                    || slot.PlayerSlotType == GameSettings.PlayerSlotType.ki_normal
                    || slot.PlayerSlotType == GameSettings.PlayerSlotType.ki_hard
                    || slot.PlayerSlotType == GameSettings.PlayerSlotType.human)
                {
                    // Exclusion is by PlayerName, so any other slot that shares the excluded name
                    // is skipped as well.
                    if (notMe == null || slot.PlayerName != notMe.Value.PlayerName)
                    {
                        candidates.Add(slot);
                    }
                }
            }

            return Random.NextItem<GameSettings.PlayerSlot>(candidates);
        }

        /// <summary>
        /// Like GetRandomKiOrHumanSlot, but only for AI slots. It returns null when no AI slot
        /// remains after exclusion.
        /// </summary>
        private GameSettings.PlayerSlot? GetRandomKiSlot(GameSettings.PlayerSlot? notMe)
        {
            List<GameSettings.PlayerSlot> candidates = new List<GameSettings.PlayerSlot>();
            foreach (GameSettings.PlayerSlot slot in gameSettings.PlayerSlots)
            {
                if (slot.PlayerSlotType == GameSettings.PlayerSlotType.ki_easy
                    || slot.PlayerSlotType == GameSettings.PlayerSlotType.ki_normal
                    || slot.PlayerSlotType == GameSettings.PlayerSlotType.ki_hard)
                {
                    if (notMe == null || slot.PlayerName != notMe.Value.PlayerName)
                    {
                        candidates.Add(slot);
                    }
                }
            }

            if (candidates.Count == 0)
            {
                return null;
            }

            return Random.NextItem<GameSettings.PlayerSlot>(candidates);
        }

        private void SendKiChatStart(GameSettings.PlayerSlot kiPlayerJoined)
        {
            string msg = ClientMain.App.Loc.GetRandom("ki_chat_i_joined_\\d+");
        }

        /// <summary>
        /// Re-arms the timer with a new random interval, then lets a random AI slot address a
        /// random AI or human slot.
        /// </summary>
        private void SendKiChatWaiting()
        {
            // Stop timer from calling when a save / load happens
            if (Gui != Miyagi.Core.GuiManager.Singleton.DefaultGui)
            {
                return;
            }

            // The timer is re-armed before the AI check, so it keeps ticking even while no AI slot
            // exists.
            Timer.Interval = Random.Next(KI_CHAT_WAITING_MIN, KI_CHAT_WAITING_MAX);
            Timer.Enabled = true;

            GameSettings.PlayerSlot? ki = GetRandomKiSlot(null);
            // With no AI slot there is no speaker, so nothing is posted on this tick.
            if (ki == null)
            {
                return;
            }

            // The addressed slot is picked excluding the speaker's name, so the AI does not talk
            // to itself.
            SendKiChat(ki.Value, ClientMain.App.Loc.GetRandom("ki_chat_waiting_\\d+", GetRandomKiOrHumanSlot(ki).PlayerName));
        }

        /// <summary>
        /// The joining AI greets a random AI or human slot other than itself.
        /// </summary>
        private void SendKiChatIJoined(GameSettings.PlayerSlot kiPlayerJoined)
        {
            SendKiChat(kiPlayerJoined, ClientMain.App.Loc.GetRandom("ki_chat_i_joined_\\d+", GetRandomKiOrHumanSlot(kiPlayerJoined).PlayerName));
        }

        /// <summary>
        /// The leaving AI addresses a random AI or human slot other than itself.
        /// </summary>
        private void SendKiChatILeft(GameSettings.PlayerSlot kiPlayerLeft)
        {
            SendKiChat(kiPlayerLeft, ClientMain.App.Loc.GetRandom("ki_chat_i_left_\\d+", GetRandomKiOrHumanSlot(kiPlayerLeft).PlayerName));
        }

        /// <summary>
        /// Another AI, not the newcomer, comments on the join. Nothing is posted when there is
        /// none.
        /// </summary>
        private void SendKiChatOtherJoined(GameSettings.PlayerSlot kiPlayerJoined)
        {
            GameSettings.PlayerSlot? ki = GetRandomKiSlot(kiPlayerJoined);
            if (ki == null)
            {
                return;
            }

            SendKiChat(ki.Value, ClientMain.App.Loc.GetRandom("ki_chat_other_joined_\\d+", kiPlayerJoined.PlayerName));
        }

        /// <summary>
        /// Another AI comments on the departure, using the leaver's name. Nothing is posted when
        /// there is none.
        /// </summary>
        private void SendKiChatOtherLeft(GameSettings.PlayerSlot kiPlayerLeft)
        {
            GameSettings.PlayerSlot? ki = GetRandomKiSlot(kiPlayerLeft);
            if (ki == null)
            {
                return;
            }

            SendKiChat(ki.Value, ClientMain.App.Loc.GetRandom("ki_chat_other_left_\\d+", kiPlayerLeft.PlayerName));
        }

        /// <summary>
        /// AI lines are shown only locally, under the slot's name, in the chat colour of its
        /// station index.
        /// </summary>
        private void SendKiChat(GameSettings.PlayerSlot kiSlot, string message)
        {
            string msg = kiSlot.PlayerName + ": " + message;
		    SetChatText(msg, (ClientMain.ModeProxy.CurrentMode as ModeMenu).StationsData.GetChatColor(kiSlot.StationIndex));
        }

        /// <summary>
        /// Repaints the controls from the given settings, in server or client view. The parameter
        /// hides the gameSettings property, so direct reads here use the object passed in, while
        /// the helpers called at the end use the property.
        /// </summary>
        public void SetGameSettings(GameSettings gameSettings)
        {
            if (Multiplayer)
            {
                serverName.Enabled = IsServer;
                // A focused box is not overwritten, so text being typed is not replaced by an
                // incoming update.
                if (!serverName.Focused)
                {
                    serverName.Text = gameSettings.ServerName;
                }
                chkPassword.Enabled = IsServer;
                chkPassword.Checked = gameSettings.PasswordProtected;
                password.Enabled = chkPassword.Checked && IsServer;
            }

            {
                int i;
                for (i = 0; i < 8; i++)
                {
                    (ClientMain.ModeProxy.CurrentMode as ModeMenu).SlotIndexIsMe(i);
                    // Focused name boxes are left alone for the same reason as the server name.
                    if (!playerNames[i].Focused)
                    {
                        // In single player, slot 0's name is taken from the saved app name
                        // whenever they differ, and written back into the settings.
                        if (!Multiplayer && i == 0 && playerNames[i].Text != gameSettings.PlayerSlots[i].PlayerName)
                        {
                            playerNames[i].Text = ClientMain.AppData.Player_Name;
                            gameSettings.PlayerSlots[i].PlayerName = playerNames[i].Text;
                        }
                        else
                        {
                            playerNames[i].Text = gameSettings.PlayerSlots[i].PlayerName;
                        }

                        // AI slots get a short difficulty suffix in their shown name. The stored
                        // PlayerName stays without it.
                        switch (gameSettings.PlayerSlots[i].PlayerSlotType)
                        {
                            case GameSettings.PlayerSlotType.ki_easy:
                                playerNames[i].Text += " " + ClientMain.App.Loc["ai_easy_short"];
                                break;
                            case GameSettings.PlayerSlotType.ki_normal:
                                playerNames[i].Text += " " + ClientMain.App.Loc["ai_normal_short"];
                                break;
                            case GameSettings.PlayerSlotType.ki_hard:
                                playerNames[i].Text += " " + ClientMain.App.Loc["ai_hard_short"];
                                break;
                        }
                    }

                    // Slots with an empty logo show no station name.
                    stationNames[i].Text = gameSettings.PlayerSlots[i].LogoIsEmpty() ? string.Empty : GuiMgr.Loc[gameSettings.PlayerSlots[i].StationNameId];
                    stationLogoButtons[i].MaterialSchemeName = gameSettings.PlayerSlots[i].StationLogo;
                    stationStatusButtons[i].MaterialSchemeName = (gameSettings.PlayerSlots[i].PublicStation) ? "Gamecreation_Button_tvstation_on" : "Gamecreation_Button_tvstation_off";
                    confirmButtons[i].MaterialSchemeName = (gameSettings.PlayerSlots[i].Ready) ? "Balance_Check_On" : "Balance_Check_Off";

                    // A slot's name and logo can be edited only when the slot may be changed and
                    // is not ready. The ready check itself stays usable, so the slot can be
                    // un-readied.
                    bool mayChangeThisSlot = (ClientMain.ModeProxy.CurrentMode as ModeMenu).IMayChangeThisSlot(i);
                    playerNames[i].Enabled = mayChangeThisSlot && !gameSettings.PlayerSlots[i].Ready;
                    stationLogoButtons[i].Enabled = mayChangeThisSlot && !gameSettings.PlayerSlots[i].Ready;
                    confirmButtons[i].Enabled = mayChangeThisSlot;
                    // Slot 0's option arrow is always disabled. The other slots' arrows are
                    // enabled only on the server side.
                    playerOptionList[i].Enabled = (i != 0) && IsServer;
                }

                // The audience sliders follow the settings, without sending anything back.
                UpdateAudienceSliders(false);
                foreach (LabeledSliderBar sliderBar in this.audienceSliders.Values)
                {
                    sliderBar.Enabled = IsServer;
                }

                {
                    byte j;
                    // Only the button whose index equals the stored setting is shown as on. For
                    // example, FloorSize 0 highlights littleFloor.
                    for (j = 0; j < 3; j++)
                    {
                        entryFeeButtons[j].Enabled = IsServer;
                        entryFeeButtons[j].MaterialSchemeName = (j == gameSettings.StartMoneyAmount) ? "Gamecreation_Button_on" : "Gamecreation_Button_off";
                        archiveSizeButtons[j].Enabled = IsServer;
                        archiveSizeButtons[j].MaterialSchemeName = (j == gameSettings.StartArchiveFilled) ? "Gamecreation_Button_on" : "Gamecreation_Button_off";
                        floorSizeButtons[j].Enabled = IsServer;
                        floorSizeButtons[j].MaterialSchemeName = (j == gameSettings.FloorSize) ? "Gamecreation_Button_on" : "Gamecreation_Button_off";
                    }

                    sabotageAllowed.Enabled = IsServer;
                    dailyEventsEnabled.Enabled = IsServer;
                    userContent.Enabled = IsServer;
                    sabotageAllowed.Checked = gameSettings.IsSabotageAllowed;
                    dailyEventsEnabled.Checked = gameSettings.DailyEventsEnabled;
                    userContent.Checked = gameSettings.UseCustomContent;

                    // The window is rebuilt from the start hour plus duration. airTime equals the
                    // window length, so AlterAirTimeDuration finds nothing to shift.
                    startTime = gameSettings.OnAirHour;
                    endTime = startTime + gameSettings.OnAirDuration;
                    airTime = gameSettings.OnAirDuration;
                    // Both air-time refreshes receive null, so they only repaint labels and arrows
                    // and send no update.
                    AlterAirTime(null);

                    AlterAirTimeDuration(null);

                        // The stored condition's checkbox is checked before the slider is
                        // configured for it.
                        WinConditionButtons[gameSettings.WinConditionNr].Checked = true;

                    // The range is loaded first, so the stored slider value below is applied
                    // within the right Min and Max. UpdateSliderBar also resets the value to the
                    // condition's Start, which the next step replaces.
                    UpdateSliderBar(WinConditionButtons[gameSettings.WinConditionNr], false);

                    // The stored amount replaces the Start value set by UpdateSliderBar, and the
                    // labels are then rebuilt from it.
                    viewerSlider.Value = gameSettings.WinConditionSliderValue;
                    
                    UpdateWinConditionLabels(false);

                    viewerSlider.Enabled = IsServer;

                    foreach (CheckBox cbox in WinConditionButtons)
                    {
                        cbox.Enabled = IsServer;
                    }

                }
            }
        }

        /// <summary>
        /// Releases the shared overlays made by Init. Calling it without a prior Init would fail on
        /// the null arrays.
        /// </summary>
        public static void Cleanup()
        {
            checkOverlay[0].Dispose();
            checkOverlay[1].Dispose();
            checkOverlay = null;
            stationOverlay[0].Dispose();
            stationOverlay[1].Dispose();
            stationOverlay = null;
        }

        /// <summary>
        /// Read-only view of the mode flag fixed by CreatePopup.
        /// </summary>
        public bool Multiplayer
        {
            get{ return this.multiplayer; }
        }
    }
}
