/*
 * Networked object that also carries a queue of events of type T. Pushing an event queues it and
 * marks the object dirty. Either serialization form writes the base variables, then a count
 * followed by the events, and empties the queue as it goes. Reading reads the base variables
 * first, then passes each event in order to NetClass_ApplyIncomingEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.Threading;

namespace Seltalia.Crazytv.GameSystem.Types
{
    [Serializable]
    public abstract class NetworkEventSink<T> : NetworkedClass
    {
        private Queue<T> changes = new Queue<T>();

        protected bool internalCall;
        
        public NetworkEventSink()
            : base()
        {

        }
        
        protected void NetClass_ClearEvents()
        {
            this.changes.Clear();
        }

        protected void NetClass_PushEvent(T change)
        {
            // Events are dropped unless the attribute is networked or internalCall is set; on the
            // client the attribute is set to non-networked.
            if(!NetAttribute.isNetworked && !internalCall)
                return;

            this.changes.Enqueue(change);
            _NotifyDirty(true, false);
        }

        protected override void NetClass_SerializeUpdate(BinaryWriter outStream)
        {
            base.NetClass_SerializeUpdate(outStream);
            SerializeChangeList(outStream);
        }

        protected override void NetClass_SerializeComplete(BinaryWriter outStream)
        {
            base.NetClass_SerializeComplete(outStream);
            SerializeChangeList(outStream);
        }

        private void SerializeChangeList(BinaryWriter outStream)
        {
            // The count is written as a short, and writing dequeues each event, so each event is
            // sent only once.
            short len = (short)this.changes.Count;
            Network.Serializers.Factory<short>.Get().SerializeComplete(len, outStream);
            while (len-- > 0)
            {
                T change = this.changes.Dequeue();
                Network.Serializers.Factory<T>.Get().SerializeComplete(change, outStream);
            }
        }

        protected override void NetClass_Deserialize(BinaryReader inStream)
        {
            base.NetClass_Deserialize(inStream);
            int count = Network.Serializers.Factory<short>.Get().Deserialize(inStream);
            while (count-- > 0)
            {
                T change = Network.Serializers.Factory<T>.Get().Deserialize(inStream);
                this.NetClass_ApplyIncomingEvent(change);
            }
        }

        protected abstract void NetClass_ApplyIncomingEvent(T entry);
    }
}
