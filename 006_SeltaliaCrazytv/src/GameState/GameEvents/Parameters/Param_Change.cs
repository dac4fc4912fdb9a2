/*
 * Base for numeric change conditions: a threshold value plus, for each sending station, the last
 * game value seen. Compare fires only when the game value crosses the threshold between two calls.
 * It therefore relies on receiving each station's values one after another.
 */
namespace Seltalia.Crazytv.GameState.GameEvents.Parameters
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using GameSystem.Network;
    using GameSystem.Network.Serializers;

    [Serializable]
    public abstract class Param_Change : ConditionParameterCollection
    {
        /// <summary>
        /// Marks an unset threshold or an unseen station; a condition holding it as its threshold
        /// matches every value.
        /// </summary>
        public const int EMPTY_NUMBER = int.MinValue;

        protected int value;

        public int Value
        {
            get
            {
                return value;
            }
        }
        // function compare could be static (many players with different incomes)
        [Network(isNetworked = false)]
        protected readonly Dictionary<Station, int> lastValue = new Dictionary<Station, int>();

        protected Param_Change(ConditionParameterType type, int value) : base(type)
        {
            this.value = value;
        }

        protected Param_Change(ConditionParameterType type, string[] parameterInfo, ref int nextParameterIndex)
            : base(type, parameterInfo, ref nextParameterIndex)
        {
        }

        /// <summary>
        /// The single-argument entry point always uses the upward test with no compare object.
        /// </summary>
        protected override bool Compare(ConditionParameterCollection inGameData)
        {
            if (inGameData == null)
                return false; // this should never happen!

            // two comparison methods: 1 > 2 => first returns false (means do not fire)
            return this.Compare(inGameData as Param_Change, true, null);
        }

        /// <summary>
        /// Upward test: with threshold 100 and last value 80, a new value of 120 fires, but a
        /// following 130 does not, because last is now 120. Downward test: with threshold 50 and
        /// last 60, a new value of 40 fires. The first value seen from a station fires if it is
        /// already on the tested side. The new value is stored afterwards either way.
        /// </summary>
        public virtual bool Compare(Param_Change data, bool greaterOrEqual, object compareObject)
        {
            if (value == EMPTY_NUMBER)
            {
                return true;
            }

            // The station comes from the server's last sender, so each station keeps its own
            // history in lastValue.
            Station station = GameEventManager.ServerInstance.LastSender;
            StationKeyCheck(station);

            var result = greaterOrEqual ?
                (((data.value >= lastValue[station] && lastValue[station] < value)||lastValue[station] == EMPTY_NUMBER) && !(data.value < value)) :
                (((data.value < lastValue[station] && lastValue[station] >= value) || lastValue[station] == EMPTY_NUMBER) && (data.value < value));
            lastValue[station] = data.value;

            return result;
        }

        /// <summary>
        /// Seeds an unseen station with EMPTY_NUMBER, so the next Compare treats that station's
        /// value as the first one seen.
        /// </summary>
        protected void StationKeyCheck(Station key)
        {
            // if the peer left, lastValue[key] will not release the key, but the key should stay free for a peer joining
            if (!lastValue.ContainsKey(key))
                lastValue.Add(key, EMPTY_NUMBER);
        }

        /// <summary>
        /// On failure index is moved back, so the token is left for the caller.
        /// </summary>
        protected override bool TryParse(string[] parameterInfo, ref int index)
        {
            if (int.TryParse(parameterInfo[index++], out value))
                return true;
            --index;
            return false;
        }

        /// <summary>
        /// Only the threshold is written; lastValue stays local to this instance.
        /// </summary>
        protected override void Serialization(BinaryWriter outStream)
        {
            Factory<int>.Get().SerializeComplete(this.value, outStream);
        }

        protected override void Deserialization(BinaryReader inStream)
        {
            this.value = Factory<int>.Get().Deserialize(inStream);
        }
    }
}
