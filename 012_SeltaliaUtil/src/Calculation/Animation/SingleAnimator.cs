/*
 * Animates one float over a fixed duration, counted in whatever time unit the caller passes to
 * Update. Update adds each step to the running time and divides it by the duration to get a
 * progress fraction. Once the time passes the duration, it applies the repeat logic. It then hands
 * the fraction to the subclass's UpdateValue, which writes Value. The constructor's Update(0) runs
 * before any subclass constructor body, so subclass fields still hold their defaults during that
 * first call.
 */
using System;
using Seltalia.Util.Updater;

namespace Seltalia.Util.Calculation.Animation
{
	/// <summary>
	/// Animation von einem Wert (float)
	/// 
	/// Alle Rechnungen sind immer auf eine bestimmte Zeit ausgelegt.
	/// Bei einem Lag wird dies berueksichtigt.
	/// 
	/// Abmessung des Updatevektors in ms
	/// </summary>
	public abstract class SingleAnimator : IUpdatableValue, IUpdatable
	{
		protected float value;
		
		public float Value
		{
			get { return value; }
		}
		
		public event EventHandler EndOfAnimation;
		
		private long duration;
		public long Duration
		{
			get { return duration; }
			set { this.duration = value; }
		}
		
		private long time;
		
		private AnimationRepeatLogic repeatLogic;
		public AnimationRepeatLogic RepeatLogic
		{
			get { return repeatLogic; }
			set { this.repeatLogic = value; }
		}
		
		public SingleAnimator(long duration, AnimationRepeatLogic repeatLogic)
		{
			this.duration = duration;
			this.repeatLogic = repeatLogic;
			
			this.Update(0);
		}

		private bool isPaused;

		public void Pause()
		{
			this.isPaused = true;
		}

		public void Play()
		{
			this.isPaused = false;
		}

		public void Reset()
		{
			this.time = 0;
			this.Update(0);
		}

		public void Update(long updateTimeFrame)
		{
			// While paused, time stops and Value keeps its last result.
			if (isPaused)
				return;

			this.time += updateTimeFrame;

			float lerpValue = (float)this.time / (float)this.duration;

			if (this.time > this.duration)
			{
				switch (this.repeatLogic)
				{
					case AnimationRepeatLogic.Stop:
						this.Reset();
						lerpValue = 0;
						this.Pause();
						this.OnEndOfAnimation();
						break;

					case AnimationRepeatLogic.Pause:
						lerpValue = 1;
						this.Pause();
						this.OnEndOfAnimation();
						break;

					case AnimationRepeatLogic.Repeat:
						// Reset wipes the overshoot, but the fraction above 1 computed earlier
						// still reaches UpdateValue below.
						this.Reset();
						this.OnEndOfAnimation();
						break;

					// Time is never reset, so the fraction keeps growing past 1 and the event
					// fires on every later Update.
					case AnimationRepeatLogic.RepeatAppended:
						this.OnEndOfAnimation();
						break;

					case AnimationRepeatLogic.Flip:
						// Mirrors back: 1.5 becomes 0.5, while time 2100 of 1000 wraps to 100 and
						// gives 0.1.
						if (this.time < 2 * this.duration)
						{
							lerpValue = 1 - (lerpValue - 1);
						}
						else
						{
							this.time -= 2 * this.duration;
							lerpValue -= 2;
							this.OnEndOfAnimation();
						}
						break;

					default:
						throw new NotImplementedException();
				}
			}

			this.UpdateValue(lerpValue, out this.value);
		}

		private void OnEndOfAnimation()
		{
			if (this.EndOfAnimation != null)
				this.EndOfAnimation(this, new EventArgs());
		}

		protected abstract void UpdateValue(float lerpValue, out float value);

		public static implicit operator float(SingleAnimator a)
		{
			return a.Value;
		}
	}
}
