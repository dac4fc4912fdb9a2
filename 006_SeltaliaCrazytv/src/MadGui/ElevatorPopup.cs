/*
 * Builds the elevator menu: the local player's station on top, the lobby with its destinations at
 * the bottom, and every other station in a list between them. Clicking a floor icon or the lobby
 * icon sends a floor change and a floor condition event to the server, then deletes the popup.
 * Whether other stations can be clicked depends on the sabotage tech modifier and on each
 * station's state. CheckButtonsStatus recomputes this when the floors are built, when the tech
 * tree changes and when OnEnemyGameOver is called.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Miyagi.Core;
using Miyagi.Controls;
using Miyagi.Events;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.Client;
using static Seltalia.Crazytv.GameState.TechData;
using System.Linq;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;


namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class ElevatorPopup : Popup, IRoomPopup
    {

        #region Constants

        private static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);

        private const int MIN_WIDTH = 388, MIN_HEIGHT =541;

        private const string LOBBY_MATERIAL = "Elevator_Lobby";

        private const string FLOORBASE_MATERIAL = "Elevator_Floors_";

        public const int START_FLOOR = 1, LAST_FLOOR =3;

        #endregion

        #region Fields

        Panel menubar_up;
        ElevatorPanel topFloor;
        Panel lowFloor;
        Button lowFloorIcon;

        /// <summary>
        /// Holds one row for each station other than the local one. enemyFloors maps each row back
        /// to its station for CheckButtonsStatus.
        /// </summary>
        ElevatorPanel[] floors;
        Dictionary<ElevatorPanel, Station> enemyFloors;

        ListPanel centerPanel;
        Panel menubar_down;

        #endregion

        public static ElevatorPopup CreatePopup(string name)
        {
            ElevatorPopup result = new ElevatorPopup(name, MAIN_MATERIAL, MIN_SIZE);

            result.InitializePopup();

            return result;
        }

        #region Constructors
        private ElevatorPopup(string name, string material, Size size)
            : base(name, material, size)
        {
            MinSize = MIN_SIZE;
        }
        #endregion

        public PopupType PopupType
        {
            get { return PopupType.Elevator; }
        }

        protected override void InitializePopup()
        {
            SuspendLayout();

            Panel p_main = new Panel(Name + "_ElevatorMainPanel", string.Empty)
            {
                Padding = new Padding(7, 7, 7, 7),
                Dock = DockStyle.Fill
            };

            menubar_up = LayoutUtils.CreateMenubar(Name, DockStyle.Top, true);
            Button cmdClose = LayoutUtils.CreateCloseButton(this);
            menubar_up.Controls.Add(cmdClose);


            centerPanel = new ListPanel(String.Format("{0}_ListPanel", Name))
            {
                ElementHeight = 67+1,
                Dock = DockStyle.Fill,
                Padding = Constants.MIDDLEPANEL_PADDING
            };

            InitializeFloors();
            
            menubar_down = LayoutUtils.CreateMenubar(Name, DockStyle.Bottom, true);

            p_main.Controls.Add(centerPanel);
            p_main.Controls.Add(topFloor);
            p_main.Controls.Add(lowFloor);

            Controls.Add(p_main);
            Controls.Add(menubar_up);
            Controls.Add(menubar_down);

            ResumeLayout();
            // This handler is removed again in Dispose, so the station does not call into a
            // disposed popup.
            ClientMain.App.Player.Station.TechTree.OnTechTreeChanged += CheckButtonsStatus;

        }

        private void InitializeFloors()
        {

            InitializeLowFloor();


            topFloor = new ElevatorPanel(Name + "_topFloor", "ItemPanel_Highlighted",
                new Size(0, 67), false)
            {
                Dock = DockStyle.Top
            };
            // The local station's row is highlighted. Its click uses FloorNumber, which SetStation
            // takes from the station's FloorLevel.
            topFloor.SetStation(Game.Instance.GetLocalPlayer().Station);

            topFloor.Icon.MouseClick += (sender, e) =>
                {
                    if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                    {
                        Floor_MouseClick(topFloor.FloorNumber);
                    }
                };

            // Sized for all stations but one, which assumes the local station appears in Stations
            // once; index advances only for other stations. With four stations and the local one
            // at i=1, indexes 0, 1 and 2 hold stations 0, 2 and 3.
            floors = new ElevatorPanel[Game.Instance.Stations.Count - 1];
            enemyFloors = new Dictionary<ElevatorPanel, Station>(Game.Instance.Stations.Count);

            for (int i = 0, index =0; i < Game.Instance.Stations.Count; i++)
            {
                if(Game.Instance.GetLocalPlayer().Station == Game.Instance.Stations[i])
                    continue;

                floors[index] = new ElevatorPanel(centerPanel.Name + "_Floor" + i, "ItemPanel",
                    new Size(305, 67), true);
                floors[index].SetStation(Game.Instance.Stations[i]);
                centerPanel.AddControl(floors[index]);
                enemyFloors.Add(floors[index], Game.Instance.Stations[i]);

                // Declared inside the loop so each click handler captures its own level. The level
                // comes from the elevator, not from the row's FloorNumber.
                byte tmpFloorLevel = Game.Instance.Elevator.GetLevelOf(Game.Instance.Stations[i]);

                floors[index].Icon.MouseClick += (sender, e) =>
                    {
                        if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                        {
                            // Inactive icons ignore clicks, which is how CheckButtonsStatus blocks
                            // visits.
                            if (((Button)sender).Active)
                            {
                                Floor_MouseClick(tmpFloorLevel);
                            }
                        }
                    };

                floors[index].Icon.ActiveChanged += (sender, e) => LayoutUtils.ModifyActive(((Button)sender).Active, (Button)sender);
                index++;
            }

            CheckButtonsStatus();
        }


        private void InitializeLowFloor()
        {
            lowFloor = new Panel(Name + "_lowFloor", "ItemPanel_Highlighted", new Size(0, 67))
            {
                Dock = DockStyle.Bottom,
                Padding = new Padding(5, 1, 5, 1)
            };

            lowFloorIcon = new Button(Name + "_lowFloorIcon", LOBBY_MATERIAL, Constants.ICON_SIZE);
            lowFloorIcon.MouseClick += Lobby_MouseClick;

            // In multiplayer the third slot is null, so it gets empty labels.
            string[] labelNames = (Game.Instance.IsSinglePlayerGame) 
                ? new string[]{"elevator_bank","elevator_adagency","elevator_saboteur","elevator_movie"} 
                : new string[] { "elevator_bank", "elevator_adagency", null, "elevator_movie"};

            int labelOffsetX = 72;
            for (int ex = 0; ex < 4; ex++)
            {
               // Lays the four destinations out two by two. Even ex goes at x 72 and odd ex at
               // 72*2+64 = 208; rows are ex/2, spaced two medium font heights apart, and each
               // subtitle sits one font height below its title.
               int posX = ex % 2 == 0 ? labelOffsetX : labelOffsetX * 2 + 64;

                int posY = Constants.MEDIUMFONT_HEIGHT * 2 * (ex / 2);

                Label bank = new Label(Name + "_BankLabel" + ex)
                {
                    AutoSize = true,
                    Position = new Position(posX, posY),
                    TextSchemeName = "mediumWhiteFont",
                    TextElement = { Alignment = TextAlignment.Left },
                    Text = String.IsNullOrEmpty(labelNames[ex]) ? string.Empty : BaseControl.GuiMgr.Loc[labelNames[ex]]
                };
                Label bankName = new Label(Name + "_BankNameLabel" + ex)
                {
                    AutoSize = true,
                    Position = new Position(posX, posY + Constants.MEDIUMFONT_HEIGHT),
                    TextSchemeName = "smallWhiteFont",
                    TextElement = { Alignment = TextAlignment.Left },
                    Text = String.IsNullOrEmpty(labelNames[ex]) ? string.Empty : BaseControl.GuiMgr.Loc[labelNames[ex] + "_subtitle"]
                };

                lowFloor.Controls.Add(bank);
                lowFloor.Controls.Add(bankName);
            }

            lowFloor.Controls.Add(lowFloorIcon);
        }


        protected override void Dispose(bool disposing)
        {
            ClientMain.App.Player.Station.TechTree.OnTechTreeChanged -= CheckButtonsStatus;
            base.Dispose(disposing);
        }

        private void CheckButtonsStatus()
        {
			// Returns early if InitializeFloors has not yet built the rows.
			if(enemyFloors == null)
			{
				return;
			}
            // A modifier value of 0 disables the icon of every other station.
            if (ClientMain.App.Player.Station.TechTree.modifyValue(Modifier.sabotage_allowed) == 0)
            {
                foreach (ElevatorPanel item in enemyFloors.Keys)
                {
                    item.Icon.Active = false;
                }
                return;
            }

            // Otherwise an icon is enabled unless the station's game is over or all its players
            // are AiPlayer. All returns true for an empty Players list, so a station with no
            // players is disabled too.
            foreach (ElevatorPanel item in enemyFloors.Keys)
            {
                item.Icon.Active = true;
                if (enemyFloors[item].IsGameOver)
                {
                    item.Icon.Active = false;
                }
                else if (enemyFloors[item].Players.All(p => p is AiPlayer))
                {
                    item.Icon.Active = false;
                }
            }
        }

        #region eventHandler

        private void Lobby_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
            {
                return;
            }
            // Floor 0 is the lobby. The popup is deleted even when ChangeFloor returns early
            // because the player is already on that floor.
            ChangeFloor(0);
            ClientMain.ModeGame.DeletePopup(this);
            return;
        }

        private void Floor_MouseClick(byte floor)
        {
            ChangeFloor(floor);
            ClientMain.ModeGame.DeletePopup(this);
        }

        #endregion eventHandler

        private void ChangeFloor(byte newFloorLevel)
        {
            // Choosing the current floor sends nothing and plays no sound.
            if (Game.Instance.GetLocalPlayer().FloorLevel == newFloorLevel)
                return;

            AudioManager.PlayEffect("elevator");

            ChangeFloorMessage toSend = new ChangeFloorMessage(newFloorLevel);
            GameActions.ClientToServer.Dispatcher.Dispatch(toSend);

            // The condition's flag is true only for a floor that is neither the lobby nor the
            // local station's floor, that is, another station.
            var toCall = new Condition_Floor(newFloorLevel, newFloorLevel != 0 && newFloorLevel != Game.Instance.GetLocalPlayer().Station.FloorLevel);
            CallConditionEventMessage msg = new CallConditionEventMessage(toCall);
            GameActions.ClientToServer.Dispatcher.Dispatch(msg);
            return;
        }



        private int getFloorFromIndex(int index)
        {
            return index+1;
        }

        /// <summary>
        /// Floor numbers start at 1 and indexes at 0, so floor 3 maps to index 2.
        /// </summary>
        private int getIndexFromFloor(int floorNumber)
        {
            return floorNumber -1;
        }

        public void EditFloor(int floorNumber, string name, string enterPrise, string logoMaterial)
        {
            int index = getIndexFromFloor(floorNumber);
            if(index >= floors.Length) 
                index = floors.Length-1;
            ElevatorPanel target = floors[index];
        }

        /// <summary>
        /// Rechecks the icons so a station whose game has just ended gets its icon disabled.
        /// </summary>
        internal void OnEnemyGameOver()
        {
            CheckButtonsStatus();
        }
    }
}
