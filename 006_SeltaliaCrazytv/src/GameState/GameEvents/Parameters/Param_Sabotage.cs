/*
 * Sabotage condition storing one TechData.Modifier as a byte, either cast directly by game code or
 * parsed from a token by ConditionParser.TryParseSabotage.
 */
namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    using System;

    [Serializable]
    public class Param_Sabotage : ConditionParameterOneValue
    {
        public Param_Sabotage(string[] parameterInfo, ref int nextParameterIndex)
            : base(ConditionParameterType.Sabotage, parameterInfo, ref nextParameterIndex)
        {
        }

        public Param_Sabotage(TechData.Modifier type)
            : base(ConditionParameterType.Sabotage)
        {
            this.value = (byte)type;
        }

        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            // The token is consumed only on success; otherwise index is stepped back so the caller
            // sees it again.
            if (ConditionParser.TryParseSabotage(parameterInfo[index++], out this.value))
                return true;
            --index;
            return false;
        }
    }
}
