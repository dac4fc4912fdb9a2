/*
 * Shows one station as a row in the elevator: a floor icon, the localized station name, a wrapped
 * list of player names and the station's logo. SetStation fills every part from a Station, and the
 * public properties pass straight through to the child controls.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.Client;

namespace Seltalia.Crazytv.MadGui
{
    public class ElevatorPanel : Panel
    {
        #region Constants

        private const string LOBBY_MATERIAL = "Elevator_Lobby";

        /// <summary>
        /// SetStation appends the floor number to this prefix, so floor 2 gives Elevator_Floors_2.
        /// </summary>
        private const string FLOORBASE_MATERIAL = "Elevator_Floors_";

        #endregion

        #region Fields

        private Logo logo;
        private Button icon;
        private Label stationName;
        private Label playerNames;

        #endregion

        public string LogoMaterial
        {
            get { return logo.Icon.MaterialSchemeName; }
            set { logo.Icon.MaterialSchemeName = value; }
        }

        public Button Icon
        {
            get { return icon;}
        }

        public string IconMatieral
        {
            get { return icon.MaterialSchemeName; }
            set { icon.MaterialSchemeName = value; }
        }

        public string StationLocName
        {
            get { return stationName.Text; }
            set { stationName.Text = value; }
        }

        /// <summary>
        /// Set only by SetStation, so it stays 0 until a station is assigned.
        /// </summary>
        public byte FloorNumber { get; private set; }

        #region Constructors

        public ElevatorPanel(string name, string material, Size size, bool downMost)
            : base(name, material, size)
        {
            MinSize = size;

            // Only rows marked downMost get the item-panel border size; the others keep the base
            // border.
            if (downMost) Border.Size = ItemPanel.BORDERSIZE;
            Padding = new Padding(5, 1, 5, 1);

            icon = new Button(name + "_ElevatorFloorIcon", "Blank_Icon", Constants.ICON_SIZE) { TextureFiltering = TextureFiltering.Trilinear };
            
            // The station name sits to the right of the icon with a 4-pixel gap. The player list
            // reuses that x and moves down 1.5 medium font heights, truncated to whole pixels.
            Position pos = Position.Zero;
            pos.Offset(Constants.ICON_SIZE.Width+4, 0);

            stationName = new Label(name + "_stationName") 
            { 
                AutoSize = true, 
                Position = pos, 
                TextSchemeName = "mediumWhiteFont",
                TextElement = {Alignment=TextAlignment.Left},
                Text = BaseControl.GuiMgr.Loc["gui_elevator_channel"]
            };
            pos.Offset(0, (int)(1.5f * Constants.MEDIUMFONT_HEIGHT));
            playerNames = new Label(name + "_playerName")
            {
                AutoSize = true,
                Position = pos,
                TextSchemeName = "smallWhiteFont",
                TextElement = { Alignment = TextAlignment.Left }
            };
            logo = new RegularLogo(name + "_Logo") { Dock = DockStyle.Right};

            Controls.Add(logo);
            Controls.Add(icon);
            Controls.Add(stationName);
            Controls.Add(playerNames);



            // Keeps the icon's active look in step with the row's Active state.
            this.ActiveChanged += (sender,e) => LayoutUtils.ModifyActive(Active, icon);
        }
        #endregion



        public void SetStation(Station station)
        {
            FloorNumber = station.FloorLevel;
            IconMatieral = FLOORBASE_MATERIAL + FloorNumber;
            LogoMaterial = station.TV_logo;
            StationLocName = GuiMgr.Loc[station.NameId];

            // Builds " First Last," for each player, then trims the final comma. Two players give
            // " A B, C D" with a leading space, and no players give an empty string.
            string names = string.Empty;
            foreach (var player in station.Players)
            {
                names += " " + player.Avatar.FirstName + " " + player.Avatar.LastName+",";
            }
            int height;
            // Wraps the names to 140 pixels in the small font and sets the label to the height the
            // wrap produced.
            names = MeasuringUtils.ParseString(GuiMgr.TextSchemes["smallWhiteFont"], names.TrimEnd(','), 140, true,out height);
            playerNames.Text = names;
            playerNames.Height = height;
        }

    }


}
