/*
 * Carries a signed advertising contract from server to client as message type 21; on receipt the
 * handler only logs the receiving object's id and does nothing with the contract.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.MadGui;
using Seltalia.Util.LogSystem;
using Serializers = Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    [Serializable]
    public class AdContractSignedMessage : MessageBody
    {
        public const byte ID = 21;
        
		[Network(isNetworked=false)]
		public AdvertisingContract adContract;
        public override byte MessageType
        {
            get { return ID; }
        }

        public AdContractSignedMessage(AdvertisingContract adContract)
        {
            this.adContract = adContract;
        }

        public AdContractSignedMessage()
        {
        }

        public override void Handle(GameObject receiver)
        {
			Logging.Info("AdContractSignedMessage received from server. " +
				"Destination object: " + receiver.ObjectId);
        }
		
		public override void Serialize(BinaryWriter outStream)
		{
			base.Serialize(outStream);
			Serializers.Factory<AdvertisingContract>.Get().SerializeComplete(adContract, outStream);
		}

		/// <summary>
		/// Reads the base fields first and then the contract, matching the order Serialize writes
		/// them; a field added to one method must be added at the same position in the other.
		/// </summary>
		public override void Deserialize(BinaryReader inStream)
		{
			base.Deserialize(inStream);
			adContract = Serializers.Factory<AdvertisingContract>.Get().Deserialize(inStream);
		}

    }
}
