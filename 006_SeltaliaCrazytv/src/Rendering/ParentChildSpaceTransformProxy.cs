/*
 * Computes a world transform from a parent world transform and a local transform, both
 * MultiNodeTransformProxy instances that this object registers itself into. Writes arriving from
 * either source only mark it dirty and queue it in a per-thread queue. UpdateDirtyTransformations
 * later evaluates each queued object: it concatenates the parent and local matrices and pushes the
 * decomposed result through the inherited fan-out. Changes made while tracking is off on the
 * thread are never queued.
 */
using Mogre;
using System;
using System.Collections.Generic;
namespace Seltalia.Crazytv.Rendering {
    public class ParentChildSpaceTransformProxy : MultiNodeTransformProxy {

        /// <summary>
        /// Each thread gets its own queue; null means tracking is off on that thread.
        /// </summary>
        [ThreadStatic]
        private static Queue<ParentChildSpaceTransformProxy> dirtyTransforms;

        public static void ThreadTrackDirty(bool value) {
            if(value) {
                dirtyTransforms = new Queue<ParentChildSpaceTransformProxy>();
            } else {
                dirtyTransforms = null;
            }
        }

        /// <summary>
        /// Needs ThreadTrackDirty(true) on the calling thread first, since the queue is read here
        /// without a null check.
        /// </summary>
        public static void UpdateDirtyTransformations() {
            while(dirtyTransforms.Count > 0) {
                ParentChildSpaceTransformProxy t = dirtyTransforms.Dequeue();
                t.Evaluate();
            }
        }

        private bool isDirty = false;

        private uint parentKey;
        private uint localKey;

        private MultiNodeTransformProxy parentWorldTransform;
        private MultiNodeTransformProxy localTransform;

        public MultiNodeTransformProxy ParentWorldTransform {
            get {
                return parentWorldTransform;
            }
            set {
                if(parentWorldTransform != null) {
                    parentWorldTransform.Remove(parentKey);
                }

                parentWorldTransform = value;

                if(parentWorldTransform != null) {
                    parentKey = parentWorldTransform.Add(this);
                    SetDirty();
                }
            }
        }

        public MultiNodeTransformProxy LocalTransform {
            get {
                return localTransform;
            }
            set {
                if(localTransform != null) {
                    localTransform.Remove(localKey);
                }

                localTransform = value;

                if(localTransform != null) {
                    localKey = localTransform.Add(this);
                    SetDirty();
                }
            }
        }

        private void SetDirty() {
            // isDirty keeps an object from being queued twice before Evaluate clears it.
            if(isDirty || dirtyTransforms == null) {
                return;
            }

            isDirty = true;
            dirtyTransforms.Enqueue(this);
        }

        private void Evaluate() {
            isDirty = false;

            if(parentWorldTransform == null || localTransform == null) {
                return;
            }

            Matrix4 pw = parentWorldTransform.Transform;
            Matrix4 l = localTransform.Transform;

            Vector3 translation;
            Vector3 scale;
            Quaternion rotation;

            AnalyzeAffineMatrix4(pw.ConcatenateAffine(l), out translation, out scale, out rotation);

            base.Position = translation;
            base.Scale = scale;
            base.Orientation = rotation;
        }

        /// <summary>
        /// Decomposes the matrix by transforming the origin and the three unit axes. The moved
        /// origin is the translation, each axis length is its scale, and the axes divided by those
        /// lengths give the rotation. Example: scale 2 and translation (1,2,3) map UNIT_X to
        /// (3,2,3); subtracting the origin gives (2,0,0), so scale.x is 2.
        /// </summary>
        public static void AnalyzeAffineMatrix4(Mogre.Matrix4 matrixIn, out Vector3 translation, out Vector3 scale, out Quaternion rotation) {
            Vector3 vpos = matrixIn * Vector3.ZERO;

            Vector3 xaxis = matrixIn * Vector3.UNIT_X - vpos;
            Vector3 yaxis = matrixIn * Vector3.UNIT_Y - vpos;
            Vector3 zaxis = matrixIn * Vector3.UNIT_Z - vpos;

            translation = vpos;
            scale = new Vector3(xaxis.Length, yaxis.Length, zaxis.Length);
            rotation = new Quaternion(xaxis / scale.x, yaxis / scale.y, zaxis / scale.z);
        }

        /// <summary>
        /// Only setters are overridden, so reads still come from the base key 0 holder; Evaluate
        /// writes through base to bypass these setters.
        /// </summary>
        public override Vector3 Position {
            set {
                SetDirty();
            }
        }

        public override Vector3 Scale {
            set {
                SetDirty();
            }
        }

        public override Quaternion Orientation {
            set {
                SetDirty();
            }
        }
    }
}
