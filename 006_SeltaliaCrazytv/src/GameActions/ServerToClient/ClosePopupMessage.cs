/*
 * Asks the client to close its current popup when that popup has a given runtime type, which is
 * sent as a serialized Type value.
 */
using System;
using System.IO;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Serializers = Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    [Serializable]
    public class ClosePopupMessage : MessageBody
    {
        public const byte ID = 2;

		private Type popupType;
        
        public override byte MessageType
        {
            get { return ID; }

        }

        public ClosePopupMessage(Type popupType)
        {
			this.popupType = popupType;
        }
        
        public ClosePopupMessage()
        {
        }

        public override void Handle(GameObject receiver)
        {
			// The match uses GetType() ==, so an instance of a subclass of popupType does not
			// match, and a null popupType never matches; with no current popup nothing happens.
			if (ModeGui.CurrentPopupEx != null && ModeGui.CurrentPopupEx.GetType() == popupType)
			{
				// closes by dialog type, not considering context
				ModeGui.DeletePopupEx(ModeGui.CurrentPopupEx);
			}
        }


        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
			Serializers.Factory<Type>.Get().SerializeComplete(popupType, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
			popupType = Serializers.Factory<Type>.Get().Deserialize(inStream);
        }

    }
}
