using System.Drawing;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Util;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// standardmäßige räume pro station
    /// </summary>
    [System.Serializable]
    public class DefaultRoomInfo : GameObject
    {
        protected readonly NetworkVar<Room> reception;
        protected readonly GameObjectList<Room> corridors;
        protected readonly NetworkVar<Room> archive;
        protected readonly NetworkVar<Room> executiveOffice;
        protected readonly NetworkVar<Point> centerPosition;

        public Room Reception
        {
            // Returns the NetworkVar's value through its implicit conversion to Room.
            get { return reception; }
        }

        public GameObjectList<Room> Corridors
        {
            get { return corridors; }
        }

        public Room Archive
        {
            get { return archive; }
        }

        public Room ExecutiveOffice
        {
            get { return executiveOffice; }
        }

        public Point CenterPosition
        {
            get { return centerPosition; }
        }

        public DefaultRoomInfo()
        {
        }

        /// <summary>
        /// Builds no rooms; only the Station constructor places the default layout.
        /// </summary>
        public DefaultRoomInfo(int objectID) : base(objectID)
        {
        }

        /// <summary>
        /// creates a new floorplan
        /// default building is now ( ((#X#)#) )
        /// </summary>
        /// <param name="station">station where rooms are built for</param>
        public DefaultRoomInfo(Station station)
        {
            //get the center position of the floor
            //later one this floor position might be from a building menu or comes with already build rooms from a loaded floor
            centerPosition.Set(new Point((Game.CurrentFloorSideLength - 3)/2, (Game.CurrentFloorSideLength - 3)/2));

            //corridors on top of elevator and boss's office
            corridors.Add(new Room((ElevatorStation) station, "corridor", CenterPosition.Add(1, 3), Orientation.Zero));
            // Integer division centres the layout: a side length of 20 gives (20 - 3) / 2 = 8, so
            // the center is (8,8) and this corridor lies at (8,11).
            corridors.Add(new Room((ElevatorStation) station, "corridor", CenterPosition.Add(0, 3), Orientation.Zero));
            corridors.Add(new Room((ElevatorStation) station, "corridor", CenterPosition.Add(-1, 3), Orientation.Zero));

            //reception
            reception.Set(new Room((ElevatorStation) station, "reception", CenterPosition, Orientation.Zero));

            //corridor south of reception
            corridors.Add(new Room((ElevatorStation) station, "corridor", CenterPosition.Add(1, -1), Orientation.Zero));

            //archive
            archive.Set(new Room((ElevatorStation) station, "archive", CenterPosition.Add(-3, 3), Orientation.Ninety));
            //executive office
            executiveOffice.Set(new Room((ElevatorStation) station, "executive", CenterPosition.Add(0, 4), Orientation.Zero));

            // Rooms go onto the floor only after all of them exist: reception first, then
            // corridors in list order, then archive and executive office.
            station.Floor.AddRoom(Reception);
            foreach (Room room in corridors)
                station.Floor.AddRoom(room);
            station.Floor.AddRoom(Archive);
            station.Floor.AddRoom(ExecutiveOffice);
        }

        public bool Contains(Room room)
        {
            // Corridors are matched through the list. RoomBuilder uses this to keep every default
            // room from being torn down.
            return room == Reception || room == Archive || room == ExecutiveOffice || corridors.Contains(room);
        }
    }
}
