/*
 * Turns client-to-server messages into byte buffers and reads them back, with an explicit switch
 * from each message id to a per-type serializer from the generic Factory. The wire format is a
 * single id written by the byte serializer, followed by the message body. SerializeMessage writes
 * that id and body, Dispatch wraps it in an in-memory buffer and hands it to the client app, and
 * DeserializeMessage reverses the process. The two switches list the same ids, and they must stay
 * paired: an id added to one but not the other either loses its body on write or yields null on
 * read.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Util.Collections;
using Seltalia.Util.Reflection;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    /// <summary>
    /// Stateless static helper; every call builds its own streams and serializers, so nothing is
    /// shared between calls except what Factory&lt;T&gt;.Get hands back.
    /// </summary>
    internal static class Dispatcher
    {
        /// <summary>
        /// Sends a network message to the server
        /// </summary>
        public static void Dispatch(Message message)
        {
            // The message is built in memory first so that one complete byte array, id plus body,
            // reaches SendToServer in a single call.
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            SerializeMessage(message, writer);
            // Flushing before ToArray pushes any bytes the writer still holds into the
            // MemoryStream; without it the array could come out short.
            writer.Flush();

            // The array is copied out before Close, because closing the BinaryWriter also closes
            // the MemoryStream beneath it.
            byte[] buffer = stream.ToArray();
            writer.Close();
            // The finished buffer leaves through the client app's connection; nothing here frames
            // or length-prefixes it beyond what SerializeMessage wrote.
            ClientMain.App.SendToServer(buffer);
        }
        
        /// <summary>
        /// Deserializes a message from an in Stream
        /// </summary>
        public static Message DeserializeMessage(BinaryReader inStream)
        {
            // The id is read first with the same byte serializer that SerializeMessage uses to
            // write it, so both sides agree on its encoding. It is then cast to MessageIDEnum
            // without a range check; an unknown value falls through to the null return below.
            MessageIDEnum id = (MessageIDEnum) Factory<byte>.Get().Deserialize(inStream);

            switch (id)
            {
                case MessageIDEnum.NetSerialized:
                    {
                        // NetSerialized messages carry no per-type serializer; their body is the
                        // whole object graph written by a BinaryFormatter, directly after the id.
                        BinaryFormatter formatter = new BinaryFormatter();
                        // The binder resolves type names found in the payload while the graph is
                        // rebuilt, and it is given the assemblies that define Message and
                        // PackedBytes64, so the payload's types are looked up there.
                        formatter.Binder = new AssemblyTypesBinder(false, typeof(Message).Assembly, typeof(PackedBytes64).Assembly);
                        // The formatter reads from the reader's underlying stream at its current
                        // position rather than through the BinaryReader. No length precedes the
                        // payload, so where the body ends is decided by the formatter's own
                        // format.
                        return (Message)formatter.Deserialize(inStream.BaseStream);
                    }
				// Each remaining case picks the serializer matching the id and lets it read the
				// body. For example, an AvatarMove id read above sends the rest of the stream to
				// the AvatarMoveMessage serializer, which mirrors the write in SerializeMessage.
				case MessageIDEnum.AbortResearch: return Factory<AbortResearchMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.AddToInventory: return Factory<AddToInventoryMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.AvatarMove: return Factory<AvatarMoveMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.BankingTransaction: return Factory<BankingTransactionMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.BuildRoom: return Factory<BuildRoomMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.ChangeFloor: return Factory<ChangeFloorMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.ChangePauseStatus: return Factory<ChangePauseStatusMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.ChangeSpeed: return Factory<ChangeSpeedMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.ClientJobFinished: return Factory<ClientJobFinishedMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.ClientReadyToGo: return Factory<ClientReadyToGoMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.ClientToServerDelegate: return Factory<ClientToServerDelegateMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.DiffuseSabotage: return Factory<DiffuseSabotageMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.ExitGame: return Factory<ExitGameMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.IncreaseMoney: return Factory<IncreaseMoneyMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.InGameChat: return Factory<InGameChatMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.ItemCopy: return Factory<ItemCopyMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.ItemMove: return Factory<ItemMoveMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.MoveInventoryToArchive: return Factory<MoveInventoryToArchiveMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.ProductionJobAssignment: return Factory<ProductionJobAssignmentMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.RemoveRoom: return Factory<RemoveRoomMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.ResignWorker: return Factory<ResignWorkerMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.ResumeDisconnectedGame: return Factory<ResumeDisconnectedGameMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.SaveGame: return Factory<SaveGameMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.SchedulerAddAdvertising: return Factory<SchedulerAddAdvertising>.Get().Deserialize(inStream);
				case MessageIDEnum.SchedulerAddTelecast: return Factory<SchedulerAddTelecast>.Get().Deserialize(inStream);
				case MessageIDEnum.SchedulerRemoveAdvertising: return Factory<SchedulerRemoveAdvertising>.Get().Deserialize(inStream);
				case MessageIDEnum.SchedulerRemoveTelecast: return Factory<SchedulerRemoveTelecast>.Get().Deserialize(inStream);
				case MessageIDEnum.SetTelecastFilmlet: return Factory<SetTelecastFilmletMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.StartAttributeRise: return Factory<StartAttributeRiseMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.StartProduction: return Factory<StartProductionMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.StartResearch: return Factory<StartResearchMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.TriggerSabotage: return Factory<TriggerSabotageMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.TriggerSabotageSingleplayer: return Factory<TriggerSabotageSingleplayerMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.ChangeAvatar: return Factory<ChangeAvatarMessage>.Get().Deserialize(inStream);
				case MessageIDEnum.ChangeWorkerVisibility: return Factory<ChangeWorkerVisibilityMessage>.Get().Deserialize(inStream);
            }

            // Reached only for an id with no case. The caller receives null rather than an
            // exception and must check for it, and any body bytes for that message are left unread
            // in the stream.
            return null;
        }

        /// <summary>
        /// Serializes a network message into a binary stream
        /// </summary>
        public static void SerializeMessage(Message message, BinaryWriter outStream)
        {
            // The id goes out before the body so that DeserializeMessage can choose the right
            // reader from the first value alone.
            Factory<byte>.Get().SerializeComplete(message.MessageType, outStream);

            // MessageType both fixes the id already written and picks the body serializer, so a
            // message whose MessageType does not match its runtime class fails at the cast in its
            // case with an InvalidCastException.
            switch ((MessageIDEnum) message.MessageType)
            {
                case MessageIDEnum.NetSerialized:
                    {
                        // The graph is serialized into a temporary MemoryStream and copied out as
                        // an array; only those raw bytes reach outStream, with no length written
                        // before them.
                        BinaryFormatter formatter = new BinaryFormatter();
                        MemoryStream stream = new MemoryStream();
                        // Casting to object passes the whole runtime message graph to the
                        // formatter, so every type reachable from it must be serializable by
                        // BinaryFormatter.
                        formatter.Serialize(stream, (object)message);
                        byte[] buffer = stream.ToArray();
                        stream.Dispose();
                        // BinaryWriter.Write(byte[]) writes the bytes as they are, leaving the
                        // formatter data directly after the id, which is the layout the
                        // NetSerialized read case expects.
                        outStream.Write(buffer);
                        break;
                    }
				// Each case casts the message to the class named by its id and writes its body
				// with that class's serializer. For example, a ChangeSpeed id followed by a
				// ChangeSpeedMessage writes the id and then the ChangeSpeedMessage body.
				case MessageIDEnum.AbortResearch: Factory<AbortResearchMessage>.Get().SerializeComplete((AbortResearchMessage)message, outStream); break;
				case MessageIDEnum.AddToInventory: Factory<AddToInventoryMessage>.Get().SerializeComplete((AddToInventoryMessage)message, outStream); break;
				case MessageIDEnum.AvatarMove: Factory<AvatarMoveMessage>.Get().SerializeComplete((AvatarMoveMessage)message, outStream); break;
				case MessageIDEnum.BankingTransaction: Factory<BankingTransactionMessage>.Get().SerializeComplete((BankingTransactionMessage)message, outStream); break;
				case MessageIDEnum.BuildRoom: Factory<BuildRoomMessage>.Get().SerializeComplete((BuildRoomMessage)message, outStream); break;
				case MessageIDEnum.ChangeFloor: Factory<ChangeFloorMessage>.Get().SerializeComplete((ChangeFloorMessage)message, outStream); break;
				case MessageIDEnum.ChangePauseStatus: Factory<ChangePauseStatusMessage>.Get().SerializeComplete((ChangePauseStatusMessage)message, outStream); break;
				case MessageIDEnum.ChangeSpeed: Factory<ChangeSpeedMessage>.Get().SerializeComplete((ChangeSpeedMessage)message, outStream); break;
				case MessageIDEnum.ClientJobFinished: Factory<ClientJobFinishedMessage>.Get().SerializeComplete((ClientJobFinishedMessage)message, outStream); break;
				case MessageIDEnum.ClientReadyToGo: Factory<ClientReadyToGoMessage>.Get().SerializeComplete((ClientReadyToGoMessage)message, outStream); break;
				case MessageIDEnum.ClientToServerDelegate: Factory<ClientToServerDelegateMessage>.Get().SerializeComplete((ClientToServerDelegateMessage)message, outStream); break;
				case MessageIDEnum.DiffuseSabotage: Factory<DiffuseSabotageMessage>.Get().SerializeComplete((DiffuseSabotageMessage)message, outStream); break;
				case MessageIDEnum.ExitGame: Factory<ExitGameMessage>.Get().SerializeComplete((ExitGameMessage)message, outStream); break;
				case MessageIDEnum.IncreaseMoney: Factory<IncreaseMoneyMessage>.Get().SerializeComplete((IncreaseMoneyMessage)message, outStream); break;
				case MessageIDEnum.InGameChat: Factory<InGameChatMessage>.Get().SerializeComplete((InGameChatMessage)message, outStream); break;
				case MessageIDEnum.ItemCopy: Factory<ItemCopyMessage>.Get().SerializeComplete((ItemCopyMessage)message, outStream); break;
				case MessageIDEnum.ItemMove: Factory<ItemMoveMessage>.Get().SerializeComplete((ItemMoveMessage)message, outStream); break;
				case MessageIDEnum.MoveInventoryToArchive: Factory<MoveInventoryToArchiveMessage>.Get().SerializeComplete((MoveInventoryToArchiveMessage)message, outStream); break;
				case MessageIDEnum.ProductionJobAssignment: Factory<ProductionJobAssignmentMessage>.Get().SerializeComplete((ProductionJobAssignmentMessage)message, outStream); break;
				case MessageIDEnum.RemoveRoom: Factory<RemoveRoomMessage>.Get().SerializeComplete((RemoveRoomMessage)message, outStream); break;
				case MessageIDEnum.ResignWorker: Factory<ResignWorkerMessage>.Get().SerializeComplete((ResignWorkerMessage)message, outStream); break;
				case MessageIDEnum.ResumeDisconnectedGame: Factory<ResumeDisconnectedGameMessage>.Get().SerializeComplete((ResumeDisconnectedGameMessage)message, outStream); break;
				case MessageIDEnum.SaveGame: Factory<SaveGameMessage>.Get().SerializeComplete((SaveGameMessage)message, outStream); break;
				case MessageIDEnum.SchedulerAddAdvertising: Factory<SchedulerAddAdvertising>.Get().SerializeComplete((SchedulerAddAdvertising)message, outStream); break;
				case MessageIDEnum.SchedulerAddTelecast: Factory<SchedulerAddTelecast>.Get().SerializeComplete((SchedulerAddTelecast)message, outStream); break;
				case MessageIDEnum.SchedulerRemoveAdvertising: Factory<SchedulerRemoveAdvertising>.Get().SerializeComplete((SchedulerRemoveAdvertising)message, outStream); break;
				case MessageIDEnum.SchedulerRemoveTelecast: Factory<SchedulerRemoveTelecast>.Get().SerializeComplete((SchedulerRemoveTelecast)message, outStream); break;
				case MessageIDEnum.SetTelecastFilmlet: Factory<SetTelecastFilmletMessage>.Get().SerializeComplete((SetTelecastFilmletMessage)message, outStream); break;
				case MessageIDEnum.StartAttributeRise: Factory<StartAttributeRiseMessage>.Get().SerializeComplete((StartAttributeRiseMessage)message, outStream); break;
				case MessageIDEnum.StartProduction: Factory<StartProductionMessage>.Get().SerializeComplete((StartProductionMessage)message, outStream); break;
				case MessageIDEnum.StartResearch: Factory<StartResearchMessage>.Get().SerializeComplete((StartResearchMessage)message, outStream); break;
				case MessageIDEnum.TriggerSabotage: Factory<TriggerSabotageMessage>.Get().SerializeComplete((TriggerSabotageMessage)message, outStream); break;
				case MessageIDEnum.TriggerSabotageSingleplayer: Factory<TriggerSabotageSingleplayerMessage>.Get().SerializeComplete((TriggerSabotageSingleplayerMessage)message, outStream); break;
				case MessageIDEnum.ChangeAvatar: Factory<ChangeAvatarMessage>.Get().SerializeComplete((ChangeAvatarMessage)message, outStream); break;
				// An id with no case leaves only the id in outStream; there is no default branch,
				// so no error is raised for it here.
				case MessageIDEnum.ChangeWorkerVisibility: Factory<ChangeWorkerVisibilityMessage>.Get().SerializeComplete((ChangeWorkerVisibilityMessage)message, outStream); break;
            }
        }
    }
}
