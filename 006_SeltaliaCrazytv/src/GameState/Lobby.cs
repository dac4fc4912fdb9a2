/*
 * Builds the fixed ground floor, level 0 and 20 cells a side, with its service rooms placed at set
 * cells and orientations and a walkable mesh for pathfinding.
 */
#region Using directives

using System;
using System.Drawing;
using Mogre;
using Seltalia.Crazytv.GameSystem.Network;

#endregion

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class Lobby : ElevatorStation
    {
        private const int FLOOR_SIDE_LENGTH = 20;

        protected readonly NetworkVar<Room> lobbyElevator;

        protected readonly NetworkVar<Room> auctionHouse;

        protected readonly NetworkVar<Room> bank;

        protected readonly NetworkVar<Room> adAgency;

        protected readonly NetworkVar<Room> sabotageRoom;

        public Room LobbyElevator
        {
            get { return lobbyElevator; }
        }

        public Room AuctionHouse
        {
            get { return auctionHouse; }
        }

        public Room Bank
        {
            get { return bank; }
        }

        public Room AdAgency
        {
            get { return adAgency; }
        }

        public Room SabotageRoom
        {
            get { return sabotageRoom; }
        }

        public Lobby(int objectId) : base(objectId)
        {
        }

        public Lobby(Game gameState) : base(0, FLOOR_SIDE_LENGTH)
        {
            lobbyElevator.Set(new Room(this, "elevator", new Point(12, 6), Orientation.Zero));
            auctionHouse.Set(new Room(this, "broker", new Point(10, 2), Orientation.Oneeighty));
            bank.Set(new Room(this, "bank", new Point(7, 9), Orientation.Ninety));
            adAgency.Set(new Room(this, "adagency", new Point(7, 6), Orientation.Ninety));
            // The sabotage room is created only in single-player games, and is added to the floor
            // only when the game settings also allow sabotage.
            if (gameState.IsSinglePlayerGame)
            {
                sabotageRoom.Set(new Room(this, "sabotage", new Point(8, 2), Orientation.Zero));
            }
            // The floor area is set to the same side length that was passed to the base
            // constructor, before any room is added.
            Floor.SetFloorArea(FLOOR_SIDE_LENGTH);
            Floor.AddRoom(bank);
            Floor.AddRoom(auctionHouse);
            Floor.AddRoom(lobbyElevator);
            Floor.AddRoom(adAgency);
            if (gameState.IsSinglePlayerGame && GameSettings.Instance.IsSabotageAllowed)
            {
                Floor.AddRoom(sabotageRoom);
            }
            // The walkable mesh is placed at the world origin with no rotation.
            Floor.Pathfinder.AddMesh("walkablemesh_lobbyA.mesh", new Vector3(0, 0, 0), Quaternion.IDENTITY);
        }
    }
}
