/*
 * Draws one line per audience category, except MassMarket, showing a station's daily image value
 * on a board that runs from -50 to +50 vertically. Initialize builds the board, its raster and a
 * LineChart for each category. SetAudienceCategory chooses which of those charts are attached to
 * the board helper and fills them. SetSource swaps the station and refills the visible charts.
 * Initialize has to run first, because the other methods use the charts, steppers and board it
 * creates.
 */
using System;
using System.Collections.Generic;
using Seltalia.MogreUtil.Visual.Chart;
using Seltalia.Crazytv.GameState;
using Miyagi.Controls;
using Seltalia.Util.Data;
using Seltalia.Util.Calculation;
using Seltalia.MogreUtil.Materials;
using Mogre;

namespace Seltalia.Crazytv.MadGui.Chart
{
    public class ImageChart : UpdatableChart
    {
        private const float BOARD_WIDTH = 350f;
        private const float BOARD_HEIGHT = 450f;
        private const int VERTICAL_STEP_COUNT = 50;
        private const float LINE_THICKNESS = 3f;
        private const int MAX_IMAGE = 50;

        protected Dictionary<AudienceCategory, LineChart> charts = new Dictionary<AudienceCategory, LineChart>();
        private List<AudienceCategory> visibleAudiences = new List<AudienceCategory>();

        public ImageChart(ChartTimeSpan timeSpan)
            : base(timeSpan, GameData.Instance.OnAirDayCalculator, false)
        {
            // The local player's station is the data source until SetSource replaces it.
            currentStation = Game.Instance.GetLocalPlayer().Station;
        }

        protected override void Initialize(TimeChartSizer chartSizer, CorruptIntervallStepperDayTimeData hIntervall, int intervallCount, float rasterLineThickness)
        {
            this.HorizontalStepper = hIntervall;
            // The height is split into 100 steps, 50 above and 50 below zero, so each vertical
            // step is 4.5 units high; the width is split into intervallCount columns.
            this.board = new LineChartBoard<DayTimeData, int>(BOARD_WIDTH / intervallCount, BOARD_HEIGHT / (2 * VERTICAL_STEP_COUNT));
            this.BoardControlHelper = new ChartBoardControlHelper(this.ToString(), this.board, rasterLineThickness, UpdatableChart.RASTER_MATERIAL,
                chartSizer.GetHorizontalCaption, GetVerticalCaption, chartSizer is OneDayChartSizer, true);

            this.BoardControlHelper.SetZeroAxis(5f);
            // The helper already counts one main step, so these nine sub steps make a cycle of ten
            // vertical steps with one visible line in its middle. Only index 0 of the cycle has a
            // caption, which puts captions at -50, -40 and so on up to 50.
            for (int i = 0; i < 4; i++)
            {
                this.BoardControlHelper.AddVerticalInvisibleSubStep(false);
            }
            this.BoardControlHelper.AddVerticalSubStep(false, 1f);
            for (int i = 0; i < 4; i++)
            {
                this.BoardControlHelper.AddVerticalInvisibleSubStep(false);
            }

            foreach (AudienceCategory audienceCategory in Seltalia.Util.Enum<AudienceCategory>.GetValues())
            {
                // MassMarket gets no chart, so it must not be passed to SetAudienceCategory; the
                // lookup in charts would throw.
                if (audienceCategory != AudienceCategory.MassMarket)
                {
                    charts.Add(audienceCategory, new LineChart(LINE_THICKNESS, new ColorizerMaterial(UpdatableChart.STANDARD_LINE_TEXTURE, GameData.Instance.AudienceData.GetCorrespondingColor(audienceCategory))));
                }
            }

            //set up vertical stepper
            VerticalStepper = new IntervallStepperInt32(1);
            // The bounds come from the stepper, so board coordinates and caption values use the
            // same scale.
            board.SetUpperBound(VerticalStepper.SetStep(VERTICAL_STEP_COUNT));
            board.SetLowerBound(VerticalStepper.SetStep(-VERTICAL_STEP_COUNT));
        }

        private string GetVerticalCaption(int index)
        {
            //write every step
            return VerticalStepper.SetStep(index).Position.ToString();
        }

        /// <summary>
        /// Sets the shown category of the charts
        /// </summary>
        public void SetAudienceCategory(params AudienceCategory[] categories)
        {
            BoardControlHelper.RemoveAllCharts();
            visibleAudiences.Clear();
            foreach(AudienceCategory aud in categories)
            {
                // Depth 9 minus the enum value gives each category a fixed z-order; lower depth is
                // drawn below, so higher enum values end up underneath.
                BoardControlHelper.AddChart(charts[aud], 9f - (int)aud);
                SetUpChart(aud);
                visibleAudiences.Add(aud);
            }
            Refresh();
        }
        [Seltalia.Crazytv.GameSystem.Network.Network(isNetworked = false)]
        private Station currentStation;

        public void SetSource(Station station)
        {
            this.currentStation = station;
            SetUpAllCharts();
        }
        private void SetUpAllCharts()
        {
            foreach (AudienceCategory audCat in visibleAudiences)
            {
                if (audCat != AudienceCategory.MassMarket)
                {
                    SetUpChart(audCat);
                }
            }
        }
        private void SetUpChart(AudienceCategory category)
        {
            charts[category].Clear();
            TimeData zeroPoint = timeCalculator.BeginOfDay;
            // This counts the days from the horizontal offset day through the current work day.
            // For example, offset day 3 and work day 7 give 5 points, for days 3 to 7.
            int workDay = Game.Instance.Time.WorkDay - HorizontalStepper.Offset.Day + 1;
            for (int i = 0; i < workDay; i++)
            {
                int day = i + HorizontalStepper.Offset.Day;
                DayTimeData step = new DayTimeData(day, zeroPoint);
                // Days start at 1 but the Image lists start at index 0, hence day - 1.
                board.AddPoint(charts[category], HorizontalStepper.SetPosition(step), VerticalStepper.SetPosition(currentStation.Stats.Image[category][day - 1]), true, false);
            }
        }
    }
}
