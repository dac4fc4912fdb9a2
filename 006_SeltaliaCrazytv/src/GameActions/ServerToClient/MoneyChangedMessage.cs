/*
 * Tells a client that a station's money changed by a given difference. The handler looks up the
 * station by id, invokes its OnMoneyChanged callback if one is set, and picks a sound from the
 * sign of the difference; the difference itself is not applied here.
 */
using System;
using System.IO;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.MadGui;
using Seltalia.Util.LogSystem;
using Serializers = Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    [Serializable]
    public class MoneyChangedMessage : MessageBody
    {
        public const byte ID = 20;

        int stationID;

        int diff;

        public override byte MessageType
        {
            get { return ID; }

        }

        public MoneyChangedMessage(Station station, int diff)
        {
            this.stationID = station.ObjectId;
            this.diff = diff;
        }

        public MoneyChangedMessage()
        {
        }

        public override void Handle(GameObject receiver)
        {
            Logging.Info("MoneyChangedMessage received from server. " +
                "Destination object: " + receiver.ObjectId);

            Station station = (Station)ClientMain.App.gameState.GetObject(stationID);
            // The null check skips the call when nothing has subscribed to OnMoneyChanged.
            if (station.OnMoneyChanged != null)
            {
                station.OnMoneyChanged();
            }

            // Only a positive diff plays addmoney; for example, 500 plays addmoney, while 0 and
            // -200 both play losemoney.
            AudioManager.PlayEffect(diff > 0 ? "addmoney" : "losemoney");
        }


        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
            Serializers.Factory<int>.Get().SerializeComplete(stationID, outStream);
            Serializers.Factory<int>.Get().SerializeComplete(diff, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
            stationID = Serializers.Factory<int>.Get().Deserialize(inStream);
            diff = Serializers.Factory<int>.Get().Deserialize(inStream);
        }

    }
}
