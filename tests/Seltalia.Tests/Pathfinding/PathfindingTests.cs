using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Mogre;
using Seltalia.Pathfinding;
using Xunit;

namespace Seltalia.Tests.Pathfinding
{
    public class PathfindingTests
    {
        // walkablemesh_ring.mesh: a 60 x 60 floor (x and z from 0 to 60) with a square hole from 15 to 45.
        const string RingMesh = "walkablemesh_ring.mesh";

        static Pathfinder CreatePathfinder()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pathfinding", "data");
            if (!ResourceGroupManager.Singleton.ResourceExists(ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME, RingMesh))
                ResourceGroupManager.Singleton.AddResourceLocation(dir, "FileSystem", ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME);
            var pf = new Pathfinder(new Vector3(-50, 0, -50), new Vector3(110, 0, 110));
            pf.AddMesh(RingMesh, Vector3.ZERO, Quaternion.IDENTITY);
            return pf;
        }

        static bool InHole(Vector3 p)
        {
            return p.x > 15.01f && p.x < 44.99f && p.z > 15.01f && p.z < 44.99f;
        }

        [Fact]
        public void AddMesh_BuildsNodesFromTheMeshGeometry()
        {
            var pf = CreatePathfinder();
            LogicNode[,] map = pf.LogicManager.NodeMap.NodeMap;
            int count = 0;
            foreach (LogicNode n in map)
            {
                if (n == null) continue;
                count++;
                Assert.False(InHole(n.Position));
                Assert.NotEmpty(n.meshTriList);
            }
            // 7 x 7 grid points from 0 to 60, less the 3 x 3 inside the hole.
            Assert.Equal(40, count);
            Assert.Null(pf.LogicManager.NodeMap.GetByWPos(30, 30));
            Assert.NotNull(pf.LogicManager.NodeMap.GetByWPos(10, 30));
            // The floor height comes from the mesh vertices (y = 2, lifted by 0.25 on load).
            Assert.Equal(2.25f, pf.LogicManager.GetWorldPosition(new Vector3(5, 0, 5)).y, 3);
        }

        [Fact]
        public void GetPath_GoesAroundTheHole_AndGetStatusWalksIt()
        {
            var pf = CreatePathfinder();
            var start = new Vector3(30, 0, 10);
            var end = new Vector3(30, 0, 50);
            const float speed = 10f; // world units per second, times in milliseconds
            PathObject path = pf.GetPath(1000, start, end, speed, false);

            Assert.NotNull(path);
            var points = new List<Waypoint>(path.Waypoints);
            Assert.True(points.Count > 5);
            Assert.Equal(start, points[0].Position);
            Assert.Equal(end, points[points.Count - 1].Position);
            float length = 0;
            for (int i = 0; i < points.Count; i++)
            {
                Assert.False(InHole(points[i].Position), "waypoint in the hole: " + points[i].Position);
                if (i == 0) continue;
                float step = NodeManager.Distance2D(points[i - 1].Position, points[i].Position);
                Assert.True(step < 14.2f, "nodes are grid neighbours");
                Assert.True(points[i].ArrivalTime > points[i - 1].ArrivalTime);
                length += step;
            }
            // The straight line would be 40 long; around the hole (by x = 10 or x = 50) it is longer.
            Assert.True(length > 55f, "length " + length);
            long finish = path.PathFinishedTime;
            Assert.InRange(finish, 1000 + (long)(length * 1000 / speed) - 20, 1000 + (long)(length * 1000 / speed) + 20);

            // The first query takes the first segment and reports the start.
            PathQuery q = path.GetStatus(1000);
            Assert.True(q.Walking);
            Assert.False(q.PathFinished);
            Assert.Equal(30f, q.Position.x, 3);
            Assert.Equal(10f, q.Position.z, 3);
            Assert.Equal(2.25f, q.Position.y, 3);

            Vector3 last = q.Position;
            float walked = 0;
            for (long t = 1100; t < finish; t += 100)
            {
                q = path.GetStatus(t);
                Assert.False(q.PathFinished);
                Assert.True(q.Walking);
                Assert.False(InHole(q.Position), "agent in the hole at " + t + ": " + q.Position);
                Assert.Equal(2.25f, q.Position.y, 3);
                float d = NodeManager.Distance2D(last, q.Position);
                // 100 ms at 10 units per second is one unit; the tolerance covers corners.
                Assert.True(d <= 1.05f, "moved " + d + " at " + t);
                walked += d;
                last = q.Position;
            }
            Assert.True(walked > length - 2f, "walked " + walked);

            q = path.GetStatus(finish + 500);
            Assert.True(q.PathFinished);
            Assert.False(q.Walking);
            Assert.Equal(30f, q.Position.x, 3);
            Assert.Equal(50f, q.Position.z, 3);
        }

