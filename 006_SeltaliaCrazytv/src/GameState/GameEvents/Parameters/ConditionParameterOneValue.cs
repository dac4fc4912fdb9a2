/*
 * Base for condition parameters made of a single byte; it compares and serializes that byte for
 * its subclasses.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    [Serializable()]
    public abstract class ConditionParameterOneValue : ConditionParameterCollection
    {
        /// <summary>
        /// The byte compared against the in-game value; in a pattern, 254 acts as a wildcard in
        /// Compare.
        /// </summary>
        protected byte value;


        public byte Value
        {
            get { return value; }
        }
        public ConditionParameterOneValue(ConditionParameterType type)
            : base(type)
        {

        }
        public ConditionParameterOneValue(ConditionParameterType type, byte value)
            : base(type)
        {
            this.value = value;
        }
        /// <summary>
        /// The value is left to the subclass TryParse, which the base constructor calls.
        /// </summary>
        public ConditionParameterOneValue(ConditionParameterType type, String[] parameterInfo, ref int index)
            : base(type, parameterInfo, ref index)
        {
        }
        protected override bool Compare(ConditionParameterCollection inGameData)
        {
            // CompareWithGame has already checked equal parameter types before this cast. A
            // pattern of 254 matches any value, such as event values 0 or 31; other patterns need
            // the exact byte.
            return value == 254 || value == (inGameData as ConditionParameterOneValue).value;
        }

        protected override void Serialization(BinaryWriter outStream)
        {
            Factory<byte>.Get().SerializeComplete(value, outStream);
        }

        protected override void Deserialization(BinaryReader inStream)
        {
            value = Factory<byte>.Get().Deserialize(inStream);
        }
    }
}
