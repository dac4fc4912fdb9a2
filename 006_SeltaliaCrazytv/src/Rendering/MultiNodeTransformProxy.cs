/*
 * Fans one transform out to many: setting Position, Scale or Orientation writes the value to every
 * registered inner proxy. Reads come from the DirectHoldTransformProxy kept under key 0, which
 * acts as the stored current value. Add registers a proxy under a new key and immediately copies
 * the current values into it, so it starts in sync. Remove and Clear drop registrations but always
 * keep key 0.
 */
using Mogre;
using System.Collections.Generic;
namespace Seltalia.Crazytv.Rendering {
    public class MultiNodeTransformProxy : TransformProxy {

        private Dictionary<uint, TransformProxy> innerNodes;
        /// <summary>
        /// Next key handed out by Add; Clear does not reset it, so keys are not reused after a
        /// Clear.
        /// </summary>
        private uint innerKey = 1;

        public MultiNodeTransformProxy() {
            innerNodes = new Dictionary<uint, TransformProxy>();
            //index 0 is always a holder of direct value;
            innerNodes.Add(0, new DirectHoldTransformProxy());
        }

        public void Clear() {
            TransformProxy t = innerNodes[0];
            innerNodes.Clear();
            innerNodes.Add(0, t);
        }

        public uint Add(TransformProxy node) {
            uint key = innerKey++;
            innerNodes.Add(key, node);

            node.Position = Position;
            node.Scale = Scale;
            node.Orientation = Orientation;

            return key;
        }

        public uint Remove(uint key) {
            if(key == 0) {
                return 0;
            }

            innerNodes.Remove(key);

            return 0;
        }

        public override Vector3 Position {
            get {
                return innerNodes[0].Position;
            }
            set {
                // Skips the fan-out when the value already equals the one held under key 0, so
                // repeated identical writes never reach the inner proxies.
                if(Position == value) {
                    return;
                }

                foreach(var proxy in innerNodes.Values) {
                    proxy.Position = value;
                }
            }
        }

        public override Vector3 Scale {
            get {
                return innerNodes[0].Scale;
            }
            set {
                if(Scale == value) {
                    return;
                }

                foreach(var proxy in innerNodes.Values) {
                    proxy.Scale = value;
                }
            }
        }

        public override Quaternion Orientation {
            get {
                return innerNodes[0].Orientation;
            }
            set {
                if(Orientation == value) {
                    return;
                }

                foreach(var proxy in innerNodes.Values) {
                    proxy.Orientation = value;
                }
            }
        }
    }
}
