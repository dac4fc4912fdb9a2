/*
 * Finds the door of a room that can be reached soonest from a start point at a given speed. Each
 * door is converted to a world position and a path to it is requested from the room floor's
 * pathfinder. The path with the earliest finish time wins, and each path is disposed after it is
 * compared.
 */
using Mogre;

namespace Seltalia.Crazytv.GameState.Pathfinding
{
    public static class Helpers
    {
        
        public static Vector3 GetLocationOfNearestDoor(Vector3 from, Room room, float speed)
        {
            Vector3 position = Vector3.ZERO;
            long bestTimePosition = -1;
            foreach (System.Drawing.Point doorPoint in room.WorldDoors)
            {
                Vector3 doorPosition = Seltalia.Crazytv.Client.Scene.CalculateWorldPosition(
                    doorPoint.X, doorPoint.Y, room.ElevatorStation.Floor.FloorSideLength);

                using (Seltalia.Pathfinding.PathObject path = room.ElevatorStation.Floor.Pathfinder.GetInternalPathfinder().GetPath(Game.Instance.Time.GameTime,from, doorPosition, speed, false))
                {
                    if (path == null)
                        continue;
                    if (bestTimePosition < 0 || path.PathFinishedTime < bestTimePosition)
                    {
                        position = doorPosition;
                        bestTimePosition = path.PathFinishedTime;
                    }
                }
            }

            // If no door can be reached, the room's own location is returned.
            if (position == Vector3.ZERO)
                return room.Location.Position;

            return position;
        }
    }
}
