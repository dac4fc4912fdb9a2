/*
 * Base for values that are kept in sync over the network. Each value holds a byte id within its
 * owner, a dirty flag and a reference to the object that owns it. Marking a value dirty sets the
 * flag and can travel up the chain of owners to the root, or down to inner objects, so the
 * top-level object learns that it has changes to stream. Two timestamps record the network state
 * in which the value was last changed locally or by incoming data, and _WasUpdated compares them
 * with Time._CurrentNetworkState. Subclasses supply both serialization forms and any inner
 * objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.Serialization;
using Seltalia.Util;
using Seltalia.Util.Threading;

namespace Seltalia.Crazytv.GameSystem.Network
{
    /// <summary>
    /// Members start with an underscore to keep them apart from game-facing members of networked
    /// types. Contract for a networked object: a complete snapshot, an incremental update and
    /// reading either back, plus dirty marking that can travel up to the owner and down to children.
    /// </summary>
    public interface INetworkVarSys
    {
        byte _NetworkId { get; set; }
        bool _NeedsUpdate { get; }
        bool _WasUpdated { get; }
        void _NotifyDirty(bool notifyParent, bool notifyChildren);
        void _SetOwningObject(INetworkVarSys owningObject);
        void _SerializeUpdate(BinaryWriter outStream);
        void _SerializeComplete(BinaryWriter outStream);
        bool _HasInnerNetworkedObjects { get; }
        INetworkVarSys _OwningObject { get; }
        List<NetworkedClass> _GetInnerNetworkedObjects();
        void _Deserialize(BinaryReader inStream);
    }

    [Serializable]
    public abstract class NetworkVar : INetworkVarSys, ISerializationEvents
    {
        /// <summary>
        /// Not serialized; OnPreDeserialization recreates it when it is missing.
        /// </summary>
        [NonSerialized] 
        private Seltalia.Util.WeakReference<INetworkVarSys> owningObject = new Seltalia.Util.WeakReference<INetworkVarSys>();

        /// <summary>
        /// Marks the end of a variable list in NetworkedClass streams, so ids 0 to 254 remain
        /// usable for variables.
        /// </summary>
        public const byte NETWORKVAR_LASTINDEX = 255;

        [NonSerialized]
        protected long lastUpdateDirect;

        [NonSerialized]
        protected long lastUpdateByNetwork;

        protected byte networkId;
        protected bool needsUpdate;

        public byte _NetworkId
        {
            get { return networkId; }
            set { networkId = value; }
        }

        public bool _NeedsUpdate
        {
            get { return needsUpdate; }
        }

        public INetworkVarSys _OwningObject
        {
            get { return owningObject.TypedTarget; }
        }

        protected NetworkVar(byte networkId)
        {
            this.networkId = networkId;
            needsUpdate = false;
        }

        public virtual bool _WasUpdated
        {
            get { return _WasUpdatedByNetwork || _WasUpdatedDirect; }
        }

        /// <summary>
        /// Upward calls pass (true, false) and downward calls pass (false, true), so the dirty mark
        /// climbs to the root or descends to the leaves without bouncing between a parent and its
        /// child.
        /// </summary>
        public virtual void _NotifyDirty(bool notifyParent, bool notifyChildren)
        {
            this.needsUpdate = true;
            INetworkVarSys parent = owningObject.TypedTarget;
            if (parent != null)
            {
                if (notifyParent) parent._NotifyDirty(true, false);
            }
            if (notifyChildren && _HasInnerNetworkedObjects)
            {
                foreach (INetworkVarSys child in _GetInnerNetworkedObjects())
                {
                    child._NotifyDirty(false, true);
                }
            }
        }

        /// <summary>
        /// A value marked dirty before it had an owner passes that mark up once it is attached, so
        /// the change is not lost.
        /// </summary>
        public void _SetOwningObject(INetworkVarSys owningObject)
        {
            this.owningObject.TypedTarget = owningObject;
            if (needsUpdate)
                _NotifyDirty(true, false);
        }

        public abstract void _SerializeUpdate(BinaryWriter outStream);
        public abstract void _SerializeComplete(BinaryWriter outStream);

        public virtual bool _WasUpdatedDirect
        {
            // True only while the network state equals the state stamped by _SetUpdatedDirect.
            get { return lastUpdateDirect == Time._CurrentNetworkState; }
        }

        public virtual bool _WasUpdatedByNetwork
        {
            get { return lastUpdateByNetwork == Time._CurrentNetworkState; }
        }

        public void _SetUpdatedByNetwork()
        {
            // Negative network states are clamped to 0.
            lastUpdateByNetwork = Math.Max(0, Time._CurrentNetworkState);
        }

        public void _SetUpdatedDirect()
        {
            lastUpdateDirect = Math.Max(0, Time._CurrentNetworkState);
        }

        public abstract bool _HasInnerNetworkedObjects { get; }
        public abstract List<NetworkedClass> _GetInnerNetworkedObjects();


        /// <summary>
        /// Overrides should call this so the by-network timestamp is set after data is read.
        /// </summary>
        public virtual void _Deserialize(BinaryReader inStream)
        {
            _SetUpdatedByNetwork();
        }

        public virtual void OnPreSerialization(SerializationContext context)
        {
        }

        public virtual void OnPostSerialization(SerializationContext context)
        {
        }

        public virtual void OnPreDeserialization(SerializationContext context)
        {
            if (owningObject == null) owningObject = new Seltalia.Util.WeakReference<INetworkVarSys>();
        }

        public virtual void OnPostDeserialization(SerializationContext context)
        {
        }
    }
}
