/*
 * Holds one connected client's id, player object id and packet streams.
 */
namespace Seltalia.Crazytv.Server {
    public class ClientData {

        public ulong clientId;

        public int playerId;

        public PacketStreamReceiver serverFromClient;

        public PacketStreamOut serverToClient;
    }
}
