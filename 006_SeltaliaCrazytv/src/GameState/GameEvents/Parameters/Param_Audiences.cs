/*
 * Holds up to eight audience category bytes packed into one PackedBytes64. When fewer than eight
 * are present the list ends with 255. The bool constructor instead builds one of two single-marker
 * forms, 253 or 254. Compare checks a condition's set against a game set, and these same bytes are
 * what Serialization sends.
 */
namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using GameSystem.Network;
    using GameSystem.Network.Serializers;
    using Seltalia.Util.Collections;

    [Serializable]
    public class Param_Audiences : ConditionParameterCollection
    {
        private PackedBytes64 audiences;

        public Param_Audiences(params AudienceCategory[] audienceCategories)
            : base(ConditionParameterType.Audiences)
        {
            // Three categories give a four-byte array [c0, c1, c2, 255]; exactly eight fill the
            // array with no terminator.
            var bytes = new byte[audienceCategories.Length == 8 ? 8 : audienceCategories.Length + 1];
            int i = 0;
            for (; i < audienceCategories.Length; i++)
                bytes[i] = (byte)audienceCategories[i];
            if (i < 8)
                bytes[i] = 255; // EOL character
            this.audiences = new PackedBytes64(bytes);
        }

        public Param_Audiences(bool isAllNotAny) : base(ConditionParameterType.Audiences)
        {
            // true stores 253 and false stores 254, each followed by the 255 terminator.
            if (isAllNotAny)
                this.audiences = new PackedBytes64((byte)253, (byte)255);
            else
                this.audiences = new PackedBytes64((byte)254, (byte)255);
        }

        public Param_Audiences(string[] parameters, ref int nextParameterIndex)
            : base(ConditionParameterType.Audiences, parameters, ref nextParameterIndex)
        {

        }

        /// <summary>
        /// The condition's first byte decides the test. A 254 accepts any game set whose first byte
        /// is not 253. A 253, or an empty list starting with 255, accepts only a game set starting
        /// with 253 or 255. A real list needs every listed category somewhere in the game bytes:
        /// condition [2, 5, 255] matches game [5, 2, 7, 255], but [2, 9, 255] fails on 9.
        /// </summary>
        protected override bool Compare(ConditionParameterCollection inGameData)
        {
            var a = this.audiences.GetBytes();
            var b = (inGameData as Param_Audiences).audiences.GetBytes();
            if (a[0] == 254 && b[0] != 253)
            {
                return true;
            }
            if (a[0] == 253 || a[0] == 255)
                return (b[0] == 253 || b[0] == 255);
            bool foundMatch = false;
            for (int i = 0; i < 8; i++)
            {
                if (a[i] == 255)
                    break;
                if (Array.IndexOf<byte>(b, a[i]) >= 0)
                    foundMatch = true;
                else
                    return false;
            }

            return foundMatch;
        }

        /// <summary>
        /// Consumes consecutive audience tokens. The first token that fails is handed back by
        /// stepping index back, and reaching the end of the array also stops the loop. An input
        /// with no audience tokens yields the list [255].
        /// </summary>
        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            bool success = true;
            var list = new List<byte>();
            while (success)
            {
                byte audience;
                success = ConditionParser.TryParseAudienceCategory(parameterInfo[index++], out audience);
                if (success)
                    list.Add(audience);
                else
                    index--;
                success = success && index < parameterInfo.Length;
            }

            if (list.Count < 8)
                list.Add((byte)255); // EOL character

            this.audiences = new PackedBytes64(list.ToArray());
            return true;
        }

        protected override void Serialization(BinaryWriter outStream)
        {
            Factory<PackedBytes64>.Get().SerializeComplete(this.audiences, outStream);
        }

        protected override void Deserialization(BinaryReader inStream)
        {
            this.audiences = Factory<PackedBytes64>.Get().Deserialize(inStream);
        }
    }
}
