/*
 * Matches research events by technology and level. Table text is parsed into a Param_Tech plus an
 * optional level. Game code builds the event with the room/tech/level constructor, which also
 * fills the ConditionFullfillInfo with a FocusRoom action. CheckCondition treats two reserved
 * level bytes specially, and the technology and level are serialized in that order.
 */
using System;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using System.IO;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    [Serializable()]
    public class Condition_Research : Condition
    {
        /// <summary>
        /// A pattern of 255 matches only an event that is also at MAX_LEVEL. A pattern of MAX_LEVEL
        /// - 1 (254) matches any level.
        /// </summary>
        public const Byte MAX_LEVEL = 255;
        Param_Tech tech;
        byte techLevel;

        public Condition_Research(String[] parameters)
            : base(ConditionType.Research, parameters)
        {
        }
        public Condition_Research(Room room, TechData.TechType tech, byte techLevel)
            : base(ConditionType.Research, new ConditionFullfillInfo(techLevel, room, null, null, null, tech.ToString(), GameEventActionType.FocusRoom))
        {
            this.tech = new Param_Tech(tech);
            this.techLevel = techLevel;
        }

        protected override bool CheckCondition(Condition condition)
        {
            Condition_Research cond = condition as Condition_Research;
            // A "max" pattern fails unless the event level is also MAX_LEVEL. For example, pattern
            // 255 against event 3 returns false here.
            if (techLevel == MAX_LEVEL && cond.techLevel != MAX_LEVEL)
            {
                return false;
            }
            // Pattern 254 skips the level test, so it matches events at 1 or 7 alike. Any other
            // pattern needs equal levels. In every case the technology must also match through
            // Param_Tech.CompareWithGame.
            return (techLevel == (MAX_LEVEL - 1) || techLevel == cond.techLevel) && tech.CompareWithGame(cond.tech);
        }

        /// <summary>
        /// Param_Tech reads parameters from index 0 and moves index past what it consumed, and
        /// whatever follows is the level. A tech alone gives 254 (any level), a tech followed by
        /// "3" gives 3, and a tech followed by "max" gives 255. A non-byte word other than "max"
        /// fails.
        /// </summary>
        protected override bool TryParse(string[] parameters)
        {
            int index = 0;
            tech = new Param_Tech(parameters, ref index);
            if (index == parameters.Length)
            {
                techLevel = (MAX_LEVEL - 1);
                return true;
            }
            if (Byte.TryParse(parameters[index], out techLevel))
            {
                return true;
            }
            if (parameters[index] == "max")
            {
                techLevel = MAX_LEVEL;
                return true;
            }
            return false;
        }


        protected override void Serializing(BinaryWriter outStream)
        {
            Factory<Param_Tech>.Get().SerializeComplete(tech, outStream);
            Factory<Byte>.Get().SerializeComplete(techLevel, outStream);
        }

        protected override void Deserializing(BinaryReader inStream)
        {
            tech = Factory<Param_Tech>.Get().Deserialize(inStream);
            techLevel = Factory<Byte>.Get().Deserialize(inStream);
        }
    }
}
