/*
 * Turns interval-stepper positions into board coordinates by multiplying steps by stepWidth and
 * stepHeight. It appends these points to a LineChart and passes each one to CheckMinMax so the
 * board's extent follows the data. The bound setters fix min or max on one or both axes and switch
 * off auto-resize for those axes. The two type parameters only type the steppers used for each
 * axis.
 */
using Seltalia.Util.Calculation;
using Mogre;

namespace Seltalia.MogreUtil.Visual.Chart
{
	public class LineChartBoard<THorizontal, TVertical> : ChartBoard
	{
		public LineChartBoard(float intervallWidth, float intervallHeight) : base (intervallWidth, intervallHeight){}
		#region INPUT TO LINECHARTS

		public void AddPoint(LineChart chart, IntervallStepper<THorizontal> x, IntervallStepper<TVertical> y)
		{
			AddPoint(chart, x, y, true, true);
		}

		public void AddPoint(LineChart chart, IntervallStepper<THorizontal> x, IntervallStepper<TVertical> y, bool useRasterPoint)
		{
			AddPoint(chart, x, y, useRasterPoint, useRasterPoint);
		}
		
		/// <summary>
		/// Each axis uses the rounded Step when its flag is set and AccurateStep otherwise. For
		/// example, Step 3 with stepWidth 0.5 gives x = 1.5.
		/// </summary>
		public void AddPoint(LineChart chart, IntervallStepper<THorizontal> x, IntervallStepper<TVertical> y, bool useRasterPointX, bool useRasterPointY)
		{
			AddRealPoint(
				chart,
				new Vector2(
					useRasterPointX ? x.Step * stepWidth : x.AccurateStep * stepWidth,
					useRasterPointY ? y.Step * stepHeight : y.AccurateStep * stepHeight)
			);
		}
		
		public void AddPoint(LineChart chart, IntervallStepper<TVertical> y)
		{
			AddPoint(chart, y, true);
		}

		/// <summary>
		/// x is derived from the chart's last point plus one stepWidth, so successive calls advance
		/// the chart by one step each.
		/// </summary>
		public void AddPoint(LineChart chart, IntervallStepper<TVertical> y, bool useRasterPoint)
		{
			AddRealPoint(
				chart,
				new Vector2(
					chart.lastPoint.x + stepWidth,
					useRasterPoint ? y.Step * stepHeight : y.AccurateStep * stepHeight)
			);
		}
		
		private void AddRealPoint(LineChart chart, Vector2 point)
		{
			chart.Add(point);
			// Widens the board's tracked extent to include the new point.
			CheckMinMax(ref point);
		}
		
		#endregion INPUT TO LINECHARTS
		
		#region align
		
		/// <summary>
		/// Bounds always use AccurateStep, not the rounded Step.
		/// </summary>
		public void SetRightBound(IntervallStepper<THorizontal> maxRightStep)
		{
			max = new Vector2(maxRightStep.AccurateStep * stepWidth, max.y);
			hAutoresize = false;
		}
		
		public void SetLeftBound(IntervallStepper<THorizontal> minLeftStep)
		{
			min = new Vector2(minLeftStep.AccurateStep * stepWidth, min.y);
			hAutoresize = false;
		}
		
		public void SetRightUpperBound(IntervallStepper<THorizontal> maxRightStep, IntervallStepper<TVertical> maxUpperStep)
		{
			max = new Vector2(maxRightStep.AccurateStep * stepWidth, maxUpperStep.AccurateStep * stepHeight);
			hAutoresize = false;
			vAutoresize = false;
		}
		
		public void SetUpperBound(IntervallStepper<TVertical> maxUpperStep)
		{
			// The current max x is kept; only the vertical bound changes.
			max = new Vector2(max.x, maxUpperStep.AccurateStep * stepHeight);
			vAutoresize = false;
		}
		
		public void SetLowerBound(IntervallStepper<TVertical> minLowerStep)
		{
			min = new Vector2(min.x, minLowerStep.AccurateStep * stepHeight);
			vAutoresize = false;
		}
		
		public void SetLeftLowerBound(IntervallStepper<THorizontal> minLeftStep, IntervallStepper<TVertical> minLowerStep)
		{
			min = new Vector2(minLeftStep.AccurateStep * stepWidth, minLowerStep.AccurateStep * stepHeight);
			hAutoresize = false;
			vAutoresize = false;
		}
		#endregion align
	}
}
