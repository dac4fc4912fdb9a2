/*
 * Base for conditions defined by one custom byte parameter. Subclasses decide through
 * IsValidParameter which byte values are allowed. Parsing builds the parameter from the script
 * words, matching compares it with the other condition's parameter, and serialization writes only
 * that parameter.
 */
using System.IO;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    [System.SerializableAttribute()]
    public abstract class ConditionOneCustomParam : Condition
    {
        protected Param_Custom param;

        public ConditionOneCustomParam(ConditionType type, ConditionFullfillInfo info) : base(type, info)
        {
        }

        public ConditionOneCustomParam(ConditionType type, ConditionFullfillInfo info, byte parameter) : base(type, info)
        {
            param = new Param_Custom(parameter);
        }

        public ConditionOneCustomParam(ConditionType type, string[] parameters) : base(type, parameters)
        {
        }

        protected abstract bool IsValidParameter(byte parameter);

        /// <summary>
        /// The other condition must also be a ConditionOneCustomParam; the comparison itself is
        /// left to Param_Custom.CompareWithGame.
        /// </summary>
        protected override bool CheckCondition(Condition condition)
        {
            return param.CompareWithGame((condition as ConditionOneCustomParam).param);
        }

        protected override bool TryParse(string[] parameters)
        {
            int index = 0;
            return TryParseOneParam(parameters, ref index);
        }

        /// <summary>
        /// Takes the word position by reference so a subclass can read this parameter from a
        /// position other than the first; the parse succeeds only if the subclass accepts the
        /// resulting byte.
        /// </summary>
        protected bool TryParseOneParam(string[] parameters, ref int index)
        {
            param = new Param_Custom(parameters, ref index);

            return IsValidParameter(param.Value);
        }

        protected override void Serializing(BinaryWriter outStream)
        {
            Factory<Param_Custom>.Get().SerializeComplete(param, outStream);
        }

        protected override void Deserializing(BinaryReader inStream)
        {
            param = Factory<Param_Custom>.Get().Deserialize(inStream);
        }
    }
}
