/*
 * Base for time-based line charts whose horizontal axis spans one, three, seven or all days. The
 * constructor picks a sizer for the time span. The sizer's constructor calls the subclass's
 * Initialize to create the board, steppers and control helper, then sets the right bound and adds
 * horizontal substeps, so these members exist only once the base constructor finishes. GetControl
 * hands out the drawn control and enables Refresh, and Dispose releases the sizer and helper.
 */
using System;

using Seltalia.MogreUtil.Visual.Chart;
using Seltalia.MogreUtil.Materials;
using Seltalia.Util.Calculation;
using Seltalia.MogreUtil;
using Seltalia.Crazytv.GameState;
using Miyagi.Controls;

namespace Seltalia.Crazytv.MadGui.Chart
{
	public abstract class UpdatableChart : IDisposable
	{
        public ChartBoardControlHelper BoardControlHelper { get; protected set; }
        public CorruptIntervallStepperDayTimeData HorizontalStepper { get; protected set; }
        public IntervallStepperInt32 VerticalStepper { get; protected set; }

        protected const String STANDARD_LINE_TEXTURE = "interface_help_targetaudience_line.dds";
		protected static readonly MaterialWrapper RASTER_MATERIAL = new ColorizerMaterial( MogreHelper.ColourValueFromBytes( 200, 211, 229 ) );

	    /// <summary>
	    /// Set by GetControl; Refresh redraws only after the control has been handed out.
	    /// </summary>
	    private Boolean hasControlBeenCreated;

		protected LineChartBoard<DayTimeData, int> board;
		protected DayTimeCalculator timeCalculator;
		private TimeChartSizer sizer;
		protected Boolean forBalanceSheet;

		protected UpdatableChart( ChartTimeSpan timeSpan, DayTimeCalculator timeCalculator, Boolean forBalanceSheet )
		{
			this.forBalanceSheet = forBalanceSheet;
			this.timeCalculator = timeCalculator;
			switch( timeSpan )
			{
				case ChartTimeSpan.OneDay:
					this.sizer = new OneDayChartSizer(this);
					return;
				case ChartTimeSpan.ThreeDays:
					this.sizer = new ThreeDayChartSizer(this);
					return;
				case ChartTimeSpan.SevenDays:
					this.sizer = new SevenDayChartSizer(this);
					return;
				case ChartTimeSpan.AllDays:
				{
					// A balance sheet without a first-wins goal spans the goal's day count; every
					// other all-days chart ends at the current work day.
					if( forBalanceSheet && !GameSettings.Instance.GoalOfGame.FirstWins )
					{
						this.sizer = new AllDaysChartSizer(this, GameSettings.Instance.GoalOfGame.Value );
						return;
					}
					else
					{
						this.sizer = new AllDaysChartSizer(this);
						return;
					}
				}
			}
            // Reached only for a time span value not handled above, since every handled case
            // returns.
            throw new NotImplementedException();
		}

        protected abstract void Initialize( TimeChartSizer chartSizer, CorruptIntervallStepperDayTimeData hIntervall, Int32 intervallCount, Single rasterLineThickness );

		/// <summary>
		/// Uses board and HorizontalStepper, so it works only after Initialize has set them.
		/// </summary>
		public void SetRightBound( DayTimeData position )
		{
			board.SetRightBound( HorizontalStepper.SetPosition( position ) );
		}
        internal BaseControl GetControl()
        {
            this.hasControlBeenCreated = true;
            return this.BoardControlHelper.GetControl();
        }

	    public void Refresh()
	    {
            if( this.hasControlBeenCreated )
                this.BoardControlHelper.RefreshChartTexture();
	    }

	    /// <summary>
	    /// Turns a horizontal step index into its caption and holds the owning chart; Dispose
	    /// clears that link.
	    /// </summary>
	    protected abstract class TimeChartSizer
	    {
	        internal void Dispose()
	        {
	            this.chart = null;
	        }

	        protected TimeChartSizer(UpdatableChart chart)
			{
				this.chart = chart;
			}

			public abstract String GetHorizontalCaption( Int32 i );

	        protected UpdatableChart chart;
	    }

	    #region TimeChartSizer Classes

	    /// <summary>
	    /// Covers every day from day 1 at four steps per day, each a quarter of the day length;
	    /// e.g. a 600-minute day gives 150-minute steps, and 5 days give 20 steps.
	    /// </summary>
	    protected sealed class AllDaysChartSizer : TimeChartSizer
		{
			private const Int32 STEPS_PER_DAY = 4;

			public AllDaysChartSizer( UpdatableChart chart )
				: this( chart, Game.Instance.Time.WorkDay )
			{
			}

