/*
 * Matches sabotage events using one parameter object, either a Param_Custom carrying a byte or a
 * Param_Sabotage carrying a modifier. TryParse picks the form from table text. The constructors
 * build the in-game event together with a FocusRoom ConditionFullfillInfo that names the sabotage.
 * CheckCondition compares the pattern's parameter with the event's.
 */
using System;

using Seltalia.Crazytv.GameState.GameEvents.Parameters;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using System.IO;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    [Serializable()]
    public class Condition_Sabotage : Condition
    {
        ConditionParameterCollection param;

        public Condition_Sabotage(String[] parameters)
            : base(ConditionType.Sabotage, parameters)
        {
        }
        public Condition_Sabotage(Room room, Byte type, TechData.Modifier sabotageType)
            : this(room, type, sabotageType.ToString())
        {
        }
        /// <summary>
        /// The byte is wrapped in a Param_Custom, so it is compared against the custom bytes that
        /// the timer, done and defused keywords produce in TryParse.
        /// </summary>
        public Condition_Sabotage(Room room, Byte type, String sabotageName)
            : base(
            ConditionType.Sabotage,
            new ConditionFullfillInfo(null, room, null, null, null, sabotageName,
                GameEventActionType.FocusRoom))
        {
            this.param = new Param_Custom(type);
        }
        public Condition_Sabotage(Room room, TechData.Modifier sabotageType)
            : base(ConditionType.Sabotage, new ConditionFullfillInfo(null, room, null, null, null, sabotageType.ToString(),
                GameEventActionType.FocusRoom))
        {
            this.param = new Param_Sabotage(sabotageType);
        }

        /// <summary>
        /// CompareWithGame checks the ConditionParameterType of both parameters before it compares
        /// their values.
        /// </summary>
        protected override bool CheckCondition(Condition condition)
        {
            return param.CompareWithGame((condition as Condition_Sabotage).param);
        }

        /// <summary>
        /// Only parameters[0] is checked for the three keywords, so at least one parameter is
        /// expected. Any other first word is passed to Param_Sabotage starting at index 0. Parsing
        /// always reports success.
        /// </summary>
        protected override bool TryParse(string[] parameters)
        {
            if (parameters[0] == "timer")
            {
                param = new Param_Custom((byte)31);
            }
            else if (parameters[0] == "done")
            {
                param = new Param_Custom((byte)32);
            }
            else if (parameters[0] == "defused")
            {
                param = new Param_Custom((byte)33);
            }
            else
            {
                int index = 0;
                param = new Param_Sabotage(parameters, ref index);
            }
            return true;
        }
        /// <summary>
        /// Uses the factory for the declared abstract type, since the field may hold either
        /// concrete form.
        /// </summary>
        protected override void Serializing(BinaryWriter outStream)
        {
            Factory<ConditionParameterCollection>.Get().SerializeComplete(param, outStream);
        }

        protected override void Deserializing(BinaryReader inStream)
        {
            param = Factory<ConditionParameterCollection>.Get().Deserialize(inStream);
        }
    }
}
