/*
 * Treats a progress step as reached once the human player's station floor has any room of the
 * given type; the requested level is ignored.
 */
using System;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class RoomCondition : IProgressCondition
    {
        string roomID;

        public RoomCondition(string roomID)
        {
            this.roomID = roomID;
        }

        public bool Fulfilled(int level)
        {
            return Game.Instance.HumanPlayerStation.Floor.GetRoomsOfType(roomID).Count > 0;
        }
    }
}
