/*
 * Jobs that put a guy onto a scene point and play its animations, plus small jobs that switch work
 * on or off and idle in place. PlayScene picks its animation name when it is built, moves the guy
 * to the point's location plus its final offset on the first server run, and spawns the
 * animation's world objects; those objects are disposed when the job finishes, reaches its last
 * server run or is disposed. ChangeState and StandUp form a pair: ChangeState plays the point's
 * animation with "in" appended and sets the guy's status, and StandUp plays it with "out" appended
 * and resets the status to Standing.
 */
using System;
using System.Diagnostics;
using Seltalia.Crazytv.GameState.JobFramework.ClientJobs;
using Seltalia.Crazytv.GameState.JobFramework.SceneData;
using Seltalia.Crazytv.GameState.Objects;

namespace Seltalia.Crazytv.GameState.JobFramework.Jobs
{
	[Serializable]
	public class PlayScene : ClientProxyJob
	{
		private ScenePoint sceneToPlay;
		private string animationName;

		public ScenePoint SceneToPlay
		{
			get { return sceneToPlay; }
		}

		public string AnimationName
		{
			get { return animationName; }
		}

		/// <summary>
		/// Objects spawned by ServerFirstRun for the current animation; they exist only while the
		/// job runs, and CleanupTemporaryObjects disposes them.
		/// </summary>
		protected System.Collections.Generic.List<AnimatedWorldObject> temporaryObjects = new System.Collections.Generic.List<AnimatedWorldObject>();

		public System.Collections.Generic.List<AnimatedWorldObject> TemporaryObjects
		{
			get { return temporaryObjects; }
		}

		public PlayScene(Guy guy, ScenePoint sceneToPlay)
			: this(guy, sceneToPlay, null) { }

		/// <summary>
		/// The animation name is resolved once, here. An explicit name wins; otherwise the point's
		/// fixed Animation is used; otherwise one entry of PossibleAnimations is picked at random.
		/// For example, a null name, an empty Animation and possible animations ["a", "b"] give
		/// either "a" or "b".
		/// </summary>
		public PlayScene(Guy guy, ScenePoint sceneToPlay, string sceneAnimationName)
			: base(guy)
		{
			this.sceneToPlay = sceneToPlay;
			this.animationName = sceneAnimationName;
			if (string.IsNullOrEmpty(sceneAnimationName))
			{
				if (string.IsNullOrEmpty(sceneToPlay.Data.Animation))
				{
					// This branch needs a non-empty PossibleAnimations list, because the index is
					// drawn from its count.
					int id = Util.Random.Next(0, sceneToPlay.Data.PossibleAnimations.Count);
					this.animationName = sceneToPlay.Data.PossibleAnimations[id];
				}
				else
				{
					this.animationName = sceneToPlay.Data.Animation;
				}
			}
		}

		public override void Dispose()
		{
			CleanupTemporaryObjects();
			base.Dispose();
		}

		/// <summary>
		/// Clearing after disposal makes repeated calls do nothing. Dispose, Finished and
		/// ServerLastRun can each reach this method for the same job.
		/// </summary>
		private void CleanupTemporaryObjects()
		{
			foreach (AnimatedWorldObject worldObject in temporaryObjects)
			{
				worldObject.Dispose();
			}
			temporaryObjects.Clear();
		}

		protected override void Finished(bool success)
		{
			CleanupTemporaryObjects();
			base.Finished(success);
		}

		protected override void ServerFirstRun()
		{
			// The guy is placed at the point's location plus its absolute final offset, and the
			// spawned objects share that spot.
			GameSystem.Types.PositionAndOrientation roomLocation = sceneToPlay.Location + sceneToPlay.OffsetOnFinalAbs;
			SceneAnimation currentAnimation = null;
			// GetAnimation creates and caches a default entry for unknown names, so
			// currentAnimation stays null only when no name was resolved.
			if (!string.IsNullOrEmpty(animationName))
			{
				currentAnimation = SceneDataLoader.GetAnimation(animationName);
			}
			Guy.Location = roomLocation;
			if (currentAnimation != null && currentAnimation.AnimatedObjects != null)
			{
				AnimatedWorldObject awo;
				foreach (Tuple<string, string> objectsToAttach in currentAnimation.AnimatedObjects)
				{
					// Each pair of strings becomes one visible object at the guy's location. It is
					// tracked in temporaryObjects so that cleanup removes it.
					awo = new AnimatedWorldObject(objectsToAttach.Item1, objectsToAttach.Item2);
					temporaryObjects.Add(awo);
					awo.Visible = true;
					awo.Location = roomLocation;
				}
			}

		    base.ServerFirstRun();
		}

		protected override void ServerLastRun()
		{
			CleanupTemporaryObjects();

			base.ServerLastRun();
		}

		protected override ClientJob CreateClientJob()
		{
			return new ClientPlayScene(this);
		}
	}

