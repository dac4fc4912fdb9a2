/*
 * Ends a server-side save on the client: if the save replaced an existing one, that old save game
 * is deleted by name, and in every case the client's frozen state is lifted.
 */
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Serializers = Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
	/// <summary>
	/// This message informs the clients that the server has finished the save process.
	/// This will unfreeze the client gui controls.
	/// </summary>
	public class SaveFinishedMessage : MessageBody
	{
		protected string overwriteSaveGameName;

		public override byte MessageType
		{
			// Type 28 is a literal; the only field is the name of the overwritten save, written
			// after the base data, and a null or empty name skips the delete.
			get { return 28; }
		}

		public SaveFinishedMessage()
		{
		}

		public SaveFinishedMessage(string overwriteSaveGameName)
		{
			this.overwriteSaveGameName = overwriteSaveGameName;
		}

		public override void Handle(GameObject receiver)
		{
			if (!string.IsNullOrEmpty(overwriteSaveGameName))
			{
				ClientMain.ModeGame.DeleteSaveGame(overwriteSaveGameName);
			}
			ClientMain.ModeGame.IsFreezed = false;
		}

		public override void Serialize(BinaryWriter outStream)
		{
			base.Serialize(outStream);
			Serializers.Factory<string>.Get().SerializeComplete(overwriteSaveGameName, outStream);
		}

		public override void Deserialize(BinaryReader inStream)
		{
			base.Deserialize(inStream);
			overwriteSaveGameName = Serializers.Factory<string>.Get().Deserialize(inStream);
		}

	}
}
