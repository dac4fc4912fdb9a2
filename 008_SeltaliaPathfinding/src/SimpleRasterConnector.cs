/*
 * Finds a four-connected grid route between two points, letting a caller-supplied predicate decide
 * which cells may be entered. A depth-first flood from the endpoint records the fewest steps found
 * from each cell back to it, and the route is read off by stepping downhill from the startpoint.
 * Setting either point marks the state dirty, and reading Startpoint, Endpoint or Way recomputes
 * the route only then.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Seltalia.Util.LogSystem;

namespace Seltalia.Pathfinding {

    public class SimpleRasterConnector
    {
        private bool isDirty;

        private Point startpoint;
        public Point Startpoint
        {
            get
            {
                ComputeConnection();
                return startpoint;
            }
            set
            {
                // A rejected point is ignored silently, which leaves the old point and the current
                // route unchanged.
                if (IsAllowed(ref value))
                {
                    startpoint = value;
                    isDirty = true;
                }
            }
        }

        private Point endpoint;
        public Point Endpoint
        {
            get
            {
                ComputeConnection();
                return endpoint;
            }
            set
            {
                if (IsAllowed(ref value))
                {
                    endpoint = value;
                    isDirty = true;
                }
            }
        }
        /// <summary>
        /// Length of the shortest route found in the current search. It is kept one below
        /// int.MaxValue so that maxLength + 1 in GetDirectionOfNextStep cannot overflow.
        /// </summary>
        int maxLength = int.MaxValue - 1;

        public event AllowedPoint IsAllowed;

		public bool WayFound { get; private set; }

        public List<Point> Way
        {
            get
            {
                ComputeConnection();
                return way;
            }
        }

        private List<Point> way = new List<Point>();

		public SimpleRasterConnector(Point startPoint, Point endPoint, AllowedPoint isAllowed)
		{
			this.startpoint = startPoint;
            this.endpoint = endPoint;
			this.IsAllowed = isAllowed;
            isDirty = true;
            ComputeConnection();
        }

        private void ComputeConnection()
        {
            if (!isDirty)
                return;
            maxLength = int.MaxValue - 1;
            Dictionary<Point, int> area = new Dictionary<Point, int>();
            WayFound = RekursiveStep(endpoint, 0, area);
            if(WayFound) BuildWay(area); 
            isDirty = false;
        }

        private bool RekursiveStep(Point currentPosition, int counter, Dictionary<Point, int> area)
        {
            // The startpoint is checked before IsAllowed and is never stored in area. The step
            // count that reaches it becomes the bound that cuts longer branches further down.
            if (currentPosition == startpoint)
            {
                maxLength = counter;
                return true;
            }

            // A cell reached again with a smaller count takes that count and is expanded again,
            // while an equal or larger count stops here.
            if (area.ContainsKey(currentPosition))
            {
                if (counter < area[currentPosition])
                {
                    area[currentPosition] = counter;
                }
                else
                {
                    return false;
                }
            }

            // IsAllowed may change the point through ref, and the changed point is the one that
            // gets stored and expanded.
            if (counter > maxLength || !IsAllowed(ref currentPosition))
                return false;
            if (!area.ContainsKey(currentPosition))
            {
                area.Add(currentPosition, counter);
            }

            counter++;

            // All four calls run before their results are combined, so area keeps filling even
            // after one branch succeeds.
            bool up = RekursiveStep(new Point(currentPosition.X, currentPosition.Y - 1), counter, area);
			bool down = RekursiveStep(new Point(currentPosition.X, currentPosition.Y + 1), counter, area);
			bool left = RekursiveStep(new Point(currentPosition.X - 1, currentPosition.Y), counter, area);
            bool right = RekursiveStep(new Point(currentPosition.X + 1, currentPosition.Y), counter, area);
            return up || down || left || right;
        }

        private void BuildWay(Dictionary<Point, int> area)
        {
            way.Clear();
            Point currentPosition = startpoint;
            // The first step goes to the neighbour with the lowest count, preferring the direction
            // toward the endpoint on ties.
            Point direction = GetDirectionOfNextStep(ref startpoint, area);
            way.Add(startpoint);
            // In these cases the way holds only the startpoint, for instance when area contains
            // just the endpoint.
            if (area.Keys.Count <= 1 || direction == Point.Empty || !area.ContainsKey(PointPlus(ref startpoint, ref direction)))
                return;

            // Counts down to 0, the endpoint, and keeps the current direction while the next cell
            // holds exactly i. For example, with start (0,0), end (2,0) and (1,0) holding 1, i
            // runs 1 then 0 and the way becomes (0,0), (1,0), (2,0).
            for (int i = area[PointPlus(ref startpoint, ref direction)]; i >= 0; i--)
            {
                Point temp = PointPlus(ref currentPosition, ref direction);
                if (!area.ContainsKey(temp) || area[temp] != i)
                {
                    direction = GetDirectionOfNextStep(ref currentPosition, area);
                }
                currentPosition = PointPlus(ref currentPosition, ref direction);
                way.Add(currentPosition);
            }
        }

        private Point GetDirectionOfNextStep(ref Point position, Dictionary<Point, int> area)
        {
            Point up = new Point(position.X, position.Y - 1);
			Point down = new Point(position.X, position.Y + 1);
			Point left = new Point(position.X - 1, position.Y);
            Point right = new Point(position.X + 1, position.Y);
            Point direction;
            GetPreferredDirection(ref position, out direction);
            // Only a strictly lower count replaces the choice, so the preferred direction wins
            // ties. A missing preferred cell starts at maxLength + 1.
            int min = area.ContainsKey(PointPlus(ref position, ref direction)) ? area[PointPlus(ref position, ref direction)] : maxLength + 1;

            if (area.ContainsKey(up) && area[up] < min)
			{
                min = area[up];
                direction = new Point(0, -1);
            }

            if (area.ContainsKey(down) && area[down] < min)
            {
                min = area[down];
                direction = new Point(0, 1);
            }
            if (area.ContainsKey(left) && area[left] < min)
            {
                min = area[left];
                direction = new Point(-1, 0);
            }
            if (area.ContainsKey(right) && area[right] < min)
            {
                min = area[right];
                direction = new Point(1, 0);
            }
            return direction;
        }

        private Point PointPlus(ref Point value1, ref Point value2)
        {
            return new Point(value1.X + value2.X, value1.Y + value2.Y);
        }

        /// <summary>
        /// Points along the axis with the larger distance to the endpoint and picks the vertical
        /// axis when the distances are equal. At the endpoint itself it yields Point.Empty.
        /// </summary>
        private void GetPreferredDirection(ref Point position, out Point direction)
        {
            int differenceInX = endpoint.X - position.X;
            int differenceInY = endpoint.Y - position.Y;
            if (Math.Abs(differenceInX) > Math.Abs(differenceInY))
            {
                direction = new Point(differenceInX > 0 ? 1 : -1, 0);
                return;
            }
            if (differenceInY != 0)
            {
                direction = new Point(0, differenceInY > 0 ? 1 : -1);
                return;
            }
            direction = Point.Empty;
        }
    }
}
