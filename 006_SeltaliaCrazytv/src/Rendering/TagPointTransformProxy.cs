using Mogre;
namespace Seltalia.Crazytv.Rendering {
    /// <summary>
    /// Reads and writes the local offset of a tag point on its bone.
    /// </summary>
    public class TagPointTransformProxy : TransformProxy {

        private TagPoint innerNode;

        public TagPointTransformProxy(TagPoint innerNode) {
            this.innerNode = innerNode;
        }

        public override Vector3 Position {
            get { return innerNode.Position; }
            set { innerNode.Position = value; }
        }

        public override Vector3 Scale {
            get { return innerNode.GetScale(); }
            set { innerNode.SetScale(value); }
        }

        public override Quaternion Orientation {
            get { return innerNode.Orientation; }
            set { innerNode.Orientation = value; }
        }
    }
}
