/*
 * Image-change condition for one target audience. TryParse reads the image keyword, then an
 * audience, then love, hate or a number. Compare adds an audience check and a love/hate rule on
 * top of the Param_Change crossing test. After each test the station's stored value is reset, so
 * no history carries over between calls.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    [Serializable]
    public class Param_ImageChange : Param_Change
    {
        /// <summary>
        /// LOVE and HATE sit at the extremes of int; HATE equals int.MinValue + 1, so it stays
        /// distinct from EMPTY_NUMBER.
        /// </summary>
        public const int LOVE = int.MaxValue;
        public const int HATE = -int.MaxValue;

        private Param_TargetAudience audience;

        public Param_ImageChange(AudienceCategory audience, int value)
            : base(ConditionParameterType.ImageChange, value)
        {
            this.audience = new Param_TargetAudience(audience);
        }

        public Param_ImageChange(string[] parameterInfo, ref int nextParameterIndex)
            : base(ConditionParameterType.ImageChange, parameterInfo, ref nextParameterIndex)
        {
        }

        protected override bool Compare(ConditionParameterCollection inGameData)
        {
            // The base call routes back into the three-argument override below, which checks the
            // audience again.
            return audience.CompareWithGame((inGameData as Param_ImageChange).audience) && base.Compare(inGameData);
        }

        public override bool Compare(Param_Change data, bool greaterOrEqual, object compareObject)
        {
            if (!audience.CompareWithGame((data as Param_ImageChange).audience))
                return false;

            // special case: love and hate only match a condition that asks for them explicitly
            if ((value != LOVE && data.Value == LOVE) || (value != HATE && data.Value == HATE))
                return false;

            // lastValue is reset to EMPTY_NUMBER after every call, so the base test always sees a
            // first observation. Upward it reduces to data.Value >= value, and downward to
            // data.Value < value.
            bool notlast = base.Compare(data, greaterOrEqual, compareObject);

            lastValue[GameEventManager.ServerInstance.LastSender] = EMPTY_NUMBER;

            return notlast;
        }

        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            if (parameterInfo[index] != "image") // is checked before, but get rid of errors!
                return false;
            index++;

            audience = new Param_TargetAudience(parameterInfo, ref index);

            // love and hate replace the number; any other token goes to the integer parse, whose
            // result is not checked.
            if (parameterInfo[index] == "love")
            {
                value = LOVE;
                index++;
            }
            else if (parameterInfo[index] == "hate")
            {
                value = HATE;
                index++;
            }
            else
                base.TryParse(parameterInfo, ref index);

            return true;
        }

        /// <summary>
        /// Audience first, then the base value; Deserialization mirrors this order.
        /// </summary>
        protected override void Serialization(BinaryWriter outStream)
        {
            Factory<Param_TargetAudience>.Get().SerializeComplete(this.audience, outStream);
            base.Serialization(outStream);
        }

        protected override void Deserialization(BinaryReader inStream)
        {
            this.audience = Factory<Param_TargetAudience>.Get().Deserialize(inStream);
            base.Deserialization(inStream);
        }
    }
}
