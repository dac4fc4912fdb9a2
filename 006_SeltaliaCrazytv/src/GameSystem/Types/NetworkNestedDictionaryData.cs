/*
 * Event payload for NetworkNestedDictionary. One change carries the outer key, the inner key and
 * the inner value, each held in its own NetworkVar field.
 */
using Seltalia.Crazytv.GameSystem.Network;
using System;

namespace Seltalia.Crazytv.GameSystem.Types
{
    [Serializable]
    public class NetworkNestedDictionaryData<TKeyOutside, TKeyInside, TValueInside> :  NetworkedClass
    {
        public readonly NetworkVar<TKeyOutside> Key;
        public readonly NetworkVar<TKeyInside> InnerKey;
        public readonly NetworkVar<TValueInside> InnerValue;

        public NetworkNestedDictionaryData() 
        {

        }

        public NetworkNestedDictionaryData(TKeyOutside key, TKeyInside innerKey, TValueInside value)
        {
            Init(key, innerKey, value);
        }

        /// <summary>
        /// Sets the three NetworkVars in order; the three-argument constructor calls this.
        /// </summary>
        public void Init(TKeyOutside key, TKeyInside innerKey, TValueInside value)
        {
            Key.Set(key);
            InnerKey.Set(innerKey);
            InnerValue.Set(value);   
        }
    }
}
