/*
 * Shows a feedback dialog on the client's PDA for a reason string sent by the server, after
 * logging the receiver's id.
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
    [Serializable]
    public class ShowFeedbackMessage : MessageBody
    {
        public const byte ID = 27;
        public string reason;
        
        public override byte MessageType
        {
            get { return ID; }
        }

        public ShowFeedbackMessage(string reason)
        {
            this.reason = reason;
        }
        
        public ShowFeedbackMessage()
        {
        }

        public override void Handle(GameObject receiver)
        {
            Logging.Info("ShowFeedbackMessage received from server. " +
                "Destination object: " + receiver.ObjectId);

			// When there is no game mode or no PDA, the message is dropped without showing
			// anything.
			var form = ClientMain.ModeGame == null ? null : ClientMain.ModeGame.Pda;
			if (form != null)
			{
				// The dialog key joins the PDA's name and the reason with an underscore, so a form
				// named Pda and a reason NoMoney give Pda_NoMoney; the reason itself is also
				// passed as the next argument.
				FeedbackDialog.Show(form, string.Format("{0}_{1}", form.Name, reason), reason, null);
			}
        }
		
		public override void Serialize(BinaryWriter outStream)
		{
			base.Serialize(outStream);
			Serializers.Factory<string>.Get().SerializeComplete(reason, outStream);
		}

		public override void Deserialize(BinaryReader inStream)
		{
			base.Deserialize(inStream);
			reason = Serializers.Factory<string>.Get().Deserialize(inStream);
		}
    }
}
