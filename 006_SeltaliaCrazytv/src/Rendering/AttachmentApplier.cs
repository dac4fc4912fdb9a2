/*
 * Abstract base for objects that link a bone attachment's transform to a receiver; it keeps the
 * attachment and geometry manager for subclasses.
 */
using System;
using Mogre;
using Seltalia.Util;

namespace Seltalia.Crazytv.Rendering
{
    public abstract class AttachmentApplier : IDisposable
    {
        protected BoneAttachment parentAttachment;
        protected GeometryManager manager;

        public AttachmentApplier(BoneAttachment parentAttachment, GeometryManager manager)
        {
            this.parentAttachment = parentAttachment;
            this.manager = manager;
        }

        public virtual void Dispose()
        {
            // Subclasses must finish using parentAttachment before calling this.
            this.parentAttachment = null;
        }
    }
}
