/*
 * Builds the reverse of entering the station: suspend work, walk to an elevator spot on the
 * relevant floor, then hide the guy. GetElevatorPosition chooses the floor, then a room on it,
 * then a scene point, with a computed grid position as the fallback.
 */
using System;
using System.Collections.Generic;
using Mogre;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;
using Seltalia.Crazytv.GameState.JobFramework.SceneData;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState.JobFramework.Tasks.Methods
{
    [Serializable]
    public class LeaveStationMethod : TaskMethod
    {       
        public LeaveStationMethod()
        {
            ForTask = LeaveStation.ID;
            RequiredGuyStatus = GuyStatus.Standing;
        }

        protected override JobSequence BuildNow(Task task, Guy guy)
        {
            JobSequence seq = new JobSequence(guy);

            seq.Append(new SuspendWork(guy, true));
            seq.Append(new MoveTo(guy, GetElevatorPosition(guy), true, false));
            seq.Append(new ChangeVisibility(guy, false));

            return seq;
        }

        private PositionAndOrientation GetElevatorPosition(Guy guy)
        {
            ElevatorStation station = guy.Station;

            // Falls es sich nicht um einen Avatar handelt, bleibt alles beim alten
            if (guy is Avatar)
            {
                // Avatars leave from the station at their player's current floor level rather than
                // from their own Station.
                station = Game.Instance.Elevator.GetStation(((Avatar)guy).Player.FloorLevel);
            }

            List<Room> basementRooms = station.Floor.GetRoomsOfType(RoomData.RECEPTION_ID);
            List<Room> elevatorRooms = station.Floor.GetRoomsOfType(RoomData.LOBBY_ELEVATOR_ID);
            // A floor with exactly one reception room uses that room; otherwise the first lobby
            // elevator room is used, which must exist or the index access throws.
            Room moveRoom = (basementRooms.Count == 1 ? basementRooms[0] : elevatorRooms[0]);

            PositionAndOrientation p = null;
            ScenePoint sp = null;
            if (moveRoom.ScenePoints.TryGetValue("Elevator_01", out sp))
            {
                p = sp.Location;
                // Elevator_01 is the default; a random suffix such as 2 switches the target to
                // "Elevator_02", but only when that point exists in the room.
                int rand = Seltalia.Util.Random.Next(1, 4);
                if (moveRoom.ScenePoints.TryGetValue("Elevator_0" + rand, out sp))
                {
                    p = sp.Location;
                }
            }
            if (p == null)
            {
                // With no Elevator_01 point, the target is the world position of the cell one row
                // below the room's cell position (Y + 1), facing angle 0.
                System.Drawing.Point newP = moveRoom.CellPosition;
                p = new PositionAndOrientation(
                    Client.Scene.CalculateWorldPosition(newP.X, moveRoom.CellPosition.Y + 1, moveRoom.ElevatorStation.Floor.FloorSideLength), 
                    new Radian(0f)
                );
            }
            return p;
        }
    }
}
