/*
 * Routes server-to-client messages and handles one message type. Dispatch hands a MessageHeader to
 * the networked event base. Incoming entries are handled at once, or queued while events are
 * suspended. The queue is drained after the base raises its own pending events.
 * WorkerChangedMessage carries a popup type, a room and an added flag. On handling, it refreshes
 * the workers of the open popup only when that popup has the same type and room. Its Serialize and
 * Deserialize must keep the same field order.
 */
namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    using System;
    using System.Collections.Generic;
    using Seltalia.Crazytv.GameSystem.Network;
    using Seltalia.Crazytv.GameSystem.Types;
    using Seltalia.Util.Xml;
    using Seltalia.Crazytv.GameSystem.SaveLoad;
    using System.IO;
    using Seltalia.Crazytv.GameSystem.Network.Serializers;

    /// <summary>
    /// Receives the stream events from the server.
    /// </summary>
    [Serializable]
    public class Dispatcher : NetworkEventSink<MessageHeader>
    {
        /// <summary>
        /// In case the game object list receives an event at an illegal time, we store it in this queue until we are done.
        /// </summary>
        Queue<MessageHeader> pendingClientReceived = new Queue<MessageHeader>();

        /// <summary>
        /// Empty constructor required for deserialization.
        /// </summary>
        public Dispatcher()
            : base()
        {
        }

        /// <summary>
        /// Creates a networked instance with the given network id.
        /// </summary>
        /// <param name="propertyIdx">The network id of the instance.</param>
        public static Dispatcher _CreateDefaultNetworked(byte propertyIdx)
        {
            Dispatcher networked = new Dispatcher();
            networked.networkId = propertyIdx;
            return networked;
        }

        /// <summary>
        /// Use this method to dispatch a message.
        /// </summary>
        /// <param name="message">An instance of a message.</param>
        public void Dispatch(MessageHeader message)
        {
            // Handle is not called here; the message goes through the base event push, so it
            // follows the same suspension rules as other incoming events.
            NetClass_PushEvent(message);
        }

        protected override void NetClass_ApplyIncomingEvent(MessageHeader entry)
        {
            // While events are suspended, entries are queued in arrival order instead of being
            // handled, so no handler runs during that time.
            if (eventsSuspended)
            {
                pendingClientReceived.Enqueue(entry);
                return;
            }

            entry.Handle();
        }

        public override void NetClass_RaisePendingEvents()
        {
            // Base pending events are raised first, then the queued entries are handled oldest
            // first; the loop re-checks Count, so anything enqueued while handling is drained too.
            base.NetClass_RaisePendingEvents();
            while (pendingClientReceived.Count > 0)
            {
                MessageHeader e = pendingClientReceived.Dequeue();
                e.Handle();
            }
        }

        protected override void NetClass_SerializeUpdate(BinaryWriter outStream)
        {
            base.NetClass_SerializeUpdate(outStream);
        }

        protected override void NetClass_SerializeComplete(BinaryWriter outStream)
        {
            base.NetClass_SerializeComplete(outStream);
        }

        protected override void NetClass_Deserialize(BinaryReader inStream)
        {
            base.NetClass_Deserialize(inStream);
        }
    }

    [Serializable]
    public class WorkerChangedMessage : MessageBody
    {
        /// <summary>
        /// Type id returned by MessageType for this message.
        /// </summary>
        public const byte ID = 0x9;

        public override byte MessageType { get { return ID; } }

        public MadGui.PopupType popupType;

        [Network(isNetworked = false)]
        public GameState.Room room;

        public bool added;

        public WorkerChangedMessage(MadGui.PopupType popupType, GameState.Room room, bool added)
            : base()
        {
            this.popupType = popupType;
            this.room = room;
            this.added = added;
        }

        /// <summary>
        /// Shorthand constructor that passes false for added.
        /// </summary>
        public WorkerChangedMessage(MadGui.PopupType popupType, GameState.Room room)
            : this(popupType, room, false)
        {
        }

        public WorkerChangedMessage()
        {
        }

        public override void Handle(GameState.GameObject receiver)
        {
            Util.LogSystem.Logging.Info("WorkerChangedMessage received from server. Destination object: " + receiver.ObjectId);

            // Nothing happens unless the open popup is a room popup whose PopupType equals
            // popupType; popup types not listed in the switch are ignored.
            if (ClientMain.ModeGame.CurrentPopup is MadGui.IRoomPopup)
            {
                if ((ClientMain.ModeGame.CurrentPopup as MadGui.IRoomPopup).PopupType == popupType)
                {
                    switch (popupType)
                    {
                        case MadGui.PopupType.Cubefarm:
                            // A Cubefarm popup is cast to CubefarmPopup, and ChangeWorker runs
                            // only when that popup shows this message's room.
                            if ((ClientMain.ModeGame.CurrentPopup as MadGui.CubefarmPopup).Room != room)
                                break;
                            (ClientMain.ModeGame.CurrentPopup as MadGui.CubefarmPopup).ChangeWorker();
                            break;
                        case MadGui.PopupType.News:
                        case MadGui.PopupType.PostProduction:
                        case MadGui.PopupType.Studio:
                        case MadGui.PopupType.Writers:
                            // News, PostProduction, Studio and Writers popups share
                            // ProductionPopup and refresh their workers under the same room check.
                            if ((ClientMain.ModeGame.CurrentPopup as MadGui.ProductionPopup).Room != room)
                                break;
                            (ClientMain.ModeGame.CurrentPopup as MadGui.ProductionPopup).RefreshWorkers();
                            break;
                    }
                }
            }
        }

        public override void Serialize(System.IO.BinaryWriter outStream)
        {
            base.Serialize(outStream);
            // Fields are written as popupType, room, added; Deserialize reads them back in exactly
            // this order, so both methods must change together.
            Factory<MadGui.PopupType>.Get().SerializeComplete(popupType, outStream);
            Factory<GameState.Room>.Get().SerializeComplete(room, outStream);
            Factory<bool>.Get().SerializeComplete(added, outStream);   
        }

        public override void Deserialize(System.IO.BinaryReader inStream)
        {
            base.Deserialize(inStream);
            popupType = Factory<MadGui.PopupType>.Get().Deserialize(inStream);
            room = Factory<GameState.Room>.Get().Deserialize(inStream);
            added = Factory<bool>.Get().Deserialize(inStream);
        }
    }
}
