/*
 * Job that frees the guy's scene point, clearing both the point's occupier and the guy's link. It
 * always succeeds, even when nothing was attached.
 */
using System;

namespace Seltalia.Crazytv.GameState.JobFramework.Jobs
{
    [Serializable]
    class Detach : Job
    {
        public Detach(Guy guy) : base(guy) { }

        protected override bool Proceed()
        {
            IJobGuy jobGuy = Guy;

            if (jobGuy.AttachedTo != null)
            {
                jobGuy.AttachedTo.Occupier = null;
                jobGuy.AttachedTo = null;
            }
            Finished(true);
            return true;
        }
    }
}
