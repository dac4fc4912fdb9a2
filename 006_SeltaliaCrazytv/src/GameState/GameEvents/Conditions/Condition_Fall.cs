/*
 * Defines a condition of type Rise_Fall that adds no state or parsing of its own and hands
 * matching to the two-argument Condition_Rise_Fall check with its flag set to false.
 */
using System;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    [Serializable()]
    public class Condition_Fall : Condition_Rise_Fall
    {
        public Condition_Fall(String[] parameters)
            : base(ConditionType.Rise_Fall, parameters)
        {
        }

        protected override bool CheckCondition(Condition condition)
        {
            return CheckCondition(condition, false);
        }
    }
}
