/*
 * Plots audience numbers for each audience category, for a chosen station or a single channel,
 * with one line per category on a shared board. The constructor subscribes SimulationUpdate to the
 * local updater: every minute for one-day charts and every slot otherwise. Dispose removes that
 * subscription, and each update appends the newest point to every line. SetSource chooses the
 * channels whose counts are summed and rebuilds every line. SetAudienceCategory chooses which
 * lines are on the board, and adds a MassMarket total when more than one category is chosen. Each
 * plotted count is an average over the interval that ends at its time.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.MogreUtil;
using Seltalia.MogreUtil.Materials;
using Seltalia.MogreUtil.Visual.Chart;
using Seltalia.Util.Calculation;

namespace Seltalia.Crazytv.MadGui.Chart
{
    public class UpdateableWatchChart : UpdatableChart
    {
        private const float LINE_THICKNESS = 3f;

        private const int VERTICAL_STEP_COUNT = 10;

        private const int VERTICAL_ROUND = 1000;

        private const float BOARD_HEIGHT = 270f;

        private const float BOARD_WIDTH = 350;

        /// <summary>
        /// One line per category, MassMarket included, created in Initialize.
        /// </summary>
        protected Dictionary<AudienceCategory, LineChart> charts = new Dictionary<AudienceCategory, LineChart>();
        /// <summary>
        /// Channels whose counts are added together for each point; SetSource replaces this list.
        /// </summary>
        private List<Channel> channels = new List<Channel>();
        /// <summary>
        /// Categories shown now; AddWatchers uses this list to build the MassMarket total.
        /// </summary>
        private List<AudienceCategory> visibleAudiences = new List<AudienceCategory>();

        public UpdateableWatchChart(ChartTimeSpan timeSpan, bool forBalanceSheet) : base(timeSpan, GameData.Instance.OnAirDayCalculator, forBalanceSheet)
        {
            // One-day charts need a new point every minute, while longer spans only need one each
            // slot.
            switch (timeSpan)
            {
                case ChartTimeSpan.OneDay:
                    GameState.LocalUpdater.Updater.AddNextMinute(this, SimulationUpdate);
                    break;
                default:
                    GameState.LocalUpdater.Updater.AddNextSlot(this, SimulationUpdate);
                    break;
            }
        }

        protected override void Initialize(TimeChartSizer chartSizer, CorruptIntervallStepperDayTimeData hIntervall, int intervallCount, float rasterLineThickness)
        {
            HorizontalStepper = hIntervall;
            // The cell width is BOARD_WIDTH divided by the interval count, so the total width
            // stays at 350.
            board = new LineChartBoard<DayTimeData, int>(BOARD_WIDTH / intervallCount, 27);

            BoardControlHelper = new ChartBoardControlHelper(ToString(), board, rasterLineThickness, RASTER_MATERIAL, chartSizer.GetHorizontalCaption, GetVerticalCaption, chartSizer is OneDayChartSizer, true);
            BoardControlHelper.SetZeroAxis(5);
            BoardControlHelper.AddVerticalSubStep(false, 1);

            foreach (AudienceCategory category in Seltalia.Util.Enum<AudienceCategory>.GetValues())
            {
                charts.Add(category, new LineChart(LINE_THICKNESS, new ColorizerMaterial(STANDARD_LINE_TEXTURE, GameData.Instance.AudienceData.GetCorrespondingColor(category))));
            }

            InitVertical();

            // The top of the axis is step 10, which is the headroom-adjusted maximum from
            // InitVertical.
            board.SetUpperBound(VerticalStepper.SetStep(VERTICAL_STEP_COUNT));
        }

        private void InitVertical()
        {
            // The scale starts at 1000 watchers at least, even when no channel has recorded more.
            long max = 1000;
            foreach (Station station in Game.Instance.Stations)
            {
                foreach (Channel channel in station.Channels)
                {
                    if (max < station.Stats.WatchStats[channel].MaxWatchers)
                    {
                        max = station.Stats.WatchStats[channel].MaxWatchers;
                    }
                }
            }
            // Adds 25% headroom: a peak of 80000 becomes 100000, which gives an interval of 10000
            // and a top of 100000.
            max = (int)(max * 1.25f);
            VerticalStepper = new IntervallStepperInt32((int) (max/10));
        }

        protected void SimulationUpdate()
        {
            TimeData time = Game.Instance.Time.GetCurrentTimeData();
            // Skips times before the on-air start hour, and times whose global minute count is not
            // a multiple of the interval; with a 30-minute interval, a count of 1215 leaves 15 and
            // is skipped.
            if (time < new TimeData(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start), 0) || timeCalculator.ShiftToGlobal(time).GetMinutes()%HorizontalStepper.Intervall.GetMinutes() != 0)
            {
                return;
            }

            foreach (AudienceCategory category in Seltalia.Util.Enum<AudienceCategory>.GetValues())
            {
                int tmp = 0;
                AddWatchers(ref tmp, category, Game.Instance.Time.GetCurrentDayTimeData());
                // Appends a point with only a vertical value to every category, hidden ones too,
                // so that lines shown later are already current.
                board.AddPoint(charts[category], VerticalStepper.SetPosition(tmp), false);
            }

            Refresh();
        }

        /// <summary>
        /// Rebuilds every line, because every point depends on the set of channels.
        /// </summary>
        public void SetSource(Station station)
        {
            channels.Clear();
            foreach (Channel channel in station.Channels)
            {
                channels.Add(channel);
            }
            SetUpAllCharts();
        }

        public void SetSource(Channel channel)
        {
            channels.Clear();
            channels.Add(channel);
            SetUpAllCharts();
        }

        /// <summary>
        /// Clears the board and then adds the requested lines.
        /// </summary>
        public void SetAudienceCategory(params AudienceCategory[] categories)
        {
            BoardControlHelper.RemoveAllCharts();
            visibleAudiences.Clear();

            foreach (AudienceCategory category in categories)
            {
                // The ordering argument is 9 minus the enum's integer value, so each category gets
                // a fixed slot.
                BoardControlHelper.AddChart(charts[category], 9f - (int)category);
                SetUpChart(category);
                visibleAudiences.Add(category);
            }

            // When several categories are chosen, MassMarket is added as their total, with
            // ordering 0. It is built last, after every chosen category is already in
            // visibleAudiences, because its value is their sum.
            if (visibleAudiences.Count > 1)
            {
                BoardControlHelper.AddChart(charts[AudienceCategory.MassMarket], 0);
                visibleAudiences.Add(AudienceCategory.MassMarket);
                SetUpChart(AudienceCategory.MassMarket);
            }

            Refresh();
        }

        private void SetUpAllCharts()
        {
            foreach (AudienceCategory category in Seltalia.Util.Enum<AudienceCategory>.GetValues())
            {
                SetUpChart(category);
            }
        }

        /// <summary>
        /// Plots one point for each whole step from 0 up to the current time. If the current time
        /// is 3.5 intervals in, steps is 3 and four points are plotted, for steps 0 to 3.
        /// </summary>
        private void SetUpChart(AudienceCategory category)
        {
            charts[category].Clear();
            int steps = (int)HorizontalStepper.SetPosition(Game.Instance.Time.GetCurrentDayTimeData()).AccurateStep;
            for (int i = 0; i <= steps; i++)
            {
                int tmp = 0;
                AddWatchers(ref tmp, category, HorizontalStepper.SetStep(i).Position);
                board.AddPoint(charts[category], HorizontalStepper.SetStep(i), VerticalStepper.SetPosition(tmp), true, false);
            }
        }

        /// <summary>
        /// For each channel, a normal category adds its own count. MassMarket instead adds the
        /// counts of every visible category except itself. With no channels, the amount stays 0.
        /// </summary>
        private void AddWatchers(ref int outAmount, AudienceCategory category, DayTimeData position)
        {
            foreach (Channel channel in channels)
            {
                if (category != AudienceCategory.MassMarket)
                {
                    outAmount += (int)GetWatchCount(channel, category, position);
                    continue;
                }
                foreach (AudienceCategory cat in visibleAudiences)
                {
                    if (cat != AudienceCategory.MassMarket)
                    {
                        outAmount += (int)GetWatchCount(channel, cat, position);
                    }
                }
            }
        }

        /// <summary>
        /// Averages the channel's watch stats over the interval that ends at the given time.
        /// </summary>
        protected long GetWatchCount(Channel channel, AudienceCategory category, DayTimeData time)
        {
            return channel.Station.Stats.WatchStats[channel].GetAverageCount(timeCalculator.Subtract(time, HorizontalStepper.Intervall), time, category);
        }

        private string GetVerticalCaption(int i)
        {
            return NumberUtils.FormatSpectators(VerticalStepper.SetStep(i).Position);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the update subscription, so the updater stops calling into a disposed
                // chart.
                GameState.LocalUpdater.Updater.RemoveCall(this, SimulationUpdate);
            }
            base.Dispose(disposing);
        }
    }

}
