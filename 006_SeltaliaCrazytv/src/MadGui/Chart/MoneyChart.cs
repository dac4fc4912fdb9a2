/*
 * Draws a station's money over time as line charts on one board: a thick balance line, plus one
 * thinner line for each income reason and each outgo reason, each colored from the stats data.
 * Initialize builds all the lines and a starting vertical scale. SetSource then binds a station,
 * rescales the vertical interval from its highest recorded money, and rebuilds whichever lines are
 * shown. SetMoneyChart, SetMoneyOutgo and SetMoneyIncome put lines on the board helper or take
 * them off, and build only the lines that were just added. Income lines plot sums per interval
 * above the zero axis, outgo lines plot them below it, and the balance line plots bank statement
 * entries minute by minute. Every build reads the stats of the bound station, so a source has to
 * be set before a line is shown.
 */
using System.Collections.Generic;
using System.Linq;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.MogreUtil;
using Seltalia.MogreUtil.Materials;
using Seltalia.MogreUtil.Visual.Chart;
using Seltalia.Util.Calculation;

namespace Seltalia.Crazytv.MadGui.Chart
{
    public class MoneyChart : UpdatableChart
    {
        /// <summary>
        /// Texture of the overall balance line; the reason lines use STANDARD_LINE_TEXTURE instead.
        /// </summary>
        protected const string MONEY_LINE_TEXTURE = "interface_help_money_bar.dds";
        private const float LINE_THICKNESS = 3f;

        private const float OVERALL_LINE_THICKNESS = 5f;

        /// <summary>
        /// Divisor for the vertical interval in SetSource, and the step index of the upper bound in
        /// Initialize.
        /// </summary>
        private const int VERTICAL_STEP_COUNT = 10;

        private const float BOARD_HEIGHT = 500f;

        private const float BOARD_WIDTH = 370;

        /// <summary>
        /// Station whose stats feed every line, flagged as not networked; it stays null until
        /// SetSource is called.
        /// </summary>
        [Network(isNetworked = false)]
        private Station source;

        private LineChart moneyChart;
        /// <summary>
        /// Lets SetMoneyChart add or remove the balance line only when its visibility actually
        /// changes, so it is never added twice.
        /// </summary>
        private bool isMoneyChartVisible;
        /// <summary>
        /// One line per reason, created once in Initialize and then reused; each rebuild clears it
        /// and refills it.
        /// </summary>
        private Dictionary<MoneyDecreaseReason, LineChart> decreaseCharts = new Dictionary<MoneyDecreaseReason, LineChart>();
        private Dictionary<MoneyIncreaseReason, LineChart> increaseCharts = new Dictionary<MoneyIncreaseReason, LineChart>();
        /// <summary>
        /// Reasons whose lines are on the board now; SetSource rebuilds exactly these.
        /// </summary>
        private List<MoneyDecreaseReason> visibleDecreaseCharts = new List<MoneyDecreaseReason>();
        private List<MoneyIncreaseReason> visibleIncreaseCharts = new List<MoneyIncreaseReason>();

        public MoneyChart(ChartTimeSpan timeSpan) : base(timeSpan, GameData.Instance.WorkDayCalculator, false)
        {
        }

        /// <summary>
        /// The width of one board cell is BOARD_WIDTH divided by the interval count, so the total
        /// width stays fixed; for example, 10 intervals give cells 37 wide.
        /// </summary>
        protected override void Initialize(TimeChartSizer chartSizer, CorruptIntervallStepperDayTimeData hIntervall, int intervallCount, float rasterLineThickness)
        {
            HorizontalStepper = hIntervall;
            board = new LineChartBoard<DayTimeData, int>(BOARD_WIDTH / intervallCount, 25);

            BoardControlHelper = new ChartBoardControlHelper(ToString(), board, rasterLineThickness, RASTER_MATERIAL, chartSizer.GetHorizontalCaption, GetVerticalCaption, chartSizer is OneDayChartSizer, true);
            BoardControlHelper.SetZeroAxis(OVERALL_LINE_THICKNESS);
            BoardControlHelper.AddVerticalInvisibleSubStep(false);

            foreach (MoneyDecreaseReason reason in Seltalia.Util.Enum<MoneyDecreaseReason>.GetValues())
            {
                decreaseCharts.Add(reason, new LineChart(LINE_THICKNESS, new ColorizerMaterial(STANDARD_LINE_TEXTURE, GameData.Instance.StatsData.GetColor(reason))));
            }
            foreach (MoneyIncreaseReason reason in Seltalia.Util.Enum<MoneyIncreaseReason>.GetValues())
            {
                increaseCharts.Add(reason, new LineChart(LINE_THICKNESS, new ColorizerMaterial(STANDARD_LINE_TEXTURE, GameData.Instance.StatsData.GetColor(reason))));
            }

            moneyChart = new LineChart(OVERALL_LINE_THICKNESS, new ColorizerMaterial(MONEY_LINE_TEXTURE));

            InitVertical();

            // Setting bounds at steps 10 and -10 makes the axis symmetric, so outgo drawn below
            // zero fits too; with the starting 15000 interval the range is -150000 to 150000.
            board.SetUpperBound(VerticalStepper.SetStep(VERTICAL_STEP_COUNT));
            board.SetLowerBound(VerticalStepper.SetStep(-10));
        }

