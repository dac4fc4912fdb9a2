/*
 * Keeps a SkeletalAnimationState and an engine AnimationState in step: each overridden setter
 * writes to both, and Dispose releases the engine state. One constructor copies an existing
 * state's values while attaching a different engine state, which is how simulated copies regain
 * engine backing.
 */
namespace Seltalia.Crazytv.Client.Visualization.Animation {
	using Mogre;
	
    internal class SkeletalAnimationWrap : SkeletalAnimationState {
		private AnimationState ogreState;

		public SkeletalAnimationWrap(SkeletalAnimationState copyState, AnimationState animationState)
			: base() {
			this.ogreState = animationState;
			base.CopyFrom(copyState);
		}

		public SkeletalAnimationWrap(AnimationState animationState): base(animationState) {
			this.ogreState = animationState;
			base.CopyFrom(this);
		}

		public override void Dispose() {
			if (ogreState != null)
				ogreState.Dispose();
			ogreState = null;
			base.Dispose();
		}

		public AnimationState OgreState {
			get { return ogreState; }
		}

		/// <summary>
		/// The engine state gets the offset already multiplied by Speed, while the base call gets
		/// the raw offset.
		/// </summary>
		public override void AddTime(float pTimeOffset) {
			ogreState.AddTime(base.Speed * pTimeOffset);
			base.AddTime(pTimeOffset);
		}

		internal override bool Enabled {
			set { ogreState.Enabled = value; base.Enabled = value; }
		}

		public override float Weight {
			set { ogreState.Weight = value; base.Weight = value; }
		}

		public override float TimePosition {
			set { ogreState.TimePosition = value; base.TimePosition = value; }
		}

		public override bool Loop {
			set { ogreState.Loop = value; base.Loop = value; }
		}

		/// <summary>
		/// Two wraps are equal when their animation names match. The hash uses the engine state
		/// while one is attached.
		/// </summary>
		public override bool Equals(object obj) {
			return (obj is SkeletalAnimationWrap && ((SkeletalAnimationWrap)obj).AnimationName.Equals(AnimationName));
		}

		public override int GetHashCode() {
			if (ogreState == null)
				return base.GetHashCode();
			return ogreState.GetHashCode();
		}
    }
}
