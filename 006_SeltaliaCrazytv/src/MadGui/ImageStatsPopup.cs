/*
 * Builds a statistics popup that charts image values for one station and a chosen set of audience
 * groups. The station panel sits at the left edge, the chart is offset by the audience panel's
 * width, and the audience panel is placed to the right of the chart. CreatePopup runs the base
 * InitializePopup, whose InitCenter must create both selection panels before calling InitChart,
 * because InitChart reads the current station and the selected audiences from them. A station
 * change re-sources and refreshes the chart, and an audience change passes the new categories to
 * it. A time-span change goes through the base ChangeChart, which disposes the chart and calls
 * InitChart again.
 */
using System.Windows.Forms;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    public class ImageStatsPopup : StatsPopup
    {
        #region Constants

        private const int MIN_WIDTH = 610;
        private const int MIN_HEIGHT = 610;

        private static readonly Miyagi.Core.Size MIN_SIZE = new Miyagi.Core.Size(MIN_WIDTH, MIN_HEIGHT);
        private const int RIGHT_PANEL_OFFSET_X = 10;

        #endregion Constants

        #region Private

        private StatAudienceSelectionPanel audiencePanel;
        private StatStationSelectionPanel stationPanel;

        #endregion Private

        #region Properties

        /// <summary>
        /// Typed view of the shared base chart; the 'as' cast yields null once Dispose has cleared
        /// currentChart.
        /// </summary>
        private Chart.ImageChart imageChart { get { return currentChart as Chart.ImageChart; } }

        public static ImageStatsPopup CreatePopup(string name)
        {
            ImageStatsPopup popup = new ImageStatsPopup(name, OPAQUE_MATERIAL, MIN_SIZE);

            popup.InitializePopup();
            popup.SetType(StatsPopupEnum.ImageStats);

            return popup;
        }

        #endregion Properties

        #region Initialization

        private ImageStatsPopup(string name, string material, Miyagi.Core.Size size) : base(name, material, size, false)
        {
            MinSize = MIN_SIZE;
        }

        protected override void InitChart(Chart.ChartTimeSpan span)
        {
            currentChart = new Chart.ImageChart(span);

            // Both panels must already exist here, which is why InitCenter builds them before
            // calling InitChart.
            imageChart.SetSource(stationPanel.CurrentStation);
            imageChart.SetAudienceCategory(audiencePanel.SelectedAudiences.ToArray());

            chartControl = currentChart.GetControl();
            chartControl.Anchor = Miyagi.Core.AnchorStyles.Bottom | Miyagi.Core.AnchorStyles.Left | Miyagi.Core.AnchorStyles.Right | Miyagi.Core.AnchorStyles.Top;
            chartControl.Position = new Miyagi.Core.Position(audiencePanel.Size.Width + 20, 0);

            Controls.Add(chartControl);

            currentChart.Refresh();

            // Runs after the chart exists, so any selection handler this triggers reaches a live
            // imageChart.
            audiencePanel.CheckBoxes[0].Checked = true;
        }

        protected override void InitCenter()
        {
            stationPanel = new StatStationSelectionPanel(Name + "_StationSelection");
            stationPanel.Position = new Miyagi.Core.Position(0, 32);
            stationPanel.StationSelected += stationPanel_StationSelected;

            audiencePanel = new StatAudienceSelectionPanel(Name + "_AudienceSelection");
            audiencePanel.SelectionChanged += audiencePanel_SelectionChanged;

            InitChart(Chart.ChartTimeSpan.ThreeDays);

            // Reads chartControl's position and width, so it must come after InitChart.
            audiencePanel.Position = Position = new Miyagi.Core.Position(chartControl.Position.X + chartControl.Width + RIGHT_PANEL_OFFSET_X, 32);

            Controls.Add(audiencePanel);
            Controls.Add(stationPanel);
        }

        #endregion Initialization

        #region Events
        
        private void stationPanel_StationSelected(GameState.Station obj)
        {
            imageChart.SetSource(obj);
            currentChart.Refresh();
        }
        
        /// <summary>
        /// Hands the chart the current audience set on every selection change.
        /// </summary>
        private void audiencePanel_SelectionChanged()
        {
            imageChart.SetAudienceCategory(audiencePanel.SelectedAudiences.ToArray());
        }

        #endregion Events

        /// <summary>
        /// Disposes the chart and nulls it, so the base Dispose, which checks for null, skips it
        /// and disposes only chartControl.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && currentChart != null)
            {
                currentChart.Dispose();
                currentChart = null;
            }

            base.Dispose(disposing);
        }
    }
}