			public AllDaysChartSizer( UpdatableChart chart, Int32 days )
				: base( chart )
			{
				this.chart.Initialize( this,
                    new CorruptIntervallStepperDayTimeData( DayTimeData.CreateFromMinutes( (Int32)( 0.25f * this.chart.timeCalculator.DayLength.GetMinutes() ) ),
					this.chart.timeCalculator.CreateFromDay( 1 ), this.chart.timeCalculator, false ),
					4 * days,
					3.0f );
				// The right edge is the position of the last step, 4 times days.
				this.chart.SetRightBound( this.chart.HorizontalStepper.SetStep( 4 * days ).Position );

			    // With STEPS_PER_DAY at 4, each pass adds three invisible substeps with the middle
			    // one flagged, then one visible substep; the loop runs days plus one times.
			    for (Int32 i = 0; i <= days; ++i)
			    {
					for (Int32 j = 0; j < AllDaysChartSizer.STEPS_PER_DAY / 4; ++j)
						chart.BoardControlHelper.AddHorizontalInvisibleSubStep(false);
	
					chart.BoardControlHelper.AddHorizontalInvisibleSubStep(true);
					
					for (Int32 j = 0; j < AllDaysChartSizer.STEPS_PER_DAY / 4; ++j)
						chart.BoardControlHelper.AddHorizontalInvisibleSubStep(false);
				    chart.BoardControlHelper.AddHorizontalSubStep(false,1.0f);
			    }
				
				// Adds the remaining three invisible substeps after the last day.
				for (Int32 j = AllDaysChartSizer.STEPS_PER_DAY / 4; j < AllDaysChartSizer.STEPS_PER_DAY; ++j)
					chart.BoardControlHelper.AddHorizontalInvisibleSubStep(false);
			}
            public override String GetHorizontalCaption(Int32 i)
            {
                this.chart.HorizontalStepper.SetStep(i);
                return this.chart.HorizontalStepper.Position.Day.ToString();
            }
		}

		protected sealed class SevenDayChartSizer : TimeChartSizer
		{
			public SevenDayChartSizer( UpdatableChart chart )
				: base( chart )
			{
				// Covers seven days from the current work day minus 6, never before day 1. Step
				// length is the day length in minutes divided by its hour part, e.g. a 10:00 day
				// gives 60-minute steps and 70 steps in all.
				TimeData dayLength = this.chart.timeCalculator.DayLength;
				Int32 HalfDayLength = dayLength.Hour;
				
				this.chart.Initialize( this, 
					new CorruptIntervallStepperDayTimeData( DayTimeData.CreateFromMinutes( (Int32)( this.chart.timeCalculator.DayLength.GetMinutes() / (Single)( HalfDayLength ) ) ),
					this.chart.timeCalculator.CreateFromDay( Math.Max( Game.Instance.Time.WorkDay - 6, 1 ) ), this.chart.timeCalculator, false ),
					7 * HalfDayLength, 2.0f );
				this.chart.SetRightBound( this.chart.HorizontalStepper.SetStep( 7 * HalfDayLength ).Position );
				
				// Invisible substeps around one flagged substep; an hour part of 10 gives 4 before
				// it and 4 after it.
				for (Int32 j = 0; j < HalfDayLength / 2 - 1; ++j)
					chart.BoardControlHelper.AddHorizontalInvisibleSubStep(false);

				chart.BoardControlHelper.AddHorizontalInvisibleSubStep(true);

				for (Int32 j = 0; j < HalfDayLength / 2 + HalfDayLength % 2 - 1; ++j)
					chart.BoardControlHelper.AddHorizontalInvisibleSubStep(false);
			}
			
			public override string GetHorizontalCaption( Int32 i )
            {
				this.chart.HorizontalStepper.SetStep( i );
				return this.chart.HorizontalStepper.Position.Day.ToString();
			}
		}

		protected sealed class ThreeDayChartSizer : TimeChartSizer
		{
			public ThreeDayChartSizer( UpdatableChart chart )
				: base( chart )
			{
				// Covers three days from the current work day minus 2, at least day 1, at two
				// steps per hour: a 10:00 day gives 30-minute steps and 60 steps in all.
				TimeData dayLength = this.chart.timeCalculator.DayLength;
				Int32 CaptionIntervall = dayLength.Hour * 2;
				
				this.chart.Initialize( this, 
				  new CorruptIntervallStepperDayTimeData(
					DayTimeData.CreateFromMinutes( (Int32)( this.chart.timeCalculator.DayLength.GetMinutes() / (Single)(CaptionIntervall) ) ),
					this.chart.timeCalculator.CreateFromDay( Math.Max( Game.Instance.Time.WorkDay - 2, 1 ) ),
				    this.chart.timeCalculator, false ),
					3 * CaptionIntervall,
					3.0f );
				this.chart.SetRightBound( this.chart.HorizontalStepper.SetStep( 3 * CaptionIntervall ).Position );
				
				for (Int32 j = 0; j < CaptionIntervall / 2 - 1; ++j)
					chart.BoardControlHelper.AddHorizontalInvisibleSubStep(false);

				// Here the middle substep is a visible one, with invisible substeps around it.
				chart.BoardControlHelper.AddHorizontalSubStep(true,1.0f);

				for (Int32 j = 0; j < CaptionIntervall / 2 + CaptionIntervall % 2 - 1; ++j)
					chart.BoardControlHelper.AddHorizontalInvisibleSubStep(false);
			}

