/*
 * A dictionary that records each change as a network event. NetworkDictionary wraps a private
 * Dictionary, forwards reads to it, and pushes a DictionaryChangeEntry through NetClass_PushEvent
 * on each successful Add, indexer set and Remove, and on each Clear of a non-empty dictionary. A
 * full snapshot is sent as a Clear followed by one Add per entry. Incoming entries are replayed by
 * NetClass_ApplyIncomingEvent through the same public methods. The static constructor records,
 * once per closed generic type, whether the key or value type is a networked class that is not a
 * GameObject.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameSystem.Network;
using System.Reflection;

namespace Seltalia.Crazytv.GameSystem.Types
{
    [Serializable]
    public class NetworkDictionary<TKey, TValue> : NetworkEventSink<DictionaryChangeEntry<TKey,TValue>>, System.Collections.Generic.IDictionary<TKey, TValue>, IDisposable
    {
        /// <summary>
        /// Holds the actual entries. NetworkDictionarySerializer fills this field directly by
        /// reflection under the name dictionary, so renaming it breaks loading.
        /// </summary>
        private System.Collections.Generic.Dictionary<TKey, TValue> dictionary = new System.Collections.Generic.Dictionary<TKey, TValue>();

        /// <summary>
        /// Static fields in a generic class exist once per closed type, so
        /// NetworkDictionary&lt;int, string&gt; and NetworkDictionary&lt;int,
        /// NetworkPair&lt;int,int&gt;&gt; each have their own values.
        /// </summary>
        static Type keyType;
        static Type valueType;
        static bool keyIsNetworkedType;
        static bool valueIsNetworkedType;
        static bool hasNetworkedType;

        /// <summary>
        /// For NetworkDictionary&lt;int, NetworkPair&lt;int,int&gt;&gt;, keyIsNetworkedType is
        /// false because int is not a NetworkedClass. valueIsNetworkedType is true as long as
        /// GameObject is not among NetworkPair's bases, and hasNetworkedType is the OR of the two.
        /// </summary>
        static NetworkDictionary()
        {
            keyType = typeof(NetworkDictionary<TKey, TValue>).GetGenericArguments()[0];
            valueType = typeof(NetworkDictionary<TKey, TValue>).GetGenericArguments()[1];
            keyIsNetworkedType = NetworkTypeHelpers.IsNonGameObjectNetworkedObject(keyType);
            valueIsNetworkedType = NetworkTypeHelpers.IsNonGameObjectNetworkedObject(valueType);
            hasNetworkedType = keyIsNetworkedType || valueIsNetworkedType;
        }

        /// <summary>
        /// Disposing only empties the dictionary, pushing a Clear event if it held entries. The
        /// entries themselves are not disposed.
        /// </summary>
        public void Dispose()
        {
            Clear();
        }

        /// <summary>
        /// Disposes every key and every value whose declared type implements an interface named
        /// IDisposable, then empties the inner dictionary directly. Unlike Clear, this pushes no
        /// Clear event. A null value of a disposable type throws NullReferenceException.
        /// </summary>
        public void DisposeWithEntries()
        {
            bool k_disposable;
            bool v_disposable;
            k_disposable = false;
            v_disposable = false;
            if (keyType.GetInterface("IDisposable") != null)
                k_disposable = true;
            if (valueType.GetInterface("IDisposable") != null)
                v_disposable = true;
            if (k_disposable || v_disposable)
            {
                foreach (var kvp in dictionary)
                {
                    if (k_disposable) ((IDisposable)kvp.Key).Dispose();
                    if (v_disposable) ((IDisposable)kvp.Value).Dispose();
                }
            }

            dictionary.Clear();
        }

        /// <summary>
        /// Each entry goes through Add, so one Add event is pushed per entry. A duplicate key
        /// throws partway through, leaving the earlier entries added and their events pushed.
        /// </summary>
        public void AddAll(System.Collections.Generic.IDictionary<TKey, TValue> dictionary)
        {
            foreach (var entry in dictionary)
            {
                this.Add(entry);
            }
        }

        #region IDictionary<TKey,TValue> Members

        /// <summary>
        /// Dictionary.Add throws on a duplicate key before any event is pushed, so a failed Add
        /// leaves no event behind.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            dictionary.Add(key, value);
            NetClass_PushEvent(DictionaryChangeEntry<TKey, TValue>.GetAdd(key, value));
        }

        public bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }

        public bool ContainsValue(TValue value)
        {
            bool returnValue;

            returnValue = dictionary.ContainsValue(value);

            return returnValue;
        }

        public System.Collections.Generic.ICollection<TKey> Keys
        {
            get { return dictionary.Keys; }
        }

        /// <summary>
        /// An event is pushed only when the key was actually present.
        /// </summary>
        public bool Remove(TKey key)
        {
            if (dictionary.Remove(key))
            {
                NetClass_PushEvent(DictionaryChangeEntry<TKey, TValue>.GetRemove(key));
                return true;
            }
            return false;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return dictionary.TryGetValue(key, out value);
        }

        public System.Collections.Generic.ICollection<TValue> Values
        {
            get { return dictionary.Values; }
        }

        public TValue this[TKey key]
        {
            get
            {
                return dictionary[key];
            }
            // The setter pushes a Modify entry whether the key was new or already present. A new
            // key is added to the dictionary either way.
            set
            {
                dictionary[key] = value;
                NetClass_PushEvent(DictionaryChangeEntry<TKey, TValue>.GetModify(key, value));
            }
        }

        #endregion

        #region ICollection<KeyValuePair<TKey,TValue>> Members

        public void Add(System.Collections.Generic.KeyValuePair<TKey, TValue> item)
        {
            dictionary.Add(item.Key, item.Value);
            NetClass_PushEvent(DictionaryChangeEntry<TKey, TValue>.GetAdd(item.Key, item.Value));
        }

        public void Clear()
        {
            // An empty dictionary returns early, so repeated clears do not push repeated Clear
            // events.
            if (dictionary.Count == 0)
                return;
            dictionary.Clear();
            NetClass_PushEvent(DictionaryChangeEntry<TKey, TValue>.GetClear());
        }

        public bool Contains(System.Collections.Generic.KeyValuePair<TKey, TValue> item)
        {
            return ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>)dictionary).Contains(item);
        }

        public void CopyTo(System.Collections.Generic.KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>)dictionary).CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return dictionary.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Only the key of item is matched and the value is not compared, so any entry with that
        /// key is removed.
        /// </summary>
        public bool Remove(System.Collections.Generic.KeyValuePair<TKey, TValue> item)
        {
            if (dictionary.Remove(item.Key))
            {
                NetClass_PushEvent(DictionaryChangeEntry<TKey, TValue>.GetRemove(item.Key));
                return true;
            }
            return false;
        }

        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> Members

        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return dictionary.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return dictionary.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Replaces the contents: one Clear event if the dictionary had entries, then one Add event
        /// per entry of copy. A null copy leaves the dictionary empty. For example, setting {a:1}
        /// to {b:2, c:3} pushes Clear, Add(b,2) and Add(c,3).
        /// </summary>
        public void Set(System.Collections.Generic.IDictionary<TKey, TValue> copy)
        {
            Clear();
            if (copy == null)
                return;
            foreach (var entry in copy)
            {
                Add(entry.Key, entry.Value);
            }
        }

        /// <summary>
        /// Creates an empty dictionary whose networkId is the given property index.
        /// </summary>
        public static NetworkDictionary<TKey, TValue> _CreateDefaultNetworked(byte propertyIdx)
        {
            return new NetworkDictionary<TKey, TValue>() { networkId = propertyIdx };
        }

        /// <summary>
        /// Discards pending events and queues a complete snapshot for the base writer to send, so
        /// {a:1, b:2} becomes Clear, Add(a,1), Add(b,2). internalCall is set for the duration and
        /// reset after the base call returns.
        /// </summary>
        protected override void NetClass_SerializeComplete(BinaryWriter outStream)
        {
            internalCall = true;
            NetClass_ClearEvents();
            NetClass_PushEvent(DictionaryChangeEntry<TKey, TValue>.GetClear());
            foreach (var entry in dictionary)
            {
                NetClass_PushEvent(DictionaryChangeEntry<TKey, TValue>.GetAdd(entry.Key, entry.Value));
            }
            base.NetClass_SerializeComplete(outStream);
            internalCall = false;
        }

        /// <summary>
        /// Method codes: 1 adds, 0 removes, 3 sets through the indexer and 2 clears; any other code
        /// throws NotSupportedException. Replay uses the public methods, so each applied entry also
        /// passes through NetClass_PushEvent. An Add for a key that already exists throws, just as
        /// a local Add would.
        /// </summary>
        protected override void NetClass_ApplyIncomingEvent(DictionaryChangeEntry<TKey, TValue> entry)
        {
            if (entry.method == 1)
            {
                Add(entry.key, entry.value);
            }
            else if (entry.method == 0)
            {
                Remove(entry.key);
            }
            else if (entry.method == 3)
            {
                this[entry.key] = entry.value;
            }
            else if (entry.method == 2)
            {
                Clear();
            }
            else
            {
                throw new NotSupportedException();
            }
        }
    }
}
