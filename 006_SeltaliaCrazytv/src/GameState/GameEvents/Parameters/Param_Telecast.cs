/*
 * Telecast condition made of a category, genre, quality and audience set. Game code builds one
 * from a Telecast, and conditions come from tokens. Compare treats 254 in category or genre as a
 * wildcard and quality as a minimum, except that the MAX marker needs MAX on the other side.
 * Finally it defers to Param_Audiences.
 */
namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    using System;
    using System.IO;
    using GameSystem.Network;
    using GameSystem.Network.Serializers;

    [Serializable]
    public class Param_Telecast : ConditionParameterCollection
    {
        /// <summary>
        /// Quality marker for the top rating; it is only matched by the same marker on the other
        /// side.
        /// </summary>
        private const byte MAX = 244;

        private byte category;
        private byte genre;
        private byte quality;
        private Param_Audiences audiences;

        public byte Category
        {
            get
            {
                return category;
            }
        }

        public byte Genre
        {
            get
            {
                return genre;
            }
        }

        public byte Quality
        {
            get
            {
                return quality;
            }
        }


        public Param_Telecast(string[] parameterInfo, ref int index)
            : base(ConditionParameterType.Telecast, parameterInfo, ref index)
        {
        }

        public Param_Telecast(Telecast telecast, bool maxRating)
            : base(ConditionParameterType.Telecast)
        {
            category = (byte)telecast.TopLevelCategory;
            // maxRating forces the MAX marker instead of the telecast's own rating.
            quality = maxRating ? MAX : (byte)telecast.Rating.Value;
            // Only movies, series and shows set a genre; other categories leave it at the default
            // 0.
            switch (telecast.TopLevelCategory)
            {
                case TelecastType.Movie:
                    genre = (byte)(telecast as Movie).Genre;
                    break;
                case TelecastType.Series:
                    genre = (byte)(telecast as Series).Genre;
                    break;
                case TelecastType.Show:
                    genre = (byte)(telecast as Show).Genre;
                    break;
            }

            // if it is for the News watchers, but as target audience got GENERIC (ALL), it has to be NONE
            if (telecast.TopLevelCategory == TelecastType.News && telecast.TargetAudiences.Count == 8)
                this.audiences = new Param_Audiences(false);
            else
                this.audiences = new Param_Audiences(telecast.TargetAudiences.ToArray());
        }

        protected override bool Compare(ConditionParameterCollection inGameData)
        {
            var other = inGameData as Param_Telecast;
            // Condition quality 50 matches game quality 70 but not game MAX; condition MAX matches
            // only game MAX.
            var share = (this.category == 254 || this.category == other.category)
                        && (this.genre == 254 || this.genre == other.genre)
                        && ((other.quality != MAX && this.quality <= other.quality) || (other.quality == MAX && this.quality == MAX));

            if (!share)
                return false;

            return this.audiences.CompareWithGame(other.audiences);
        }

        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            // The first token yields both category and genre; if it fails, index is not moved.
            bool success = ConditionParser.TryParseTelecast(parameterInfo[index], out this.category, out this.genre);
            if (!success)
                return false;

            ++index;
            success = index < parameterInfo.Length;
            if (success)
            {
                int parsedInt;
                // A number or max sets quality. Any other token is stepped back, so the increment
                // below leaves index on it, with quality 0. The byte cast keeps only the low eight
                // bits, so 300 becomes 44.
                success = int.TryParse(parameterInfo[index], out parsedInt);
                if (success)
                    this.quality = (byte)parsedInt;
                else if (parameterInfo[index] == "max")
                    this.quality = MAX;
                else
                {
                    --index;
                    this.quality = 0;
                }
                ++index;

                // Audiences are parsed only when the next token contains audience. Otherwise the
                // 254 marker is used, which accepts any game set not starting with 253.
                if (index < parameterInfo.Length && parameterInfo[index].Contains("audience"))
                    this.audiences = new Param_Audiences(parameterInfo, ref index);
                else
                    this.audiences = new Param_Audiences(false);
            }
            else
            {
                this.quality = 0;
                this.audiences = new Param_Audiences(false);
            }

            return true;
        }

        /// <summary>
        /// Writes category, genre and audiences in that order; Deserialization must read the same
        /// sequence.
        /// </summary>
        protected override void Serialization(BinaryWriter outStream)
        {
            Factory<byte>.Get().SerializeComplete(this.category, outStream);
            Factory<byte>.Get().SerializeComplete(this.genre, outStream);
            Factory<Param_Audiences>.Get().SerializeComplete(this.audiences, outStream);
        }

        protected override void Deserialization(BinaryReader inStream)
        {
            this.category = Factory<byte>.Get().Deserialize(inStream);
            this.genre = Factory<byte>.Get().Deserialize(inStream);
            this.audiences = Factory<Param_Audiences>.Get().Deserialize(inStream);
        }
    }
}
