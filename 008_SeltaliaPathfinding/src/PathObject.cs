/*
 * Moves a unit along a time-stamped list of waypoints and answers, for any tick, where the unit
 * stands, which way it faces and whether it is still walking. Waypoints are appended with arrival
 * times, merged from another path or read from a stream. GetStatus then consumes them front to
 * back: GetNextWaypoint pops the front waypoint as the segment start and takes the new front as
 * the segment end. Within a segment, CalculateQuery interpolates the position by time, and
 * GetHeight lifts it onto the ground by sampling mesh triangles attached to the segment's start
 * and end nodes. The segment fields (nodes, directions, times) are shared state written by
 * GetNextWaypoint and read by every later step, so GetNextWaypoint must run before they are used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mogre;
using Seltalia.Util;


/// <summary>
/// A path, if properly initialized can be queried for it's status at any time the
/// path containing node weight until the end of the path. After this time (the time
/// of the last waypoint) no weight is left and all units can freely walk over it's
/// position.
/// </summary>
/// 
namespace Seltalia.Pathfinding
{
    /// <summary>
    /// The Serialize method and the BinaryReader constructor carry only the waypoint list, so a
    /// path loaded that way has no node manager and restarts its walk at its first remaining
    /// waypoint.
    /// </summary>
    [Serializable]
    public class PathObject: IDisposable
    {
        /// <summary>
        /// Length of the current segment, taken from the return value of Normalise on the
        /// start-to-end vector; CalculateQuery multiplies it back in to turn lerp into a distance.
        /// </summary>
        private float distance;

        /// <summary>
        /// Facing of the previous segment, blended into the facing during the first half of the
        /// current segment.
        /// </summary>
        private Vector3 lastDirection;
        
        private Vector3 direction;

        /// <summary>
        /// Facing of the segment after the current one, blended in during the second half; equals
        /// direction when there is no later segment or the following waypoint is a wait.
        /// </summary>
        private Vector3 nextDirection;

        /// <summary>
        /// True while a segment is in progress; when false, the next GetStatus call first pops the
        /// next waypoint.
        /// </summary>
        private bool walking;

        private Vector3 startPoint;

        private Vector3 destination;

        private LogicNode startNode;
        
        private LogicNode endNode;

        private bool path_merged = false;

        /// <summary>
        /// Arrival ticks of the segment's start and end waypoints, in the same units as the ticks
        /// passed to GetStatus.
        /// </summary>
        private long startTime;

        private long arrivalTime;

        /// <summary>
        /// Ticks by which the queried time overshoots the current segment's end; GetStatus spends
        /// them on the following segments.
        /// </summary>
        private long timeLeftOver;

        /// <summary>
        /// Arrival time of the newest waypoint added by AddWayPoint or copied in by MergePath.
        /// </summary>
        private long pathFinishedTime;

        NodeManager logicManager = null;

        private float delta;

        /// <summary>
        /// Pending waypoints, earliest first; while walking, the front element is the end of the
        /// current segment, because GetNextWaypoint has already removed the segment's start.
        /// </summary>
        public LinkedList<Waypoint> Waypoints = new LinkedList<Waypoint>();


        /// <summary>
        /// A path built from a BinaryReader has no node manager until this is set, and
        /// GetNextWaypoint reads the node map through it for every waypoint that is not
        /// OUT_OF_GRID.
        /// </summary>
        public NodeManager LogicManager
        {
            set
            {
                logicManager = value;
            }
        }
        public long PathFinishedTime
        {
            get
            {
                return pathFinishedTime;
            }
            private set { }
        }
        internal PathObject(NodeManager logicManager)
        {
            this.logicManager = logicManager;
        }

        /**
         * Add a new waypoint, at the end of the path (FIFO style)
         */ 
        public void AddWayPoint(LogicNode node)
        {
            // GetStatus interpolates between consecutive arrival times, so nodes are appended in
            // the order they are reached, each with its TimeAtNode as arrival time.
            Waypoints.AddLast(new Waypoint(node, node.TimeAtNode));
            // Keeps the finish time equal to the newest waypoint's arrival time.
            pathFinishedTime = Waypoints.Last.Value.ArrivalTime;
        }

        /// <summary>
        /// Appends a point off the node grid and times its arrival from the straight 2D distance to
        /// the previous waypoint at move_speed; for example, a distance of 5 at move_speed 2.5 adds
        /// 5*1000/2.5 = 2000 ticks to the previous arrival time.
        /// </summary>
        public void AddFreeMoveWaypoint(Vector3 node_position, float move_speed)
        {
            // Nothing is added to an empty path, since there is no previous arrival time to count
            // from; unlike AddWayPoint, this does not update pathFinishedTime.
            if (Waypoints.Last != null && Waypoints.Last.Value != null)
            {
                Waypoint prev_wp = Waypoints.Last.Value;
                float dist = NodeManager.Distance2D(node_position, prev_wp.Position);
                long time = prev_wp.ArrivalTime + (long)((dist * 1000) / (move_speed));
                Waypoints.AddLast(new Waypoint(new LogicNode(node_position, time), time));
            }
        }

        /**
         * Start walking, updating our current state
         * 
         * This method might have to be called twice if a user is querying
         * a path that was already at a waypoint
         */
        private bool GetNextWaypoint()
        {
            // Needs at least two waypoints: the front one becomes the segment start and is
            // removed, and the new front becomes the segment end and stays in the list. With one
            // or none left, nothing changes and false is returned.
            if (Waypoints.Count > 1)
            {
                // The previous segment's direction is saved before being overwritten, for the turn
                // blending in CalculateQuery.
                lastDirection = direction;

                // Grid waypoints are resolved to the node at their rounded x/z position in the
                // node map; off-grid waypoints use the node they were built from.
                if (Waypoints.First.Value.Node_type != NodeType.OUT_OF_GRID)
                {
                    startNode = logicManager.NodeMap.GetByWPos((int)System.Math.Round(Waypoints.First.Value.Position.x),
                                    (int)System.Math.Round(Waypoints.First.Value.Position.z));
                }
                else
                {
                    startNode = Waypoints.First.Value.SourceNode;
                }
                // Falls back to a fresh node at the waypoint's position when neither lookup gives
                // one, for instance for an off-grid waypoint read from a stream, whose source node
                // is null.
                if (startNode == null)
                {
                    startNode = new LogicNode(Waypoints.First.Value.Position,
                        Waypoints.First.Value.ArrivalTime);
                }
                startPoint = Waypoints.First.Value.Position;

                
                startTime = Waypoints.First.Value.ArrivalTime;
                
                // Removing the start is what advances the path; after this the front is the
                // segment end.
                Waypoints.RemoveFirst();

                if (Waypoints.First.Value.Node_type != NodeType.OUT_OF_GRID)
                {
                    endNode = logicManager.NodeMap.GetByWPos((int)System.Math.Round(Waypoints.First.Value.Position.x),
                                    (int)System.Math.Round(Waypoints.First.Value.Position.z));
                }
                else
                {
                    endNode = Waypoints.First.Value.SourceNode;
                }
                if (endNode == null)
                {
                    endNode = new LogicNode(Waypoints.First.Value.Position,
                                    Waypoints.First.Value.ArrivalTime);
                }
                
                // The destination comes from the resolved node, so for grid waypoints it is that
                // node's position rather than the waypoint's stored one.
                destination = endNode.Position;
                arrivalTime = Waypoints.First.Value.ArrivalTime;
                
                // y is zeroed before subtracting, so the segment vector ignores the start height;
                // GetHeight supplies the height later.
                startPoint.y = 0;
                direction = destination - startPoint;

                // Normalise returns the original length, so direction becomes a unit vector and
                // distance keeps the segment length.
                distance = direction.Normalise();

                // On the first segment lastDirection is still the zero vector, so the turn blend
                // uses the current direction instead.
                if (lastDirection.x == 0 && lastDirection.y == 0 && lastDirection.z == 0)
                {
                    lastDirection = direction;
                }

                // Looks one waypoint beyond the segment end to get the outgoing direction; a
                // following WAITING waypoint means no turn, so the current direction is kept.
                if (Waypoints.First.Next != null)
                {
                    if (Waypoints.First.Next.Value.Node_type == NodeType.WAITING)
                    {
                        nextDirection = direction;
                    }
                    else
                    {
                        nextDirection = Waypoints.First.Next.Value.Position - destination;
                        nextDirection.Normalise();
                    }
                }
                else
                {
                    nextDirection = direction;
                }

               return true;               
            }
            return false;
        }

        /// <summary>
        /// Returns the unit's state at the given tick and advances through as many segments as that
        /// tick has passed. Waypoints popped by an earlier call are gone, so a later query for an
        /// earlier tick cannot go back.
        /// </summary>
        public PathQuery GetStatus(long ticks)
        {
            PathQuery q = new PathQuery();
                q.PathFinished = false;
            // An empty list (never filled, or cleared by RemovePath) falls through to returning
            // the last reported position.
            if (Waypoints.Count != 0)
            {
                // When not walking, this starts the next segment and reports its start point
                // without interpolating; interpolation begins on the next call.
                if (!walking)
                {
                    if (GetNextWaypoint())
                    {
                        walking = true;
                        q.Position = GetNodePosition(startNode);
                        q.Direction = direction;
                        q.Rotation = Vector3.NEGATIVE_UNIT_X.GetRotationTo(lastDirection, Vector3.UNIT_Y);
                    }
                    else
                    {
                        // Only one waypoint is left, so the unit stands at the final point and the
                        // path is reported finished; that last waypoint stays in the list.
                        walking = false;
                        q.Position = endNode != null ? GetNodePosition(endNode) : GetRealPosition(Waypoints.First.Value.Position);
                        q.Direction = direction;
                        q.Rotation = Vector3.NEGATIVE_UNIT_X.GetRotationTo(lastDirection, Vector3.UNIT_Y);
                        q.Walking = false;
                        q.PathFinished = true;
                    }
                }
                else
                {
                    
                    // A segment ending on a WAITING node is handled below as standing still; all
                    // other segments are interpolated by time.
                    if (endNode.m_nt != NodeType.WAITING)
                    {
                        timeLeftOver = 0;

                        long time = ticks;
                        long timePassed = time - startTime;
                        // Example: startTime 1000, arrivalTime 1500 and ticks 1250 give timePassed
                        // 250, diff 500 and lerp 0.5, the segment midpoint.
                        long diff = arrivalTime - startTime;
                        float lerp = 0;

                        //ZeroDivision: no real time has passed between the 2 nodes (since it's in the same ticks)
                        if (diff == 0)
                        {
                            // The unit jumps to the segment end and this call reports the path
                            // finished, but walking is reset, so the next call moves on to a
                            // following segment if one exists.
                            q.Position = endNode.Position;
                            q.Rotation = Vector3.UNIT_Z.GetRotationTo(lastDirection, Vector3.UNIT_Y);
                            q.PathFinished = true;
                            walking = false;
                        }
                        else
                        {
                            // A tick before the segment start is clamped, so the unit stays at the
                            // start instead of lerp going negative.
                            if (timePassed < 0)
                            {
                                timePassed = 0;
                            }
                            if (timePassed <= diff)
                            {
                                lerp = (float)timePassed / (float)diff;
                                q = CalculateQuery(lerp);
                            }
                            else
                            {
                                // The tick is past this segment's end, and the overshoot is
                                // carried into the loop below, which starts the following
                                // segments; with diff 500 and ticks 1700, 200 ticks are left over.
                                timeLeftOver = timePassed - diff;
                                lerp = 1;
                            }
                        }

                        //If more time is left over, as can happen for longer paths, we need to take multiple steps 
                        // in these cases while updating lastpos and the next position.
                        while (timeLeftOver > 0)
                        {
                            // Each pass pops one more segment and spends the leftover ticks on it;
                            // continuing the example, a next segment from 1500 to 2000 gives lerp
                            // 200/500 = 0.4.
                            if (GetNextWaypoint())
                            {
                                //We can walk again.
                                
                                timePassed = timeLeftOver;
                                diff = arrivalTime - startTime; //if we didn't move at all diff should be 0
                                
                                if (diff == 0)
                                {
                                    q.Position = endNode.Position;
                                    q.Rotation = Vector3.UNIT_Z.GetRotationTo(lastDirection, Vector3.UNIT_Y);
                                    q.PathFinished = true;
                                    walking = false;
                                    timeLeftOver = 0;
                                }
                                else
                                {
                                    lerp = (float)timePassed / (float)diff;
                                    // Still past this segment as well, so its whole duration is
                                    // subtracted and the next pass tries the following segment.
                                    if (lerp > 1)
                                    {
                                        timeLeftOver = timePassed - diff;
                                    }
                                    else
                                    {
                                        q = CalculateQuery(lerp);
                                        timeLeftOver = 0;
                                    }
                                }
                            }
                            else
                            {
                                //It was not possible to walk again. Diff should be 0 so just return the last position.
                                q.Position = endNode.Position;
                                q.Rotation = Vector3.UNIT_Z.GetRotationTo(lastDirection, Vector3.UNIT_Y);
                                q.PathFinished = true;
                                walking = false;
                                timeLeftOver = 0;
                            }
                        }

                        if (float.IsNaN(q.Position.x) || float.IsNaN(q.Position.z))
                        {
                            System.Diagnostics.Debugger.Break();
                        }
                    }
                    else
                    {
                        //Stand still on the same pos while waiting. 
                        q.Position = GetRealPosition(startPoint);
                        q.Rotation = Vector3.UNIT_Z.GetRotationTo(lastDirection, Vector3.UNIT_Y);

                        // Once the wait's end time has passed, walking is cleared so the next call
                        // pops the following segment; this call still returns the waiting spot.
                        if (ticks > arrivalTime)
                        {
                            walking = false;
                        }
                    }
                }
                // The walking state is read after all the transitions above, so it is false on the
                // call that finishes a segment or the path.
                q.Walking = walking;

                // Remembered so that a path emptied later still reports where the unit last stood.
                last_pos = q.Position;
                if (float.IsNaN(q.Position.x) || float.IsNaN(q.Position.z))
                {
                    System.Diagnostics.Debugger.Break();
                }


                return q;
            }
            else
            {
                q.PathFinished = true;
                q.Position = last_pos;
                q.Walking = false;
                return q;
            }
        }

        private Vector3 last_pos = new Vector3();


        private Vector3 GetNodePosition(LogicNode node)
        {
            return GetRealPosition(node.Position);
        }


        /**
         * This does the actual groundline translation
         */
        private Vector3 GetRealPosition(Vector3 position)
        {
            // Keeps x and z and replaces y with the ground height under that point.
            return new Vector3(position.x, GetHeight(position), position.z);
        }

        /**
         * Interpolate over the direct line between start and (actual) end node,
         * and return an actual 3d position (2d interpolation, but y is calculated by getheight)
         */
        private PathQuery CalculateQuery(float lerp)
        {
            PathQuery q = new PathQuery();

            // direction is a unit vector and distance is the segment length, so lerp 0 is the
            // start point and lerp 1 is the segment end.
            Vector3 interpolation = startPoint + (lerp * distance * direction);
            interpolation.y = GetHeight(interpolation);
            q.Position = interpolation;

            Vector3 dir;
            // Facing is blended so turns start halfway through one segment and end halfway through
            // the next: at lerp 0 it is half previous and half current, at 0.5 fully current, and
            // at 1 half current and half next. For example, lerp 0.25 gives t = 0.75, which is
            // 0.75 of direction plus 0.25 of lastDirection.
            if (lerp < 0.5f)
            {
                float t = 0.5f + lerp;
                dir = t * direction + (1 - t) * lastDirection;
            }
            else
            {
                float t = 1.5f - lerp;
                dir = t * direction + (1 - t) * nextDirection;
            }
            q.Direction = dir;
            // Turns the model's -X axis onto the blended facing, with Y as the fallback axis when
            // the two vectors are opposite.
            q.Rotation = Vector3.NEGATIVE_UNIT_X.GetRotationTo(dir, Vector3.UNIT_Y);
            Radian deg; Vector3 axis; q.Rotation.ToAngleAxis(out deg, out axis);
            return q;
        }


        /**
         * Using trianglemesh functions from Mogre, translate 2d (x,z) to 3d(x,y,z)
         * Many things are simplified and assumed for speeds sake.
         */
        private float GetHeight(Vector3 wpos)
        {
            // Off-grid segments and a missing end node have no mesh data, so the ground height is
            // taken as 0.
            if (endNode == null || endNode.m_nt == NodeType.OUT_OF_GRID)
            {
                return 0.0f;
            }
            else
            {
                // The candidate triangles are the union of the start and end nodes' triangle
                // lists, with duplicates skipped.
                List<MeshTriangle> alltriangles = new List<MeshTriangle>();
                // While the segment starts at a WAITING node, the sample point is moved to that
                // node, so the height stays fixed during the wait.
                if (startNode.m_nt == NodeType.WAITING)
                    wpos = startNode.Position;
                if (startNode.meshTriList != null)
                {
                    foreach (MeshTriangle i in startNode.meshTriList)
                    {
                        if (!alltriangles.Contains(i))
                            alltriangles.Add(i);
                    }
                }
                if (endNode.meshTriList != null)
                {
                    foreach (MeshTriangle i in endNode.meshTriList)
                    {
                        if (!alltriangles.Contains(i))
                            alltriangles.Add(i);
                    }
                }
                // Starts at float.MinValue so the first matching triangle always sets it; where
                // triangles overlap in x/z, the highest surface wins.
                float maxval = float.MinValue;
                {
                    float p = 0;
                    float d, e, f, g = 0;
                    bool nonefundtest = true;
                    //Loop through all triangles we found
                    foreach (MeshTriangle curr_triangle in alltriangles)
                    {
                        // Only triangles whose x/z projection contains the point are sampled.
                        if (Mogre.Math.PointInTri2D(
                            new Vector2(wpos.x, wpos.z), 
                            new Vector2(curr_triangle.vert1.x,curr_triangle.vert1.z), 
                            new Vector2(curr_triangle.vert2.x,curr_triangle.vert2.z),
                            new Vector2(curr_triangle.vert3.x,curr_triangle.vert3.z)))
                        {
                            // Solves (wpos - v1) = g*(v2 - v1) + f*(v3 - v1) in x/z by
                            // Gauss-Jordan elimination. Rows 0 and 1 hold the two edge vectors,
                            // row 2 holds the point offset, and column 0 is the x equation. The
                            // height is then v1.y plus the same g and f applied to the edge
                            // heights.
                            float[,] m = new float[3, 2];
                            // The x equation is the pivot only when edge v1 to v2 has a non-zero
                            // x; otherwise the else branch swaps x and z to avoid dividing by
                            // zero.
                            if (curr_triangle.vert2.x - curr_triangle.vert1.x != 0.0f)
                            {
                                m[0, 0] = curr_triangle.vert2.x - curr_triangle.vert1.x;
                                m[0, 1] = curr_triangle.vert2.z - curr_triangle.vert1.z;

                                m[1, 0] = curr_triangle.vert3.x - curr_triangle.vert1.x;
                                m[1, 1] = curr_triangle.vert3.z - curr_triangle.vert1.z;

                                m[2, 0] = wpos.x - curr_triangle.vert1.x;
                                m[2, 1] = wpos.z - curr_triangle.vert1.z;

                                d = m[0, 0];
                                m[1, 0] /= d;
                                m[2, 0] /= d;

                                m[0, 0] = 1.0f;

                                d = m[0, 1];
                                m[1, 1] -= (d * m[1, 0]);
                                m[2, 1] -= (d * m[2, 0]);
                                m[0, 1] = 0.0f;

                                d = m[1, 1];
                                m[2, 1] /= d;
                                m[1, 1] = 1.0f;

                                d = m[1, 0];
                                m[2, 0] -= (d * m[2, 1]);
                                m[1, 0] = 0.0f;

                                g = m[2, 0];
                                f = m[2, 1];

                                // Worked example: v1 = (0,0,0), v2 = (2,4,0), v3 = (0,8,2) and a
                                // point at x = z = 0.5 give g = f = 0.25, so p = 0 + 0.25*4 +
                                // 0.25*8 = 3.
                                p = curr_triangle.vert1.y + g * (curr_triangle.vert2.y - curr_triangle.vert1.y) + f * (curr_triangle.vert3.y - curr_triangle.vert1.y);

                                if (maxval <= p)
                                    maxval = p;
                            }

                            else
                            {
                                // The same elimination with x and z swapped, so the pivot is the z
                                // component of v1 to v2; g and f come out the same, because only
                                // the order of the two equations changes.
                                m[0, 1] = curr_triangle.vert2.x - curr_triangle.vert1.x;
                                m[0, 0] = curr_triangle.vert2.z - curr_triangle.vert1.z;

                                m[1, 1] = curr_triangle.vert3.x - curr_triangle.vert1.x;
                                m[1, 0] = curr_triangle.vert3.z - curr_triangle.vert1.z;

                                m[2, 1] = wpos.x - curr_triangle.vert1.x;
                                m[2, 0] = wpos.z - curr_triangle.vert1.z;

                                e = m[0, 0];
                                m[1, 0] /= e;
                                m[2, 0] /= e;

                                m[0, 0] = 1.0f;

                                e = m[0, 1];
                                m[1, 1] -= (e * m[1, 0]);
                                m[2, 1] -= (e * m[2, 0]);
                                m[0, 1] = 0.0f;

                                e = m[1, 1];
                                m[2, 1] /= e;
                                m[1, 1] = 1.0f;

                                e = m[1, 0];
                                m[2, 0] -= (e * m[2, 1]);
                                m[1, 0] = 0.0f;

                                g = m[2, 0];
                                f = m[2, 1];

                                p = curr_triangle.vert1.y + g * (curr_triangle.vert2.y - curr_triangle.vert1.y) + f * (curr_triangle.vert3.y - curr_triangle.vert1.y);
                                if (maxval <= p)
                                    maxval = p;
                            }
                            nonefundtest = false;
                        }
                    }
                    //If no triangles where found, just calculate the average of each triangle.
                    if (nonefundtest)
                    {
                        float avg_height2 = 0;

                        foreach (MeshTriangle curr_triangle in alltriangles)
                        {
                            avg_height2 += (curr_triangle.vert1.y
                                + curr_triangle.vert2.y
                                + curr_triangle.vert3.y) / 3;
                        }
                        // With no candidate triangles at all, the division is skipped and the
                        // height is 0.
                        maxval = alltriangles.Count > 0 ? avg_height2 / alltriangles.Count : 0.0f;
                    }
                    return maxval;
                }
            }
        }

        /**
         * Merge 2 paths together. The path in argument becomes the last part of this path.
         * Sort of a copy action.
         */ 
        public void MergePath(PathObject other)
        {
            // A null argument changes nothing.
            if (other != null)
            {
                // Waypoints are copied only into an empty path, and the same Waypoint objects are
                // then shared by both paths; if this path still has waypoints, the other path's
                // waypoints are dropped and only a console warning is written.
                if (Waypoints.Count == 0)
                {
                    foreach (Waypoint i in other.Waypoints)
                    {
                        Waypoints.AddLast(i);
                    }
                    pathFinishedTime = Waypoints.Last.Value.ArrivalTime;
                }
                else if (Waypoints.Count > 0)
                {
                    System.Console.WriteLine("Warning: There are still waypoints in the path of a pathobject, while a new path is added.");
                }
                
                path_merged = true;

                //Situation: if you were at the last waypoint of a moving unit, and a new waypoint get's added to this waypoint
                //set walking to false, so the move direction keeps the "value" in switch statement. If you don't do this the 
                //soldiers will be placed a grid-size further, because walking isn't reset in the next move(n) call.
                walking = false;
            }
        }

        /**
         * Remove path But first loop the currentpaht and set nodeweight for the past path
         */
        public void RemovePath()
        {
            // Every remaining waypoint releases the weight it put on its source node at its
            // arrival time before the list is emptied; afterwards GetStatus reports the last
            // position with PathFinished set.
            foreach (Waypoint i in Waypoints)
            {
                i.RemoveWeight();
            }
            Waypoints.Clear();
        }

        /**
         * Create a Normalized Lookat Axis Angle Quaternion aiming in the direction of the parsed in direction.
         * 
         * Parsed in direction are X and Z values in a Vector2 normally representing the distance on the grid/floor.
         */
        public static Quaternion GetNormalizedLookatQuaternion(Vector2 direction)
        {
            
            //if you direction is zero Normalise won't work.
            if (direction == Vector2.ZERO)
            {
                // A zero vector is replaced by +X, so it yields a 90 degree turn instead of a
                // failed normalisation.
                direction = Vector2.UNIT_X;
            }
            direction.Normalise();

            // The angle is measured from Vector2 +Y (the grid's z direction) as the acos of the
            // dot product, which alone only gives 0 to 180 degrees and cannot tell left from
            // right.
            float fWeight = Vector2.UNIT_Y.DotProduct(direction);
            Radian fRad = Mogre.Math.ACos(fWeight);

            // Smaler then 180 degrees
            //means Reflex Angle, this is done by givoing the Radiant a negative value.
            if (direction.x < 0)
            {
                // A negative x flips the sign, so (1,0) gives +90 degrees and (-1,0) gives -90
                // degrees about world Y.
                fRad = new Radian(-fRad.ValueRadians);
            }

            Quaternion rot = new Quaternion(fRad, Vector3.UNIT_Y);
            rot.Normalise();
            return rot;
        }

        /**
         * Interface implementation
         * 
         * Dispose
         */
        public void Dispose()
        {
            foreach (Waypoint i in Waypoints)
            {
            }
        }

        /**
         * Serialize
         */ 
        public void Serialize(BinaryWriter OutStream)
        {
            // The format is an Int32 count followed by each waypoint's own record; the
            // BinaryReader constructor reads it back in the same order.
            OutStream.Write(Waypoints.Count);
            foreach (Waypoint i in Waypoints)
            {
                i.Serialize(OutStream);
            }
        }

        /// <summary>
        /// Rebuilds only the waypoint list: logicManager stays null and the loaded waypoints have
        /// no source nodes, so LogicManager must be set before GetStatus walks any grid waypoint.
        /// </summary>
        public PathObject(BinaryReader InStream)
        {
            Waypoints = new LinkedList<Waypoint>();

            int count = InStream.ReadInt32();

            for (int i = 0; i < count; ++i)
            {
                Waypoints.AddLast(new Waypoint(InStream));                
            }            
        }
    }
}
