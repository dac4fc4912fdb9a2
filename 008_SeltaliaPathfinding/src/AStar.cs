using System;
using System.Collections.Generic;
using Seltalia.Util.LogSystem;
using LogSystem=Seltalia.Util.LogSystem;

using Mogre;

namespace Seltalia.Pathfinding
{
	/** AStar object to calculate the shortest path between two LogicNodes.
     * Use the FindPath()-method.
     */
	[Serializable()]
	public class Astar
    {
        private float AgentSpeed;
        /// <summary>
        /// time at which the path agent is start
        /// </summary>
        private long StartTime;
        /// <summary>
        /// x and y cross length
        /// </summary>
        private float StepSqrt;

        private LogicNode pathStart;
        private LogicNode pathEnd;

        /// <summary>
        /// a set with all open nodes
        /// </summary>
        private HashSet<LogicNode> OpenList = new HashSet<LogicNode>();
        /// <summary>
        /// a set with all closed nodes
        /// </summary>
        private HashSet<LogicNode> ClosedList = new HashSet<LogicNode>();

        public Astar()
        {
            // Works out to sqrt(2) for any nonzero resolution, the cost of one diagonal step in
            // grid units.
            StepSqrt = (float)System.Math.Sqrt(2 * SceneNodeMap.GridResolution * SceneNodeMap.GridResolution) / SceneNodeMap.GridResolution;
        }

		/** Method to find the shortest path between two LogicNodes.
         * Nodes must be in the same LogicNodeManager.
         * <param name="logicManager">LogicNodeManager in which to look for the shortest path.</param>
         * <param name="start">Startpoint.</param>
         * <param name="end">Endpoint.</param>
         * <returns>A PathObject with the waypoints along the shortest path, or null if no path was found.</returns>
         */
		public PathObject FindPath(NodeManager logicManager, Vector3 _start_pos, Vector3 _end_pos, LogicNode start, LogicNode end, long _startTime, float ag_speed)
		{
			// Make sure that the nodes exist before pathfinding
			if (start == null || end == null)
			{
				LogSystem.Logging.Error("Start- or Endnodes don't exist when finding a path!");
				return null;
			}

            // Start and end node are the same and the exact target is already at that node, so
            // there is nothing to travel.
            if (start == end && end.Position == _end_pos)
            {
                return null;
            }

            // Node scratch fields persist between calls, so the nodes touched by the last search
            // are reset first.
            foreach (LogicNode l in OpenList)
            {
                CleanNode(l);
            }
            OpenList.Clear();
            foreach (LogicNode l in ClosedList)
            {
                CleanNode(l);
            }
            ClosedList.Clear();

            List<LogicNode> path = new List<LogicNode>();
            PathObject pathObj = new PathObject(logicManager);

            pathStart = start;
            pathEnd = end;
            AgentSpeed = ag_speed;

			float cost;
            float GetLowest;

            if (start.Position.x != _start_pos.x || start.Position.z != _start_pos.z)
            {
                float begin = NodeManager.Distance2D(_start_pos, pathStart.Position);
                // The start time is moved forward by the time needed to reach the first node, with
                // the distance converted to milliseconds at AgentSpeed.
                StartTime = _startTime + (long)((begin * 1000) / AgentSpeed);
            }
			else StartTime = _startTime;

			// initialize the start node costs
			start.f = h_cost(start);
            start.g = 0;
            start.h = start.f;
			start.TimeAtNode = StartTime;

            OpenList.Add(start);

			LogicNode currentNode = start;

			bool end_reached = false;

            while (!end_reached)
            {
                // A node without neighbours ends the loop. The trace that follows may then find no
                // path.
                if (currentNode.Neighbours == null)
                    break;

                foreach (LogicNode node in currentNode.Neighbours)
                {
                    if (ClosedList.Contains(node))
                        continue;
                    if (OpenList.Contains(node))
                    {
                        cost = g_cost(currentNode, node);
                        // On an equal cost a penalised node is re-evaluated, so its penalty can be
                        // set again against the new parent.
                        if (node.g > cost || (node.g == cost && node.Penalty))
                        {
                            node.g = cost;
                            CalculateNodeWeights(currentNode, node);
                        }
                    }
                    else
                    {
                        OpenList.Add(node);
                        node.g = g_cost(currentNode, node);
                        CalculateNodeWeights(currentNode, node);
                    }
                }

                GetLowest = float.MaxValue;

                if (OpenList.Count == 0)
                {
                    return null;
                }

                // The current node is closed before choosing the next, so it can never pick itself
                // again.
                OpenList.Remove(currentNode);
                ClosedList.Add(currentNode);

                // Linear scan for the lowest f value, O(open nodes) per expansion.
                foreach (LogicNode node in OpenList)
                {
                    if (node.f < GetLowest)
                    {
                        currentNode = node;
                        GetLowest = node.f;
                    }
                }

                if (currentNode == end)
                {
                    end_reached = true;
                }
            }

            currentNode = end;
            //Trace path through parents object in LogicNode
            List<LogicNode> tempPath = new List<LogicNode>();
            while (currentNode != null && currentNode != start)
            {
                tempPath.Add(currentNode);
                currentNode = currentNode.Parent;
            }
            if(tempPath.Count == 0 || currentNode == null)
            {
                LogSystem.Logging.Warn("Did not find a path, that shouldn't happen like this.");
                return null;
            }

            tempPath.Add(start);

            // tricky thing: since we want to travel along the shortest path the path here must be reversed
            tempPath.Reverse();

            path.Add(start);
            // tempPath always has at least two entries here, start plus one or more traced nodes.
            start.SetWeight(new AstarWeight(StartTime, tempPath[1].TimeAtNode, StartTime));
            // Inserts any waiting nodes registered on this node for the next hop, directly after
            // it.
            CheckForWaitingNodes(path, start, tempPath[1]);

            for(int i = 1; i < tempPath.Count-1; i++)
            {
                LogicNode last = tempPath[i-1];
				LogicNode actual = tempPath[i];
				LogicNode next = tempPath[i + 1];

                path.Add(actual);
                actual.SetWeight(new AstarWeight(last.TimeAtNode, next.TimeAtNode, StartTime));
                
                CheckForWaitingNodes(path, actual, next);
            }
			path.Add(end);
			// The end node's arrival window starts at the previous node's time.
			end.SetWeight(new AstarWeight(tempPath[tempPath.Count - 2].TimeAtNode, end.TimeAtNode, StartTime));

            // now let's check if the  given start / end point is the same as the start / end node
            // if not then add a new node
            // add start point first since it's the first in list
            if (path[0].Position != _start_pos)
                pathObj.AddWayPoint(new LogicNode(_start_pos, _startTime));

            foreach (LogicNode LN in path)
            {
                pathObj.AddWayPoint(LN);
            }
			float last_Dist = NodeManager.Distance2D(_end_pos, end.Position);
			if (last_Dist != 0)
			{
                // Appends the leg from the end node to the exact target position at agent speed.
                long time = (path[path.Count - 1].TimeAtNode + (long)((last_Dist * 1000) / AgentSpeed));
                pathObj.AddWayPoint(new LogicNode(_end_pos, time));
            }

            return pathObj;
		}

