/*
 * Charts viewer statistics for one station and a set of audience categories. The station list on
 * the left and the audience checkboxes on the right feed their current selection into an
 * UpdateableWatchChart. Picking a station resets the chart's source and redraws it; changing
 * audiences resets its categories. InitChart replaces the whole chart for a given time span and
 * reads both selection panels, so they must exist before it runs.
 */
using System;
using System.Linq;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.MadGui.Chart;
using Mogre;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class WatchStatPopup : StatsPopup
    {
        private const int MIN_WIDTH = 630;
        private const int MIN_HEIGHT = 440;

        private const int RIGHT_PANEL_OFFSET_X = 5;
        private static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);
        private StatAudienceSelectionPanel audiencePanel;
        private StatStationSelectionPanel stationPanel;

        #region statistics
        /// <summary>
        /// InitChart in this class assigns an UpdateableWatchChart to currentChart, which is what
        /// this cast relies on.
        /// </summary>
        private UpdateableWatchChart watchChart
        {
            get { return (UpdateableWatchChart)currentChart; }
        }

        #endregion

        /// <summary>
        /// The stats type is set to WatcherStats only after InitializePopup has run.
        /// </summary>
        public static WatchStatPopup CreatePopup(string name)
        {
            WatchStatPopup popup = new WatchStatPopup(name, OPAQUE_MATERIAL, MIN_SIZE);
            popup.InitializePopup();
            popup.SetType(StatsPopupEnum.WatcherStats);
            return popup;
        }

        private WatchStatPopup(string name, string material, Size size) : base(name, material, size, true)
        {
            MinSize = size;
        }

        /// <summary>
        /// Order matters here. Both selection panels are created before InitChart, which reads the
        /// station panel's CurrentStation and the audience panel's selection and size. The station
        /// panel already holds the local player's station from its constructor.
        /// </summary>
        protected override void InitCenter()
        {
            stationPanel = new StatStationSelectionPanel(Name + "_StationSelection")
                 {
                     Position = new Position(0, TOP_HEADER_SIZE)
                 };
            stationPanel.StationSelected += new Action<Station>(stationPanel_StationSelected);

            audiencePanel = new StatAudienceSelectionPanel(Name + "_AudienceSelection");
            audiencePanel.SelectionChanged += new Action(audiencePanel_SelectionChanged);

            InitChart(ChartTimeSpan.OneDay);

            //set position and add audiencePanel
            audiencePanel.Position = Position = new Position(chartControl.Position.X + chartControl.Width + RIGHT_PANEL_OFFSET_X, 32);
            Controls.Add(audiencePanel);

            //add StationPanel
            Controls.Add(stationPanel);

            //default is first audience
            audiencePanel.CheckBoxes[0].Checked = true;
        }

        /// <summary>
        /// Disposes any previous chart before building one for the given span. The new chart is
        /// pointed at the current station and audiences before its control is taken and it is
        /// refreshed. The control sits audiencePanel width + 10 pixels from the left, below the
        /// header.
        /// </summary>
        protected override void InitChart(ChartTimeSpan span)
        {
            //Remove old chart script
            if (currentChart != null)
            {
                currentChart.Dispose();
            }

            currentChart = new UpdateableWatchChart(span, false);

            watchChart.SetSource(stationPanel.CurrentStation);
            watchChart.SetAudienceCategory(audiencePanel.SelectedAudiences.ToArray());

            chartControl = currentChart.GetControl();
            chartControl.Anchor = AnchorStyles.Right;
            chartControl.Position = new Position(audiencePanel.Size.Width + 10, TOP_HEADER_SIZE);
            Controls.Add(chartControl);

            currentChart.Refresh();
            
        }
        /// <summary>
        /// A station change takes effect at once: the chart's source is swapped and the chart is
        /// redrawn.
        /// </summary>
        void stationPanel_StationSelected(Station obj)
        {
            watchChart.SetSource(obj);
            currentChart.Refresh();
        }

        /// <summary>
        /// Copies the current audience selection into the chart as an array every time it changes.
        /// </summary>
        void audiencePanel_SelectionChanged()
        {
            watchChart.SetAudienceCategory(audiencePanel.SelectedAudiences.ToArray());
        }
    }
}
