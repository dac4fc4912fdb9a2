/*
 * Job that plays a named animation on the guy and, optionally, on further world objects, carried
 * out through the ClientAnimation that CreateClientJob returns. The guy is always among the
 * animatables, added after any extra objects.
 */
using System.Collections.Generic;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Crazytv.GameState.Objects;
using Seltalia.Crazytv.GameState.JobFramework.ClientJobs;
using System.Collections;

namespace Seltalia.Crazytv.GameState.JobFramework.Jobs
{
    [System.Serializable]
    public class Animation : ClientProxyJob
    {
        protected string animationName;

        public string AnimationName
        {
            get { return animationName; }
        }

        protected void AddAnimatable(IAnimatable animatable)
        {
            // Each animatable must be a GameObject, otherwise the cast throws
            // InvalidCastException.
            animatables.Add((GameObject)animatable);
        }

        protected void AddAnimatables(IList<AnimatedWorldObject> moreToAnimate)
        {
            foreach (IAnimatable animatable in moreToAnimate)
            {
                AddAnimatable(animatable);
            }
        }

        protected void AddAnimatables(IList<IAnimatable> moreToAnimate)
        {
            foreach (IAnimatable animatable in moreToAnimate)
            {
                AddAnimatable(animatable);
            }
        }

        public List<GameObject> Animatables
        {
            get { return animatables; }
        }
        protected List<GameObject> animatables = new List<GameObject>();

        /// <summary>
        /// Leaves animationName null for derived jobs to set.
        /// </summary>
        protected Animation(Guy guy)
            : base(guy)
        {
            AddGuyToAnimatables();
        }

        public Animation(Guy guy, string animationName)
            : base(guy)
        {
            this.animationName = animationName;
            AddGuyToAnimatables();
        }

        public Animation(Guy guy, string animationName, IList<AnimatedWorldObject> moreToAnimate)
            : base(guy)
        {
            this.animationName = animationName;

            // Extra objects are added before the guy, so the guy ends up last in Animatables.
            AddAnimatables(moreToAnimate);
            AddGuyToAnimatables();
        }

        private void AddGuyToAnimatables()
        {
            AddAnimatable(Guy);
        }

        protected override ClientJob CreateClientJob()
        {
            return new ClientAnimation(this);
        }
    }
}
