/*
 * Network-synchronised slot that holds at most one game object of type T, identified by a parent
 * id and a drag-and-drop name. Setting Object routes through AddGameObject and RemoveGameObject,
 * which store the value in a NetworkVar and raise ObjectAdded or ObjectRemoved. AddGameObject
 * first runs IsAllowed, where PreAdd handlers can veto the item and choose a feedback text key.
 * The concrete slots at the end bind T to concepts, news, telecasts and workers; WorkerSlot evicts
 * the current occupant before accepting a new one.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Stellt einen benamten Slot da, welcher einen spezifizierten Inhalt besitzt.
    /// </summary>
    /// <typeparam name="T">Der Typ des zu verwaltenden Objektes</typeparam>
    [Serializable]
    public abstract class NamedDataSlot<T> : GameObject, IGameObjectContainer, IPreCheck where T : GameObject
    {
        /// <summary>
        /// Das alleinige Objekt.
        /// </summary>
        protected readonly NetworkVar<T> obj;
        /// <summary>
        /// Die ParentId
        /// </summary>
        protected readonly NetworkVar<int> parentId;
        /// <summary>
        /// Der Name des DragDrop
        /// </summary>
        protected readonly NetworkVar<String> dragDropName;

        #region Events

        /// <summary>
        /// Dieses Event tritt auf wenn ein GameObject angefügt wird.
        /// </summary>
        private Action<NamedDataSlot<T>, T> objectAdded;
        public event Action<NamedDataSlot<T>, T> ObjectAdded
        {
            add { objectAdded += value; }
            remove { objectAdded -= value; }
        }
        /// <summary>
        /// Dieses Event tritt auf wenn ein GameObject enfernt wird.
        /// </summary>
        private Action<NamedDataSlot<T>, T> objectRemoved;
        public event Action<NamedDataSlot<T>, T> ObjectRemoved
        {
            add { objectRemoved += value; }
            remove { objectRemoved -= value; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Das Objekt des Slots.
        /// </summary>
        public T Object
        {
            get
            {
                return obj;
            }
            set
            {
                // Null clears the slot: an already empty slot returns without raising
                // ObjectRemoved, otherwise the current object is removed. A non-null value goes
                // through AddGameObject, whose false result the setter ignores, so a rejected item
                // leaves the slot unchanged without any signal.
                if (value == null)
                {
                    if (obj == default(T))
                        return;

                    this.RemoveGameObject(obj);
                }
                else
                    this.AddGameObject(value);
            }
        }
        /// <summary>
        /// Die Utility Variabel wird dazugebraucht um eine DragDrop-Aktion überprüfbar zu machen.
        /// </summary>
        public DragDropId DragDropId
        {
            // Built fresh on each read from the current parent id and name.
            get
            {
                return new DragDropId(parentId, dragDropName);
            }
        }
        /// <summary>
        /// Die parentId
        /// </summary>
        public int ParentId
        {
            get
            {
                return parentId;
            }
        }
        /// <summary>
        /// Der DragDropName
        /// </summary>
        public String DragDropName
        {
            get
            {
                return dragDropName;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Löst das ObjectAdd-Event aus.
        /// </summary>
        private void OnGameObjectAdded(T addedItem)
        {
            if (objectAdded != null)
                objectAdded(this, addedItem);
        }
        /// <summary>
        /// Löst das ObjectRemove-Event aus.
        /// </summary>
        private void OnGameObjectRemoved(T removedItem)
        {
            if (objectRemoved != null)
                objectRemoved(this, removedItem);
        }

        #endregion Methods

        #region Constructors

        /// <summary>
        /// SekundärConstructor
        /// </summary>
        protected NamedDataSlot() { }
        public NamedDataSlot(int objectId) : base(objectId) { }
        /// <summary>
        /// Writes the parent id and name into their NetworkVars; the slot starts empty.
        /// </summary>
        public NamedDataSlot(string name, int parentId)
        {
            this.parentId.Set(parentId);
            this.dragDropName.Set(name);
        }

        #endregion Constructors

        #region IDisposable Members+


        /// <summary>
        /// Event handlers are cleared before Object is set to null, so disposing an occupied slot
        /// empties it without raising ObjectRemoved. preAdd is cleared afterwards.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                objectAdded = null;
                objectRemoved = null;
                Object = null;
                preAdd = null;
            }
            base.Dispose(isDisposing);
        }

        #endregion IDisposable Members+

        /// <summary>
        /// Forwards subscriptions to the NetworkVar's ValueHasChanged event, so these handlers
        /// follow its change notifications rather than ObjectAdded or ObjectRemoved.
        /// </summary>
        public event Action ObjectChangedOnClient
        {
            add { obj.ValueHasChanged += value; }
            remove { obj.ValueHasChanged -= value; }
        }

        #region IGameObjectContainer

        /// <summary>
        /// Clears the slot whatever item is passed and always returns true. The removed event
        /// carries the passed item cast to T, not the value that was stored.
        /// </summary>
        public virtual bool RemoveGameObject(GameObject item)
        {
            obj.Set(null);
            OnGameObjectRemoved((T)item);
            return true;
        }

        /// <summary>
        /// Returns false when IsAllowed rejects the item; the rejection key is discarded here. On
        /// success it overwrites any current object without raising a removal event, then raises
        /// ObjectAdded with the newly stored value.
        /// </summary>
        public virtual bool AddGameObject(GameObject item)
        {
            string rejectionMotiveKey;

            if (!IsAllowed(item, out rejectionMotiveKey))
                return false;

            if (item is T)
            {
                obj.Set((T)item);
                OnGameObjectAdded(obj);
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Returns an empty list for an empty slot, otherwise a single-element list holding the
        /// occupant's object id.
        /// </summary>
        public List<int> ToObjectIdCollection()
        {
            var ret = new List<int>();
            if (obj != default(T))
                ret.Add(((T)obj).ObjectId);

            return ret;
        }

        #endregion

        #region IPreCheck Members

        /// <summary>
        /// Non-T items and a Fail result give false with an empty key. WrongGenre, Unskilled and
        /// MaxReached give false with their feedback text keys. Success, no handler, or any other
        /// result gives true. With several PreAdd handlers, only the last handler's result counts,
        /// as with any multicast Func.
        /// </summary>
        public bool IsAllowed(GameObject item, out string rejectionMotiveKey)
        {
            rejectionMotiveKey = string.Empty;

            if (!(item is T))
                return false;

            var ret = preAdd == null ? WorkerCheckResult.Success : preAdd(this, (T)item);

            if (ret == WorkerCheckResult.Fail)
                return false;
            if (ret == WorkerCheckResult.WrongGenre)
            {
                rejectionMotiveKey = "feedback_text_8";
                return false;
            }
            if (ret == WorkerCheckResult.Unskilled)
            {
                rejectionMotiveKey = "feedback_text_9";
                return false;
            }
            if (ret == WorkerCheckResult.MaxReached)
            {
                rejectionMotiveKey = "feedback_text_12";
                return false;
            }
            return true;
        }
        #endregion

        #region IPreCheck-Events
        private Func<NamedDataSlot<T>, T, WorkerCheckResult> preAdd;
        public event Func<NamedDataSlot<T>, T, WorkerCheckResult> PreAdd
        {
            add { preAdd += value; }
            remove { preAdd -= value; }
        }
        #endregion

        /// <summary>
        /// Returns the popup currently shown by the game mode, not anything stored in the slot.
        /// </summary>
        public Miyagi.Controls.Form OwnerControl
        {
            get { return ClientMain.ModeGame.CurrentPopup; }
        }

    }


    /// <summary>
    /// Slot holding a Concept.
    /// </summary>
    [Serializable]
    public class ConceptSlot
        : NamedDataSlot<Concept>
    {
        #region Konstruktoren

        public ConceptSlot()
            : base()
        { }

        public ConceptSlot(int objectId)
            : base(objectId)
        { }

        public ConceptSlot(string name, int parentId)
            : base(name, parentId)
        {

        }

        #endregion
    }

    /// <summary>
    /// Slot holding a News item.
    /// </summary>
    [Serializable]
    public class NewsSlot
        : NamedDataSlot<News>
    {
        #region Konstruktoren

        public NewsSlot()
            : base()
        { }

        public NewsSlot(int objectId)
            : base(objectId)
        { }

        public NewsSlot(string name, int parentId)
            : base(name, parentId)
        {

        }

        #endregion
    }

    /// <summary>
    /// Slot holding a Telecast.
    /// </summary>
    [Serializable]
    public class TelecastSlot : NamedDataSlot<Telecast>
    {

        #region Konstruktoren

        public TelecastSlot()
            : base()
        { }

        public TelecastSlot(int objectId)
            : base(objectId)
        { }

        public TelecastSlot(string name, int parentId)
            : base(name, parentId)
        {

        }

        #endregion
    }

    [Serializable]
    public class WorkerSlot : NamedDataSlot<Worker>
    {
        #region Konstruktoren

        public WorkerSlot()
            : base()
        { }

        public WorkerSlot(int objectId)
            : base(objectId)
        { }

        /// <summary>
        /// The slot name is derived from the index; for example, idx 2 gives "worker_2".
        /// </summary>
        public WorkerSlot(int idx, int parentId)
            : base("worker_" + idx, parentId)
        { }

        #endregion

        /// <summary>
        /// Fügt das Object erst hinzu, nach dem es sichergestellt wurde, dass der Slot davor leer ist.
        /// </summary>
        /// <param name="item">Das Objekt das der Slot bekommen soll</param>
        /// <returns>gibt true zurück wenn der Slot bestückt wurde, bzw. false wenn die Schichten nicht zum Slot passen</returns>
        public override bool AddGameObject(GameObject item)
        {
            // IsAllowed runs before the eviction, so a rejected worker leaves the current one in
            // place. base.AddGameObject then checks again, so PreAdd handlers run twice for an
            // accepted worker.
            string rejectionMotiveKey;

            if (!IsAllowed(item, out rejectionMotiveKey))
                return false;

            // Evicting through RemoveGameObject raises ObjectRemoved for the previous worker
            // before ObjectAdded fires for the new one.
            if (this.Object != null)
            {
                this.RemoveGameObject(this.Object);
            }

            return base.AddGameObject(item);
        }

    }
}
