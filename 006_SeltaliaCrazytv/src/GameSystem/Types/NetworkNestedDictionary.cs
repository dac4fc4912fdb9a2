/*
 * A two-level map in which an outer NetworkDictionary maps each outer key to an inner
 * NetworkDictionary. Outer keys are added explicitly. Inner entries are set through
 * AddOrChangeInnerData, which pushes a NetworkNestedDictionaryData event and then applies it
 * locally through NetClass_ApplyIncomingEvent, the same method that handles incoming events, so
 * local and remote changes follow one path. Reads go through the indexer and the Contains methods.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameSystem.Types
{
    [Serializable]
    public class NetworkNestedDictionary<TKeyOutside, TKeyInside, TValueInside> : NetworkEventSink<NetworkNestedDictionaryData<TKeyOutside, TKeyInside, TValueInside>>
    {
        /// <summary>
        /// NetworkNestedDictionarySerializer reads this field by name through reflection, so
        /// renaming it breaks saving and loading.
        /// </summary>
        protected readonly NetworkDictionary<TKeyOutside, NetworkDictionary<TKeyInside, TValueInside>> KeyKeyValue;

        /// <summary>
        /// Throws KeyNotFoundException when the outer key is missing.
        /// </summary>
        public NetworkDictionary<TKeyInside, TValueInside> this[TKeyOutside key]
        {
            get { return KeyKeyValue[key]; }
        }

        public static NetworkNestedDictionary<TKeyOutside, TKeyInside, TValueInside> _CreateDefaultNetworked(byte propertyIdx)
        {
            return new NetworkNestedDictionary<TKeyOutside, TKeyInside, TValueInside>() { networkId = propertyIdx };
        }

        public void Add(TKeyOutside key)
        {
            // Adding an outer key that already exists throws, as Dictionary.Add does.
            KeyKeyValue.Add(key, new NetworkDictionary<TKeyInside, TValueInside>());
        }

        public void Add(TKeyOutside key, NetworkDictionary<TKeyInside, TValueInside> value)
        {
            KeyKeyValue.Add(key, value);
        }

        /// <summary>
        /// The outer key must already exist. Otherwise applying the entry throws
        /// KeyNotFoundException after the event has already been pushed.
        /// </summary>
        public void AddOrChangeInnerData(TKeyOutside key, TKeyInside innerKey, TValueInside innerValue)
        {
            NetworkNestedDictionaryData<TKeyOutside, TKeyInside, TValueInside> entry = new NetworkNestedDictionaryData<TKeyOutside, TKeyInside, TValueInside>(key, innerKey, innerValue);
            NetClass_PushEvent(entry);
            NetClass_ApplyIncomingEvent(entry);
        }

        public bool ContainsOuterKey(TKeyOutside key)
        {
            return KeyKeyValue.ContainsKey(key);
        }

        public bool ContainsInnerKey(TKeyOutside outerKey, TKeyInside innerKey)
        {
            // Throws KeyNotFoundException when outerKey is absent, rather than returning false.
            return KeyKeyValue[outerKey].ContainsKey(innerKey);
        }

        protected override void NetClass_ApplyIncomingEvent(NetworkNestedDictionaryData<TKeyOutside, TKeyInside, TValueInside> entry)
        {
            // Sets the value when the inner key exists and adds it otherwise. For example,
            // applying (x, y, 5) and then (x, y, 7) leaves x mapped to {y:7}.
            if (KeyKeyValue[entry.Key].ContainsKey(entry.InnerKey))
                KeyKeyValue[entry.Key][entry.InnerKey] = entry.InnerValue;
            else
                KeyKeyValue[entry.Key].Add(entry.InnerKey, entry.InnerValue);
        }

        /// <summary>
        /// Each inner dictionary is cleared before the outer one.
        /// </summary>
        public void Clear()
        {
            foreach (TKeyOutside key in KeyKeyValue.Keys)
            {
                KeyKeyValue[key].Clear();
            }
            KeyKeyValue.Clear();
        }
    }
}