        private void InitVertical()
        {
            // Scale used before a station is bound: 150000 / 10 gives 15000 per step.
            float max = 150000;
            VerticalStepper = new IntervallStepperInt32((int) (max / 10));
        }

        private string GetVerticalCaption(int index)
        {
            // The caption for grid index i is the money at step i; for example, index 3 with a
            // 15000 interval gives 45000.
            return NumberUtils.FormatMoneySmall(VerticalStepper.SetStep(index).Position);
        }

        public void SetSource(Station station)
        {
            source = station;
            // Max keeps the interval at 1 or more: a MaxMoney of 7 divides to 0 and is raised to
            // 1.
            VerticalStepper = new IntervallStepperInt32(System.Math.Max(1, station.Stats.MoneyStats.MaxMoney / VERTICAL_STEP_COUNT));

            if (isMoneyChartVisible)
            {
                SetUpMoneyChart();
            }
            foreach (MoneyDecreaseReason reason in visibleDecreaseCharts)
            {
                SetUpChart(reason);
            }
            foreach (MoneyIncreaseReason reason in visibleIncreaseCharts)
            {
                SetUpChart(reason);
            }
            // Refreshes only when some line is shown, since otherwise nothing on the board
            // changed.
            if (isMoneyChartVisible || visibleDecreaseCharts.Count > 0 || visibleIncreaseCharts.Count > 0)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Adds or removes the balance line only on a real change, and rebuilds its points only
        /// when it becomes visible; the refresh runs either way.
        /// </summary>
        public void SetMoneyChart(bool visible)
        {
            if (visible && !isMoneyChartVisible)
            {
                BoardControlHelper.AddChart(moneyChart);
                SetUpMoneyChart();
            }
            else if (!visible && isMoneyChartVisible)
            {
                BoardControlHelper.RemoveChart(moneyChart);
            }
            isMoneyChartVisible = visible;
            Refresh();
        }

        public void SetMoneyOutgo(params MoneyDecreaseReason[] outgo)
        {
            SetMoneyChange(ref visibleDecreaseCharts, decreaseCharts, SetUpChart, outgo);
        }

        public void SetMoneyIncome(params MoneyIncreaseReason[] income)
        {
            SetMoneyChange(ref visibleIncreaseCharts, increaseCharts, SetUpChart, income);
        }

        /// <summary>
        /// Compares the requested reasons with the visible ones. Lines no longer requested are
        /// removed, and requested lines not yet visible are added and built. Lines that stay
        /// visible keep their points. The list is passed by ref because it is replaced by the
        /// argument list, in argument order.
        /// </summary>
        private void SetMoneyChange<T>(ref List<T> visible, Dictionary<T, LineChart> charts, System.Action<T> setUpChart, params T[] values)
        {
            List<T> arguments = new List<T>(values);

            // Walks the old visible list, before it is replaced, to find lines to drop.
            foreach (T reason in visible)
            {
                if (!arguments.Contains(reason))
                {
                    BoardControlHelper.RemoveChart(charts[reason]);
                }
            }

            foreach (T reason in values)
            {
                if (!visible.Contains(reason))
                {
                    BoardControlHelper.AddChart(charts[reason]);
                    setUpChart(reason);
                }
            }

            visible = arguments;

            Refresh();
        }

        private void SetUpAllCharts()
        {
            foreach (MoneyDecreaseReason reason in Seltalia.Util.Enum<MoneyDecreaseReason>.GetValues())
            {
                SetUpChart(reason);
            }

            foreach (MoneyIncreaseReason reason in Seltalia.Util.Enum<MoneyIncreaseReason>.GetValues())
            {
                SetUpChart(reason);
            }

            SetUpMoneyChart();
        }

        /// <summary>
        /// Outgo uses a multiplier of -1, so spending is drawn below the zero axis.
        /// </summary>
        private void SetUpChart(MoneyDecreaseReason decrease)
        {
            SetUpChart(decreaseCharts[decrease], decrease, source.Stats.MoneyStats.Outgo, -1);
        }

        /// <summary>
        /// Income uses a multiplier of +1, so earnings are drawn above the zero axis.
        /// </summary>
        private void SetUpChart(MoneyIncreaseReason increase)
        {
            SetUpChart(increaseCharts[increase], increase, source.Stats.MoneyStats.Income, 1);
        }

        /// <summary>
        /// Rebuilds one reason line. It starts at zero on step 0 and walks whole intervals up to
        /// the stepper position of the current time. For each interval it sums the recorded
        /// changes, and it adds a point only when that sum is positive. Example: with 60-minute
        /// intervals, changes of 100 and 50 between 1:00 and 2:00 on an outgo line give a point of
        /// -150 at 2:00. Intervals with no change add no point, so the line runs straight to the
        /// next one.
        /// </summary>
        private void SetUpChart<T>(LineChart chart, T type, NetworkNestedDictionary<T, DayTimeData, int> moneyGo, int multiplier)
        {
            chart.Clear();
            DayTimeData latestDayTime = Game.Instance.Time.GetCurrentDayTimeData();
            DayTimeData lastStep = HorizontalStepper.SetPosition(latestDayTime).Position;
            DayTimeData lastIncrease = HorizontalStepper.Offset;

            board.AddPoint(chart, HorizontalStepper.SetStep(0), VerticalStepper.SetStep(0));

            DayTimeData step = timeCalculator.Add(HorizontalStepper.Offset, HorizontalStepper.Intervall);

            // Only intervals that end before lastStep are summed, so the interval still in
            // progress is not included.
            while (step < lastStep)
            {
                int moneySpent = GetAccumulatedChange(type, moneyGo, timeCalculator.Subtract(step, HorizontalStepper.Intervall), step);
                if (moneySpent > 0)
                {
                    // Adds a point one minute before the step, so the line rises steeply into the
                    // step instead of slanting from the previous point; it is skipped when the
                    // previous plotted step lies exactly one minute earlier.
                    if (lastIncrease != timeCalculator.Subtract(step, TimeData.OneMinute)) 
                    {
                        board.AddPoint(chart, HorizontalStepper.SetPosition(timeCalculator.Subtract(step, TimeData.OneMinute)), VerticalStepper, false);
                    }
                    board.AddPoint(chart, HorizontalStepper.SetPosition(step), VerticalStepper.SetPosition(multiplier*moneySpent), false);
                    lastIncrease = step;
                }
                step = timeCalculator.Add(step, HorizontalStepper.Intervall);
            }

            // Closes the line at the current step, using whatever value the vertical stepper holds
            // at this point.
            board.AddPoint(chart, HorizontalStepper.SetPosition(lastStep), VerticalStepper, false);
        }

        /// <summary>
        /// Sums entries keyed by single minutes from start up to, but not including, end. For
        /// example, entries of 40 at 1:05 and 60 at 1:30 in a 1:00 to 2:00 window give 100. It
        /// returns 0 when the window has no entries.
        /// </summary>
        private int GetAccumulatedChange<T>(T type, NetworkNestedDictionary<T, DayTimeData, int> moneyGo, DayTimeData start, DayTimeData end)
        {
            var agg = 0;
            for (var i = start; i < end; i = timeCalculator.Add(i, TimeData.OneMinute))
            {
                if (moneyGo[type].ContainsKey(i))
                {
                    agg += moneyGo[type][i];
                }
            }
            return agg;
        }

        /// <summary>
        /// Walks each minute from the stepper offset to the current step and plots each bank
        /// statement entry at its own time. The line always ends at the station's current money on
        /// the current step.
        /// </summary>
        private void SetUpMoneyChart()
        {
            moneyChart.Clear();
            DayTimeData lastStep = HorizontalStepper.SetPosition(Game.Instance.Time.GetCurrentDayTimeData()).Position;
            DayTimeData lastIncrease = HorizontalStepper.Offset;
            for (DayTimeData stat = HorizontalStepper.Offset; stat < lastStep; stat = timeCalculator.Add(stat, new TimeData(0, 1)))
            {
                if (source.Stats.MoneyStats.BankStatement.ContainsKey(stat))
                {
                    // The first entry is also plotted at step 0, so the line starts at the left
                    // edge and not at the time of the first entry.
                    if (moneyChart.PointCount == 0)
                    {
                        board.AddPoint(moneyChart, HorizontalStepper.SetStep(0), VerticalStepper.SetPosition(source.Stats.MoneyStats.BankStatement[stat]), false);
                    }
                    board.AddPoint(moneyChart, HorizontalStepper.SetPosition(stat), VerticalStepper.SetPosition(source.Stats.MoneyStats.BankStatement[stat]), false);
                }
            }
            // With no statement entries, the line is flat at the current money, from step 0 to the
            // current step.
            if (moneyChart.PointCount == 0)
            {
                board.AddPoint(moneyChart, HorizontalStepper.SetStep(0), VerticalStepper.SetPosition(source.Money), false);
            }
            board.AddPoint(moneyChart, HorizontalStepper.SetPosition(lastStep), VerticalStepper.SetPosition(source.Money), false);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
