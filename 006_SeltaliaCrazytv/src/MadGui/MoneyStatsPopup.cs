/*
 * Builds a statistics popup that charts the local player's station money. A selection panel at the
 * left chooses which income and outgo categories are drawn and whether the money-change line is
 * shown. CreatePopup runs the base InitializePopup, whose InitCenter builds the selection panel
 * before InitChart reads its selections. Each of the three selection events calls Refresh, which
 * pushes every current selection into the chart and redraws it. The base is told that one-day
 * spans are enabled, and the first chart covers ChartTimeSpan.OneDay.
 */
using System.Windows.Forms;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    public class MoneyStatsPopup : StatsPopup
    {
        #region Constants

        private const int MIN_WIDTH = 580;
        private const int MIN_HEIGHT = 700;
        private static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);
        private const int RIGHT_PANEL_OFFSET_X = 20;

        #endregion Constants

        #region Private

        private MoneyStatsSelectionPanel selectionPanel;

        #endregion Private

        #region Properties

        /// <summary>
        /// Typed view of the base chart; null if currentChart is not a MoneyChart, for example
        /// after Dispose.
        /// </summary>
        private Chart.MoneyChart moneyChart { get { return currentChart as Chart.MoneyChart; } }

        public static MoneyStatsPopup CreatePopup(string name)
        {
            MoneyStatsPopup popup = new MoneyStatsPopup(name, OPAQUE_MATERIAL, MIN_SIZE);
            popup.InitializePopup();
            popup.SetType(StatsPopupEnum.MoneyStats);

            return popup;
        }

        #endregion Properties

        #region Initialization

        /// <summary>
        /// Called directly, without CreatePopup, InitializePopup and SetType do not run, so the
        /// popup has no content or title.
        /// </summary>
        public MoneyStatsPopup(string name, string material, Size size) : base(name, material, size, true)
        {
            MinSize = size;
        }

        protected override void InitCenter()
        {
            selectionPanel = new MoneyStatsSelectionPanel(Name + "_selection_panel");
            selectionPanel.Position = new Position(0, 32);

            selectionPanel.IncomeDisplayChanged += selectionPanel_IncomeDisplayChanged;
            selectionPanel.OutgoDisplayChanged += selectionPanel_OutgoDisplayChanged;
            selectionPanel.MoneyDisplayChanged += selectionPanel_MoneyDisplayChanged;

            // The panel must exist before InitChart, which reads its selections.
            Controls.Add(selectionPanel);
            
            InitChart(Chart.ChartTimeSpan.OneDay);
        }

        void selectionPanel_MoneyDisplayChanged()
        {
            Refresh();
        }

        void selectionPanel_OutgoDisplayChanged()
        {
            Refresh();
        }

        void selectionPanel_IncomeDisplayChanged()
        {
            Refresh();
        }

        /// <summary>
        /// Pushes all three selections, not only the one that changed, so one method serves every
        /// handler.
        /// </summary>
        private void Refresh()
        {
            moneyChart.SetMoneyIncome(selectionPanel.SelectedIncrease.ToArray());
            moneyChart.SetMoneyOutgo(selectionPanel.SelectedDecrease.ToArray());
            moneyChart.SetMoneyChart(selectionPanel.ShowMoneyChange);

            currentChart.Refresh();
        }
        
        protected override void InitChart(Chart.ChartTimeSpan span)
        {
            currentChart = new Chart.MoneyChart(span);

            // The source is always the local player's station; no station can be picked here.
            moneyChart.SetSource(Game.Instance.GetLocalPlayer().Station);
            moneyChart.SetMoneyIncome(selectionPanel.SelectedIncrease.ToArray());
            moneyChart.SetMoneyOutgo(selectionPanel.SelectedDecrease.ToArray());
            moneyChart.SetMoneyChart(selectionPanel.ShowMoneyChange);

            chartControl = currentChart.GetControl();
            // Places the chart 10 pixels right of the selection panel and 41 pixels down.
            chartControl.Position = new Position(selectionPanel.Size.Width + 10, 41);

            Controls.Add(chartControl);

            currentChart.Refresh();
        }
        #endregion Initialization

        #region Overrides

        /// <summary>
        /// Disposes the chart and nulls it, so the base Dispose skips it and releases only
        /// chartControl.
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
        #endregion Overrides

    }
}
