/*
 * Turns writes to a transform into callbacks: each setter forwards the new value to its matching
 * Action field if one is assigned, while every getter throws. This proxy therefore only fits
 * places that write, such as an inner node of MultiNodeTransformProxy, whose Add and setters only
 * assign values.
 */
using Mogre;
using System;
namespace Seltalia.Crazytv.Rendering {
    public class CallbackTransformProxy : TransformProxy {

        public Action<Vector3> CallbackPositionChange;

        public Action<Vector3> CallbackScaleChange;

        public Action<Quaternion> CallbackOrientationChange;

        public CallbackTransformProxy() {
        }

        public override Vector3 Position {
            get {
                throw new InvalidOperationException("This proxy can only be used for write operations"); 
            }
            set {
                // An unassigned callback makes the write a silent no-op.
                if(CallbackPositionChange != null) {
                    CallbackPositionChange(value);
                }
            }
        }

        public override Vector3 Scale {
            get {
                throw new InvalidOperationException("This proxy can only be used for write operations"); 
            }
            set {
                if(CallbackScaleChange != null) {
                    CallbackScaleChange(value);
                }
            }
        }  

        public override Quaternion Orientation {
            get {
                throw new InvalidOperationException("This proxy can only be used for write operations"); 
            }
            set {
                if(CallbackOrientationChange != null) {
                    CallbackOrientationChange(value);
                }
            }
        }

    }
}
