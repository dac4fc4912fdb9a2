/*
 * Ends a game day on the client by replacing any open popup with the balance sheet for the day
 * number sent by the server, unless the game-over popup is showing. The sheet window is created on
 * first use and reused afterward.
 */
using System;
using System.IO;
using Miyagi.Core;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.LogSystem;
using Serializers = Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    [Serializable]
    public class DayEndedMessage : MessageBody
    {
        public const byte ID = 12;

		[Network(isNetworked=false)]
        private int day;
        
        public override byte MessageType
        {
            get { return ID; }
        }

        public DayEndedMessage()
        {
        }

        public DayEndedMessage(int day)
        {
            this.day = day;
        }

        public override void Handle(GameObject receiver)
        {
            Logging.Info("DayEndedMessage received from server. " +
                "Destination object: " + receiver.ObjectId);
            
            ModeGame mode = ClientMain.ModeGame;
            // A rival's win reached in this day's end (a public station's fees, say) came before
            // it: the game is over, its popup stays and no balance sheet follows.
            if (mode.CurrentPopup is MadGui.GameOverPopup)
                return;
            GuiManager.Singleton.CleanupState();
            mode.DeletePopup();
            // InitBalanceSheet runs only while BalanceSheet is null, so later days refill the same
            // window instead of building a new one.
            if (mode.BalanceSheet == null)
            {
                mode.InitBalanceSheet();
            }
            mode.BalanceSheet.Visible = true;
            mode.BalanceSheet.FillWithData(day, false);
            // Centering is computed after FillWithData, so it works from the sheet as filled for
            // this day; the schedule and archive windows are then hidden so the sheet stands
            // alone.
            mode.BalanceSheet.Position = ModeGui.CalculateCenteredPopupPosition(mode.BalanceSheet);
            mode.BalanceSheet.BringToFront();
            mode.ScheduleWindow.Visible = false;
            mode.ArchiveWindow.Visible = false;
            AudioManager.PlayEffect("feierabend");
        }

		public override void Serialize(BinaryWriter outStream)
		{
			base.Serialize(outStream);
			Serializers.Factory<int>.Get().SerializeComplete(day, outStream);
		}

		public override void Deserialize(BinaryReader inStream)
		{
			base.Deserialize(inStream);
			day = Serializers.Factory<int>.Get().Deserialize(inStream);
		}
    }
}
