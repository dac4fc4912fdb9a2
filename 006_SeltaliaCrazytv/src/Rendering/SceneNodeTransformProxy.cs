/*
 * Passes position, scale and orientation straight through to one scene node, so each read returns
 * the node's current values relative to its parent and each write moves the node at once.
 */
using Mogre;
namespace Seltalia.Crazytv.Rendering {
    /// <summary>
    /// Reads and writes the local transform of a scene node.
    /// </summary>
    public class SceneNodeTransformProxy : TransformProxy {

        private SceneNode innerNode;

        /// <summary>
        /// The node is only referenced; nothing here detaches or destroys it.
        /// </summary>
        public SceneNodeTransformProxy(SceneNode innerNode) {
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
