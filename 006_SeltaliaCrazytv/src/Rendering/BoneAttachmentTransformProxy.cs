/*
 * Adapts a Mogre BoneAttachment to the TransformProxy interface, so code written against
 * TransformProxy can move, scale and rotate a bone attachment. Every property read and write goes
 * straight through to the wrapped attachment, with no caching.
 */
using Mogre;
namespace Seltalia.Crazytv.Rendering {
    public class BoneAttachmentTransformProxy : TransformProxy {

        private BoneAttachment innerNode;
        public BoneAttachmentTransformProxy(BoneAttachment innerNode) {
            this.innerNode = innerNode;
        }

        public override Vector3 Position {
            get {
                return innerNode.Position;
            }
            set {
                innerNode.Position = value;
            }
        }

        public override Vector3 Scale {
            get {
                return innerNode.Scale;
            }
            set {
                innerNode.Scale = value;
            }
        }  

        public override Quaternion Orientation {
            get {
                return innerNode.Orientation;
            }
            set {
                innerNode.Orientation = value;
            }
        }
    }
}
