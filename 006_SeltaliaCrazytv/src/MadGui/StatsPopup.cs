/*
 * Base class for statistics popups: a top bar with a title and close button, a centre area
 * supplied by the subclass, and a bottom bar whose time-span choice rebuilds the chart.
 * InitializePopup builds the three parts in that order with layout suspended. Subclasses create
 * the chart inside InitCenter, and ChangeChart disposes the current chart and its control before
 * calling the subclass InitChart again. SetType must run after InitializePopup, because it writes
 * to the title label made by InitMenubarUp. The chart fields shared with subclasses are released
 * in Dispose.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    public abstract class StatsPopup : Popup
    {
        private const int TIME_FILTER_COUNT = 4;
        protected const int TOP_HEADER_SIZE = 32;

        protected BaseControl chartControl;

        protected Chart.UpdatableChart currentChart;

        protected Miyagi.Controls.Label title;

        /// <summary>
        /// Passed to the bottom menubar when it is built.
        /// </summary>
        protected bool oneDayEnabled;

        private System.Collections.Generic.Dictionary<Chart.ChartTimeSpan, CheckBox> filters = new System.Collections.Generic.Dictionary<Chart.ChartTimeSpan, CheckBox>();

        public StatsPopup(string name, string material, Size size, bool oneDayEnabled) : base(name, material, size)
        {
            this.oneDayEnabled = oneDayEnabled;
        }

        protected override void InitializePopup()
        {
            SuspendLayout();

            InitMenubarUp();
            InitCenter();
            InitMenubarDown();

            ResumeLayout();
        }

        protected void SetType(StatsPopupEnum type)
        {
            string title;
            string icon;
            string updateIcon;
            // Only the title is used; the other outputs are required by the call's signature.
            PDA.GetStatsButtonData(type, out updateIcon, out title, out icon);
            this.title.Text = title;
        }

        protected void InitMenubarDown()
        {
            StatsMenuBarDown menubar = new StatsMenuBarDown(Name + "Menubar_Down", oneDayEnabled);

            // Each time-span choice on the bottom bar rebuilds the chart through ChangeChart.
            menubar.TimeSpanChanged += new System.Action<Chart.ChartTimeSpan>(ChangeChart);

            Controls.Add(menubar);
        }

        protected void InitMenubarUp()
        {
            Panel bar = LayoutUtils.CreateMenubar(Name + "_menubarUp", DockStyle.Top, true);

            bar.SuspendLayout();

            title = new Miyagi.Controls.Label(Name + "_menuBarUp_Title", Constants.MENUBAR_SIZE)
            {
                TextSchemeName = "bigBlueFont",
                TextElement = { Alignment = TextAlignment.CenterLeft },
                Margin = Constants.MENUBAR_TEXT_MARGIN,
                Dock = DockStyle.Fill
            };

            bar.Controls.Add(title);

            Button closeButton = LayoutUtils.CreateCloseButton(this);

            bar.Controls.Add(closeButton);

            bar.ResumeLayout();

            Controls.Add(bar);
        }

        protected void ChangeChart(Chart.ChartTimeSpan span)
        {
            // Needs chartControl and currentChart to be set, so InitChart must already have run.
            // The old control is removed before disposal, and the subclass InitChart adds the new
            // one.
            Controls.Remove(chartControl);

            chartControl.Dispose();
            currentChart.Dispose();

            InitChart(span);
        }

        protected abstract void InitChart(Chart.ChartTimeSpan span);
        protected abstract void InitCenter();

        /// <summary>
        /// The null checks allow a subclass Dispose to have released and cleared currentChart
        /// first.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (currentChart != null)
                    currentChart.Dispose();

                currentChart = null;

                if (chartControl != null)
                    chartControl.Dispose();

                chartControl = null;
            }

            base.Dispose(disposing);
        }
    }
}
