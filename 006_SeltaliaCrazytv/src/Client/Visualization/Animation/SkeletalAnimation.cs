/*
 * Plays one skeletal animation at a time on an engine skeleton, timed against game time and sent
 * over the network. States live in a name-keyed dictionary. While rendered they are engine-backed
 * SkeletalAnimationWrap objects, and while simulated they are plain SkeletalAnimationState copies.
 * MakeSimulated and MakeNonSimulated rebuild that dictionary and re-point the active state.
 * SetAnimation may insert a short generated transition and queue the real target in the playNext
 * fields, and AdvanceAnimation switches to that target once the transition ends. Update must be
 * called regularly so elapsed game time advances the active state and finished animations fall
 * back to idle.
 */
namespace Seltalia.Crazytv.Client.Visualization.Animation {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Mogre;
	using Seltalia.Crazytv.GameState;
	using Seltalia.Crazytv.GameSystem.Network;
	using Seltalia.Crazytv.GameSystem.Network.Serializers;
	using Seltalia.Util;
	using Animation = Mogre.Animation;
	using LogSystem = Seltalia.Util.LogSystem;

	[Serializable]
	public class SkeletalAnimation : GameObject, IDisposable {
		public const string IDLE_DEFAULT = "stand_idle";
		public const string TEMPORARY_ANIMATION_PREFIX = "TRANSITION_";
		/// <summary>
		/// Length in seconds of every generated transition. Positions and lengths inside this class
		/// are in seconds, while public methods take and return milliseconds.
		/// </summary>
		private const float TRANSITTIME = 0.15f;
		protected Time gameTimeProvider { get { return Game.Instance.Time; } }

		/// <summary>
		/// userAutoIdle is never changed in this class, so SetAnimation always re-enables autoIdle.
		/// autoIdle is cleared only when a Finalized animation ends, which makes CurrentIdle empty
		/// so no idle starts.
		/// </summary>
		private bool userAutoIdle = true;
		private bool autoIdle = true;
		private string idleAnimation = IDLE_DEFAULT;
		/// <summary>
		/// Seconds before the end of the active animation within which IsIdle already reports true.
		/// </summary>
		private float idleOverflow = 0.35f;
		/// <summary>
		/// Static, so generated transition names (TRANSITION_0, TRANSITION_1, ...) stay distinct
		/// across all instances.
		/// </summary>
		private static int uniqueTempNameCount;

		private Dictionary<string, SkeletalAnimationState> animationStates = new Dictionary<string, SkeletalAnimationState>();
		private SkeletalAnimationState activeState;
		/// <summary>
		/// Game time of the last Update. AdvanceAnimation divides the difference by 1000 to get
		/// seconds.
		/// </summary>
		private long lastUpdate;

		/// <summary>
		/// Target queued behind a running transition: its name, its start position in seconds and
		/// its speed. AdvanceAnimation clears the name once it switches to the target.
		/// </summary>
		private string playNextAnimation;
		private float playNextStart;
		private float playNextSpeed;


		/// <summary>
		/// Engine objects are not serialised. They are null while simulating and are supplied again
		/// through MakeNonSimulated.
		/// </summary>
		[NonSerialized, Network(isNetworked = false)]
		private Skeleton skeleton;
		[NonSerialized, Network(isNetworked = false)]
		private AnimationStateSet animations;
		private bool isSimulating;
		private bool isInitialized;

	    public SkeletalAnimation() {
		}
		
		public SkeletalAnimation(int objectID) : base( objectID ) {
		}

		/// <summary>
		/// Switches to simulated first, so transition animations are removed from the skeleton and
		/// engine wrappers are replaced before the states are disposed.
		/// </summary>
		protected override void Dispose(bool isDisposing) {
			if (isInitialized)
				MakeSimulated();
			if (isDisposing) {
				activeState = null;
				foreach (var oState in animationStates.Values) {
					oState.Dispose();
				}
				animationStates.Clear();
			}
			base.Dispose(isDisposing);
		}

		private string RunningAnimation {
			get { return activeState == null ? null : activeState.AnimationName; }
		}

