/*
 * Names the lobby destinations an AI player can head for, or none.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum AILobbyTourTarget
    {
        None,
        AuctionHouse,
        AdAgency,
        Bank
    }
}
