/*
 * Target-audience condition storing a single AudienceCategory as a byte, built from the enum or
 * from one parsed token.
 */
namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    using System;

    [Serializable]
    public class Param_TargetAudience : ConditionParameterOneValue
    {
        public Param_TargetAudience(AudienceCategory category) : base(ConditionParameterType.TargetAudience, (byte)category)
        {
        }

        public Param_TargetAudience(string[] parameterInfo, ref int index)
            : base(ConditionParameterType.TargetAudience, parameterInfo, ref index)
        {
        }

        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            // The token is consumed only when ConditionParser accepts it; otherwise index is
            // stepped back.
            if (ConditionParser.TryParseAudienceCategory(parameterInfo[index++], out this.value))
                return true;
            --index;
            return false;
        }
    }
}
