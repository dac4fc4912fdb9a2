/*
 * Holds a managed snapshot of one Mogre AnimationState: its name, original length, weight, enabled
 * flag, speed, time position and loop flag, plus a SkeletalType inferred from the name. AddTime
 * advances time scaled by speed, and Length and GetTimeToEnd derive durations from the original
 * length and the current speed. Most properties are virtual, and the copy path assigns through
 * them.
 */
using System;
using Mogre;
using System.Collections.Generic;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.Client.Visualization.Animation
{
    [Serializable]
    public class SkeletalAnimationState : IDisposable
    {
        public bool IsAutomaticallyRemoved;
        public bool Ignore;

        private float speed;
        private SkeletalType animationType;
        private string animationName;
        private float weight;
        private bool loop;
        private bool enabled;
        private float timePosition;
        private float originalLength;

        protected SkeletalAnimationState()
        {
        }


        public SkeletalAnimationState(SkeletalAnimationState copyState)
        {
          CopyFrom(copyState);

        }


        /// <summary>
        /// Speed, AnimationType, Weight, Loop, Enabled and TimePosition are assigned through their
        /// properties, so a derived class's overrides run here. That includes calls from the copy
        /// constructor, before a derived constructor body runs. The name and original length are
        /// copied directly.
        /// </summary>
        protected void CopyFrom(SkeletalAnimationState copyState)
        {
            IsAutomaticallyRemoved = copyState.IsAutomaticallyRemoved;
            Ignore = copyState.Ignore;
            Speed = copyState.speed;
            AnimationType = copyState.animationType;
            animationName = copyState.animationName;
            Weight = copyState.weight;
            Loop = copyState.loop;
            Enabled = copyState.enabled;
            TimePosition = copyState.timePosition;
            originalLength = copyState.originalLength;
        }
        public SkeletalAnimationState(AnimationState pAnimationState)
        {
            try
            {
                animationName = pAnimationState.AnimationName;
                originalLength = pAnimationState.Length;
                weight = 1.0f;
                enabled = false;
                timePosition = 0.0f;

                speed = 1.0f;

                IsAutomaticallyRemoved = true;
                Ignore = false;
                loop = false;

                // The TRANSITION_ prefix gives TEMP_Transition, otherwise Standard. Whole '_'
                // tokens then override that, with later checks winning, so idle_walk becomes Move
                // and walk_die becomes Finalized. segway_in and segway_out match anywhere in the
                // name, not only as whole tokens.
                string[] splits = animationName.Split('_');
                List<string> clipnameparts = new List<string>(splits);

                if (animationName.StartsWith("TRANSITION_"))
                {
                    animationType =  SkeletalType.TEMP_Transition;
                }
                else
                {
                    animationType =  SkeletalType.Standard;
                }
                
                if (clipnameparts.Contains("idle")) animationType = SkeletalType.Idle;
                if (clipnameparts.Contains("walk") || clipnameparts.Contains("run") ||  clipnameparts.Contains("sneak")) animationType = SkeletalType.Move;
                if (clipnameparts.Contains("die")) animationType = SkeletalType.Finalized;

                if (AnimationName.Contains("segway_in") || AnimationName.Contains("segway_out")) AnimationType = SkeletalType.Finalized;

                // The loop flag follows the final type, as SkeletalAnimationDefs decides.
                loop = SkeletalAnimationDefs.isLooped(animationType);

                if (animationType == SkeletalType.Finalized)
                {
                    // Within this constructor, Finalized is the only type not removed
                    // automatically.
                    IsAutomaticallyRemoved = false;
                }
            }
            catch (Exception e)
            {
                // A failure is logged, and any fields assigned before it keep their values.
                Logging.Info("Error when building SkeletalAnimationWrapper " + pAnimationState.AnimationName + ": " + e);
            }
        }

        public virtual void Dispose()
        {
        }

        public SkeletalType AnimationType
        {
            get { return animationType; }
            set { animationType = value; }
        }

        public string AnimationName
        {
            get { return animationName; }
        }

        public virtual float Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        public virtual bool Loop
        {
            get { return loop; }
            set { loop = value; }
        }

        internal virtual bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public virtual float Speed
        {
            get { return speed; }
            set
            {
                speed = value;
            }
        }

        public virtual float TimePosition
        {
            get { return timePosition; }
            set { timePosition = value; }
        }

        public float Length
        {
            // Duration at the current speed: a 2 second clip at speed 0.5 lasts 4 seconds. A
            // negative speed gives a negative length, and speed 0 with a nonzero length gives
            // infinity.
            get { return originalLength / speed; }
        }

        public virtual void AddTime(float pTimeOffset)
        {
            // Moves by the offset times speed, without wrapping or clamping. Speed 2 with 0.1 s
            // adds 0.2, and the position can pass the length or go below 0.
            timePosition += speed * pTimeOffset;
        }


        /// <summary>
        /// Returns 0 when disabled and infinity when looped. Reversed playback counts down to time
        /// 0: time 1.5 at speed -0.5 gives 3. Forward playback counts up to the original length:
        /// length 2, time 0.5, speed 1.5 gives 1.
        /// </summary>
        public float GetTimeToEnd()
        {
            if (!enabled) return 0;
            if (loop) return float.PositiveInfinity;
            if (speed < 0)
            {
                return timePosition / -speed;
            }
            else
            {
                return (originalLength - timePosition) / speed;
            }
        }


        public override string ToString()
        {
            return 
                AnimationName.ToUpper() +  "; " + 
                Weight.ToString("0.0000") + "; " + 
                TimePosition.ToString("0.0000") + ";  type: " + animationType +
                ";  looped: " + Loop + ";  enabled: " + Enabled + ";";
        }
    }
}
