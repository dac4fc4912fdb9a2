/*
 * Describes an advertisement condition made of a kind (match-first, watchers or blocks), a watcher
 * threshold, a block threshold and an audience set. An instance is built either by parsing
 * condition tokens or from an in-game Advertisement or AdvertisingContract. Compare then tests a
 * parsed condition against an instance built from game data. The type byte decides how strict that
 * test is. Serialization and Deserialization move the four fields through the stream in one fixed
 * order.
 */
namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    using System;
    using System.IO;
    using GameSystem.Network;
    using GameSystem.Network.Serializers;

    [Serializable]
    public class Param_Advertisement : ConditionParameterCollection
    {
        private int watcherAmount; // exakt viewers
        private int broadcastAmount; // blockzahl
        /// <summary>
        /// Audience requirement, checked last in Compare after the kind and both numeric thresholds
        /// agree.
        /// </summary>
        private Param_Audiences audiences;
        private const byte BLOCK_COUNT = 0;
        private const byte WATCHERS_COUNT = 1;

        public int WatcherAmount 
        {
            get
            {
                return this.watcherAmount;
            }
        }

        // type = 254: reserved for "firstMatch"
        private byte type = 254;

        /// <summary>
        /// C# runs field initializers before the base constructor, so any parsing the base
        /// constructor performs starts with type already at 254.
        /// </summary>
        public Param_Advertisement(string[] parameterInfo, ref int nextParameterIndex)
            : base(ConditionParameterType.Advertisement, parameterInfo, ref nextParameterIndex)
        {

        }

        /// <summary>
        /// Starts as a watchers ad (type 1) and switches to blocks (type 0) only when Broadcasts
        /// has a value. ViewersPerBreak wins when both viewer counts are set because it is assigned
        /// last: TotalViewers 9000 and ViewersPerBreak 300 leave watcherAmount at 300.
        /// </summary>
        public Param_Advertisement(Advertisement ad) : base(ConditionParameterType.Advertisement)
        {
            this.type = 1;
            if (ad.Broadcasts != null)
            {
                this.broadcastAmount = ad.Broadcasts.Value;
                this.type = 0;
            }
            if (ad.TotalViewers != null)
            {
                this.watcherAmount = ad.TotalViewers.Value;
            }
            if (ad.ViewersPerBreak != null)
            {
                this.watcherAmount = ad.ViewersPerBreak.Value;
            }
            this.audiences = new Param_Audiences(ad.TargetAudiences.ToArray());
        }

        /// <summary>
        /// Same mapping as the Advertisement constructor, except that the block count comes from
        /// the contract's RequiredBroadcasts while viewers and audiences come from its wrapped
        /// Advertisement.
        /// </summary>
        public Param_Advertisement(AdvertisingContract ad) : base(ConditionParameterType.Advertisement)
        {
            this.type = 1;
            if (ad.RequiredBroadcasts != null)
            {
                this.broadcastAmount = ad.RequiredBroadcasts.Value;
                this.type = 0;
            }
            if (ad.Advertisement.TotalViewers != null)
            {
                this.watcherAmount = ad.Advertisement.TotalViewers.Value;
            }
            if (ad.Advertisement.ViewersPerBreak != null)
            {
                this.watcherAmount = ad.Advertisement.ViewersPerBreak.Value;
            }
            this.audiences = new Param_Audiences(ad.Advertisement.TargetAudiences.ToArray());
        }


        /// <summary>
        /// Type 254 matches any advertisement without reading the other side. Otherwise the kinds
        /// must agree and both thresholds act as minimums: a condition of 500 watchers and 0 blocks
        /// matches a game ad with 800 watchers but not one with 400.
        /// </summary>
        protected override bool Compare(ConditionParameterCollection inGameData)
        {
            var o = inGameData as Param_Advertisement;
            return
                (
                    this.type == 254 || (//match first
                        this.type == o.type &&
                        this.watcherAmount <= o.watcherAmount &&
                        this.broadcastAmount <= o.broadcastAmount &&
                        this.audiences.CompareWithGame(o.audiences)
                        )
                    );
        }

        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            if (parameterInfo[index] != "advertisement") // is checked before, but get rid of errors!
                return false;

            index++;
            // With no token after the keyword, the condition stays match-first and gets the
            // Param_Audiences(false) marker, which accepts every game set except one starting with
            // 253.
            if (index == parameterInfo.Length)
            {
                this.audiences = new Param_Audiences(false);
                return true;
            }
            // A token other than blocks or watchers leaves type at 254 and is not consumed, so it
            // is read below as the start of the audience list.
            if (parameterInfo[index] == "blocks")
                this.type = 0;
            else if (parameterInfo[index] == "watchers")
                this.type = 1;

            if (this.type != 254)
            {
                // Both kinds read watcherAmount first, and blocks then also reads broadcastAmount;
                // tokens blocks, 1000, 3 give 1000 watchers and 3 blocks.
                index++;
                if (int.TryParse(parameterInfo[index], out this.watcherAmount))
                {
                    index++;
                }
                else
                    return false;

                if (this.type == 0)
                {
                    if (int.TryParse(parameterInfo[index], out this.broadcastAmount))
                    {
                        index++;
                    }
                    else
                        return false;
                }
            }

            // Audiences are parsed from wherever index now stands, and that parser leaves index on
            // the first token it cannot use.
            this.audiences = new Param_Audiences(parameterInfo, ref index);

            return true;
        }

        /// <summary>
        /// Field order here must match Deserialization exactly, since the stream carries only the
        /// values.
        /// </summary>
        protected override void Serialization(BinaryWriter outStream)
        {
            Factory<byte>.Get().SerializeComplete(this.type, outStream);
            Factory<int>.Get().SerializeComplete(this.watcherAmount, outStream);
            Factory<int>.Get().SerializeComplete(this.broadcastAmount, outStream);
            Factory<Param_Audiences>.Get().SerializeComplete(this.audiences, outStream);
        }

        protected override void Deserialization(BinaryReader inStream)
        {
            this.type = Factory<byte>.Get().Deserialize(inStream);
            this.watcherAmount = Factory<int>.Get().Deserialize(inStream);
            this.broadcastAmount = Factory<int>.Get().Deserialize(inStream);
            this.audiences = Factory<Param_Audiences>.Get().Deserialize(inStream);
        }
    }
}