		/// <summary>
		/// Runs only once, and later calls return at once. With a null skeleton or set, the object
		/// counts as initialised but holds no states, so every SetAnimation returns 0.
		/// </summary>
		public void Initialize(Skeleton skeleton, AnimationStateSet animations, bool simulated) {
			if (isInitialized)
				return;
			isInitialized = true;
			this.skeleton = skeleton;
			this.animations = animations;
			this.isSimulating = simulated;
			this.animationStates = new Dictionary<string, SkeletalAnimationState>();
			this.activeState = null;
			if (skeleton == null || animations == null)
				return;
			if (this.skeleton != null)
				skeleton.BlendMode = SkeletonAnimationBlendMode.ANIMBLEND_AVERAGE;
			// These defaults are static on the engine Animation class, so they apply to every
			// animation created afterwards, including generated transitions.
			Animation.DefaultInterpolationMode = Animation.InterpolationMode.IM_LINEAR;
			Animation.DefaultRotationInterpolationMode = Animation.RotationInterpolationMode.RIM_SPHERICAL;

			var animationStateIterator = animations.GetAnimationStateIterator();
			while (animationStateIterator.MoveNext()) {
				AnimationState oCurrent = animationStateIterator.Current;
				SkeletalAnimationState oState = CreateState(oCurrent);
				// States whose type comes out as TEMP_Transition are disposed instead of being
				// registered.
				if (oState.AnimationType == SkeletalType.TEMP_Transition) {
					oState.Dispose();
					continue;
				}
				animationStates.Add(oCurrent.AnimationName, oState);
			}
			// A simulated object keeps only the state data, so the engine references are dropped
			// here.
			if (isSimulating) {
				this.skeleton = null;
				this.animations = null;
			}
			lastUpdate = 0;
		}

		/// <summary>
		/// Rebuilds every state as a plain copy. Transitions are deleted from the skeleton first,
		/// because they cannot exist without it. ResetActiveState then points activeState at the
		/// new copy, or at the queued target if a transition was playing.
		/// </summary>
		internal void MakeSimulated() {
			if (isSimulating)
				return;
			isSimulating = true;
			var oldAnimationStates = this.animationStates;
			this.animationStates = new Dictionary<string, SkeletalAnimationState>();
			DeleteTransitionsInList(oldAnimationStates);
			foreach (var kvp in oldAnimationStates) {
				var state = CreateState(kvp.Value);
				if (state != null)
					animationStates.Add(kvp.Key, state);
			}
			ResetActiveState();
			this.animations = null;
			this.skeleton = null;
		}

		/// <summary>
		/// An uninitialised object is initialised in rendered mode instead. Otherwise each state is
		/// re-attached to the engine state of the same name, and states the engine set lacks are
		/// dropped.
		/// </summary>
		internal void MakeNonSimulated(Skeleton skeleton, AnimationStateSet animations) {
			if (!isInitialized) {
				Initialize(skeleton, animations, false);
				return;
			}	 
			if (!isSimulating)
				return;
			isSimulating = false;
			this.animations = animations;
			this.skeleton = skeleton;

			var oldAnimationStates = this.animationStates;
			this.animationStates = new Dictionary<string, SkeletalAnimationState>();
			DeleteTransitionsInList(oldAnimationStates);
			foreach (var kvp in oldAnimationStates) {
				if (kvp.Value.AnimationType == SkeletalType.TEMP_Transition) {
					LogSystem.Logging.Error("Transition animation in simulated SkeletalAnimation object, how?");
					continue;
				}
				var state = CreateState(kvp.Value);
				if (state != null)
					animationStates.Add(kvp.Key, state);
			}
			ResetActiveState();
		}

		/// <summary>
		/// Names are collected first because removing entries from a Dictionary while enumerating
		/// it throws.
		/// </summary>
		private void DeleteTransitionsInList(Dictionary<string, SkeletalAnimationState> list) {
			var namesToDelete = new List<string>();
			foreach (var kvp in list) {
				if (kvp.Value.AnimationType == SkeletalType.TEMP_Transition)
					namesToDelete.Add(kvp.Key);
			}
			foreach (var s in namesToDelete) {
				var state = list[s];
				var wrap = state as SkeletalAnimationWrap;
				if (wrap != null)
					DeleteAnimation(wrap);
				list.Remove(s);
			}
		}

