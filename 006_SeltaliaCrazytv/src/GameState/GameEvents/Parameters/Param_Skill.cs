/*
 * Skill condition storing one EmployeeAttribute as a byte, built from the enum, from a raw byte or
 * from a parsed token.
 */
namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    using System;

    [Serializable]
    public class Param_Skill : ConditionParameterOneValue
    {
        public Param_Skill(EmployeeAttribute skill) : base(ConditionParameterType.Skill, (byte)skill)
        {
        }
        public Param_Skill(byte skill) : base(ConditionParameterType.Skill, skill)
        {
        }

        public Param_Skill(string[] parameterInfo, ref int index)
            : base(ConditionParameterType.Skill, parameterInfo, ref index)
        {
        }

        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            // The token is consumed only when it names an employee attribute; otherwise index
            // returns to it.
            if (ConditionParser.TryParseEmployeeAttribute(parameterInfo[index++], out this.value))
                return true;
            --index;
            return false;
        }
    }
}
