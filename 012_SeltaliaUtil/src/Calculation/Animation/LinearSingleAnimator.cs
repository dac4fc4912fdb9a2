namespace Seltalia.Util.Calculation.Animation
{
    /// <summary>
    /// Runs linearly from start to end over the duration, then stays at end.
    /// </summary>
    public class LinearSingleAnimator : SingleAnimator
    {
        private float start;
        private float end;

        public LinearSingleAnimator(float start, float end, long duration)
            : base(duration, AnimationRepeatLogic.Pause)
        {
            this.start = start;
            this.end = end;
            this.Update(0);
        }

        protected override void UpdateValue(float lerpValue, out float value)
        {
            value = MathHelper.Lerp(start, end, lerpValue);
        }
    }
}
