/*
 * Client-side animation jobs. Each one is built from a job, carries the clip name and the objects
 * to animate in network variables, and starts the skeletal animations in ClientStart.
 * ClientProceed then reports the job finished once the clock reaches the computed end time.
 * Subclasses change either the clip each object plays (AnimationFor) or the end test.
 */
using System;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;
using Seltalia.Crazytv.GameState.JobFramework.SceneData;
using Seltalia.Crazytv.GameState.Objects;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState.JobFramework.ClientJobs
{
    /// <summary>
    /// Plays one skeletal animation on the guy and the other animatables and ends when the
    /// longest of them has run out.
    /// </summary>
    [Serializable]
    public class ClientAnimation : ClientJob
    {
        protected readonly NetworkVar<string> animationName;
        protected readonly NetworkList<GameObject> animatables;

        /// <summary>
        /// Not serialized, so every copy computes it in ClientStart. ClientProceed depends on
        /// ClientStart having run first.
        /// </summary>
        [NonSerialized] private long endTime;

        public ClientAnimation(int objectId) : base(objectId) { }

        public ClientAnimation(Animation job) : this(job.Guy, job.AnimationName)
        {
            animatables.AddRange(job.Animatables);
        }

        protected ClientAnimation(Guy guy, string animationName) : base(guy)
        {
            this.animationName.Set(animationName);
        }

        public string AnimationName
        {
            get { return animationName; }
        }

        protected virtual string AnimationFor(GameObject animatable)
        {
            return animationName;
        }

        protected override void ClientStart()
        {
            long longest = 0;
            foreach (GameObject go in animatables)
            {
                IAnimatable animatable = go as IAnimatable;
                if (animatable == null || animatable.GetSkeletalController() == null)
                    continue;
                // SetAnimation's return value is used as the clip's length, and the end time
                // follows the longest clip. For example, clips of 800 and 1200 give endTime = Now
                // + 1200. Objects that are not IAnimatable or have no skeletal controller are
                // skipped. If none qualify, longest stays 0 and the job ends on the first
                // ClientProceed.
                longest = Math.Max(longest, animatable.GetSkeletalController().SetAnimation(AnimationFor(go)));
            }
            endTime = Now + longest;
        }

        protected override bool ClientProceed()
        {
            return Now >= endTime;
        }
    }

    [Serializable]
    public class ClientStandUp : ClientAnimation
    {
        public ClientStandUp(int objectId) : base(objectId) { }
        public ClientStandUp(StandUp job) : base(job) { }
    }

    [Serializable]
    public class ClientChangeState : ClientAnimation
    {
        public ClientChangeState(int objectId) : base(objectId) { }
        public ClientChangeState(ChangeState job) : base(job) { }
    }

    /// <summary>
    /// Idles until the server's end time.
    /// </summary>
    [Serializable]
    public class ClientStillIdle : ClientAnimation
    {
        protected readonly NetworkVar<long> idleEndTime;

        public ClientStillIdle(int objectId) : base(objectId) { }

        /// <summary>
        /// The base ClientStart still plays the clips, but the end comes from the job's EndTime
        /// rather than from their length.
        /// </summary>
        public ClientStillIdle(StillIdle job) : base(job)
        {
            idleEndTime.Set(job.EndTime);
        }

        protected override bool ClientProceed()
        {
            return Now >= idleEndTime;
        }
    }

    /// <summary>
    /// The guy plays the scene animation's guy clip; the scene point's objects and the scene's
    /// temporary props play the clip named after the scene animation.
    /// </summary>
    [Serializable]
    public class ClientPlayScene : ClientAnimation
    {
        protected readonly NetworkVar<string> guyAnimation;

        public ClientPlayScene(int objectId) : base(objectId) { }

        public ClientPlayScene(PlayScene job) : base(job.Guy, job.AnimationName)
        {
            // The job's name only looks up the scene. The shared clip becomes the scene
            // animation's Name, and the guy gets its own clip. The guy is added here because the
            // protected base constructor adds no animatables.
            SceneAnimation sceneAnimation = SceneDataLoader.GetAnimation(job.AnimationName);
            animationName.Set(sceneAnimation.Name);
            guyAnimation.Set(sceneAnimation.GuyAnimation);
            animatables.Add(job.Guy);
            foreach (AnimatedWorldObject awo in job.SceneToPlay.AnimatedObjects)
                animatables.Add(awo);
            foreach (AnimatedWorldObject awo in job.TemporaryObjects)
                animatables.Add(awo);
        }

        protected override string AnimationFor(GameObject animatable)
        {
            // Equals against Guy picks out the guy, so only the guy plays guyAnimation.
            return animatable.Equals(Guy) ? (string)guyAnimation : (string)animationName;
        }
    }
}
