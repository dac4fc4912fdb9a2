/*
 * Tech condition storing one TechData.TechType as a byte, cast from game code or parsed by
 * ConditionParser.TryParseTech.
 */
namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    using System;

    [Serializable]
    public class Param_Tech : ConditionParameterOneValue
    {
        public Param_Tech(string[] parameterInfo, ref int nextParameterIndex)
            : base(ConditionParameterType.Tech, parameterInfo, ref nextParameterIndex)
        {
        }

        public Param_Tech(TechData.TechType type)
            : base(ConditionParameterType.Tech)
        {
            this.value = (byte)type;
        }

        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            // The token is consumed only on success; otherwise index is restored for the caller.
            if (ConditionParser.TryParseTech(parameterInfo[index++], out this.value))
                return true;
            --index;
            return false;
        }
    }
}
