/*
 * Builds a vertical list with one row per entry in Game.Instance.Stations, each row holding a
 * checkbox and that station's logo, and reports which station is picked. Clicking a logo checks
 * the matching checkbox. The RadioButtonHelper is given StationSelection as its callback.
 * StationSelection maps the chosen checkbox back to its station, stores it in CurrentStation and
 * raises StationSelected. Two dictionaries keyed by the same Station objects tie each row's
 * checkbox and logo to its station.
 */
using System;
using System.Collections.Generic;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Mogre;
using Seltalia.Crazytv.MadGui.Chart;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class StatStationSelectionPanel : Panel
    {
        private const int LEFT_SPACE = 5;
        private const int MIDDLE_SPACE = 5;
        private const int VERTICAL_SPACE = 4;

        public Station CurrentStation { get; private set; }

        public event Action<Station> StationSelected;

        /// <summary>
        /// Both maps use the same Station keys, so a station listed twice in Stations would make
        /// Dictionary.Add throw.
        /// </summary>
        Dictionary<Station, CheckBox> stationRadioButtons = new Dictionary<Station, CheckBox>();
        Dictionary<Station, SmallLogo> stationIcons = new Dictionary<Station, SmallLogo>();

        public StatStationSelectionPanel(string name) : base(name)
        {
            //create panel with 36 pixels per station
            Size = new Size(74, Game.Instance.Stations.Count * 36);

            // Each row is 36 pixels tall. With 4 stations the panel is 144 high and the rows start
            // at y 0, 36, 72 and 108.
            for (int i = 0; i < Game.Instance.Stations.Count; i++)
            {
                Station station = Game.Instance.Stations[i];
                //create checkbox
                stationRadioButtons.Add(station, new CheckBox(name + "_Checkbox_" + i, "Balance_RadioButton", Constants.SMALLICON_SIZE));
                stationRadioButtons[station].Position = new Position(LEFT_SPACE, i * 36);
                Controls.Add(stationRadioButtons[station]);

                //create station icon
                stationIcons.Add(station, new SmallLogo(name + "_Icon_" + i));
                stationIcons[station].Icon.MaterialSchemeName = station.TV_logo;
                // The logo sits to the right of its checkbox, at x = 5 + checkbox width + 5.
                stationIcons[station].Position = new Position(LEFT_SPACE + stationRadioButtons[station].Width + MIDDLE_SPACE, i * 36);
                stationIcons[station].Icon.MouseClick += new EventHandler<Miyagi.Events.MouseEventArgs>(WatchStatStationSelectionPanel_MouseClick);
                Controls.Add(stationIcons[station]);
            }

            //setup behaviuor, e.g. only one radiobutton responds
            CurrentStation = Game.Instance.GetLocalPlayer().Station;
            // The local player's station starts out selected. It must be one of
            // Game.Instance.Stations, because the dictionary lookup throws otherwise. It goes to
            // the helper as the initial checkbox, so the loop below registers only the other rows.
            // No StationSelected is raised for this initial choice; readers use CurrentStation.
            RadioButtonHelper stationSelectHelper = new RadioButtonHelper(StationSelection, stationRadioButtons[CurrentStation]);
            foreach (Station station in Game.Instance.Stations)
            {
                if (station != CurrentStation)
                {
                    stationSelectHelper.Register(stationRadioButtons[station]);
                }
            }
        }

        void WatchStatStationSelectionPanel_MouseClick(object sender, Miyagi.Events.MouseEventArgs e)
        {
            // Only the mouse button that the input manager treats as its grabbing button selects a
            // station; other clicks are ignored.
            if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
            {
                return;
            }
            BaseTexturedControl icon = sender as BaseTexturedControl;
            foreach (Station station in Game.Instance.Stations)
            {
                // Compares the clicked control with each row's logo. Checking the matching
                // checkbox is how a logo click becomes a selection.
                if (icon == stationIcons[station].Icon)
                {
                    stationRadioButtons[station].Checked = true;
                    return;
                }
            }
        }

        /// <summary>
        /// The RadioButtonHelper calls this with the checked checkbox, and it finds the owning
        /// station by comparing against each row. A checkbox that is not in this panel leaves
        /// CurrentStation unchanged and raises nothing.
        /// </summary>
        private void StationSelection(CheckBox selection)
        {
            foreach (Station station in Game.Instance.Stations)
            {
                if (selection == stationRadioButtons[station])
                {
                    CurrentStation = station;

                    if (StationSelected != null)
                    {
                        StationSelected(station);
                    }

                    break;
                }
            }
        }
    }
}
