/*
 * Job that binds the guy to a scene point. It fails without any change when the point already has
 * an occupier, even when that occupier is this guy.
 */
using System;
using Seltalia.Crazytv.GameState.JobFramework.SceneData;

namespace Seltalia.Crazytv.GameState.JobFramework.Jobs
{
    [Serializable]
    class AttachTo : Job
    {
        protected ScenePoint attachmentPoint;

        public AttachTo(Guy guy, ScenePoint attachTo) : base(guy)
        {
            attachmentPoint = attachTo;
        }

        protected override bool Proceed()
        {
            IJobGuy jobGuy = Guy;
            if (attachmentPoint.Occupier != null)
            {
                Finished(false);
                return true;
            }
            // Both links are set so Detach or JobManager can later free the point from either
            // side.
            jobGuy.AttachedTo = attachmentPoint;
            attachmentPoint.Occupier = Guy;
            Finished(true);
            return true;
        }
    }
}
