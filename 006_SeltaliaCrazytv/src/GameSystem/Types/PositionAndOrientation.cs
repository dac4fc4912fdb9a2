/*
 * A networked position and yaw pair in which both parts are NetworkVars and the orientation is
 * only ever a rotation about the world Y axis. The quaternion getter builds that rotation from the
 * yaw, and the setter reduces any quaternion to a signed yaw angle. The constructors, the copy
 * constructor and the Location setter build a new Vector3 from the source's components, and the
 * update flags report a change when either variable changed.
 */
using System;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.Rendering;
using Mogre;
using Matrix4 = Mogre.Matrix4;

namespace Seltalia.Crazytv.GameSystem.Types
{
    [Serializable]
    public class PositionAndOrientation : NetworkedClass, ILocatable
    {
        protected readonly NetworkVar<Vector3> position;
        protected readonly NetworkVar<Radian> yaw;

        public Vector3 Position
        {
            get { return position; }
            set { position.Set(value); }
        }

        public Radian Yaw
        {
            get { return yaw; }
            set { yaw.Set(value); }
        }

        public Quaternion Orientation
        {
            // Rotation by Yaw about Vector3.UNIT_Y, so a yaw of 0 gives the identity orientation.
            get { return new Quaternion(Yaw, Vector3.UNIT_Y); }
            set
            {
                Radian radians;
                Vector3 axis;
                // Only the angle and the sign of the axis's Y component are kept, so a quaternion
                // about a tilted axis is stored as a yaw with the same angle.
                value.ToAngleAxis(out radians, out axis);
                // For example, an angle of 0.5 with axis (0, -1, 0) is stored as a yaw of -0.5,
                // and with axis (0, 1, 0) as 0.5.
                Yaw = axis.y < 0 ? new Radian(-radians.ValueRadians) : radians;
            }
        }

        public PositionAndOrientation()
        {
            // A zero position and zero yaw, written through the properties so the network
            // variables are set.
            Position = new Vector3(0, 0, 0);
            Yaw = new Radian(0);
        }

        public PositionAndOrientation(Vector3 position, Radian yaw)
        {
            Position = new Vector3(position.x, position.y, position.z);
            Yaw = yaw;
        }

        public PositionAndOrientation(Vector3 position, Quaternion orientation)
        {
            Position = new Vector3(position.x, position.y, position.z);
            Orientation = orientation;
        }

        public PositionAndOrientation(PositionAndOrientation copy)
        {
            Position = new Vector3(copy.Position.x, copy.Position.y, copy.Position.z);
            Yaw = copy.Yaw;
        }

        /// <summary>
        /// Adds positions component by component and adds the yaws, returning a new instance;
        /// neither operand is changed.
        /// </summary>
        public static PositionAndOrientation operator +(PositionAndOrientation one, PositionAndOrientation two)
        {
            return new PositionAndOrientation(one.Position + two.Position, one.Yaw + two.Yaw);
        }

        /// <summary>
        /// The getter returns this object itself, so changes through it change this pose; the
        /// setter copies the position components and the yaw from value.
        /// </summary>
        public PositionAndOrientation Location
        {
            get { return this; }
            set
            {
                Position = new Vector3(value.Position.x, value.Position.y, value.Position.z);
                Yaw = value.Yaw;
            }
        }

        /// <summary>
        /// True when either the position or the yaw variable reports a direct update.
        /// </summary>
        public override bool _WasUpdatedDirect
        {
            get { return position._WasUpdatedDirect || yaw._WasUpdatedDirect; }
        }

        /// <summary>
        /// True when either variable was updated from the network.
        /// </summary>
        public override bool _WasUpdatedByNetwork
        {
            get { return position._WasUpdatedByNetwork || yaw._WasUpdatedByNetwork; }
        }
    }
}