        [Fact]
        public void GetPath_OutsideTheMesh_EndsAtTheNearestNode()
        {
            var pf = CreatePathfinder();
            var start = new Vector3(10, 0, 10);
            var outside = new Vector3(90, 0, 90);

            // Inside the pathfinder's bounds but off the mesh: the goal snaps to the nearest node.
            PathObject snapped = pf.GetPath(0, start, outside, 10f, false);
            Assert.NotNull(snapped);
            Assert.Equal(new Vector3(60, 0, 60), snapped.Waypoints.Last.Value.Position);

            // With off-grid movement allowed, a last free leg leads to the exact point.
            PathObject free = pf.GetPath(0, start, outside, 10f, true);
            Assert.Equal(outside, free.Waypoints.Last.Value.Position);
            Assert.Equal(NodeType.OUT_OF_GRID, free.Waypoints.Last.Value.Node_type);
            Assert.Equal(new Vector3(60, 0, 60), free.Waypoints.Last.Previous.Value.Position);

            // Outside the pathfinder's bounds the node search throws.
            var ex = Assert.Throws<Exception>(() => pf.GetPath(0, start, new Vector3(1000, 0, 1000), 10f, false));
            Assert.Equal("Position is out of bounds.", ex.Message);
        }

        [Fact]
        public void GetPath_FromAndToTheSameNode_ReturnsNull()
        {
            var pf = CreatePathfinder();
            Assert.Null(pf.GetPath(0, new Vector3(10, 0, 10), new Vector3(10, 0, 10), 10f, false));
        }

        // A 5 x 5 raster (0..4); cells in 'blocked' are refused.
        static AllowedPoint Raster(HashSet<Point> blocked)
        {
            return (ref Point p) => p.X >= 0 && p.X <= 4 && p.Y >= 0 && p.Y <= 4 && !blocked.Contains(p);
        }

        [Fact]
        public void SimpleRasterConnector_ConnectsTwoFreeCells()
        {
            // A wall at x = 2 with a gap at y = 4.
            var wall = new HashSet<Point> { new Point(2, 0), new Point(2, 1), new Point(2, 2), new Point(2, 3) };
            var c = new SimpleRasterConnector(new Point(0, 0), new Point(4, 0), Raster(wall));

            Assert.True(c.WayFound);
            List<Point> way = c.Way;
            Assert.Equal(new Point(0, 0), way[0]);
            Assert.Equal(new Point(4, 0), way[way.Count - 1]);
            // Shortest 4-neighbour way through the gap: 4 down, 4 across, 4 up.
            Assert.Equal(13, way.Count);
            for (int i = 1; i < way.Count; i++)
            {
                Assert.Equal(1, System.Math.Abs(way[i].X - way[i - 1].X) + System.Math.Abs(way[i].Y - way[i - 1].Y));
                Assert.DoesNotContain(way[i], wall);
            }
            Assert.Contains(new Point(2, 4), way);

            // Moving the endpoint recomputes the way.
            c.Endpoint = new Point(1, 2);
            Assert.True(c.WayFound);
            Assert.Equal(4, c.Way.Count);
            Assert.Equal(new Point(1, 2), c.Way[3]);
        }

        [Fact]
        public void SimpleRasterConnector_RefusesWhenTheWayIsBlocked()
        {
            var wall = new HashSet<Point>();
            for (int y = 0; y <= 4; y++) wall.Add(new Point(2, y));
            var c = new SimpleRasterConnector(new Point(0, 0), new Point(4, 0), Raster(wall));

            Assert.False(c.WayFound);
            Assert.Empty(c.Way);

            // A point the raster refuses is not taken.
            c.Endpoint = new Point(2, 2);
            Assert.Equal(new Point(4, 0), c.Endpoint);
        }
    }
}
