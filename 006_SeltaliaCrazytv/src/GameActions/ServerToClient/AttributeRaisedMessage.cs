/*
 * Tells the client that a worker in a room has reached a new attribute level, naming the room
 * object and the worker's id. Handle refreshes an open cubefarm popup only when it shows that same
 * room, notifies the PDA, plays a sound, and adds two particle effects to the worker if it can
 * still be found.
 */
using System;
using System.IO;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.MadGui;
using Seltalia.Util.LogSystem;
using Serializers = Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    /// <summary>
    /// This message informs the client, that a worker has raised to a different
    /// attribute level. This message activates the gui update process.
    /// </summary>
    [Serializable]
    public class AttributeRaisedMessage : MessageBody
    {
        public const byte ID = 1;

		[Network(isNetworked=false)]
        public Room room;

        public int workerID;

        public override byte MessageType
        {
            get { return ID; }

        }

        public AttributeRaisedMessage(Room room, int workerID)
        {
            this.room = room;
            this.workerID = workerID;
        }

        public AttributeRaisedMessage()
        {
        }

        public override void Handle(GameObject receiver)
        {
            Logging.Info("AttributeRaisedMessage received from server. " +
                "Destination object: " + receiver.ObjectId);
            
            // The popup is updated only when it is a CubefarmPopup whose Room equals the message's
            // room by ==; any other popup, or one showing a different room, is left alone.
            if (ClientMain.ModeGame.CurrentPopup is CubefarmPopup && (ClientMain.ModeGame.CurrentPopup as CubefarmPopup).Room == room)
            {
                (ClientMain.ModeGame.CurrentPopup as CubefarmPopup).AttributeRaised();
            }

            ClientMain.ModeGame.Pda.OnAttributeRaised(workerID);
            AudioManager.PlayEffect("godray");
            // The id is resolved through the game's object table; a null result skips the effects,
            // while an object of another type would fail the cast.
            Worker worker = (Worker)Game.Instance.GetObject(workerID);
            if (worker != null)
            {
                worker.AddParticleEffect("Godrays2");
                worker.AddParticleEffect("Godrays");
            }
        }


        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
			Serializers.Factory<Room>.Get().SerializeComplete(room, outStream);
            Serializers.Factory<int>.Get().SerializeComplete(workerID, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
			room = Serializers.Factory<Room>.Get().Deserialize(inStream);
            workerID = Serializers.Factory<int>.Get().Deserialize(inStream);
        }
    }
}