		private SkeletalAnimationState CreateState(AnimationState ogreState) {
			if (isSimulating)
				return new SkeletalAnimationState(ogreState);
			return new SkeletalAnimationWrap(ogreState);
		}

		/// <summary>
		/// Returns null when rendered and the engine set has no state of that name. Callers treat
		/// null as "drop this state".
		/// </summary>
		private SkeletalAnimationState CreateState(SkeletalAnimationState skeletalAnimationState) {
			if (isSimulating)
				return new SkeletalAnimationState(skeletalAnimationState);
			if (animations.HasAnimationState(skeletalAnimationState.AnimationName))
				return new SkeletalAnimationWrap(skeletalAnimationState, animations.GetAnimationState(skeletalAnimationState.AnimationName));
			return null;
		}

        internal SkeletalAnimationState GetAnimationData(string name)
        {
            SkeletalAnimationState state;
            if (animationStates.TryGetValue(name, out state))
                return state;
            return null;
        }

		public void SetAnimationType(string name, SkeletalType type) {
			SkeletalAnimationState state;
			if (animationStates.TryGetValue(name, out state))
				state.AnimationType = type;
		}
		
		public string ActiveAnimation() {
			if (activeState == null)
				return null;
			return activeState.AnimationName;
		}

		/// <summary>
		/// Remaining time of the active state in whole milliseconds, clamped at zero. For example,
		/// 0.4 s left gives 400.
		/// </summary>
		public uint GetTimeToEnd() {
			if (activeState == null)
				return 0;
			var seconds = activeState.GetTimeToEnd();
			if (seconds < 0f)
				seconds = 0f;
			return (uint) (seconds * 1000);
		}

		public int SetAnimation(string sName) {
			return SetAnimation(sName, 1, false);
		}
		
		public int SetAnimation(string sName, float fSpeed) {
			return SetAnimation(sName, fSpeed, false);
		}

		/// <summary>
		/// A known state plays at its stored speed. An unknown name falls through with speed 1 and
		/// is rejected by the main overload.
		/// </summary>
		public int SetAnimation(string sName, bool bForce) {
			if (sName == null)
				sName = "";

			SkeletalAnimationState oState;
			if (!animationStates.TryGetValue(sName, out oState))
				return SetAnimation(sName, 1, bForce);
			else
				return SetAnimation(sName, oState.Speed, bForce);
		}

		/// <summary>
		/// Also resets lastUpdate, so the next Update does not add the time that passed before this
		/// jump.
		/// </summary>
		public void SetTimePosition(uint time) {
			if (activeState == null)
				return;
			activeState.TimePosition = time/1000f;
			lastUpdate = gameTimeProvider.GameTime;
		}

		/// <summary>
		/// Returns the target's playing time in milliseconds (length / speed, not counting any
		/// transition), or 0 when the name is empty or unknown. Update runs first so the outgoing
		/// state's position is current when a transition samples it.
		/// </summary>
		public int SetAnimation(string sName, float fSpeed, bool bForce) {
			Update();
			if (userAutoIdle)
				autoIdle = true;

			if (string.IsNullOrEmpty(sName) || !animationStates.ContainsKey(sName))
				return 0;

			float fTime;
			SkeletalAnimationWrap oTransition = null;
			//If we are simulated, we skip transitions since they look so bad and they don't resize bounding boxes
			if (!bForce && !isSimulating)
				oTransition = CreateTransition(RunningAnimation, sName);

			// Without a transition the target starts at position 0 at once. Otherwise the
			// transition plays and the target is queued.
			if (oTransition == null) {
				fTime = ForceAnimation(sName, 0, fSpeed);
			} else {
				fTime = animationStates[sName].Length / fSpeed;
				float fTransitionLength = ForceAnimation(oTransition.AnimationName, 0, fSpeed);
				// A looping target resumes where it stood; otherwise the transition length is
				// used, and the result is scaled by speed. For example, a non-looping target with
				// a 0.15 s transition at speed 2 gives 0.3, and a looping target at 1.2 s at speed
				// 2 gives 2.4.
				playNextStart = GetAnimationResume(sName);
				playNextStart += (playNextStart > 0 ? 0 : fTransitionLength);
				playNextStart *= fSpeed;
				playNextAnimation = sName;
				playNextSpeed = fSpeed;
			}
			_NotifyDirty(true, false);
			return (int)(fTime * 1000); // return milliseconds
		}

