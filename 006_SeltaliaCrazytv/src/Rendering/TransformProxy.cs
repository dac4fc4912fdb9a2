using Mogre;
namespace Seltalia.Crazytv.Rendering {
    /// <summary>
    /// A position, scale and orientation that can be read and written; subclasses decide where
    /// the values live (a scene node, a tag point, a held value, a fan-out to others).
    /// </summary>
    public abstract class TransformProxy {

        public abstract Vector3 Position { get; set; }

        public abstract Vector3 Scale { get; set; }

        public abstract Quaternion Orientation { get; set; }

        /// <summary>
        /// The affine matrix of scale, then rotation, then translation.
        /// </summary>
        public Matrix4 Transform {
            get {
                Matrix4 m = new Matrix4();
                m.MakeTransform(Position, Scale, Orientation);
                return m;
            }
        }
    }

    /// <summary>
    /// Keeps the values itself; starts at the origin, unit scale, no rotation.
    /// </summary>
    public class DirectHoldTransformProxy : TransformProxy {
        private Vector3 position = Vector3.ZERO;
        private Vector3 scale = Vector3.UNIT_SCALE;
        private Quaternion orientation = Quaternion.IDENTITY;

        public override Vector3 Position { get { return position; } set { position = value; } }

        public override Vector3 Scale { get { return scale; } set { scale = value; } }

        public override Quaternion Orientation { get { return orientation; } set { orientation = value; } }
    }
}
