/*
 * Feeds a bone attachment's local transform into an Ogre tag point. It registers a proxy that
 * wraps the tag point and removes that registration on dispose.
 */
using System;
using System.Collections.Generic;
using Mogre;

namespace Seltalia.Crazytv.Rendering
{
    public class AttachmentTagPoint : AttachmentApplier
    {
        private TagPoint ogreTagPoint;
        private TagPointTransformProxy tagpointTransform;
        private uint transformKey;

        public AttachmentTagPoint(BoneAttachment parentAttachment, TagPoint ogreTagPoint, GeometryManager manager)
            : base(parentAttachment, manager)
        {
            this.ogreTagPoint = ogreTagPoint;
            tagpointTransform = new TagPointTransformProxy(ogreTagPoint);
            // The returned key is the only handle for removing this proxy later in Dispose.
            transformKey = parentAttachment.AttachLocalTransformProxy.Add(tagpointTransform);
        }




        #region IDisposable Members

        public override void Dispose()
        {
            // Runs before base.Dispose, which nulls parentAttachment.
            parentAttachment.AttachLocalTransformProxy.Remove(transformKey);
            base.Dispose();
        }

        #endregion
    }
}
