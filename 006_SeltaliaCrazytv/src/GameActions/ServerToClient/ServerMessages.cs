/*
 * Defines the messages a server sends to a client and the plumbing that reads them back. Each
 * message body reports a byte type id and acts on client state or UI in Handle, and most bodies
 * write the base fields and then their own fields in a fixed order. MessageHeader wraps a body
 * with a receiver object id. On the wire it carries the receiver id, then the type byte, then the
 * body fields. On read, MessageFactory builds an empty body from the type byte and the body fills
 * itself from the rest of the stream. Handle drops messages addressed to another client's Player,
 * so each client acts only on messages meant for its own player or for shared objects.
 */
using System;
using System.IO;
using Mogre;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.MadGui.InGame;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    [Serializable]
    public class GuiUpdateRequiredMessage: MessageBody
    {
        /// <summary>
        /// Must match the GuiUpdateRequired case in MessageFactory.GetMessage so the receiving side
        /// creates this class from the type byte.
        /// </summary>
        public const byte ID = (byte) MessageIDEnum.GuiUpdateRequired;
        public PopupType popupType;

        [Network(isNetworked = false)]
        public Room room;

        public override byte MessageType
        {
            get { return ID; }
        }

        /// <summary>
        /// Refreshes only when the open popup is a room popup of the same popup type and shows the
        /// same room. For example, a Cubefarm update that arrives while a News popup is open does
        /// nothing.
        /// </summary>
        public override void Handle(GameObject receiver)
        {
            if (ModeGui.CurrentPopupEx is IRoomPopup)
            {
                if ((ModeGui.CurrentPopupEx as IRoomPopup).PopupType == popupType)
                {
                    switch (popupType)
                    {
                        // These four types are all handled through ProductionPopup. The Room
                        // comparison keeps an update for one room from refreshing the popup of
                        // another room.
                        case PopupType.News:
                        case PopupType.PostProduction:
                        case PopupType.Studio:
                        case PopupType.Writers:
                            if ((ModeGui.CurrentPopupEx as ProductionPopup).Room == room)
                                (ModeGui.CurrentPopupEx as ProductionPopup).SimulationUpdate();
                            break;
                        // Popup types not listed in the switch are ignored.
                        case PopupType.Cubefarm:
                            if ((ModeGui.CurrentPopupEx as CubefarmPopup).Room == room)
                                (ModeGui.CurrentPopupEx as CubefarmPopup).SimulationUpdate();
                            break;
                    }
                }
            }
        }

        public GuiUpdateRequiredMessage(PopupType popupType, Room room)
        {
            this.popupType = popupType;
            this.room = room;
        }

        /// <summary>
        /// Leaves room null, so Handle refreshes only a popup whose Room is also null.
        /// </summary>
        public GuiUpdateRequiredMessage(PopupType popupType)
        {
            this.popupType = popupType;
        }

        /// <summary>
        /// Used by MessageFactory before Deserialize fills the fields.
        /// </summary>
        public GuiUpdateRequiredMessage()
        {
            
        }

        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
            // Writes room before popupType, and Deserialize reads them in that order; the two must
            // be kept in step.
            Factory<Room>.Get().SerializeComplete(room, outStream);
            Factory<PopupType>.Get().SerializeComplete(popupType, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
            room = Factory<Room>.Get().Deserialize(inStream);
            popupType = Factory<PopupType>.Get().Deserialize(inStream);
        }
    }

    [Serializable]
    public class MoneyNotificationMessage : MessageBody
    {
        public const byte ID = (byte)MessageIDEnum.MoneyNotification;

        [Network(isNetworked = false)] 
        public PositionAndOrientation position;

        public int value;

        public override byte MessageType
        {
            get { return ID; }
        }

        /// <summary>
        /// Builds a MoneyNotificationInGame from value and a PositionAndOrientation constructed
        /// from the received position, then shows it in the game mode.
        /// </summary>
        public override void Handle(GameObject receiver)
        {
            Logging.Info("MoneyNotificationMessage received from server. Destination object: " + receiver.ObjectId);
            PositionAndOrientation p = new PositionAndOrientation(position);
            ClientMain.ModeGame.ShowInGame(new MoneyNotificationInGame(value, p));
        }

        public MoneyNotificationMessage(PositionAndOrientation pos, int val)
        {
            position = pos;
            value = val;
        }
        
        public MoneyNotificationMessage() {} //default constructor for auto creation 

        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
            // Position is written before value, and Deserialize reads them in the same order.
            Factory<PositionAndOrientation>.Get().SerializeComplete(position, outStream);
            Factory<int>.Get().SerializeComplete(value, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
            position = Factory<PositionAndOrientation>.Get().Deserialize(inStream);
            value = Factory<int>.Get().Deserialize(inStream);
        }
    }

    [Serializable]
    public class NotifyFloorChangedMessage : MessageBody
    {
        public const byte ID = (byte)MessageIDEnum.NotifyFloorChanged;

        public byte floorLevel;

        public override byte MessageType
        {
            get { return ID; }
        }

        public override void Handle(GameObject receiver)
        {
            Logging.Info("NotifyFloorChangedMessage received from server. Destination object: " + receiver.ObjectId);
            // Floor levels are carried as a byte, so only 0 to 255 can be sent.
            ClientMain.App.NotifyFloorChanged(floorLevel);
        }

        public NotifyFloorChangedMessage(byte floorLevel)
        {
            this.floorLevel = floorLevel;
        }

        public NotifyFloorChangedMessage() { } //default constructor for auto creation

        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
            Factory<byte>.Get().SerializeComplete(floorLevel, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
            floorLevel = Factory<byte>.Get().Deserialize(inStream);
        }
    }

    [Serializable]
    public class PlaySoundEffectMessage : MessageBody
    {
        public const byte ID = (byte)MessageIDEnum.PlayAudio;

        public string soundFile;

        public override byte MessageType
        {
            get { return ID; }
        }

        public PlaySoundEffectMessage()
        {
        }

        public PlaySoundEffectMessage(string soundFile)
        {
            this.soundFile = soundFile;
        }

        public override void Handle(GameObject receiver)
        {
            // Plays whatever file name the server sent.
            AudioManager.PlayEffect(this.soundFile);
        }

        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
            Factory<string>.Get().SerializeComplete(soundFile, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
            soundFile = Factory<string>.Get().Deserialize(inStream);
        }

    }

    [Serializable]
    public class ProductionFinishedMessage : MessageBody
    {
        public const int ID = (int)MessageIDEnum.ProductionFinished;

        [Network(isNetworked = false)]
        public ProductionRoom room;

        public override byte MessageType
        {
            get { return ID; }
        }

        public ProductionFinishedMessage()
        {
            
        }
        
        public ProductionFinishedMessage(ProductionRoom room)
        {
            this.room = room;
        }

        public override void Handle(GameObject receiver)
        {
            // Runs ProductionFinished only when the elevator station on the local player's floor
            // is the same object as the room's station. Clients whose player is on another floor
            // ignore the message.
            if (Game.Instance.Elevator.GetStation(Game.Instance.GetLocalPlayer().FloorLevel).ObjectId == room.ElevatorStation.ObjectId)
            {
                room.ProductionFinished();
            }
        }

        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
            Factory<ProductionRoom>.Get().SerializeComplete(room, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
            room = Factory<ProductionRoom>.Get().Deserialize(inStream);
        }

    }

    [Serializable]
    public class SchedulerUpdateMessage : MessageBody
    {
        public const byte ID = (byte) MessageIDEnum.ScheduleUpdate;

        public int scheduleId;

        public override byte MessageType
        {
            get { return ID; }
        }

        public SchedulerUpdateMessage(Schedule schedule)
        {
            // Only the schedule's object id is carried, not the schedule itself.
            scheduleId = schedule.ObjectId;
        }

        public SchedulerUpdateMessage()
        {
        }

        /// <summary>
        /// Refreshes the schedule window only when it is visible. Then, if the current popup is a
        /// room popup, an ExecutivePopup refreshes the given schedule id and an ArchivePopup is
        /// told that the scheduler changed.
        /// </summary>
        public override void Handle(GameObject receiver)
        {
            if ( ClientMain.ModeGame.ScheduleWindow.Visible)
                ClientMain.ModeGame.ScheduleWindow.Refresh();

            if (ClientMain.ModeGame.CurrentPopup is IRoomPopup)
            {
                if (ClientMain.ModeGame.CurrentPopup is ExecutivePopup)
                {
                    ExecutivePopup popup = ClientMain.ModeGame.CurrentPopup as ExecutivePopup;

                    popup.RefreshSchedule(scheduleId);
                }

                if (ClientMain.ModeGame.CurrentPopup is ArchivePopup)
                {
                    (ClientMain.ModeGame.CurrentPopup as ArchivePopup).OnSchedulerUpdated();
                }
            }
        }
    }

    [Serializable]
    public class StatusMessage : MessageBody
    {
        public const byte ID = (byte) MessageIDEnum.StatusMessage;

        private string message;

        public override byte MessageType
        {
            get { return ID; }
        }

        public StatusMessage()
        {
        }

        public StatusMessage(string message)
        {
            this.message = message;
        }

        public override void Handle(GameObject receiver)
        {
            // Shows the status text as a white line in the in-game chat.
            ClientMain.ModeGame.InGameChat.AddChatMessage(message, ColourValue.White);
            ClientMain.ModeGame.InGameChat.ShowWindow(false, 0);
        }

        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
            Factory<string>.Get().SerializeComplete(message, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
            message = Factory<string>.Get().Deserialize(inStream);
        }
    }

    [Serializable]
    public class TechTreeChangedMessage : MessageBody
    {
        public const byte ID = (byte) MessageIDEnum.TechTreeChanged;

        /// <summary>
        /// Only the tech tree's object id travels; the receiving side looks up its own instance.
        /// </summary>
        private int techTreeID;

        public override byte MessageType
        {
            get { return ID; }
        }

        public TechTreeChangedMessage(TechTree techTree)
        {
            techTreeID = techTree.ObjectId;
        }

        public TechTreeChangedMessage()
        {
        }

        /// <summary>
        /// Looks up the tree in the client game state by id. OnTechTreeChanged is invoked only when
        /// something is subscribed, and the tree's Station is notified in either case.
        /// </summary>
        public override void Handle(GameObject receiver)
        {
            TechTree techTree = (TechTree) ClientMain.App.gameState.GetObject(techTreeID);
            if (techTree.OnTechTreeChanged != null)
                techTree.OnTechTreeChanged();
            techTree.Station.OnTechTreeChanged();
        }

        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
            Factory<int>.Get().SerializeComplete(techTreeID, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
            techTreeID = Factory<int>.Get().Deserialize(inStream);
        }
    }

    [Serializable]
    public static class MessageFactory
    {
        /// <summary>
        /// Turns the type byte read by MessageHeader.Deserialize into a new, empty body of the
        /// matching class. A new message type needs a case here and a parameterless constructor, or
        /// reading it throws.
        /// </summary>
        public static MessageBody GetMessage(byte messageType)
        {
            // The cast does not check the value; ids with no case reach the default branch.
            MessageIDEnum messageTypeEnum = (MessageIDEnum)messageType;

            switch (messageTypeEnum)
            {
                case MessageIDEnum.Example:
                    return new ExampleMessage();
                case MessageIDEnum.ClosePopup:
                    return new ClosePopupMessage();
                case MessageIDEnum.SabotageTriggered:
                    return new SabotageTriggeredMessage();
                case MessageIDEnum.SabotageFinished:
                    return new SabotageFinishedMessage();
                case MessageIDEnum.TechTreeChanged:
                    return new TechTreeChangedMessage();
                case MessageIDEnum.MoneyNotification:
                    return new MoneyNotificationMessage();
                case MessageIDEnum.NotifyFloorChanged:
                    return new NotifyFloorChangedMessage();
                case MessageIDEnum.GuiUpdateRequired:
                    return new GuiUpdateRequiredMessage();
                case MessageIDEnum.AttributeRaised:
                    return new AttributeRaisedMessage();
                case MessageIDEnum.WorkerChanged:
                    return new WorkerChangedMessage();
                case MessageIDEnum.PlayAudio:
                    return new PlaySoundEffectMessage();
                case MessageIDEnum.ScheduleUpdate:
                    return new SchedulerUpdateMessage();
                case MessageIDEnum.DayEnded:
                    return new DayEndedMessage();
                case MessageIDEnum.ProductionFinished:
                    return new ProductionFinishedMessage();
                case MessageIDEnum.BindStudioWorker:
                    return new BindStudioWorkerMessage();
                case MessageIDEnum.GameOver:
                    return new GameOverMessage();
                case MessageIDEnum.RedistributeSammiesToExecutiveMessage:
                    return new RedistributeSammiesToExecutiveMessage();
                case MessageIDEnum.MoneyChanged:
                    return new MoneyChangedMessage();
                case MessageIDEnum.AdContractSigned:
                    return new AdContractSignedMessage();
                case MessageIDEnum.SmallEventMessage:
                    return new SmallEventMessage();
                case MessageIDEnum.BigEventMessage:
                    return new BigEventMessage();
                case MessageIDEnum.InitMission:
                    return new InitializeMissionMessage();
                case MessageIDEnum.DisconnectedMessage:
                    return new DisconnectedMessage();
                case MessageIDEnum.ResumeDisconnectedGameMessage:
                    return new ResumeDisconnectedGameMessage();
                case MessageIDEnum.InGameChatMessage:
                    return new InGameChatMessage();
                case MessageIDEnum.PdaUpdate:
                    return new PdaUpdateMessage();

                case MessageIDEnum.ShowFeedback:
                    return new ShowFeedbackMessage();
                
                case MessageIDEnum.SaveFinished:
                    return new SaveFinishedMessage();
                case MessageIDEnum.StatusMessage:
                    return new StatusMessage();

                default:
                    // Throwing here aborts reading the whole message, because the body bytes that
                    // follow cannot be interpreted.
                    throw new NotImplementedException("register your message \"" + messageType.ToString() +
                                                      "\" here and call the default constructor.");
            }
        }
    }

    [Serializable]
    public class MessageHeader : ISelfSerializing<MessageHeader>
    {
        /// <summary>
        /// Object id looked up when the message is handled; it may name a Player or any other game
        /// object.
        /// </summary>
        public int receiverId;
        public MessageBody messageBody;

        /// <summary>
        /// A message addressed to a Player object is handled only on the client whose local player
        /// has that id. Any other receiver is passed to the body, including a lookup that returns
        /// null, because is fails for null.
        /// </summary>
        public void Handle()
        {
            GameObject receiver = Game.Instance.GetObject(receiverId);
            if (receiver is Player && receiver.ObjectId != Game.Instance.GetLocalPlayer().ObjectId)
                return;
            else
                messageBody.Handle(receiver);;
        }

        /// <summary>
        /// Wire layout: int receiverId, then the byte type id, then the body's own fields.
        /// </summary>
        public void Serialize(BinaryWriter outStream)
        {
            Factory<int>.Get().SerializeComplete(receiverId, outStream);
            Factory<byte>.Get().SerializeComplete(messageBody.MessageType, outStream);
            messageBody.Serialize(outStream);
        }

        /// <summary>
        /// The type byte must be read before the body so that the factory can pick the class that
        /// knows how to read the remaining bytes.
        /// </summary>
        public void Deserialize(BinaryReader inStream)
        {
            receiverId = Factory<int>.Get().Deserialize(inStream);
            byte msgType = Factory<byte>.Get().Deserialize(inStream);
            messageBody = MessageFactory.GetMessage(msgType);
            messageBody.Deserialize(inStream);
        }

        public MessageHeader(int receiverId, MessageBody messageBody)
        {
            this.receiverId = receiverId;
            this.messageBody = messageBody;
        }

        public MessageHeader()
        {
            
        }
    }

    [Serializable]
    public class SabotageFinishedMessage : MessageBody
    {
        public const byte ID = (byte)MessageIDEnum.SabotageFinished;
        private int sabotageID;

        public override byte MessageType
        {
            get { return ID; }
        }
        
        public SabotageFinishedMessage(Sabotage sabotage)
        {
            this.sabotageID = sabotage.ObjectId;
        }

        public SabotageFinishedMessage()
        {
        }

        public override void Handle(GameObject receiver)
        {
            // Resolves the sabotage by id in ClientMain.App.gameState and forwards the event to
            // it.
            Sabotage sabotage = (Sabotage)ClientMain.App.gameState.GetObject(sabotageID);
            sabotage.SabotageFinishedMessageReceived();
        }

        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
            Factory<int>.Get().SerializeComplete(sabotageID, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
            sabotageID = Factory<int>.Get().Deserialize(inStream);
        }
    }

    [Serializable]
    public class SabotageTriggeredMessage : MessageBody
    {
        public const byte ID = (byte)MessageIDEnum.SabotageTriggered;
        private int sabotageID;

        public override byte MessageType
        {
            get { return ID; }
        }

        public SabotageTriggeredMessage(Sabotage sabotage)
        {
            this.sabotageID = sabotage.ObjectId;
        }

        public SabotageTriggeredMessage()
        {
        }

        /// <summary>
        /// If no sabotage has this id, a warning is logged and the message is dropped instead of
        /// throwing.
        /// </summary>
        public override void Handle(GameObject receiver)
        {
            Sabotage sabotage = (Sabotage)Game.Instance.GetObject(sabotageID);
            if (sabotage == null)
            {
                Logging.Warn(new NullReferenceException(string.Format("{0}.Handle() could not find the sabotage with objectId {1}", this, sabotageID)));
                return;
            }
            sabotage.SabotageTriggeredMessageReceived();
        }

        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
            Factory<int>.Get().SerializeComplete(sabotageID, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
            sabotageID = Factory<int>.Get().Deserialize(inStream);
        }
    }
}