		/// <summary>
		/// Acts only when sName is the active animation. It disables and rewinds that state,
		/// deletes it if it was a generated transition, and returns it; otherwise it returns null.
		/// </summary>
		private SkeletalAnimationState _RemoveAnimation(string sName) {
			if (activeState == null || activeState.AnimationName != sName)
				return null;

			SkeletalAnimationState oTake = activeState;
			activeState = null;
			oTake.Enabled = false;
			oTake.TimePosition = 0;
			if (oTake.AnimationType == SkeletalType.TEMP_Transition)
				DeleteAnimation(sName);
			return oTake;
		}

		private void _RemoveAllAnimations() {
			if (activeState == null)
				return;
			_RemoveAnimation(activeState.AnimationName);
		}

		/// <summary>
		/// Afterwards it either jumps straight to the current idle or starts it through
		/// SetAnimation, which may build a transition.
		/// </summary>
		public void RemoveAnimation(string sName, bool bForce) {
			SkeletalAnimationState oTake = _RemoveAnimation(sName);
			if (oTake == null)
				return;
			if (bForce)
				ForceIdle();
			else
				TransitToIdle();
		}

		public void RemoveAllAnimations(bool bForce) {
			if (activeState == null)
				return;
			RemoveAnimation(activeState.AnimationName, bForce);
		}
		
		/// <summary>
		/// Stops whatever is active, then plays sName from fStart at fSpeed and returns its length
		/// in seconds. A failed lookup leaves activeState null, because TryGetValue writes the
		/// default, and returns float.MinValue.
		/// </summary>
		private float ForceAnimation(string sName, float fStart, float fSpeed) {
			_RemoveAllAnimations();

			if (string.IsNullOrEmpty(sName) || !animationStates.TryGetValue(sName, out activeState))
				return float.MinValue;

			activeState.Speed = fSpeed;
			activeState.TimePosition = fStart;
			activeState.Enabled = true;
			return activeState.Length;
		}

		/// <summary>
		/// Only engine-backed wrappers are deleted; plain simulated states stay in the dictionary.
		/// </summary>
		private void DeleteAnimation(string sName) {
			SkeletalAnimationState state;
			if (!animationStates.TryGetValue(sName, out state))
				return;

			var wrapper = state as SkeletalAnimationWrap;
			if (wrapper == null)
				return;
			DeleteAnimation(wrapper);
			animationStates.Remove(sName);
		}

		/// <summary>
		/// Needs the skeleton, so it must run while rendered. The engine animation is removed
		/// before the wrapper's engine state is disposed.
		/// </summary>
		private void DeleteAnimation(SkeletalAnimationWrap wrapper) {
			if (wrapper == null)
				return;
			if (skeleton.HasAnimation(wrapper.AnimationName))
				skeleton.RemoveAnimation(wrapper.AnimationName);
			wrapper.Dispose();
		}

