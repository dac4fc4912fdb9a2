/*
 * Draws one line per station showing that station's progress toward the game goal over all days,
 * for either the balance sheet or the game-over screen. The base constructor builds an all-days
 * sizer, which calls Initialize to size the board from the largest expected value, create one
 * coloured line per station and set up the vertical stepper. SetUpCharts must then be called to
 * fill those lines from GetPosition, which reads the statistic matching the chart's goal type.
 * GetVerticalCaption formats the axis labels by that same type.
 */
using System;
using System.Collections.Generic;

using Seltalia.MogreUtil.Visual.Chart;
using Seltalia.MogreUtil.Materials;
using Seltalia.Util.Calculation;
using Seltalia.MogreUtil;
using Seltalia.Util.LogSystem;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui.Chart
{
    public class GoalStatsChart : UpdatableChart
    {
        private const Int32 VERTICAL_STEP_COUNT = 10;
        private const Int32 BALANCE_SHEET_WIDTH_SUBTRACTION = 125;
        private const Int32 BALANCE_SHEET_HEIGHT_SUBTRACTION = 32;
        private const Int32 GAME_OVER_HEIGHT_SUBTRACTION = 120;
        private GameSettings.Goal.Type type;
        /// <summary>
        /// Filled inside Initialize, which runs from the base constructor; this works because C#
        /// runs field initializers before the base constructor.
        /// </summary>
        private Dictionary< Station, LineChart > charts = new Dictionary< Station, LineChart >();

        /// <summary>
        /// The day calculator given to the base depends on the game's configured goal type, not on
        /// the type argument: Intellectuals, WatcherCount and WatcherShare use the on-air
        /// calculator, all others the work-day calculator. The type field is assigned only after
        /// the base constructor has already called Initialize, so Initialize must not read it.
        /// </summary>
        public GoalStatsChart( GameSettings.Goal.Type type, Boolean forBalanceSheet )
            : base( ChartTimeSpan.AllDays,
                    (GameSettings.Instance.GoalOfGame.GoalType == GameSettings.Goal.Type.Intellectuals || 
                    GameSettings.Instance.GoalOfGame.GoalType == GameSettings.Goal.Type.WatcherCount ||
                    GameSettings.Instance.GoalOfGame.GoalType == GameSettings.Goal.Type.WatcherShare ? GameData.Instance.OnAirDayCalculator : GameData.Instance.WorkDayCalculator ),
                    forBalanceSheet )
        {
            this.type = type;
        }

        protected override void Initialize( UpdatableChart.TimeChartSizer chartSizer, CorruptIntervallStepperDayTimeData hIntervall, Int32 intervallCount, Single rasterLineThickness )
        {
            this.HorizontalStepper = hIntervall;
            // Keeps the horizontal cell-width division below from dividing by zero.
            if (intervallCount == 0)
                intervallCount = 1;

            // Splits the value range into ten steps, e.g. a maximum of 250 gives steps of 25. A
            // maximum below 10, e.g. 7, gives a step of 0, so the axis uses 7 steps instead.
            Int32 maxValue = this.GetMaxValue();
            Int32 vIntervall = maxValue / VERTICAL_STEP_COUNT;
            Int32 vIntervallSteps = vIntervall == 0 ? maxValue : VERTICAL_STEP_COUNT;

            // Cell sizes are the drawing area divided by the step counts: the top panel less fixed
            // margins for the balance sheet, or 385 by 310 otherwise, so 10 vertical steps are 31
            // high each.
            if( this.forBalanceSheet )
                this.board = new LineChartBoard< DayTimeData, Int32 >( ( BalanceSheet.TOP_PANEL_SIZE.Width - BALANCE_SHEET_WIDTH_SUBTRACTION ) / (Single)intervallCount, ( BalanceSheet.TOP_PANEL_SIZE.Height - BALANCE_SHEET_HEIGHT_SUBTRACTION ) / (Single)vIntervallSteps );
            else
                this.board = new LineChartBoard< DayTimeData, Int32 >( 385.0f / intervallCount, 310.0f / vIntervallSteps );

            this.BoardControlHelper = new ChartBoardControlHelper( this.ToString() + ( this.forBalanceSheet ? "_balance" : "_game_over" ), this.board, rasterLineThickness, RASTER_MATERIAL, chartSizer.GetHorizontalCaption, this.GetVerticalCaption, false, true );
            this.BoardControlHelper.SetZeroAxis( 5.0f );
            this.BoardControlHelper.AddVerticalSubStep( false, 1.0f );
            this.BoardControlHelper.SetLeftLowerCaption( false, true );

            // Each station gets a line in its own station colour, kept in charts so SetUpChart can
            // refill it later.
            foreach( Station station in Game.Instance.Stations )
            {
                LineChart chart = new LineChart( 3.0f, new ColorizerMaterial( STANDARD_LINE_TEXTURE, GameData.Instance.StationsData.GetColor( station.StationIndex ) ) );
                this.charts.Add( station, chart );
                this.BoardControlHelper.AddChart( chart );
            }


            // A zero interval falls back to 1 so each vertical step still moves by a whole unit.
            this.VerticalStepper = new IntervallStepperInt32( vIntervall == 0 ? 1 : vIntervall );

            // Both bounds are read off the stepper, at the last step and at step 0, so they line
            // up with the captions from GetVerticalCaption.
            this.board.SetUpperBound( this.VerticalStepper.SetStep( vIntervallSteps ) );
            this.board.SetLowerBound( this.VerticalStepper.SetStep( 0 ) );

        }

        /// <summary>
        /// Returns the largest value the vertical axis must show. When the first station to reach
        /// the goal wins, this is the goal value, or 100 for the endless goal. Otherwise it is the
        /// highest recorded value across stations for the goal type, or a fixed 100 for share and
        /// 50 for image.
        /// </summary>
        private Int32 GetMaxValue()
        {
            if( GameSettings.Instance.GoalOfGame.FirstWins )
            {
                if( GameSettings.Instance.GoalOfGame.GoalType == GameSettings.Goal.Type.Endless )
                    return 100;
                return GameSettings.Instance.GoalOfGame.Value;
            }
            Int32 maxValue = 0;
            switch( GameSettings.Instance.GoalOfGame.GoalType )
            {
                case GameSettings.Goal.Type.Money:
                    {
                        foreach( Station station in Game.Instance.Stations )
                        {
                            if( maxValue < station.Stats.MoneyStats.MaxMoney )
                                maxValue = station.Stats.MoneyStats.MaxMoney;
                        }
                    }
                    break;
                case GameSettings.Goal.Type.WatcherCount:
                    {
                        foreach( Station station in Game.Instance.Stations )
                        {
                            foreach( Channel channel in station.Channels )
                            {
                                if( maxValue < station.Stats.WatchStats[ channel ].MaxWatchers )
                                    maxValue = (Int32)station.Stats.WatchStats[ channel ].MaxWatchers;
                            }
                        }
                    }
                    break;
                case GameSettings.Goal.Type.WatcherShare:
                    maxValue = 100;
                    break;
                case GameSettings.Goal.Type.Awards:
                    {
                        foreach( Station station in Game.Instance.Stations )
                        {
                            // A single station with 3 awards yields a maximum of 4.
                            if( maxValue < station.Stats.SammyCountTotal )
                                maxValue = station.Stats.SammyCountTotal + 1;
                        }
                    }
                    break;
                case GameSettings.Goal.Type.Intellectuals:
                    {
                        foreach( Station station in Game.Instance.Stations )
                        {
                            foreach( Channel channel in station.Channels )
                            {
                                if( maxValue < station.Stats.WatchStats[ channel ].MaxIntellectuals )
                                    maxValue = (Int32)station.Stats.WatchStats[ channel ].MaxIntellectuals;
                            }
                        }
                    }
                    break;
                case GameSettings.Goal.Type.Image:
                    maxValue = 50;
                    break;
                default:
                    throw new NotImplementedException();
            }
            // A zero maximum would leave zero vertical steps, so it is replaced by 10 and a
            // warning is logged.
            if( maxValue == 0 )
            {
                Logging.Warn( this.ToString() + " - max value is 0" );
                maxValue = VERTICAL_STEP_COUNT;
            }
            return maxValue;
        }

        /// <summary>
        /// Moves the stepper to the given step and formats its value by the chart's own goal type;
        /// share and endless are both shown as percentages.
        /// </summary>
        private String GetVerticalCaption( Int32 index )
        {
            Int32 value = this.VerticalStepper.SetStep( index ).Position;
            switch (type)
            {
                case GameSettings.Goal.Type.Money:
                    return NumberUtils.FormatMoneySmall( value );
                case GameSettings.Goal.Type.WatcherCount:
                    return NumberUtils.FormatSpectators( value );
                case GameSettings.Goal.Type.WatcherShare:
                case GameSettings.Goal.Type.Endless:
                    return NumberUtils.FormatPercentage( value );
                case GameSettings.Goal.Type.Awards:
                    return value.ToString();
                case GameSettings.Goal.Type.Intellectuals:
                    return NumberUtils.FormatSpectators( value );
                case GameSettings.Goal.Type.Image:
                    return value.ToString();
                default:
                    throw new NotImplementedException();
            }
        }

        public void SetUpCharts()
        {
            foreach( Station station in this.charts.Keys )
            {
                this.SetUpChart( this.charts[ station ], station );
            }
        }

        /// <summary>
        /// Clear drops earlier points, so calling this again rebuilds the line rather than adding
        /// to it.
        /// </summary>
        private void SetUpChart( LineChart chart, Station source )
        {
            chart.Clear();
            // Plots up to the current work day when the first to the goal wins, else up to the
            // goal value; the loop includes winDay, giving winDay plus one points.
            Int32 winDay = GameSettings.Instance.GoalOfGame.FirstWins ? Game.Instance.Time.WorkDay : GameSettings.Instance.GoalOfGame.Value;
            for( Int32 i = 0; i <= winDay; ++i )
            {
                // Each point sits at the start of day i+1 of the chart's calculator; GetPosition
                // subtracts one again to get the statistics key i.
                DayTimeData time = new DayTimeData( i+1, this.timeCalculator.BeginOfDay );
                Int32 result = this.VerticalStepper.SetPosition( this.GetPosition( time, source ) ).Position;
                this.board.AddPoint( chart, this.HorizontalStepper.SetPosition( time ),
                    this.VerticalStepper, false );
            }
        }

        /// <summary>
        /// Reads one station's statistic for one day according to the chart's goal type, keyed by
        /// the time's day minus one. Missing dictionary entries count as 0, and negative values are
        /// clamped to 0.
        /// </summary>
        private Int32 GetPosition( DayTimeData time, Station source )
        {
            DayTimeCalculator workDayTimeCalculator = GameData.Instance.OnAirDayCalculator;

            Int32 day = time.Day - 1;
            Int32 result = 0;
            switch( this.type )
            {
                case GameSettings.Goal.Type.Money:
                    result = source.Stats.MoneyStats.GetLastChange( time );
                    break;
                case GameSettings.Goal.Type.WatcherCount:
                    result = source.Stats.DayWatchAmount.Count == 0 || !source.Stats.DayWatchAmount.ContainsKey( day ) ? 0 : source.Stats.DayWatchAmount[ day ];
                    break;
                case GameSettings.Goal.Type.WatcherShare:
                case GameSettings.Goal.Type.Endless:
                    result = source.Stats.MarketShare.Count == 0 || !source.Stats.MarketShare.ContainsKey( day ) ? 0 : (Int32)( 100.0f * source.Stats.MarketShare[ day ] );
                    break;
                case GameSettings.Goal.Type.Awards:
                    result = source.Stats.GetSammyCount( day );
                    break;
                case GameSettings.Goal.Type.Intellectuals:
                    // Sums over all channels the average number of intellectual viewers in the
                    // on-air day window, from its begin to begin plus its length.
                    foreach( Channel channel in source.Channels )
                    {
                        result += source.Stats.WatchStats[ channel ].GetAverageCount(
                            new DayTimeData( day, workDayTimeCalculator.BeginOfDay ),
                            new DayTimeData( day, workDayTimeCalculator.BeginOfDay + workDayTimeCalculator.DayLength ),
                            AudienceCategory.Intellectual );
                    }
                    break;
                case GameSettings.Goal.Type.Image:
                    result = source.Stats.GetAverageImage( day );
                    break;
                default:
                    throw new NotImplementedException();
            }

            if (result < 0)
            {
                result = 0;
            }

            // A zero on a day after the current work day takes the previous day's value: the
            // recursive call builds a time with the same day number, which GetPosition lowers by
            // one again. With work day 5, an empty day 7 falls to 6, then to 5 at the latest.
            if (result == 0 && day > Game.Instance.Time.WorkDay)
            {
                return GetPosition(new DayTimeData(day, new TimeData(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour), 0)), source);
            }

            return result;
        }
        /// <summary>
        /// Returns the localized caption for the game's configured goal type; watcher share and
        /// endless share one text.
        /// </summary>
        public static String GetBackgroundText()
        {
            switch( GameSettings.Instance.GoalOfGame.GoalType )
            {
                case GameSettings.Goal.Type.Awards:
                    return ClientMain.App.Loc.Get( "goal_stats_awards" );
                case GameSettings.Goal.Type.Intellectuals:
                    return ClientMain.App.Loc.Get( "goal_stats_intellectuals" );
                case GameSettings.Goal.Type.Money:
                    return ClientMain.App.Loc.Get( "goal_stats_money" );
                case GameSettings.Goal.Type.WatcherCount:
					return ClientMain.App.Loc.Get("goal_stats_watcher_count");
                case GameSettings.Goal.Type.WatcherShare:
				case GameSettings.Goal.Type.Endless:
                    return ClientMain.App.Loc.Get("goal_stats_watcher_share");
                case GameSettings.Goal.Type.Image:
					return ClientMain.App.Loc.Get("goal_stats_image");
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
