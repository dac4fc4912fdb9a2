using System;

namespace Seltalia.Util.Calculation.Animation
{
	/// <summary>
	/// NoiseSingleAnim zufaelliger Wert zwischen minNoise und maxNoise als Wertefolge
	/// </summary>
	public class NoiseSingleAnimator : SingleAnimator
	{
		private float minNoise;
		private float maxNoise;

		public float MinNoise
		{
			get { return this.minNoise; }
			set { this.minNoise = value; }
		}

		public float MaxNoise
		{
			get { return this.maxNoise; }
			set { this.maxNoise = value; }
		}

		/// <summary>
		/// The base constructor has already computed a value while both bounds were still 0.
		/// </summary>
		public NoiseSingleAnimator(float minNoise, float maxNoise, long duration, AnimationRepeatLogic repeatLogic)
			: base(duration, repeatLogic)
		{
			this.minNoise = minNoise;
			this.maxNoise = maxNoise;
		}

		protected override void UpdateValue(float lerpValue, out float value)
		{
			// lerpValue is scaled to 0..65535 for ProjectUInt16, and the result is divided back by
			// 65535. The result is used as the fraction between minNoise and maxNoise.
			float noisePercentage = Random.ProjectUInt16((int)(lerpValue * ushort.MaxValue)) / (float)ushort.MaxValue;

			// Wert zwischen min und max mappen
			float currentNoise = MathHelper.Lerp(this.minNoise, this.maxNoise, noisePercentage);

			//if durch 2teilbar dann *-1
			currentNoise *= (noisePercentage % 2 == 0 ? -1 : 1);

			value = currentNoise;
		}
	}
}
