/*
 * Networked object built from networked fields found by reflection. When it is created, each
 * networked field receives a default instance from its type's static _CreateDefaultNetworked, a
 * sequential byte id and this object as owner. An update writes an id and payload for each dirty
 * variable. A complete snapshot writes every variable. Both end with the 255 marker, and reading
 * consumes id and payload pairs until that marker. Reading pauses events and registers the object
 * with GameUpdateStreamer so that pending events can be raised later through
 * NetClass_RaisePendingEvents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Seltalia.Serialization;
using Seltalia.Util.Threading;

namespace Seltalia.Crazytv.GameSystem.Network
{
    [Serializable]
    public abstract class NetworkedClass : NetworkVar
    {
        [NonSerialized]
        private List<INetworkVarSys> networkVars;

        protected bool eventsSuspended;

        /// <summary>
        /// Null by default, so no id prefix is written. Subclasses that return a value get it
        /// written before the variable data in both stream forms.
        /// </summary>
        public virtual int? Network_ObjectId
        {
            get { return default(int?); }
        }

        /// <summary>
        /// Non-networked by default; InitNetworkVars on an owning object overwrites it by
        /// reflection when this object is a nested field.
        /// </summary>
        private NetworkAttribute netAttribute = NetworkAttribute.StaticNonNetworked();
        protected NetworkAttribute NetAttribute
        {
            get { return netAttribute; }
        }
        
        /// <summary>
        /// Takes NETWORKVAR_LASTINDEX as its own id, the same value that streams use as the end
        /// marker.
        /// </summary>
        protected NetworkedClass() : base(NETWORKVAR_LASTINDEX)
        {
            InitNetworkVars();
        }

        protected NetworkedClass(byte networkId) : base(networkId)
        {
            InitNetworkVars();
        }

        /// <summary>
        /// Ids follow the order returned by GetNetworkedMembers and count only networked fields.
        /// Sender and receiver must see the same order for the indices to match. For example, with
        /// fields A networked, B not networked and C networked, A gets 0 and C gets 1.
        /// </summary>
        private void InitNetworkVars()
        {
            byte i = 0;

            foreach (FieldInfo field in NetworkTypeHelpers.GetNetworkedMembers(this.GetType()))
            {
                NetworkAttribute attr = NetworkTypeHelpers.GetNetworkAttribute(field);

                if (attr.isNetworked)
                {
                    MethodInfo generattorMethod = field.FieldType.GetMethod("_CreateDefaultNetworked");

                    // The generator is invoked with a null target, so it must be static and take
                    // the byte id.
                    INetworkVarSys netVar = (INetworkVarSys) generattorMethod.Invoke(null, new object[] {i});
                    netVar._SetOwningObject(this);
                    field.SetValue(this, netVar);

                    if (field.FieldType.IsSubclassOf(typeof (NetworkedClass)))
                    {
                        // On the client, a nested networked object always gets a non-networked
                        // attribute; on the server, it gets the field's own attribute.
                        // NetworkEventSink checks this attribute before queuing events.
                        FieldInfo attrField = typeof (NetworkedClass).GetField("netAttribute",
                            BindingFlags.Instance | BindingFlags.NonPublic);
                        if (ThreadManager.IsClient)
                            attrField.SetValue(netVar, NetworkAttribute.StaticNonNetworked());
                        else
                            attrField.SetValue(netVar, attr);
                    }

                    if (networkVars == null)
                        networkVars = new List<INetworkVarSys>();

                    networkVars.Add(netVar);
                    i++;
                }
            }
        }

        private void PauseEvents()
        {
            this.eventsSuspended = true;
            // The object is queued so that its suspended events can be raised once reading is
            // done.
            GameUpdateStreamer.Client_AddNetClassForPendingEvents(this);
        }

        public virtual void NetClass_RaisePendingEvents()
        {
            this.eventsSuspended = false;
        }

        public void NetClass_StreamChanges(BinaryWriter outStream)
        {
            // Writes nothing, not even the object id, when nothing is dirty.
            if(!_NeedsUpdate) return;

            if(Network_ObjectId != null)
                outStream.Write(Network_ObjectId.Value);

            NetClass_SerializeUpdate(outStream);
        }

        public void NetClass_StreamComplete(BinaryWriter outStream)
        {
            if (Network_ObjectId != null)
                outStream.Write(Network_ObjectId.Value);

            NetClass_SerializeComplete(outStream);
        }

        public void NetClass_ApplyChanges(BinaryReader inStream)
        {
            NetClass_Deserialize(inStream);
        }

        protected virtual void NetClass_SerializeUpdate(BinaryWriter outStream)
        {
            // Only this object's own flag is cleared here; each variable's update serialization
            // handles that variable.
            this.needsUpdate = false;
            if (networkVars == null) return;

            for (int i = 0; i < networkVars.Count; i++)
            {
                INetworkVarSys var = (INetworkVarSys)networkVars[i];
                if (var._NeedsUpdate)
                {
                    outStream.Write(var._NetworkId);
                    var._SerializeUpdate(outStream);
                }
            }

            // For example, if variables 0 and 2 are dirty, the output is 0, payload, 2, payload,
            // 255.
            outStream.Write(NetworkVar.NETWORKVAR_LASTINDEX);
        }

        protected virtual void NetClass_SerializeComplete(BinaryWriter outStream)
        {
            // With no networked fields, not even the end marker is written; NetClass_Deserialize
            // returns before reading any byte, so both sides stay aligned.
            if (networkVars == null) return;

            for (int i = 0; i < networkVars.Count; i++)
            {
                INetworkVarSys var = (INetworkVarSys)networkVars[i];
                outStream.Write(var._NetworkId);
                var._SerializeComplete(outStream);
            }
            outStream.Write(NetworkVar.NETWORKVAR_LASTINDEX);
        }

        protected virtual void NetClass_Deserialize(BinaryReader inStream)
        {
            PauseEvents();

            if (networkVars == null) return;

            byte nextIndex;
            nextIndex = inStream.ReadByte();

            while (nextIndex != NetworkVar.NETWORKVAR_LASTINDEX)
            {
                // Rejects an index that has no local variable rather than reading past the list.
                if (nextIndex >= networkVars.Count)
                    throw new InvalidDataException(string.Format("{0}: network variable index {1} is out of range ({2} variables).", GetType().Name, nextIndex, networkVars.Count));

                INetworkVarSys var = (INetworkVarSys)networkVars[nextIndex];

                var._Deserialize(inStream);

                nextIndex = inStream.ReadByte();
            }
        }

        public virtual void NetClass_ObjectCreated()
        {
        }

        public sealed override void _Deserialize(BinaryReader inStream)
        {
            // Sealed so that subclasses customize NetClass_Deserialize instead. The base call
            // stamps the by-network time after the fields are read.
            NetClass_Deserialize(inStream);
            base._Deserialize(inStream);
        }

        public sealed override void _SerializeUpdate(BinaryWriter outStream)
        {
            NetClass_StreamChanges(outStream);
        }

        public override void _SerializeComplete(BinaryWriter outStream)
        {
            NetClass_StreamComplete(outStream);
        }

        public override bool _HasInnerNetworkedObjects
        {
            get { return false; }
        }

        public override List<NetworkedClass> _GetInnerNetworkedObjects()
        {
            throw new NotImplementedException();
        }

        public override void OnPreSerialization(SerializationContext context)
        {
            base.OnPreSerialization(context);
        }

        public override void OnPostSerialization(SerializationContext context)
        {
            base.OnPostSerialization(context);
        }

        public override void OnPreDeserialization(SerializationContext context)
        {
            base.OnPreDeserialization(context);
            // networkVars is not serialized, so it is rebuilt here, and InitNetworkVars also
            // assigns a fresh default instance to each networked field.
            InitNetworkVars();
        }

        public override void OnPostDeserialization(SerializationContext context)
        {
            base.OnPostDeserialization(context);
        }
    }
}