        private void CleanNode(LogicNode node)
        {
            node.f = 0;
            node.g = 0;
            node.h = 0;
            node.TimeAtNode = 0;
            node.RemoveWaitingNodes();
            node.Parent = null;
            node.Penalty = false;
        }

        private void CalculateNodeWeights(LogicNode currentNode, LogicNode node)
        {
            // g is a distance, so g * 1000 / AgentSpeed converts it to milliseconds after
            // StartTime.
            node.TimeAtNode = StartTime + (long)((node.g*1000) / AgentSpeed);
            bool weight = currentNode.IsWeightedAtTime(node.TimeAtNode);

            // Every branch sets the same penalty. A node is penalised when it is weighted at that
            // time or occupied.
            if (weight && node.IsOccupied)
            {
                node.Penalty = true;
            }
            else if (weight)
            {
                node.Penalty = true;
            }
            else if (node.IsOccupied)
            {
                node.Penalty = true;
            }
            node.h = h_cost(node);
            // A penalty adds a flat 100 to f, which steers the search away without forbidding the
            // node.
            node.f = node.g + node.h + (node.Penalty ? 100 : 0);
            node.Parent = currentNode;
        }

        private void CheckForWaitingNodes(List<LogicNode> path, LogicNode node, LogicNode next)
        {
            if (node.HasWaitingNodes)
            {
                foreach (LogicNode LN in node.WaitingNodes)
                {
                    if (LN.NodeToWaitFor == next)
                    {
                        path.Add(LN);
                    }
                }
            }
        }

        private float g_cost(LogicNode current, LogicNode destination)
        {
            float g_distance = NodeManager.Distance2D(current.Position, destination.Position);
            float cost = current.g + g_distance;
            long nodetime = StartTime + (long)((cost * 1000) / AgentSpeed);
            long wait_time = -1;
			if (destination.IsWeightedAtTime(nodetime, out wait_time))
			{
                // The wait node holds the time to leave the current node, which is the
                // destination's free time minus the travel time.
                current.AddWaitingNode(wait_time - (long)(g_distance / AgentSpeed * 1000), destination);
				// The returned cost is the distance the agent could travel by the destination's
				// free time, so the wait counts as path length.
				return (((wait_time - StartTime) / 1000f) * AgentSpeed);
			}
			return cost;
		}

		/** H cost calculation from a given node to the path end
         * <param name="current">node to estimate from</param>
         * <returns>The h value</returns>
         */
		private float h_cost(LogicNode current)
		{
			float xDist = System.Math.Abs(pathEnd.Position.x - current.Position.x);
			// Uses x and z because y is height in this world.
			float yDist = System.Math.Abs(pathEnd.Position.z - current.Position.z);
			float diagDist = System.Math.Min(xDist, yDist);
			float diag = StepSqrt * diagDist;
			// Octile distance: for example dx 3 and dz 1 gives sqrt(2) * 1 + 2, about 3.41.
			float dist = System.Math.Max(xDist, yDist) - diagDist;
			return diag + dist;
		}
    }
}