			public override String GetHorizontalCaption( Int32 i )
            {
				this.chart.HorizontalStepper.SetStep( i );
				return this.chart.HorizontalStepper.Position.Day.ToString();
			}
		}

		/// <summary>
		/// Covers only the current work day in 3-minute steps, e.g. a 600-minute day gives 200
		/// steps.
		/// </summary>
		protected sealed class OneDayChartSizer : TimeChartSizer
		{
		    private const Int32 TIME_INTERVALL = 3;
		    private const Int32 WATCH_INTERVALL = 100;
		    private const Single WATCH_INTERVALL_HEIGHT = 100.0f;
		    private const Int32 INVISIBLE_SUBSTEP_COUNT = 9;

            public OneDayChartSizer( UpdatableChart chart )
				: base( chart )
			{
				chart.Initialize( this,
						          new CorruptIntervallStepperDayTimeData( DayTimeData.CreateFromMinutes( TIME_INTERVALL ), 
                                    chart.timeCalculator.CreateFromDay( Game.Instance.Time.WorkDay ), chart.timeCalculator, true ),
						          this.chart.timeCalculator.DayLength.GetMinutes() / TIME_INTERVALL,
						          2.0f );
				// The right edge is the end hour of the current work day, taken from the tech
				// modifier's default.
				this.chart.SetRightBound( new DayTimeData( Game.Instance.Time.WorkDay, Game.Instance.TechData.getModifierDefaultValueRoundToInt( TechData.Modifier.end_hour ), 0 ) );
				
				// Adds ten invisible substeps for each 10 units of on-air duration, then nine
				// more.
				for (Int32 i = 0; i < GameSettings.Instance.OnAirDuration; i += 10)
				{
    				for (Int32 j = 0; j < INVISIBLE_SUBSTEP_COUNT; ++j)
    					chart.BoardControlHelper.AddHorizontalInvisibleSubStep(false);
    				chart.BoardControlHelper.AddHorizontalInvisibleSubStep(false);
				}
				
				for (Int32 j = 0; j < INVISIBLE_SUBSTEP_COUNT; ++j)
					chart.BoardControlHelper.AddHorizontalInvisibleSubStep(false);
			}
			
			/// <summary>
			/// A step after 0 whose time wraps back to the stepper offset's time is labelled with
			/// the on-air end time, on-air hour plus duration. All other captions are rounded down
			/// to the full hour, e.g. 14:36 shows as 14:00.
			/// </summary>
			public override String GetHorizontalCaption( Int32 i )
			{
                if (i > 0)
				{
                    DayTimeData time = this.chart.HorizontalStepper.SetStep(i).Position;
                    if (time.Time == this.chart.HorizontalStepper.Offset.Time)
					{
                        return new TimeData(GameSettings.Instance.OnAirHour + GameSettings.Instance.OnAirDuration, 0).GetFormattedTimeString();
                    }
                }


                TimeData realtime = this.chart.HorizontalStepper.SetStep(i).Position.Time;
                if (realtime.Minute != 0)
				{
                    realtime -= new TimeData(0, realtime.Minute);
                }
                return realtime.GetFormattedTimeString();
			}
		}

	    #endregion
        #region Dispose Pattern

        public void Dispose()
        {
            this.Dispose(true);
        }

        ~UpdatableChart()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Only an explicit Dispose does work; the finalizer passes false and returns at once. The
        /// helper's content is released before the helper is disposed, and the fields are set to
        /// null, so a second call does nothing more.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!disposing)
                return;
            if(this.sizer!=null)
                this.sizer.Dispose();
            this.sizer = null;
            if (this.BoardControlHelper != null)
            {
                this.BoardControlHelper.ReleaseContent();
                this.BoardControlHelper.Dispose();
            }
            this.BoardControlHelper = null;
            this.board = null;
        }
        #endregion
        protected void AssertNotBalanceSheet()
        {
        }
    }
}
