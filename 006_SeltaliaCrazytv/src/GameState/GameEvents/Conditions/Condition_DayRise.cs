/*
 * Daily-rise condition that narrows Condition_Rise so it matches only against other
 * Condition_DayRise instances, with factories for audience targets given either as a count or as a
 * fraction.
 */
using System;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;


namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    /// <summary>
    /// Beschreibt ein tägliches Ansteigen einer Funktion.
    /// </summary>
    [Serializable]
    public class Condition_DayRise : Condition_Rise
    {
        /// <summary>
        /// The object initializer sets changeType and Info after the parameterless constructor has
        /// stored ConditionFullfillInfo.Empty. The true passed to Param_AttendanceChange is the
        /// flag the Rise_Fall factories name allAudiencesNotAny.
        /// </summary>
        public static Condition_DayRise CreateForAudience(int amount)
        {
            return new Condition_DayRise()
            {
                changeType = new Param_AttendanceChange(amount, true),
                Info = new ConditionFullfillInfo(amount, null, null, null, null, GameEventActionType.ShowWatchStats)
            };
        }
        /// <summary>
        /// Info stores the fraction scaled by 100 and truncated to int; for example, 0.5 becomes
        /// 50.
        /// </summary>
        public static Condition_DayRise CreateForAudience(float percentage)
        {
            return new Condition_DayRise()
            {
                changeType = new Param_AttendanceChange(percentage, true),
                Info = new ConditionFullfillInfo((int)(percentage * 100), null, null, null, null, GameEventActionType.ShowWatchStats)
            };
        }

        /// <summary>
        /// Default-Konstruktor
        /// </summary>
        public Condition_DayRise()
            : base(ConditionType.Rise_Fall)
        {
        }

        /// <summary>
        /// Erstellt eine Condition die ein Steigen beschreibt.
        /// </summary>
        /// <param name="parameters">Die übergebenen Parameter</param>
        public Condition_DayRise(string[] parameters)
            : base(parameters)
        {
        }

        /// <summary>
        /// A plain Condition_Rise does not satisfy this condition, even with an equal change type.
        /// The rise comparison is applied only after the type check passes.
        /// </summary>
        protected override bool CheckCondition(Condition condition)
        {
            return condition is Condition_DayRise && base.CheckCondition(condition);
        }

    }
}
