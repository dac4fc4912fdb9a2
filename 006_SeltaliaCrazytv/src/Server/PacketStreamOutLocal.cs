using Seltalia.Crazytv.Client;

namespace Seltalia.Crazytv.Server
{
    /// <summary>
    /// Stream that hands each packet directly to a receiver in the same process, with no network in
    /// between.
    /// </summary>
    public class PacketStreamOutLocal : PacketStreamOut
    {
        protected PacketStreamReceiver receiver;

        public PacketStreamOutLocal(PacketStreamReceiver receiver)
        {
            this.receiver = receiver;
        }

        public override void WritePacket(byte[] packet)
        {
            // Every packet is tagged with the local client's id, whoever wrote it. The receiver is
            // read on the game thread (ClientApp.ApplyPendingNetworkUpdates), so it is locked.
            lock (receiver)
                receiver.AddNewPacket(ClientMain.App.clientId, packet);
        }
    }
}
