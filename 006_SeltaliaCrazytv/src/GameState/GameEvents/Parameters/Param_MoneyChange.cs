/*
 * Money-change condition that adds only the money keyword to Param_Change parsing and keeps the
 * inherited crossing test unchanged.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    [Serializable]
    public class Param_MoneyChange : Param_Change
    {
        public Param_MoneyChange(int value) : base(ConditionParameterType.MoneyChange, value)
        {
        }

        public Param_MoneyChange(string[] parameterInfo, ref int nextParameterIndex)
            : base(ConditionParameterType.MoneyChange, parameterInfo, ref nextParameterIndex)
        {
        }

        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            // A keyword mismatch returns false before index is touched.
            if (parameterInfo[index] != "money") // is checked before, but get rid of errors!
                return false;
            index++;
            return base.TryParse(parameterInfo, ref index);
        }

        /// <summary>
        /// Adds nothing to the base test, which keeps per-station history for money values.
        /// </summary>
        public override bool Compare(Param_Change data, bool greaterOrEqual, object compareObject)
        {
            return base.Compare(data, greaterOrEqual, compareObject);
        }
    }
}
