/*
 * Skill-change condition: a Param_Change threshold for one employee attribute. Compare takes the
 * previous value from the Worker passed as compareObject instead of from stored history. The
 * crossing test therefore runs between that attribute's value and the new value carried in data.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    [Serializable]
    public class Param_SkillChange : Param_Change
    {
        private Param_Skill skill;

        public Param_SkillChange(EmployeeAttribute attribute) : this(attribute, EMPTY_NUMBER)
        {
        }

        public Param_SkillChange(EmployeeAttribute attribute, int value)
            : base(ConditionParameterType.SkillChange, value)
        {
            this.skill = new Param_Skill(attribute);
        }

        public Param_SkillChange(string[] parameterInfo, ref int nextParameterIndex)
            : base(ConditionParameterType.SkillChange, parameterInfo, ref nextParameterIndex)
        {
        }

        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            skill = new Param_Skill(parameterInfo, ref index);

            // With no token after the skill, the threshold becomes EMPTY_NUMBER and the assignment
            // expression makes the method return true; otherwise the base integer parse runs.
            return index == parameterInfo.Length ? (value = EMPTY_NUMBER) == EMPTY_NUMBER : base.TryParse(parameterInfo, ref index);
        }

        public override bool Compare(Param_Change data, bool greaterOrEqual, object compareObject)
        {
            Station station = GameEventManager.ServerInstance.LastSender;
            StationKeyCheck(station);
            // compareObject has to be a Worker. Its current attribute value overwrites the
            // station's stored value before the base test reads it.
            lastValue[station] = (int)(compareObject as Worker)[(EmployeeAttribute)skill.Value];
            return (skill.CompareWithGame((data as Param_SkillChange).skill) && base.Compare(data, greaterOrEqual, compareObject));
        }

        protected override void Serialization(BinaryWriter outStream)
        {
            // Base value first, then the skill; Deserialization reads in the same order.
            base.Serialization(outStream);
            Factory<Param_Skill>.Get().SerializeComplete(this.skill, outStream);
        }

        protected override void Deserialization(BinaryReader inStream)
        {
            base.Deserialization(inStream);
            this.skill = Factory<Param_Skill>.Get().Deserialize(inStream);
        }
    }
}
