/*
 * Keeps one shared set of fixed charts. For each audience category except MassMarket, they show
 * the time-consumption percentage at each half hour from the on-air start hour to the end hour in
 * the tech data. CreateNewInstance disposes any earlier instance and builds a new one, which
 * Instance then returns; Instance is null until the first call. The constructor plots every
 * category on one shared board, wraps each category in its own ChartBoardControlHelper, and
 * exposes the resulting controls through Control, keyed by category. Nothing in the class changes
 * the points after construction.
 */
using System;
using System.Collections.Generic;
using Seltalia.MogreUtil;
using Seltalia.MogreUtil.Materials;
using Seltalia.MogreUtil.Visual.Chart;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.Calculation;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.GameSystem;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class TimeConsumationWatchChart
    {
        /// <summary>
        /// Size of the dot drawn at each point of a line.
        /// </summary>
        private const float IDENTATION_SIZE = 16f;
        private const float THICKNESS = 8f;
        /// <summary>
        /// Vertical grid step; caption index 4 shows 0.5, as formatted by FormatPercentage.
        /// </summary>
        private const float VERTICAL_INTERVALL = 0.125f;
        /// <summary>
        /// Half-hour horizontal spacing, which is also the gap between plotted points.
        /// </summary>
        private static readonly TimeData HORIZONTAL_INTERVALL = new TimeData(0,30);
        private const float INTERVALL_WIDTH = 30;
        private const float INTERVALL_HEIGHT = 30;
        /// <summary>
        /// Color of the raster grid drawn by each helper.
        /// </summary>
        private static readonly Mogre.ColourValue CHART_COLOR = MogreHelper.ColourValueFromBytes(200, 211, 229);

        protected LineChartBoard<TimeData, float> board;
        protected IntervallStepperTimeData horizontalStepper;
        protected IntervallStepperSingle verticalStepper;

        private static TimeConsumationWatchChart instance;
        public static TimeConsumationWatchChart Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Disposes and drops the current instance before building its replacement, so the old
        /// charts and helpers are released first.
        /// </summary>
        public static void CreateNewInstance()
        {
            if (instance != null)
            {
                instance.Dispose();
                instance = null;
            }

            instance = new TimeConsumationWatchChart();
        }

        public Dictionary<AudienceCategory, Miyagi.Controls.BaseTexturedControl> Control { get; private set; }
        protected Dictionary<AudienceCategory, LineChart> charts = new Dictionary<AudienceCategory, LineChart>();
        protected Dictionary<AudienceCategory, ChartBoardControlHelper> cbch = new Dictionary<AudienceCategory, ChartBoardControlHelper>();

        private TimeConsumationWatchChart()
        {
            Control = new Dictionary<AudienceCategory, Miyagi.Controls.BaseTexturedControl>();

            // The stepper's offset is the on-air start hour, so step 0 is that hour.
            horizontalStepper = new IntervallStepperTimeData(HORIZONTAL_INTERVALL, new TimeData(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start), 0));
            verticalStepper = new IntervallStepperSingle(VERTICAL_INTERVALL);
            board = new LineChartBoard<TimeData, float>(INTERVALL_WIDTH, INTERVALL_HEIGHT);

            int hour_start = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start);
            int hour_end = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour);

            foreach (AudienceCategory category in Enum.GetValues(typeof(AudienceCategory)))
            {
                if (category == AudienceCategory.MassMarket)
                {
                    continue;
                }

                var categoryLineMaterial = new ColorizerMaterial("interface_help_targetaudience_line.dds", GameData.Instance.AudienceData.GetCorrespondingColor(category));
                // The dot texture name is built from the lowercased category name.
                var categoryDotMaterial = new ColorizerMaterial("interface_help_targetaudience_dot_" + category.ToString().ToLower() + ".dds");

                charts.Add(category, new LineChartWithIdentations(THICKNESS, categoryLineMaterial, new Mogre.Vector2(IDENTATION_SIZE), categoryDotMaterial));

                // Plots every half hour up to and including the end hour; a start of 18 and an end
                // of 20 gives five points, 18:00 through 20:00.
                for (var step = new TimeData(hour_start, 0); step <= new TimeData(hour_end, 0); step += horizontalStepper.Intervall)
                {
                    board.AddPoint(charts[category], horizontalStepper.SetPosition(step), verticalStepper.SetPosition(GameData.Instance.TimeConsumeData.GetConsumationPercentage(category, step)), true, false);
                }

                // The helper name joins the category with the span in hours, so each category gets
                // its own name.
                cbch.Add(category, new ChartBoardControlHelper(
                    "TimeConsumationChart" + category + (hour_end - hour_start), board, 2f, new ColorizerMaterial(CHART_COLOR),
                    timeString, percentageString, false));
                cbch[category].AddSubStep(false, 1);
                cbch[category].SetZeroAxis(4);
                cbch[category].SetLeftLowerCaption(true, false);

                cbch[category].AddChart(charts[category]);

                // Each category gets its own control, which shows only its own line.
                Control[category] = cbch[category].GetControl();
            }
        }

        /// <summary>
        /// Caption for a horizontal index: with a start hour of 18, index 2 gives 19:00.
        /// </summary>
        private string timeString(int index)
        {
            return horizontalStepper.SetStep(index).Position.GetFormattedTimeString(TimeFormat.European);
        }

        private string percentageString(int index)
        {
            return NumberUtils.FormatPercentage(verticalStepper.SetStep(index).Position);
        }

        private string GetMaterialName(string nameAppendix)
        {
            return "chart_" + nameAppendix;
        }

        /// <summary>
        /// Disposes every line and helper, then clears the collections and drops the board and
        /// steppers; CreateNewInstance calls it.
        /// </summary>
        private void Dispose()
        {
            foreach (LineChart chart in charts.Values)
            {
                chart.Dispose();
            }
            charts.Clear();
            foreach (ChartBoardControlHelper helper in cbch.Values)
            {
                helper.ReleaseContent();
                helper.Dispose();
            }
            cbch.Clear();
            board = null;
            horizontalStepper = null;
            verticalStepper = null;
        }
    }
}
