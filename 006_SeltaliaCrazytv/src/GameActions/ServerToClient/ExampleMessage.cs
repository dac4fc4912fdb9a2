/*
 * A minimal server-to-client message of type 0 that carries a sound file name; Handle only logs
 * the receiver's id.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.LogSystem;
using Serializers = Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    [Serializable]
    public class ExampleMessage : MessageBody
    {
        public const byte ID = 0;

        public string soundFile;

        public override byte MessageType
        {
            get { return ID; }

        }

        public ExampleMessage(string soundFile)
        {
            this.soundFile = soundFile;
        }

        public ExampleMessage()
        {
        }

        public override void Handle(GameObject receiver)
        {
            Logging.Info("ExampleMessage received from server. " +
                "Destination object: " + receiver.ObjectId);
        }

        /// <summary>
        /// Most messages here follow this pattern: the base data goes first, then each field
        /// through the shared serializer factory for its type, and Deserialize reads the same types
        /// in the same order.
        /// </summary>
        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
            Serializers.Factory<string>.Get().SerializeComplete(soundFile, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
            soundFile = Serializers.Factory<string>.Get().Deserialize(inStream);
        }

    }
}
