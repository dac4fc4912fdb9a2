using System;

namespace Seltalia.Util.Calculation
{
	///<summary>
	/// Status=false if neither TriggerCondition nor ReleaseCondition ever becomes true;
	/// Status=true if only TriggerCondition becomes true;
	/// Status=true stays true if TriggerCondition is true and ReleaseCondition is wrong;
	/// Status=true becomes false if Release-Condition becomes true.
	/// </summary>
	public class SchmittTrigger<T>
	{
		Converter<T, Boolean> triggerCondition;
		Converter<T, Boolean> releaseCondition;
		Boolean isTriggered;

		public SchmittTrigger(Converter<T, Boolean> triggerCondition, Converter<T, Boolean> releaseCondition, bool initialStatus)
		{
			this.triggerCondition = triggerCondition;
			this.releaseCondition = releaseCondition;
			this.isTriggered = initialStatus;
		}

		public SchmittTrigger(Converter<T, Boolean> triggerCondition, Converter<T, Boolean> releaseCondition)
			: this(triggerCondition, releaseCondition, false)
		{
		}

		/// <summary>
		/// Only one condition is consulted per call: the release condition while triggered, the
		/// trigger condition otherwise. If both hold for the same value, repeated calls alternate
		/// between true and false.
		/// </summary>
		public Boolean EvaluateStatus(T currentValue)
		{
			if (isTriggered)
			{
				isTriggered = !releaseCondition(currentValue);
                return isTriggered;
			}
			else
			{
				isTriggered = triggerCondition(currentValue);
				return isTriggered;
			}
		}

        public Boolean Status { get { return isTriggered; } }
	}
}
