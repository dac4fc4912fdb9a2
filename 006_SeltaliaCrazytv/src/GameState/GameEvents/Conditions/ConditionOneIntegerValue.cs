/*
 * Base for conditions defined by one integer amount, parsed from at most one word and serialized
 * as that single int.
 */
using System.IO;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    [System.SerializableAttribute()]
    public abstract class ConditionOneIntegerValue : Condition
    {
        protected const int ANY = int.MaxValue;

        protected int amount;

        protected ConditionOneIntegerValue(ConditionType type, string[] parameters) : base(type, parameters)
        {
        }

        protected ConditionOneIntegerValue(ConditionType type, ConditionFullfillInfo info, int amount) : base(type, info)
        {
            this.amount = amount;
        }

        /// <summary>
        /// Matches when no amount was given or when this amount is at most the other's: an amount
        /// of 3 matches 3 or 5, but not 2.
        /// </summary>
        protected override bool CheckCondition(Condition condition)
        {
            return amount == ANY || amount <= (condition as ConditionOneIntegerValue).amount;
        }

        /// <summary>
        /// No word gives ANY, one word must parse as an int, and two or more words fail.
        /// </summary>
        protected override bool TryParse(string[] parameters)
        {
            if (parameters.Length > 1)
            {
                return false;
            }

            if (parameters.Length == 0)
            {
                amount = ANY;
                return true;
            }

            return int.TryParse(parameters[0], out amount);
        }

        protected override void Serializing(BinaryWriter outStream)
        {
            Factory<int>.Get().SerializeComplete(amount, outStream);
        }

        protected override void Deserializing(BinaryReader inStream)
        {
            amount = Factory<int>.Get().Deserialize(inStream);
        }
    }
}