		/// <summary>
		/// Builds a TRANSITTIME-long engine animation that blends from the current pose of
		/// sNameFrom to the entry pose of sNameTo, and registers it as a TEMP_Transition state.
		/// Returns null while simulating (no skeleton), when either name is empty, or when both
		/// names are equal.
		/// </summary>
		private SkeletalAnimationWrap CreateTransition(string sNameFrom, string sNameTo) {
			if (skeleton == null)
				return null;
			if (string.IsNullOrEmpty(sNameFrom))
				return null;
			if (string.IsNullOrEmpty(sNameTo))
				return null;
			if (sNameFrom == sNameTo)
				return null;

			string sName = TEMPORARY_ANIMATION_PREFIX + uniqueTempNameCount++;

			Animation oAnimFrom = skeleton.GetAnimation(sNameFrom);
			Animation oAnimTo = skeleton.GetAnimation(sNameTo);
			Animation oTransition = skeleton.CreateAnimation(sName, TRANSITTIME);

			// For example, with a 0.1 s target the second keyframe sits at 0.1 s. A looping target
			// standing at 0.8 s is sampled at 0.8 s rather than at fTimeTo. Both sample times are
			// then clamped into the animation's length.
			float fTimeTo = System.Math.Min(TRANSITTIME, oAnimTo.Length);
			float fFadeIn = System.Math.Max(GetAnimationResume(sNameTo), fTimeTo);

			float fTimeFrom = animationStates[sNameFrom].TimePosition;
			fTimeFrom = System.Math.Min(fTimeFrom, oAnimFrom.Length);
			fTimeFrom = System.Math.Max(fTimeFrom, 0);

			fFadeIn = System.Math.Min(fFadeIn, oAnimTo.Length);
			fFadeIn = System.Math.Max(fFadeIn, 0);

			TimeIndex tiHintFrom = new TimeIndex(fTimeFrom);
			TimeIndex tiHintTo = new TimeIndex(fFadeIn);

			// Each source node track gets a two-key track: key 0 holds the interpolated source
			// pose, and key fTimeTo holds the interpolated target pose.
			foreach (NodeAnimationTrack oTrackFrom in oAnimFrom.GetNodeTrackIterator()) {
				NodeAnimationTrack oTrackTo = oAnimTo.GetNodeTrack(oTrackFrom.Handle);
				NodeAnimationTrack oTrack = oTransition.CreateNodeTrack(oTrackFrom.Handle);

				oTrack.AssociatedNode = oTrackFrom.AssociatedNode;
				oTrack.UseShortestRotationPath = true;

				var oTfKFFrom = (TransformKeyFrame)oTrack.CreateKeyFrame(0);
				oTrackFrom.GetInterpolatedKeyFrame(tiHintFrom, oTfKFFrom);

				var oTfKFTo = (TransformKeyFrame) oTrack.CreateKeyFrame(fTimeTo);
				oTrackTo.GetInterpolatedKeyFrame(tiHintTo, oTfKFTo);
			}

			var oWrap = new SkeletalAnimationWrap(animations.CreateAnimationState(sName, 0, oTransition.Length));
			oWrap.AnimationType = SkeletalType.TEMP_Transition;
			animationStates.Add(oWrap.AnimationName, oWrap);

			// Only the local wrappers are disposed here. The transition stays in the skeleton
			// under sName until DeleteAnimation removes it.
			oAnimFrom.Dispose();
			oAnimTo.Dispose();
			oTransition.Dispose();
			tiHintFrom.Dispose();
			tiHintTo.Dispose();

			return oWrap;
		}

		/// <summary>
		/// Only looping states keep their position to resume from; anything else restarts at 0.
		/// </summary>
		private float GetAnimationResume(string sName) {
			SkeletalAnimationState oState;
			if (string.IsNullOrEmpty(sName) || !animationStates.TryGetValue(sName, out oState) || !oState.Loop)
				return 0;
			return oState.TimePosition;
		}

		/// <summary>
		/// If the game clock runs backwards, the method returns without touching lastUpdate, so
		/// time is measured from the old value once the clock passes it again. The first call after
		/// Initialize sees lastUpdate 0 and advances by the whole game time.
		/// </summary>
		public void Update() {
			var time = gameTimeProvider.GameTime - lastUpdate;
			if (time < 0)
				return;
			lastUpdate = gameTimeProvider.GameTime;

			if (activeState == null || time == 0)
				return;
			
			AdvanceAnimation((uint)time);
		}

		/// <summary>
		/// When an automatically removed state reaches its end, this either falls back to idle (a
		/// Finalized state disables auto idle instead) or switches to the queued target. Any
		/// leftover time is spent on that target. For example, 0.05 s left and 200 ms passed
		/// carries 150 ms into the target.
		/// </summary>
		private void AdvanceAnimation(uint time) {
			if (activeState == null || time == 0)
				return;
			float fAdvance = time / (float) 1000;
			float fTimePassed = activeState.GetTimeToEnd();
			uint uiTimeOver = 0;
			if (fTimePassed < fAdvance) {
				uiTimeOver = (uint)((fAdvance - fTimePassed) * 1000);
			}
			activeState.AddTime(fAdvance);
			if (activeState.IsAutomaticallyRemoved && activeState.GetTimeToEnd() <= 0) {
				if (string.IsNullOrEmpty(playNextAnimation)) {
					if (activeState.AnimationType == SkeletalType.Finalized)
						autoIdle = false;
					else
						TransitToIdle();
				} else {
					RemoveAnimation(activeState.AnimationName, true);
					ForceAnimation(playNextAnimation, playNextStart, playNextSpeed);
					playNextAnimation = null;
					AdvanceAnimation(uiTimeOver);
				}
			}
		}

