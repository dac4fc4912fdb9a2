/*
 * Builds and runs a multiplayer server browser inside a popup. The left side has four clickable
 * column headers over a list of session entries, the right side shows the selected session's
 * settings and eight player slots, and the bottom bar holds search, refresh, create and start
 * buttons. RefreshSessions rebuilds the entries from a session list and reselects the previously
 * selected session by its unique ID. Clicking an entry goes through SelectServer, which highlights
 * it and refills the detail labels. Start either opens a password panel for private sessions or
 * joins directly; the search and password panels never stay open together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Controls;
using Miyagi.Events;
using Seltalia.Crazytv.Client;
using Seltalia.Network;
using Seltalia.Crazytv.MadGui.Controls;
using Seltalia.Util;

namespace Seltalia.Crazytv.MadGui
{
    public class ServerPopup : Popup
    {
        public const bool INTERNET = false;

        private static readonly int MIN_WIDTH = 920;
        /// <summary>
        /// Static readonly fields are initialized in textual order, so MIN_WIDTH must stay above
        /// this line or it would still be 0 here; MIN_HEIGHT is a const and may sit anywhere. The
        /// result is 920 x 645.
        /// </summary>
        private static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);

        private static readonly Size LABEL_SIZE = new Size(200, 20);
        /// <summary>
        /// Used both for the details background image and for the player name width: 216 - (40 +
        /// 40) gives 136 pixels per name label.
        /// </summary>
        private static readonly Size DETIALS_BG_SIZE = new Size(216, 472);
        private static readonly Size DETIALS_LINE_SIZE = new Size(216, 4);
        private static readonly Size POPUP_SIZE = new Size(200, 60);
        private static readonly Size TEXTBOX_SIZE = new Size(145, 20);

        private const int MIN_HEIGHT = 645;
        /// <summary>
        /// Column widths of the header row: 200 + 80 + 250 + 90 = 620, which fits inside
        /// LEFTPANEL_WIDTH of 625. Each sort arrow sits 15 pixels left of its column's right edge.
        /// </summary>
        public const int SERVERNAME_WIDTH = 200;
        public const int PLAYERS_WIDTH = 80;
        public const int CONDITION_WIDTH = 250;
        public const int PING_WIDTH = 90;
        public const int LEFTPANEL_WIDTH = 625;

        //Hilfsvariablen
        private const int TOP_DETAILS = 6;
        /// <summary>
        /// Serves as the x position of the detail rows and also as the y of the first row, so row i
        /// sits at 25 * i + 40, giving 40 through 165 for the six rows.
        /// </summary>
        private const int DETAIL_XOFFSET = 40;
        /// <summary>
        /// Sizes stationLogo and playerNameLabel and bounds every player loop, so it must match the
        /// StationLogos_N and PlayerNames_N keys that a session provides.
        /// </summary>
        private const int SERVER_PLAYER_COUNT = 8;

        /// <summary>
        /// Create an instance of this popup.
        /// </summary>
        /// <param name="name">The new name for this popup.</param>
        /// <returns>A new popup with the material "Popup_Menu".</returns>
        public static ServerPopup CreatePopup(string name)
        {
            // The constructor only sets size rules; the child controls exist only after
            // InitializePopup, so popups should come from this factory.
            ServerPopup popup = new ServerPopup(name, "Popup_Menu", MIN_SIZE);
            popup.InitializePopup();

            return popup;
        }


        Panel menubar_up_right;
        Panel menubar_up_left;
        Panel menubar_down_left;
        TableLayoutPanel menubar_down_right;

        Panel left_panel;
        Panel left_main_panel;
        Panel left_top_panel;
        Panel serverNamePanel;
        Panel playersPanel;
        Panel conditionPanel;
        Panel pingPanel;
        Label serverNameLabel;
        Label playersLabel;
        Label conditionLabel;
        Label pingLabel;
        ListPanel serverListPanel;
        /// <summary>
        /// Holds the entry panels in the order they appear in serverListPanel; the sort methods
        /// reorder this list and then re-add every panel to the list panel.
        /// </summary>
        List<ServerInformationPanel> serverList = new List<ServerInformationPanel>();
        /// <summary>
        /// topLabelList and arrowList are parallel: both are filled in the order name, players,
        /// condition, ping, and the sort methods find a header's arrow through
        /// topLabelList.IndexOf.
        /// </summary>
        List<Label> topLabelList = new List<Label>();
        List<BaseTexturedControl> arrowList = new List<BaseTexturedControl>();

        /// <summary>
        /// Null until the first entry is picked; read by the detail refresh, the start button and
        /// RefreshSessions.
        /// </summary>
        ServerInformationPanel selectedServer;

        Panel right_panel;
        Panel right_main_panel;
        Panel searchDialog;
        TextBox searchText;
        Panel passwordDialog;
        TextBox passwordText;
        /// <summary>
        /// Six value labels indexed 0 entry fee, 1 start formats, 2 field size, 3 airtime, 4
        /// sabotage, 5 daily events; SelectedServerInfoChanged writes them by these indices.
        /// </summary>
        Label[] serverSettings;
        BaseTexturedControl[] stationLogo = new BaseTexturedControl[SERVER_PLAYER_COUNT];
        Label[] playerNameLabel = new Label[SERVER_PLAYER_COUNT];

        Button search_button;
        Button refresh_button;
        Button create_button;
        Button start_button;

        /// <summary>
        /// Constructor of this class.
        /// </summary>
        /// <param name="name">
        /// The name of this popup.
        /// </param>
        /// <param name="material">
        /// The material of this popup.
        /// </param>
        public ServerPopup(string name, string material, Size size)
            : base(name, material, size)
        {
            this.MinSize = ServerPopup.MIN_SIZE;
            // Together with MinSize, this keeps the popup at its fixed layout size.
            this.ResizeMode = ResizeModes.None;
        }

        protected override void InitializePopup()
        {
            // Layout stays suspended while all three sections are built, so docking is computed
            // once at ResumeLayout.
            SuspendLayout();

            // Must run first: InitializeLeftPanel names its back button from
            // menubar_down_right.Name, which would throw a NullReferenceException if the menubar
            // did not exist yet, and InitializeRightPanel docks the same menubar.
            InitializeMenubarDownRight();
            InitializeLeftPanel();
            InitializeRightPanel();

            Controls.Add(right_panel);
            Controls.Add(left_panel);

            ResumeLayout();
        }

        private void InitializeLeftPanel()
        {
            //left_panel
            left_panel = new Panel(this.Name + "_leftPanel");
            // Paired with ResumeLayout at the end of this method.
            left_panel.SuspendLayout();

            //menubar nach oben
            menubar_up_left = LayoutUtils.CreateMenubar(left_panel.Name + "menubar_up", DockStyle.Top, false);

            Label l = new Label(menubar_up_left.Name + "_Label", LABEL_SIZE);
            l.Dock = DockStyle.Fill;
            l.TextSchemeName = "bigWhiteFont";
            l.TextElement.Alignment = TextAlignment.MiddleCenter;
            l.Text = GuiManager.Singleton.Loc["server"];
            menubar_up_left.Controls.Add(l);

            //Top Panel
            left_main_panel = new Panel(left_panel.Name + "_leftMainPanel", string.Empty);
            left_main_panel.Dock = DockStyle.Fill;

            left_top_panel = new Panel(left_main_panel.Name + "_leftTopPanel", string.Empty);
            left_top_panel.Height = 25;
            left_top_panel.Dock = DockStyle.Top;
            left_top_panel.MaterialSchemeName = "ItemPanel";
            left_top_panel.Border.Size = ItemPanel.BORDERSIZE;

            //ServerName
            serverNamePanel = LayoutUtils.CreateStandardContainer(left_top_panel.Name + "_ServerNamePanel", false);
            serverNamePanel.Width = SERVERNAME_WIDTH;
            serverNamePanel.Dock = DockStyle.Left;
            serverNamePanel.Margin = Padding.Zero;
            serverNamePanel.Padding = Padding.Zero;
            // Every arrow starts hidden with the up material. Because the sort methods treat
            // anything other than the down material as up, the first click on a header takes the
            // else branch, switches to down and sorts descending.
            BaseTexturedControl arrow = new BaseTexturedControl(serverNamePanel.Name + "_Arrow", "Serverlist_Arrow_up", Constants.RIDICULOUSICON_SIZE);
            arrow.Position = new Position(SERVERNAME_WIDTH - 15, 5);
            arrow.Visible = false;
            arrowList.Add(arrow);
            serverNameLabel = new Label(serverNamePanel.Name + "_Label", LABEL_SIZE);
            serverNameLabel.Dock = DockStyle.Fill;
            serverNameLabel.TextSchemeName = "mediumWhiteFont";
            serverNameLabel.TextElement.Alignment = TextAlignment.MiddleCenter;
            serverNameLabel.Text = GuiManager.Singleton.Loc["servername"];
            // Only the input manager's grabbing mouse button triggers a sort; other buttons are
            // ignored.
            serverNameLabel.MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
            {
                if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    SortByName(serverNameLabel);
                }
            };
            // Added right after arrowList.Add(arrow) so both lists share index 0.
            topLabelList.Add(serverNameLabel);

            serverNamePanel.Controls.Add(serverNameLabel);
            serverNamePanel.Controls.Add(arrow);

            //Players
            playersPanel = LayoutUtils.CreateStandardContainer(left_top_panel.Name + "_PlayersPanel", false);
            playersPanel.Width = PLAYERS_WIDTH;
            playersPanel.Dock = DockStyle.Left;
            playersPanel.Margin = Padding.Zero;
            playersPanel.Padding = Padding.Zero;
            BaseTexturedControl arrow2 = new BaseTexturedControl(playersPanel.Name + "_Arrow", "Serverlist_Arrow_up", Constants.RIDICULOUSICON_SIZE);
            arrow2.Position = new Position(PLAYERS_WIDTH - 15, 5);
            arrow2.Visible = false;
            arrowList.Add(arrow2);
            playersLabel = new Label(playersPanel.Name + "_Label", LABEL_SIZE);
            playersLabel.Dock = DockStyle.Fill;
            playersLabel.TextSchemeName = "mediumWhiteFont";
            playersLabel.TextElement.Alignment = TextAlignment.MiddleCenter;
            playersLabel.Text = GuiManager.Singleton.Loc["player_small"];
            playersLabel.MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
            {
                if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    SortByPlayers(playersLabel);
                }
            };
            topLabelList.Add(playersLabel);

            playersPanel.Controls.Add(playersLabel);
            playersPanel.Controls.Add(arrow2);

            //Condition
            conditionPanel = LayoutUtils.CreateStandardContainer(left_top_panel.Name + "_ConditionPanel", false);
            conditionPanel.Width = CONDITION_WIDTH;
            conditionPanel.Dock = DockStyle.Left;
            conditionPanel.Margin = Padding.Zero;
            conditionPanel.Padding = Padding.Zero;
            BaseTexturedControl arrow3 = new BaseTexturedControl(conditionPanel.Name + "_Arrow", "Serverlist_Arrow_up", Constants.RIDICULOUSICON_SIZE);
            arrow3.Position = new Position(CONDITION_WIDTH - 15, 5);
            arrow3.Visible = false;
            arrowList.Add(arrow3);
            conditionLabel = new Label(conditionPanel.Name + "_Label", LABEL_SIZE);
            conditionLabel.Dock = DockStyle.Fill;
            conditionLabel.TextSchemeName = "mediumWhiteFont";
            conditionLabel.TextElement.Alignment = TextAlignment.MiddleCenter;
            conditionLabel.Text = GuiManager.Singleton.Loc["win_condition_small"];
            conditionLabel.MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
            {
                if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    SortByCondition(conditionLabel);
                }
            };
            topLabelList.Add(conditionLabel);

            conditionPanel.Controls.Add(conditionLabel);
            conditionPanel.Controls.Add(arrow3);

            //Ping
            pingPanel = LayoutUtils.CreateStandardContainer(left_top_panel.Name + "_pingPanel", true);
            // Unlike the other three containers, the ping column passes true as the second
            // argument to CreateStandardContainer.
            pingPanel.Width = PING_WIDTH;
            pingPanel.Dock = DockStyle.Left;
            pingPanel.Margin = Padding.Zero;
            pingPanel.Padding = Padding.Zero;
            BaseTexturedControl arrow4 = new BaseTexturedControl(pingPanel.Name + "_Arrow", "Serverlist_Arrow_up", Constants.RIDICULOUSICON_SIZE);
            arrow4.Position = new Position(PING_WIDTH - 15, 5);
            arrow4.Visible = false;
            arrowList.Add(arrow4);
            pingLabel = new Label(pingPanel.Name + "_Label", LABEL_SIZE);
            pingLabel.Dock = DockStyle.Fill;
            pingLabel.TextSchemeName = "mediumWhiteFont";
            pingLabel.TextElement.Alignment = TextAlignment.MiddleCenter;
            pingLabel.Text = GuiManager.Singleton.Loc["ping"];
            pingLabel.MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
            {
                if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    SortByPing(pingLabel);
                }
            };
            topLabelList.Add(pingLabel);

            pingPanel.Controls.Add(pingLabel);
            pingPanel.Controls.Add(arrow4);

            left_top_panel.Controls.Add(pingPanel);
            left_top_panel.Controls.Add(conditionPanel);
            left_top_panel.Controls.Add(playersPanel);
            left_top_panel.Controls.Add(serverNamePanel);

            //ServerListPanel
            serverListPanel = new ListPanel(left_panel.Name + "_serverList", 1);
            serverListPanel.ElementHeight = 20;
            serverListPanel.Dock = DockStyle.Fill;
            left_main_panel.Controls.Add(serverListPanel);

            left_main_panel.Controls.Add(left_top_panel);

            //bottommenubar links
            menubar_down_left = LayoutUtils.CreateMenubar(left_panel.Name + "menubar_down", DockStyle.Bottom, false);
            // The name is taken from the bottom-right menubar, which is why
            // InitializeMenubarDownRight runs before this method.
            Button buttonprevious = new Button(menubar_down_right.Name + "_Previous", "Gamecreation_Back", Constants.MENUBAR_SMALLBUTTON_SIZE);
            buttonprevious.Position = new Position(20, 0);
            buttonprevious.MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
            {
                if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    // Cancel assumes the current client mode is a ModeMenu.
                    Cancel();
                }
            };
            menubar_down_left.Controls.Add(buttonprevious);

            //Group all together
            left_panel.Controls.Add(left_main_panel);
            left_panel.Controls.Add(menubar_up_left);
            left_panel.Controls.Add(menubar_down_left);

            //Panel Size
            left_panel.Width = LEFTPANEL_WIDTH;
            left_panel.Dock = DockStyle.Left;
            left_panel.ResumeLayout();

            // These header tooltips are removed again in Dispose.
            OverlayUtils.SetSingleLineOverlay(this.serverNameLabel, "sort_server_name");
            OverlayUtils.SetSingleLineOverlay(this.playersLabel, "sort_server_players");
            OverlayUtils.SetSingleLineOverlay(this.conditionLabel, "sort_server_win_condition");
            OverlayUtils.SetSingleLineOverlay(this.pingLabel, "sort_server_ping");
        }

        private void InitializeRightPanel()
        {
            //right_panel
            right_panel = new Panel(this.Name + "_RightPanel");
            right_panel.SuspendLayout();

            //menubar oben
            menubar_up_right = LayoutUtils.CreateMenubar(right_panel.Name + "menubar_up", DockStyle.Top, false);

            //main_panel
            right_main_panel = new Panel(right_panel.Name + "_rightMainPanel", string.Empty);
            right_main_panel.Dock = DockStyle.Fill;

            //Hintergrund der DetailInformation
            BaseTexturedControl detailBG = new BaseTexturedControl(right_main_panel.Name + "_DetailsBG", "Serverlist_Details_bg", DETIALS_BG_SIZE);
            // Background starts at y = 6 + 19 = 25, slightly above the first detail row at y = 40.
            detailBG.Position = new Position(20, TOP_DETAILS + 19);
            right_main_panel.Controls.Add(detailBG);

            //BeschreibungsLabel und Information
            string[] serverPropertiesLabelText = { GuiManager.Singleton.Loc["entry_fee"],
                                                          GuiManager.Singleton.Loc["start_formats"],
                                                          GuiManager.Singleton.Loc["field_size"],
                                                          GuiManager.Singleton.Loc["airtime"],
                                                          GuiManager.Singleton.Loc["sabotage"],
                                                          GuiManager.Singleton.Loc["daily_events"]};

            // The array takes its length from the six captions, while the loop below uses the
            // literal 6; a caption added or removed needs both to change together.
            serverSettings = new Label[serverPropertiesLabelText.Length]; ;
            for (int i = 0; i < 6; i++)
            {
                // For i = 3 (airtime) this gives top = 75 + 40 = 115, with the caption at x 40 and
                // the value at x 140.
                int top = 25 * i + DETAIL_XOFFSET;
                int left = DETAIL_XOFFSET;
                // Every caption label shares the "_entryFee" prefix and differs only by index, so
                // names stay unique within the panel.
                Label l = new Label(right_main_panel.Name + "_entryFee" + i, LABEL_SIZE);
                l.TextSchemeName = "mediumWhiteFont";
                l.TextElement.Alignment = TextAlignment.MiddleLeft;
                l.Position = new Position(left, top);
                l.Text = serverPropertiesLabelText[i];

                serverSettings[i] = new Label(right_main_panel.Name + "_DetailValue" + i, LABEL_SIZE);
                serverSettings[i].TextSchemeName = "mediumWhiteFont";
                serverSettings[i].TextElement.Alignment = TextAlignment.MiddleLeft;
                serverSettings[i].Position = new Position(left + 100, top);
                // Shows "???" until a session is selected; the detail refresh also falls back to
                // this text for unknown values.
                serverSettings[i].Text = "???";

                right_main_panel.Controls.Add(l);
                right_main_panel.Controls.Add(serverSettings[i]);
            }

            //Spieler und Sendernamen
            for (int i = 0; i < SERVER_PLAYER_COUNT; i++)
            {
                // The row base reuses SERVERNAME_WIDTH (200) as a y value, so slot 0 sits at y 200
                // and slot 7 at 200 + 245 = 445, below the six detail rows.
                int top = 35 * i + SERVERNAME_WIDTH;
                int left = DETAIL_XOFFSET;
                //Icon
                stationLogo[i] = new BaseTexturedControl(right_main_panel.Name + "_stationLogo" + i, "Blank_Icon", Constants.SMALLICON_SIZE);
                stationLogo[i].Position = new Position(left, top);

                //Name des Spielers
                playerNameLabel[i] = new Label(right_main_panel.Name + "_playerNameLabel" + i, new Size(DETIALS_BG_SIZE.Width - (left + DETAIL_XOFFSET), LABEL_SIZE.Height));
                playerNameLabel[i].TextSchemeName = "mediumWhiteFont";
                playerNameLabel[i].TextElement.Alignment = TextAlignment.MiddleLeft;
                playerNameLabel[i].Position = new Position(left + DETAIL_XOFFSET, top + 10);
                // Placeholder text until a session's PlayerNames_N values overwrite it.
                playerNameLabel[i].Text = "Player_" + i;

                right_main_panel.Controls.Add(stationLogo[i]);
                right_main_panel.Controls.Add(playerNameLabel[i]);
            }

            //Group all together
            right_panel.Controls.Add(right_main_panel);
            right_panel.Controls.Add(menubar_up_right);
            right_panel.Controls.Add(menubar_down_right);

            right_panel.Dock = DockStyle.Fill;
            right_panel.ResumeLayout();
        }

        private void InitializeMenubarDownRight()
        {
            // Fractions sum to 0.3 + 4 * 0.175 = 1.0 of the bar; subPanels[0] stays empty and
            // subPanels[1] to [4] receive the four buttons in this order.
            List<float> MENUBARDOWN_ITEM_Widths = new List<float>() {
                0.3f,   //Empty Space
                0.175f, //Search
                0.175f, //Refresh
                0.175f, //Create
                0.175f  //Start
                };
            Panel[] subPanels;
            // The table is named after the popup itself, and this name also prefixes the buttons
            // here and the back button on the left.
            menubar_down_right = LayoutUtils.CreateTableMenubar(this.Name, DockStyle.Bottom, true, MENUBARDOWN_ITEM_Widths, out subPanels);
            menubar_down_right.SuspendLayout();

            //Search
            search_button = new Button(menubar_down_right.Name + "look", "Serverlist_Icon_search", Constants.MENUBAR_SMALLBUTTON_SIZE);
            search_button.Anchor = AnchorStyles.Bottom;
            search_button.MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
            {
                if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    ShowSearchDialog();
                }
            };
            subPanels[1].Controls.Add(search_button);

            //Refresh
            refresh_button = new Button(menubar_down_right.Name + "Save", "Gamecreation_Refresh", Constants.SMALLICON_SIZE);
            refresh_button.Anchor = AnchorStyles.Bottom;
            refresh_button.MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
            {
                if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    Refresh();
                }
            };
            subPanels[2].Controls.Add(refresh_button);

            //Create
            create_button = new Button(menubar_down_right.Name + "Exit", "Serverlist_Icon_add", Constants.MENUBAR_SMALLBUTTON_SIZE);
            create_button.Anchor = AnchorStyles.Bottom;
            create_button.MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
            {
                if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                {
                    CreateNewGame();
                }
            };
            subPanels[3].Controls.Add(create_button);

            //Start
            start_button = new Button(menubar_down_right.Name + "next", "Gamecreation_Start", Constants.SMALLICON_SIZE);
            start_button.Anchor = AnchorStyles.Bottom;
            // Start reacts to MousePressed rather than MouseClick, so it fires on the press
            // itself.
            start_button.MousePressed += delegate(object sender, Miyagi.Events.MouseEventArgs args)
            {
                if (args.MouseButton == BaseControl.GuiMgr.InputManager.GrabbingMouseButton)
                {
                    ShowPasswordDialog();
                }
            };
            // Both the start button and a double click on an entry end in ShowPasswordDialog.
            subPanels[4].Controls.Add(start_button);

            menubar_down_right.ResumeLayout();

            // All four button tooltips are removed again in Dispose.
            OverlayUtils.SetSingleLineOverlay(this.search_button, "overlay_server_search");
            OverlayUtils.SetSingleLineOverlay(this.refresh_button, "overlay_server_refresh");
            OverlayUtils.SetSingleLineOverlay(this.create_button, "overlay_server_create");
            OverlayUtils.SetSingleLineOverlay(this.start_button, "overlay_creation_start");
        }

        /// <summary>
        /// Tooltip registrations for the four buttons and four headers are removed before base
        /// disposal tears down the controls; on the finalizer path (disposing false) only the base
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                //Those buttons are getting destroyed
                OverlayToolTip.RemoveOverlays(search_button, refresh_button, create_button, start_button);
                OverlayToolTip.RemoveOverlays(serverNameLabel, playersLabel, conditionLabel, pingLabel);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Clears the highlight material on every entry in the list, highlights the chosen one,
        /// stores it as selectedServer and refreshes the details, so exactly one entry stays
        /// highlighted.
        /// </summary>
        private void SelectServer(List<ServerInformationPanel> serverList, ServerInformationPanel info)
        {
            //Remove Backgroundcolor from all
            foreach (ServerInformationPanel i in serverList)
            {
                i.MaterialSchemeName = string.Empty;
            }
            //highlight the pressed entry
            info.MaterialSchemeName = "ItemPanel_Highlighted";
            //info
            selectedServer = info;
            SelectedServerInfoChanged();
        }

        private void SelectedServerInfoChanged()
        {
            // With no selection or no session the method returns early and every label keeps its
            // previous text.
            if (selectedServer == null || selectedServer.session == null)
            {
                return;
            }
            GameMode gameMode = selectedServer.session.GameMode;
            //entry fee
            switch (gameMode.getAdditionalKeysValue("StartMoneyAmount"))
            {
                case "0": // little
                    serverSettings[0].Text = GuiManager.Singleton.Loc["game_creation_money_little"];
                    break;
                case "1": // medium
                    serverSettings[0].Text = GuiManager.Singleton.Loc["game_creation_money_medium"];
                    break;
                case "2": // lots
                    serverSettings[0].Text = GuiManager.Singleton.Loc["game_creation_money_lots"];
                    break;
                default:
                    serverSettings[0].Text = "???";
                    break;
            }
            //start formats
            switch (gameMode.getAdditionalKeysValue("StartArchiveFilled"))
            {
                case "0": // few
                    serverSettings[1].Text = GuiManager.Singleton.Loc["game_creation_formats_few"];
                    break;
                case "1": // medium
                    serverSettings[1].Text = GuiManager.Singleton.Loc["game_creation_formats_medium"];
                    break;
                case "2": // lots
                    serverSettings[1].Text = GuiManager.Singleton.Loc["game_creation_formats_lots"];
                    break;
                default:
                    serverSettings[1].Text = "???";
                    break;
            }
            //field size
            switch (gameMode.getAdditionalKeysValue("GameFieldSize"))
            {
                case "0": // small
                    serverSettings[2].Text = GuiManager.Singleton.Loc["game_creation_floor_small"];
                    break;
                case "1": // medium
                    serverSettings[2].Text = GuiManager.Singleton.Loc["game_creation_floor_medium"];
                    break;
                case "2": // huge
                    serverSettings[2].Text = GuiManager.Singleton.Loc["game_creation_floor_huge"];
                    break;
                default:
                    serverSettings[2].Text = "???";
                    break;
            }

            //airtime
            int onHour, onDuration;
            // Both values must parse as integers or the label shows "???". The end hour is start
            // plus duration with no wrap: hour "8" and duration "6" give "08:00 - 14:00", while
            // hour "20" and duration "6" give "20:00 - 26:00".
            if (int.TryParse(gameMode.getAdditionalKeysValue("OnAirHour"), out onHour) && int.TryParse(gameMode.getAdditionalKeysValue("OnAirDuration"), out onDuration))
            {
                onDuration = onDuration + onHour;
                String time = "";
                // Hours below 10 get a leading zero so both ends show two digits.
                if (onHour < 10)
                    time = time + String.Format("0{0}:00",onHour);
                else
                    time = time + String.Format("{0}:00",onHour);
                time+=" - ";
                if (onDuration < 10)
                    time = time + String.Format("0{0}:00",onDuration);
                else
                    time = time + String.Format("{0}:00",onDuration);

                serverSettings[3].Text = time;

            }
            else
            {
                serverSettings[3].Text = "???";
            }

            //sabotage, randomevent
            switch (gameMode.getAdditionalKeysValue("IsSabotageAllowed"))
            {
                // Matching is exact and case-sensitive, so only "True" and "False", as produced by
                // Boolean.ToString, are recognized; anything else shows "???".
                case "True":
                    serverSettings[4].Text = GuiManager.Singleton.Loc["feature_active"];
                    break;
                case "False":
                    serverSettings[4].Text = GuiManager.Singleton.Loc["feature_inactive"];
                    break;
                default:
                    serverSettings[4].Text = "???";
                    break;
            }
            switch (gameMode.getAdditionalKeysValue("DailyEventsEnabled"))
            {
                case "True":
                    serverSettings[5].Text = GuiManager.Singleton.Loc["feature_active"];
                    break;
                case "False":
                    serverSettings[5].Text = GuiManager.Singleton.Loc["feature_inactive"];
                    break;
                default:
                    serverSettings[5].Text = "???";
                    break;
            }

            //players
            for (int i = 0; i < SERVER_PLAYER_COUNT; i++)
            {
                // All eight slots are overwritten on every refresh, each from the keys
                // StationLogos_N and PlayerNames_N for its index.
                stationLogo[i].MaterialSchemeName = gameMode.getAdditionalKeysValue("StationLogos_" + i);
                playerNameLabel[i].Text = gameMode.getAdditionalKeysValue("PlayerNames_" + i);
            }
        }
        /// <summary>
        /// The arrow material of the clicked header is the sort state: if it shows down, it flips
        /// to up and the list is sorted ascending; otherwise it flips to down and the ascending
        /// result is reversed. The same panel objects are then re-added to the list panel in the
        /// new order.
        /// </summary>
        private void SortByName(Label lbl)
        {
            ServerComparer_byName compare = new ServerComparer_byName();
            // IndexOf relies on lbl being one of the four header labels; any other label would
            // give -1 and the indexer would throw.
            if (arrowList[topLabelList.IndexOf(lbl)].MaterialSchemeName == "Serverlist_Arrow_down")
            {
                arrowList[topLabelList.IndexOf(lbl)].MaterialSchemeName = "Serverlist_Arrow_up";
                ShowArrow(lbl);
                serverList.Sort(compare);
                serverListPanel.Clear(false);

                foreach (BaseControl b in serverList)
                    serverListPanel.AddControl(b);
            }
            else
            {
                arrowList[topLabelList.IndexOf(lbl)].MaterialSchemeName = "Serverlist_Arrow_down";
                ShowArrow(lbl);
                serverList.Sort(compare);
                // Descending order is the reverse of the ascending sort, and List.Sort is not
                // stable, so ties can end up in any order.
                serverList.Reverse();
                serverListPanel.Clear(false);
                foreach (BaseControl b in serverList)
                    serverListPanel.AddControl(b);
            }
        }
        /// <summary>
        /// Same toggle as SortByName, but descending order comes from the comparer's FromBigToSmall
        /// setting rather than from Reverse.
        /// </summary>
        private void SortByPlayers(Label lbl)
        {
            if (arrowList[topLabelList.IndexOf(lbl)].MaterialSchemeName == "Serverlist_Arrow_down")
            {
                arrowList[topLabelList.IndexOf(lbl)].MaterialSchemeName = "Serverlist_Arrow_up";
                ShowArrow(lbl);
                ServerComparer_byPlayers compare_Up = new ServerComparer_byPlayers();
                serverList.Sort(compare_Up);
                serverListPanel.Clear(false);
                foreach (BaseControl b in serverList)
                    serverListPanel.AddControl(b);
            }
            else
            {
                arrowList[topLabelList.IndexOf(lbl)].MaterialSchemeName = "Serverlist_Arrow_down";
                ShowArrow(lbl);
                ServerComparer_byPlayers compare_Down = new ServerComparer_byPlayers();
                // The default comparer order is used for the up arrow; this setting gives the
                // down-arrow order.
                compare_Down.sortBy = ServerComparer_byPlayers.SortCriteria.FromBigToSmall;
                serverList.Sort(compare_Down);
                serverListPanel.Clear(false);

                foreach (BaseControl b in serverList)
                    serverListPanel.AddControl(b);
            }
        }
        /// <summary>
        /// Same toggle and Reverse pattern as SortByName, using the condition comparer.
        /// </summary>
        private void SortByCondition(Label lbl)
        {
            ServerComparer_byCondition compare = new ServerComparer_byCondition();
            if (arrowList[topLabelList.IndexOf(lbl)].MaterialSchemeName == "Serverlist_Arrow_down")
            {
                arrowList[topLabelList.IndexOf(lbl)].MaterialSchemeName = "Serverlist_Arrow_up";
                ShowArrow(lbl);
                serverList.Sort(compare);
                serverListPanel.Clear(false);

                foreach (BaseControl b in serverList)
                    serverListPanel.AddControl(b);
            }
            else
            {
                arrowList[topLabelList.IndexOf(lbl)].MaterialSchemeName = "Serverlist_Arrow_down";
                ShowArrow(lbl);
                serverList.Sort(compare);
                serverList.Reverse();
                serverListPanel.Clear(false);
                foreach (BaseControl b in serverList)
                    serverListPanel.AddControl(b);
            }
        }
        /// <summary>
        /// Same toggle as SortByPlayers: descending uses the ping comparer's FromBigToSmall
        /// setting.
        /// </summary>
        private void SortByPing(Label lbl)
        {
            if (arrowList[topLabelList.IndexOf(lbl)].MaterialSchemeName == "Serverlist_Arrow_down")
            {
                arrowList[topLabelList.IndexOf(lbl)].MaterialSchemeName = "Serverlist_Arrow_up";
                ShowArrow(lbl);
                ServerComparer_byPing compare_Up = new ServerComparer_byPing();
                serverList.Sort(compare_Up);
                serverListPanel.Clear(false);
                foreach (BaseControl b in serverList)
                    serverListPanel.AddControl(b);
            }
            else
            {
                arrowList[topLabelList.IndexOf(lbl)].MaterialSchemeName = "Serverlist_Arrow_down";
                ShowArrow(lbl);
                ServerComparer_byPing compare_Down = new ServerComparer_byPing();
                compare_Down.sortBy = ServerComparer_byPing.SortCriteria.FromBigToSmall;
                serverList.Sort(compare_Down);
                serverListPanel.Clear(false);
                foreach (BaseControl b in serverList)
                    serverListPanel.AddControl(b);
            }
        }

        /// <summary>
        /// Hides every arrow and then shows only the clicked header's arrow, so at most one arrow
        /// is visible at a time.
        /// </summary>
        private void ShowArrow(Label lbl)
        {
            foreach (BaseTexturedControl b in arrowList)
                b.Visible = false;

            arrowList[topLabelList.IndexOf(lbl)].Visible = true;
        }

        /// <summary>
        /// Flips a button between the two TV station icons; any material other than the off icon
        /// becomes off.
        /// </summary>
        private void ToggleTVStationStatus(Button but)
        {
            if (but.MaterialSchemeName == "Serverlist_Icon_tvstation_off")
            {
                but.MaterialSchemeName = "Serverlist_Icon_tvstation_on";
                return;
            }
            but.MaterialSchemeName = "Serverlist_Icon_tvstation_off";
        }

        /// <summary>
        /// Acts as a toggle: if the search panel is open it is closed and nothing else happens.
        /// Otherwise an open password panel is closed first, so the two panels never overlap.
        /// </summary>
        private void ShowSearchDialog()
        {
            if (searchDialog != null)
            {
                searchDialog.Dispose();
                searchDialog = null;
                return;
            }
            if (passwordDialog != null)
            {
                passwordDialog.Dispose();
                passwordDialog = null;
            }

            searchDialog = new Panel(this.Name + "_searchDialog", "Serverlist_Popup_bg", POPUP_SIZE);
            // Anchored near the bottom-right corner; at the minimum size of 920 x 645 it lands at
            // x = 920 - 200 - 35 = 685 and y = 645 - 60 - 90 = 495, reusing PING_WIDTH as a
            // vertical offset.
            searchDialog.Position = new Position(this.Width - POPUP_SIZE.Width - 35, this.Height - POPUP_SIZE.Height - PING_WIDTH);

            Label searchLabel = new Label(searchDialog.Name + "_searchLabel", LABEL_SIZE);
            searchLabel.TextSchemeName = "bigBlueFont";
            searchLabel.TextElement.Alignment = TextAlignment.MiddleCenter;
            searchLabel.Text = GuiManager.Singleton.Loc["ip"];
            searchLabel.Position = new Position(0, 5);
            searchText = new TextBox(searchDialog.Name + "_searchText", string.Empty, TEXTBOX_SIZE);
            searchText.DefocusOnSubmit = true;
            searchText.Position = new Position(16, 32);
            searchText.TextSchemeName = "bigWhiteFont";
            searchText.TextElement.Alignment = TextAlignment.MiddleLeft;
            // Every key press reaches SubmitIP, which itself filters for Enter.
            searchText.KeyPressed += delegate(object sender, KeyboardEventArgs e)
            {
                SubmitIP(e);
            };
            Button submitButton = new Button(searchDialog.Name + "_submitButton", "Serverlist_Icon_send", Constants.STAR_SIZE);
            // The send button sits in the bottom-right of the 200 x 60 panel, at x 168 and y 28.
            submitButton.Position = new Position(POPUP_SIZE.Width - 32, POPUP_SIZE.Height - 32);
            submitButton.MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
            {
                SubmitIP(e);
            };

            searchDialog.Controls.Add(searchLabel);
            searchDialog.Controls.Add(searchText);
            searchDialog.Controls.Add(submitButton);

            this.Controls.Add(searchDialog);
        }

        /// <summary>
        /// Accepts only Enter from the keyboard or the grabbing mouse button. It clears the text
        /// box and then closes the search panel, setting the field back to null so the next search
        /// click opens a new panel.
        /// </summary>
        private void SubmitIP(EventArgs e)
        {
            if ((e is KeyboardEventArgs && (e as KeyboardEventArgs).KeyCode == ConsoleKey.Enter) || (e is Miyagi.Events.MouseEventArgs && (e as Miyagi.Events.MouseEventArgs).MouseButton == BaseControl.GuiMgr.InputManager.GrabbingMouseButton))
            {
                searchText.Text = String.Empty;
                searchDialog.Dispose();
                searchDialog = null;
            }
        }

        /// <summary>
        /// Does nothing without a selection. A public session is joined at once with a null
        /// password; a private one toggles the password panel, closing an open search panel first,
        /// the same way ShowSearchDialog does.
        /// </summary>
        private void ShowPasswordDialog()
        {

            if (selectedServer != null)
            {
                if (selectedServer.IsPrivate)
                {
                    if (passwordDialog != null)
                    {
                        passwordDialog.Dispose();
                        passwordDialog = null;
                        return;
                    }
                    if (searchDialog != null)
                    {
                        searchDialog.Dispose();
                        searchDialog = null;
                    }
                    passwordDialog = new Panel(this.Name + "_passwordDialog", "Serverlist_Popup_bg", POPUP_SIZE);
                    // Uses the same spot as the search panel, which is fine because only one of
                    // the two is open at a time.
                    passwordDialog.Position = new Position(this.Width - POPUP_SIZE.Width - 35, this.Height - POPUP_SIZE.Height - PING_WIDTH);

                    Label passwordLabel = new Label(passwordDialog.Name + "_passwordLabel", LABEL_SIZE);
                    passwordLabel.TextSchemeName = "bigBlueFont";
                    passwordLabel.TextElement.Alignment = TextAlignment.MiddleCenter;
                    passwordLabel.Text = GuiManager.Singleton.Loc["password"];
                    passwordLabel.Position = new Position(0, 5);
                    passwordText = new TextBox(passwordDialog.Name + "_passwordText", string.Empty, TEXTBOX_SIZE);
                    passwordText.DefocusOnSubmit = true;
                    passwordText.Position = new Position(16, 32);
                    passwordText.TextSchemeName = "bigWhiteFont";
                    passwordText.TextElement.Alignment = TextAlignment.MiddleLeft;
                    passwordText.KeyPressed += delegate(object sender, KeyboardEventArgs e)
                    {
                        SubmitPassword(e);
                    };
                    Button submitButton = new Button(passwordDialog.Name + "_submitButton", "Serverlist_Icon_send", Constants.STAR_SIZE);
                    submitButton.Position = new Position(POPUP_SIZE.Width - 32, POPUP_SIZE.Height - 32);
                    submitButton.MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
                    {
                        SubmitPassword(e);
                    };

                    passwordDialog.Controls.Add(passwordLabel);
                    passwordDialog.Controls.Add(passwordText);
                    passwordDialog.Controls.Add(submitButton);

                    this.Controls.Add(passwordDialog);
                }
                else
                {
                    JoinServer(selectedServer.session, null);
                }
            }
        }

        /// <summary>
        /// Triggers on Enter or the grabbing mouse button. The password is copied before the box is
        /// cleared and the panel disposed, and the join then uses the session of the entry selected
        /// at that moment.
        /// </summary>
        private void SubmitPassword(EventArgs e)
        {
            if ((e is KeyboardEventArgs && (e as KeyboardEventArgs).KeyCode == ConsoleKey.Enter) || (e is Miyagi.Events.MouseEventArgs && (e as Miyagi.Events.MouseEventArgs).MouseButton == BaseControl.GuiMgr.InputManager.GrabbingMouseButton))
            {
                String password = passwordText.Text;
                passwordText.Text = string.Empty;
                passwordDialog.Dispose();
                passwordDialog = null;
                JoinServer(selectedServer.session, password);
            }
        }

        private void Cancel()
        {
            ((ClientMain.ModeProxy.CurrentMode as ModeMenu)).CancelGameCreation();
        }

        private void Refresh()
        {
            // Only asks the multiplayer layer for a new list; the entries are rebuilt when
            // RefreshSessions is called with the result.
            ClientMain.App.Multiplayer.refreshServerList();
        }

        private void CreateNewGame()
        {
            ClientMain.App.Multiplayer.hostGame();
        }

        private void JoinServer(Session session, string password)
        {
            // After starting the join, the password is stored in the menu mode's game settings; if
            // the current mode is not a ModeMenu, the as-cast yields null and this line throws.
            ClientMain.App.Multiplayer.joinGame(session);
            (ClientMain.ModeProxy.CurrentMode as ModeMenu).gameSettings.Password = password;
        }

        public void RefreshSelectedServer()
        {
            // Asks the selected session to refresh its own information; the labels change only on
            // a later SelectedServerInfoChanged call.
            if (selectedServer != null && selectedServer.session != null)
                selectedServer.session.refreshServerInfo();
        }

        /// <summary>
        /// Incremented for every entry created and never reset, so entry panel names stay distinct
        /// across refreshes, for example entry.in.serverlist_1 to _3 on the first call and _4
        /// onward on the next.
        /// </summary>
        long uniqueServerCounter = 0;

        /// <summary>
        /// Rebuilds the whole list from sessionList. It records the unique ID of the selected
        /// session first (0 when none is selected), then clears the panel and the list, creates one
        /// entry per session, and reselects the entry whose session has the recorded ID.
        /// </summary>
        public void RefreshSessions(List<Session> sessionList)
        {
            ulong selectedServerId = (ulong)(selectedServer != null ? selectedServer.session.getUniqueSessionID() : 0);
            // Unlike the Clear(false) calls in the sort methods, which re-add the same panels,
            // this call passes true because the old entry panels are replaced by new ones.
            serverListPanel.Clear(true);
            serverList.Clear();

            // Holds the list's monitor while iterating, so code that locks the same list object
            // cannot change it during the loop.
            lock (sessionList)
            {
                foreach (Session session in sessionList)
                {
                    ServerInformationPanel info = new ServerInformationPanel("entry.in.serverlist_" + (++uniqueServerCounter), string.Empty, session);

                    serverList.Add(info);
                    // The handler captures this entry and the serverList field, so a click
                    // highlights within whatever the list holds at click time.
                    info.ClickOverlay.MouseClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
                    {
                        if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                        {
                            SelectServer(serverList, info);
                        }
                    };
                    // A double click selects the entry and then follows the same path as the start
                    // button.
                    info.ClickOverlay.MouseDoubleClick += delegate(object sender, Miyagi.Events.MouseEventArgs e)
                    {
                        if (e.MouseButton != GuiManager.Singleton.InputManager.GrabbingMouseButton)
                            return;

                        SelectServer(serverList, info);
                        ShowPasswordDialog();
                    };
                    serverListPanel.AddControl(info);
                    // Reselecting here keeps the highlight and selectedServer on the new panel for
                    // the same session after a refresh.
                    if (selectedServerId == session.getUniqueSessionID())
                    {
                        SelectServer(serverList, info);
                    }
                }
            }

            // Refills the detail labels from whichever panel selectedServer refers to once the
            // loop ends; when it is null the call returns without changes.
            SelectedServerInfoChanged();
        }
    }
}
