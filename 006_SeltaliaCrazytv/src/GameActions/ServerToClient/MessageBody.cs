/*
 * Abstract base for server-to-client message bodies. Each subclass supplies its type byte and a
 * Handle for the receiving object, and the serialize hooks write and read nothing unless
 * overridden.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    [Serializable]
    public abstract class MessageBody : ISelfSerializing<MessageBody>
    {
        public abstract byte MessageType { get; }

        public abstract void Handle(GameObject receiver);

        public virtual void Serialize(BinaryWriter outStream)
        {
        }

        public virtual void Deserialize(BinaryReader inStream)
        {
        }
    }
}
