/*
 * Tells clients that an event has started by sending the row id of its table entry; the client
 * event manager shows the message for that row.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameSystem.Network;
using Serializers = Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
	/// <summary>
	/// Informs the clients that a new event has started.
	/// </summary>
	[Serializable]
	public class BigEventMessage : MessageBody
	{
		public const byte ID = 16;

		private string tableRowID;

		public override byte MessageType
		{
			get { return ID; }
		}

		public BigEventMessage() { }

		public BigEventMessage(string tableRowID)
		{
			this.tableRowID = tableRowID;
		}
		
		public override void Handle(GameObject receiver)
		{
			GameEventManager.ClientInstance.ShowBigEventMessage(tableRowID);
		}

		/// <summary>
		/// Here the row id is written before the base data, and Deserialize reads it before the
		/// base data too; the two orders must stay matched.
		/// </summary>
		public override void Serialize(BinaryWriter outStream)
		{
			Serializers.Factory<string>.Get().SerializeComplete(tableRowID, outStream);
			base.Serialize(outStream);
		}

		public override void Deserialize(BinaryReader inStream)
		{
			tableRowID = Serializers.Factory<string>.Get().Deserialize(inStream);
			base.Deserialize(inStream);
		}
	}
}
