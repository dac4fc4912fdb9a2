/*
 * Server job that sets the guy's Visible flag to the given value and finishes with success in its
 * first Update, so it never waits.
 */
using System;

namespace Seltalia.Crazytv.GameState.JobFramework.Jobs
{
    [Serializable]
    class ChangeVisibility : Job
    {
        protected bool visible;

        public ChangeVisibility(Guy guy, bool visible) : base(guy)
        {
            this.visible = visible;
        }

        protected override bool Proceed()
        {
            Guy.Visible = visible;
            Finished(true);
            return true;
        }
    }
}
