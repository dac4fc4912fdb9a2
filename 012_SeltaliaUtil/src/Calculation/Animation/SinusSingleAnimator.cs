/*
 * Produces an animated float on a sine curve. The base class supplies lerpValue, which is mapped
 * linearly from offset to offset + radians, passed through sine and multiplied by scale.
 */
using System;

namespace Seltalia.Util.Calculation.Animation
{
    public class SinusSingleAnimator : SingleAnimator
    {
        // value = scale * sin(lerp(offset, offset + radians, lerpValue))
        private float offset;
        private float radians;
        private float scale;

        public float Offset
        {
            get{ return offset; }
            set { offset = value; }
        }

        public float Radians
        {
            get { return radians; }
            set { radians = value; }
        }

        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>
        /// Uses AnimationRepeatLogic.Pause when no repeat logic is given.
        /// </summary>
        public SinusSingleAnimator(float offset, float radians, float scale, long duration)
            : this(offset, radians, scale, duration, AnimationRepeatLogic.Pause)
        {
        }

        public SinusSingleAnimator(float offset, float radians, float scale, long duration, AnimationRepeatLogic repeatLogic)
            :base(duration, repeatLogic)
        {
            this.offset = offset;
            this.radians = radians;
            this.scale = scale;
        }

        protected override void UpdateValue(float lerpValue, out float value)
        {
            // With offset 0, radians π and scale 2, a lerpValue of 0.5 gives 2 * sin(π/2) = 2, and
            // lerpValues of 0 and 1 both give 0.
            value = scale * (float)Math.Sin(MathHelper.Lerp(offset, offset + radians, lerpValue));
        }
    }
}