	[Serializable]
	public class StandUp : Animation
	{
		/// <summary>
		/// With no attached point, this constructor sets no animation name. Otherwise it plays the
		/// point's animation with "out" appended, so "chair" becomes "chairout".
		/// </summary>
		public StandUp(Guy guy)
			: base(guy)
		{
			if (guy.AttachedTo != null)
			{
				AddAnimatables(guy.AttachedTo.AnimatedObjects);
				this.animationName = guy.AttachedTo.Data.Animation + "out";
			}
		}

		protected override void ServerFirstRun()
		{
			((IJobGuy)Guy).GuyStatus = GuyStatus.Standing;
			// The move back to the point's plain location happens only when the point has a
			// non-zero offset. It undoes the offset that ChangeState.ServerLastRun applied.
			if (Guy.AttachedTo != null)
				if (Guy.AttachedTo.OffsetOnFinalAbs.Position != Mogre.Vector3.ZERO)
				{
					Guy.Location = Guy.AttachedTo.Location;
				}
		}

		protected override ClientJob CreateClientJob()
		{
			return new ClientStandUp(this);
		}
	}

	[Serializable]
	public class ChangeState : Animation
	{
		private ScenePoint scenePoint;

		public ScenePoint ScenePoint
		{
			get { return scenePoint; }
		}
		/// <summary>
		/// The name gets "in" appended, so a point animation "chair" plays "chairin" together with
		/// the point's animated objects.
		/// </summary>
		public ChangeState(Guy guy, ScenePoint scenePoint)
			: base(guy, scenePoint.Data.Animation + "in", scenePoint.AnimatedObjects)
		{
			this.scenePoint = scenePoint;
		}

		protected override void ServerFirstRun()
		{
			Guy.Location = scenePoint.Location;
			((IJobGuy)Guy).GuyStatus = scenePoint.Data.DestinationStatus;
		}

		/// <summary>
		/// At the end the guy sits at the point's location plus its final offset. StandUp later
		/// moves it back to the plain location.
		/// </summary>
		protected override void ServerLastRun()
		{
			Guy.Location = scenePoint.Location + scenePoint.OffsetOnFinalAbs;
		}

		protected override ClientJob CreateClientJob()
		{
			return new ClientChangeState(this);
		}
	}

	[Serializable]
	class StartWork : Job
	{
		protected bool ignoreError;
		public StartWork(Guy guy, bool ignoreError)
			: base(guy)
		{
			this.ignoreError = ignoreError;
		}

		/// <summary>
		/// Work starts only for a visible Worker with a work room. A production room is told to
		/// start work. A cubefarm marks the worker as arrived, but only when its process belongs to
		/// this guy. Every path returns true.
		/// </summary>
		protected override bool Proceed()
		{
			if (Guy.WorkRoom != null && Guy is Worker)
			{
				if (Guy.Visible && Guy.WorkRoom is ProductionRoom)
				{
					((ProductionRoom)Guy.WorkRoom).StartWork((Worker)Guy);
				}
				else if (Guy.Visible && Guy.WorkRoom is CubefarmRoom && ((CubefarmRoom)Guy.WorkRoom).Process != null && ((CubefarmRoom)Guy.WorkRoom).Process.Worker == Guy)
				{
					((CubefarmRoom)Guy.WorkRoom).Process.IsWorkerArrived = true;
				}
				else
				{
					// When no case applies, the job finishes with ignoreError as its result, so a
					// true flag turns "nothing to do" into success.
					Finished(ignoreError);
					return true;
				}
				Finished(true);
			}
			else
				Finished(ignoreError);
			return true;
		}
	}

	[Serializable]
	class SuspendWork : Job
	{
		bool ignoreError;
		public SuspendWork(Guy guy, bool ignoreError)
			: base(guy)
		{
			this.ignoreError = ignoreError;
		}

		/// <summary>
		/// This mirrors StartWork without the visibility check: a production room suspends work,
		/// and a cubefarm whose process belongs to this guy clears the arrived flag.
		/// </summary>
		protected override bool Proceed()
		{
			if (Guy.WorkRoom != null && Guy is Worker)
			{
				if (Guy.WorkRoom is ProductionRoom)
				{
					((ProductionRoom)Guy.WorkRoom).SuspendWork((Worker)Guy);
				}
				else if (Guy.WorkRoom is CubefarmRoom && ((CubefarmRoom)Guy.WorkRoom).Process != null && ((CubefarmRoom)Guy.WorkRoom).Process.Worker == Guy)
				{
					((CubefarmRoom)Guy.WorkRoom).Process.IsWorkerArrived = false;
				}
				else
				{
					Finished(ignoreError);
					return true;
				}
				Finished(true);
			}
			else
				Finished(ignoreError);
			return true;
		}
	}


	[Serializable]
	public class StillIdle : Animation
	{
		private long endTime;

		public long EndTime
		{
			get { return endTime; }
		}

		public StillIdle(Guy guy, long time)
			: base(guy)
		{
			// The end is an absolute game time. For example, a game time of 5000 and a time of
			// 1000 give an endTime of 6000.
			endTime = (long)Game.Instance.Time.GameTime + time;
			animationName = "stand_idle";
		}

		protected override ClientJob CreateClientJob()
		{
			return new ClientStillIdle(this);
		}
	}
}
