/*
 * Provides a list whose changes are recorded as ListChangeEntry events for network replication,
 * plus a GameObject version that raises added and removed events. NetworkList wraps a plain
 * List<T> and pushes an event after each effective add, remove, indexed set, indexed removal or
 * clear. A full serialization replaces queued events with one clear followed by one add per item,
 * and incoming events are replayed through the same mutators. GameObjectList adds a name and
 * parent id, and queues its notifications while events are suspended, then delivers them in
 * NetClass_RaisePendingEvents.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Seltalia.Serialization;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameSystem.Types
{
    [Serializable]
    public class NetworkList<T> : NetworkEventSink<ListChangeEntry<T>>, IList<T>
    {
        readonly List<T> list = new List<T>();
        private Type boundType;
        private bool isNetworkedType;

        public NetworkList()
        {
            // Reads T back by reflection from the closed generic type, which gives the same Type
            // as typeof(T).
            this.boundType = typeof(NetworkList<T>).GetGenericArguments()[0];
            this.isNetworkedType = NetworkTypeHelpers.IsNonGameObjectNetworkedObject(boundType);
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<T> AsReadOnly()
        {
            return list.AsReadOnly();
        }
        public T[] ToArray()
        {
            return list.ToArray();
        }
        public int BinarySearch(T item, IComparer<T> comparer)
        {
            return list.BinarySearch(item, comparer);
        }
        /// <summary>
        /// Count is read on every pass, so items that the action appends are visited as well.
        /// </summary>
        public void ForEach(Action<T> action)
        {
            for (int i = 0; i < Count; i++)
            {
                action(this[i]);
            }
        }
        public int IndexOf(T item)
        {
            return list.IndexOf(item);
        }
        /// <summary>
        /// Positional insertion is not supported at this level; calling it always throws
        /// NotSupportedException.
        /// </summary>
        public virtual void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }
        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
            // The event carries only the index, so a receiver must hold the same order for the
            // removal to hit the same element.
            this.NetClass_PushEvent(ListChangeEntry<T>.GetRemoveAt(index));
        }
        public T this[int index]
        {
            get
            {
                return list[index];
            }
            set
            {
                list[index] = value;
                this.NetClass_PushEvent(ListChangeEntry<T>.GetSetAt(index, value));
            }
        }
        public virtual void AddRange(IEnumerable<T> collection)
        {
            foreach (T item in collection)
                Add(item);
        }
        /// <summary>
        /// Every append goes through _ServerAdd, so a subclass hook there sees both local adds and
        /// adds replayed from the network.
        /// </summary>
        public virtual void Add(T item)
        {
            _ServerAdd(item);
        }
        
        protected virtual void _ServerAdd(T item)
        {
            list.Add(item);
            this.NetClass_PushEvent(ListChangeEntry<T>.GetAdd(item));
        }

        public void Clear()
        {
            // Clearing an already empty list pushes no event.
            if(list.Count == 0) return;
            list.Clear();
            this.NetClass_PushEvent(ListChangeEntry<T>.GetClear());
        }
        public bool Contains(T item)
        {
            return list.Contains(item);
        }
        public void CopyTo(T[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }
        public int Count
        {
            get
            {
                return list.Count;
            }
        }
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
        public virtual bool Remove(T item)
        {
            // Only a removal that found the item is replicated. When equal items are duplicated,
            // only the first is removed; a missing item changes nothing and returns false.
            if (list.Remove(item))
            {
                this.NetClass_PushEvent(ListChangeEntry<T>.GetRemove(item));
                return true;
            }
            else
                return false;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)list).GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)list).GetEnumerator();
        }

        /// <summary>
        /// Contents are rebuilt through Clear and Add, so replication sees one clear plus one add
        /// per item. A null copy simply leaves the list empty.
        /// </summary>
        public void Set(IList<T> copy)
        {
            Clear();
            if (copy == null) return;
            foreach (T item in copy)
                Add(item);
        }

        public static NetworkList<T> _CreateDefaultNetworked(byte propertyIdx)
        {
            NetworkList<T> list = new NetworkList<T>();
            list.networkId = propertyIdx;
            return list;
        }

        /// <summary>
        /// For a full snapshot, pending incremental events are dropped and replaced by a clear plus
        /// one add per current item, in list order. A receiver replaying them ends up with the same
        /// contents whatever it held before.
        /// </summary>
        protected override void NetClass_SerializeComplete(BinaryWriter outStream)
        {
            this.NetClass_ClearEvents();
            this.NetClass_PushEvent(ListChangeEntry<T>.GetClear());
            foreach (T item in this.list)
                this.NetClass_PushEvent(ListChangeEntry<T>.GetAdd(item));
            base.NetClass_SerializeComplete(outStream);
        }

        protected override void NetClass_ApplyIncomingEvent(ListChangeEntry<T> entry)
        {
            switch (entry.GetMethod())
            {
                case ListChangeEntry<T>.Method.METHOD_ADD:
                    {
                        // An ADD entry with an index is applied as an assignment to that slot, not
                        // an insertion. Without an index it appends. Any unknown method throws
                        // NotSupportedException.
                        if (entry.IsByIndex())
                            this[entry.index] = entry.entry;
                        else
                            _ServerAdd(entry.entry);
                        break;
                    }
                case ListChangeEntry<T>.Method.METHOD_REMOVE:
                    {
                        if (entry.IsByIndex())
                            RemoveAt(entry.index);
                        else
                            Remove(entry.entry);
                        break;
                    }
                case ListChangeEntry<T>.Method.METHOD_CLEAR:
                    {
                        Clear();
                        break;
                    }
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Returns the internal list itself rather than a copy, so changes made through the result
        /// push no events.
        /// </summary>
        public static explicit operator List<T>(NetworkList<T> list)
        {
            return list.list;
        }
    }

    /// <summary>
    /// T is restricted to GameObject so items can be mapped to and from object ids and checked by
    /// type in AddGameObject and RemoveGameObject.
    /// </summary>
    [Serializable]
    public class GameObjectList<T> : NetworkList<T>, IGameObjectContainer, IPreCheck
        where T : GameObject
    {
        protected bool isNetworkedType;
        protected Type boundType;

        protected GameObjectList()
        {
            // boundType is T, read from NetworkVar<T>; isNetworkedType is true when T derives from
            // NetworkedClass. Both are separate from the private base fields of the same names.
            boundType = typeof(NetworkVar<T>).GetGenericArguments()[0];
            isNetworkedType = boundType.IsSubclassOf(typeof(NetworkedClass));
        }

        public override void OnPreDeserialization(SerializationContext context)
        {
            // pendingEvents is not serialized, so it is recreated here before deserialization
            // instead of relying on its field initializer.
            pendingEvents = new Queue<KeyValuePair<bool, T>>();
            base.OnPreDeserialization(context);
        }

        protected readonly NetworkVar<string> name;
        protected readonly NetworkVar<int> parentId;

        public static GameObjectList<T> CreateNonNetworked() { return new GameObjectList<T>(); }
        public static GameObjectList<T> CreateNonNetworked(string nName, int parentId) { GameObjectList<T> retVal = new GameObjectList<T>(); retVal.Initialize(nName, parentId); return retVal; }
        public void Initialize(string nName, int parentId)
        {
            Name = nName;
            ParentId = parentId;
        }

        public string Name { get { return name; } set { name.Set(value); } }
        public int ParentId { get { return parentId; } set { parentId.Set(value); } }
        /// <summary>
        /// Identifies this container for drag and drop by the parent id and list name together.
        /// </summary>
        public DragDropId CollectionId { get { return new DragDropId(ParentId, Name); } }

        public EventHandler<GameObjectEventArgs> gameObjectAdded;
        public EventHandler<GameObjectEventArgs> gameObjectRemoved;

        protected override void _ServerAdd(T item)
        {
            // The added event fires for local appends and for replayed network appends alike,
            // since both pass through _ServerAdd.
            base._ServerAdd(item);
            OnGameObjectAdded(item);
        }

        public override void Insert(int index, T item)
        {
            base.Insert(index, item);
            OnGameObjectAdded(item);
        }
        public override bool Remove(T item)
        {
            // The removed event fires only when an item was actually removed.
            bool retval = base.Remove(item);
            if (retval)
                OnGameObjectRemoved(item);
            return retval;
        }

        [NonSerialized]
        Queue<KeyValuePair<bool, T>> pendingEvents = new Queue<KeyValuePair<bool,T>>();

        /// <summary>
        /// Delivers queued notifications in arrival order, after the base class raises its own
        /// pending events. A key of true marks an add and false a removal.
        /// </summary>
        public override void NetClass_RaisePendingEvents()
        {
            base.NetClass_RaisePendingEvents();
            while (pendingEvents.Count > 0)
            {
                KeyValuePair<bool, T> pair = pendingEvents.Dequeue();
                if (pair.Key)
                    OnGameObjectAdded(pair.Value);
                else
                    OnGameObjectRemoved(pair.Value);
            }
        }

        public event EventHandler<GameObjectEventArgs> GameObjectAdded
        {
            add { gameObjectAdded += value; }
            remove { gameObjectAdded -= value; }
        }
        public event EventHandler<GameObjectEventArgs> GameObjectRemoved
        {
            add { gameObjectRemoved += value; }
            remove { gameObjectRemoved -= value; }
        }

        private void OnGameObjectAdded(T addedItem)
        {
            // While the inherited eventsSuspended flag is set, notifications are queued instead of
            // being raised.
            if (eventsSuspended)
            {
                pendingEvents.Enqueue(new KeyValuePair<bool, T>(true, addedItem));
                return;
            }
            if (gameObjectAdded != null)
                gameObjectAdded(this, new GameObjectEventArgs(addedItem));
        }
        private void OnGameObjectRemoved(T removedItem)
        {
            if (eventsSuspended)
            {
                pendingEvents.Enqueue(new KeyValuePair<bool, T>(false, removedItem));
                return;
            }
            if (gameObjectRemoved != null)
                gameObjectRemoved(this, new GameObjectEventArgs(removedItem));
        }

        /// <summary>
        /// Each id is resolved through Game.Instance.GetObject and cast to T. An object of another
        /// type makes the cast throw InvalidCastException, and a null result is added as null.
        /// </summary>
        public static GameObjectList<T> FromObjectIdCollection(List<int> objectIdList)
        {
            GameObjectList<T> retVal = new GameObjectList<T>();
            foreach (int id in objectIdList)
                retVal.Add((T)Game.Instance.GetObject(id));
            return retVal;
        }

        public bool RemoveGameObject(GameObject item)
        {
            // Items of another type are reported as not removed rather than causing an exception.
            return item is T ? Remove((T)item) : false;
        }
        public bool AddGameObject(GameObject item)
        {
            if (item is T)
            {
                Add((T)item);
                return true;
            }
            else return false;
        }

        public List<int> ToObjectIdCollection()
        {
            List<int> retVal = new List<int>();
            foreach (GameObject item in this)
                retVal.Add(item.ObjectId);
            return retVal;
        }

        /// <summary>
        /// By default every item is accepted with an empty rejection key; subclasses override this
        /// to refuse items.
        /// </summary>
        public virtual bool IsAllowed(GameObject item, out string rejectionMotiveKey)
        {
            rejectionMotiveKey = string.Empty;
            return true;
        }

        public virtual Miyagi.Controls.Form OwnerControl
        {
            // By default the owner form is the PDA of the game mode.
            get { return ClientMain.ModeGame.Pda; }
        }

        public static GameObjectList<T> _CreateDefaultNetworked(byte propertyIdx)
        {
            GameObjectList<T> result = new Types.GameObjectList<T>();
            result.networkId = propertyIdx;
            return result;
        }
    }
}
