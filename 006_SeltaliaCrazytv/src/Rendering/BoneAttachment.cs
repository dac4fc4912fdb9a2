/*
 * Binds a geometry or movable object to a named bone through a parent-child transform proxy. The
 * bone's world transform is the parent, Position, Orientation and Scale form the local offset, and
 * the combined result drives the attached object through an AttachmentTransform. The bone
 * transform is supplied later through SetBoneTransformProxy and stays null until then. Disposing
 * releases the applier, drops the bone link and clears the geometry's IsAttached flag.
 */
using System;
using System.Security.Permissions;
using Mogre;

namespace Seltalia.Crazytv.Rendering
{
    public class BoneAttachment : IDisposable
    {
        private string boneName;

        private object attachedObject;

        private AttachmentApplier transformApplier;
        private ParentChildSpaceTransformProxy boneToAttachTransform;

        #region properties
        public string BoneName { get { return boneName; } }
        public object AttachedObject { get { return attachedObject; } }

        public Vector3 Position
        {
            get { return boneToAttachTransform.LocalTransform.Position; }
            set { boneToAttachTransform.LocalTransform.Position = value; }
        }

        public Quaternion Orientation
        {
            get { return boneToAttachTransform.LocalTransform.Orientation; }
            set { boneToAttachTransform.LocalTransform.Orientation = value; }
        }

        public Vector3 Scale
        {
            get { return boneToAttachTransform.LocalTransform.Scale; }
            set { boneToAttachTransform.LocalTransform.Scale = value; }
        }

        public MultiNodeTransformProxy AttachWorldTransformProxy { get { return boneToAttachTransform; } }
        public MultiNodeTransformProxy AttachLocalTransformProxy { get { return boneToAttachTransform.LocalTransform; } }
        #endregion



        public BoneAttachment(string boneName, Geometry geometry, GeometryManager manager)
        {
            // Must run before the AttachmentTransform is created, because that constructor
            // registers with AttachWorldTransformProxy, which is this proxy.
            SetupBoneToAttachTransform();

            // Set here and cleared in Dispose; the movable object constructor has no such flag.
            geometry.IsAttached = true;

            this.boneName = boneName;
            this.attachedObject = geometry;
            this.transformApplier = new AttachmentTransform(this, manager);
        }



        public BoneAttachment(string boneName, MovableObject mob, GeometryManager manager)
        {
            SetupBoneToAttachTransform();

            this.boneName = boneName;
            this.attachedObject = mob;
            this.transformApplier = new AttachmentTransform(this, manager);
        }

        private void SetupBoneToAttachTransform()
        {
            boneToAttachTransform = new ParentChildSpaceTransformProxy();
            boneToAttachTransform.LocalTransform = new MultiNodeTransformProxy();
            boneToAttachTransform.ParentWorldTransform = null;
        }

        public void Dispose()
        {
            // Releasing the applier first removes its receiver from the world transform proxy
            // before the bone link is dropped.
            transformApplier.Dispose();
            
            SetBoneTransformProxy(null);

            if (attachedObject is Geometry)
            {
                ((Geometry)attachedObject).IsAttached = false;
            }
        }

        /// <summary>
        /// Passing null detaches the attachment from the bone, as Dispose does.
        /// </summary>
        public void SetBoneTransformProxy(MultiNodeTransformProxy boneTransform)
        {
            boneToAttachTransform.ParentWorldTransform = boneTransform;
        }
    }
}
