/*
 * Holds one snapshot of an agent's movement state: position, direction, rotation, whether it is
 * walking and whether its path is finished.
 */
using Mogre;

namespace Seltalia.Pathfinding
{

    public struct PathQuery
    {
		public Vector3 Position;
		public Vector3 Direction;
		public Quaternion Rotation;
		public bool Walking;

        public bool PathFinished;

		public PathQuery(Vector3 pos, Vector3 dir, Quaternion rot, bool w, bool fini)
        {
            this.Position = pos;
            this.Direction = dir;
            this.Rotation = rot;
            this.Walking = w;

            this.PathFinished = fini;
        }
    }
}
