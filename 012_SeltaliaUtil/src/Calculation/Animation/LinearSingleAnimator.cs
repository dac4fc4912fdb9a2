namespace Seltalia.Util.Calculation.Animation
{
    /// <summary>
    /// Runs linearly from start to end over the duration, then stays at end.
    /// </summary>
    public class LinearSingleAnimator : SingleAnimator
    {
        public float Start { get; set; }
        public float End { get; set; }

        public LinearSingleAnimator(float start, float end, long duration)
            : base(duration, AnimationRepeatLogic.Pause)
        {
            Start = start;
            End = end;
            this.Update(0);
        }

        protected override void UpdateValue(float lerpValue, out float value)
        {
            value = MathHelper.Lerp(Start, End, lerpValue);
        }
    }
}