		/// <summary>
		/// "idle_default" is an alias for IDLE_DEFAULT. Changing the idle re-enables auto idle but
		/// does not switch the playing animation.
		/// </summary>
		public void SetIdleAnimation(string sIdle) {
			if (sIdle == "idle_default")
				sIdle = IDLE_DEFAULT;
			if (idleAnimation == sIdle)
				return;
			idleAnimation = sIdle;
			autoIdle = true;
		}

		/// <summary>
		/// True when nothing plays or an Idle state plays. Also true when the active animation is
		/// within idleOverflow of its end and nothing non-idle is queued behind it.
		/// </summary>
		public bool IsIdle() {
			if (activeState == null)
				return true;
			if (activeState.AnimationType == SkeletalType.Idle)
				return true;
			if (playNextAnimation == null || animationStates[playNextAnimation].AnimationType == SkeletalType.Idle)
				if (activeState.GetTimeToEnd() <= idleOverflow)
					return true;
			return false;
		}
		
		private void ForceIdle() {
			this.ForceAnimation(CurrentIdle, GetAnimationResume(CurrentIdle), 1f);
		}

		private void TransitToIdle() {
			if (activeState != null && activeState.AnimationName == idleAnimation)
				return;
			_RemoveAllAnimations();
			SetAnimation(CurrentIdle);
		}

		/// <summary>
		/// Empty while auto idle is off. An empty name makes SetAnimation and ForceAnimation leave
		/// nothing playing.
		/// </summary>
		private string CurrentIdle {
			get { return autoIdle ? idleAnimation : ""; }
		}

		/// <summary>
		/// Updates always send the full state: a presence flag, then the name, time position and
		/// speed. NetClass_Deserialize reads them in the same order.
		/// </summary>
		protected override void NetClass_SerializeUpdate(BinaryWriter outStream) {
			NetClass_SerializeComplete(outStream);
		}

		protected override void NetClass_SerializeComplete(BinaryWriter outStream) {
			var oCurrentAnimationState = activeState;
			bool bCurrentAnimationStateExisting = oCurrentAnimationState != null;
			Factory<bool>.Get().SerializeComplete(bCurrentAnimationStateExisting, outStream);
			if (bCurrentAnimationStateExisting) {
				Factory<string>.Get().SerializeComplete(oCurrentAnimationState.AnimationName, outStream);
				Factory<float>.Get().SerializeComplete(oCurrentAnimationState.TimePosition, outStream);
				Factory<float>.Get().SerializeComplete(oCurrentAnimationState.Speed, outStream);
			}
		}

		/// <summary>
		/// Applies the received animation through SetAnimation, which may start a transition, then
		/// sets the position of whatever became active.
		/// </summary>
		protected override void NetClass_Deserialize(BinaryReader inStream) {
			if (Factory<bool>.Get().Deserialize(inStream)) {
				string sName = Factory<string>.Get().Deserialize(inStream);
				float fTimePosition = Factory<float>.Get().Deserialize(inStream);
				float fSpeed = Factory<float>.Get().Deserialize(inStream);
				SetAnimation(sName, fSpeed);
				SetTimePosition((uint) (fTimePosition * 1000f));
			}
		}

		/// <summary>
		/// After a rebuild, activeState still refers to an object from the old dictionary. A
		/// transition no longer exists, so the queued target becomes active instead. Any other
		/// state is looked up by name, and activeState becomes null if that state was dropped.
		/// </summary>
		private void ResetActiveState() {
			if (activeState != null) {
				if (activeState.AnimationType == SkeletalType.TEMP_Transition) {
					activeState = animationStates[playNextAnimation];
					activeState.Enabled = true;
					activeState.Speed = playNextSpeed;
					activeState.TimePosition = playNextStart - activeState.GetTimeToEnd();
				} else
					animationStates.TryGetValue(activeState.AnimationName, out activeState);
			}
		}
	}
}
