/*
 * Routes a bone attachment's world transform to the attached object. A scene node gets it
 * directly, a movable object through a scene node created under the root for it, and a geometry
 * through its own direct world transform proxy. The receiver is registered with the attachment's
 * world transform proxy and unregistered on dispose. Dispose also tears down any node created
 * here.
 */
using System;
using System.Collections.Generic;
using Mogre;

namespace Seltalia.Crazytv.Rendering
{
    public class AttachmentTransform : AttachmentApplier
    {
        //owned if we attach a movable
        private SceneNode ownedSceneNode;

        private TransformProxy worldTransformReceiver;
        private uint transformKey;

        public AttachmentTransform(BoneAttachment parentAttachment, GeometryManager manager)
            : base(parentAttachment, manager)
        {
            if (parentAttachment.AttachedObject is SceneNode)
            {
                worldTransformReceiver= new SceneNodeTransformProxy((SceneNode) (parentAttachment.AttachedObject));
            }
            else if (parentAttachment.AttachedObject is MovableObject)
            {
                ownedSceneNode = manager.SceneManager.CreateSceneNode();
                manager.SceneManager.RootSceneNode.AddChild(ownedSceneNode);

                ownedSceneNode.AttachObject((Mogre.MovableObject)parentAttachment.AttachedObject);
                worldTransformReceiver = new SceneNodeTransformProxy(ownedSceneNode);
            }
            else if (parentAttachment.AttachedObject is Geometry)
            {
                Geometry g=  (Geometry) parentAttachment.AttachedObject;
                worldTransformReceiver = g.DirectWorldTransformProxy;
            }
            else
            {
                // Any other attached type throws, so a constructed instance always has a receiver
                // to register.
                throw new NotSupportedException("Unsupported attached object type");
            }

            transformKey = parentAttachment.AttachWorldTransformProxy.Add(worldTransformReceiver);
        }

        public override void Dispose()
        {
            parentAttachment.AttachWorldTransformProxy.Remove(transformKey);

            if (ownedSceneNode != null)
            {
                // Only the node created in the constructor is destroyed; the attached movable is
                // detached from it first rather than destroyed.
                ownedSceneNode.DetachAllObjects();
                this.manager.SceneManager.DestroySceneNode(ownedSceneNode);
                ownedSceneNode.Dispose();
                ownedSceneNode = null;
            }

            base.Dispose();
        }
    }
}
