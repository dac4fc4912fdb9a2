/*
 * Decides whether a guy may idle at one named scene point, and builds the jobs for it. IsUseable
 * returns -1 to reject, otherwise the base priority. It rejects when the point is unknown or
 * occupied, or when the point's worker-job restrictions exclude the guy. BuildNow either changes
 * the guy's state at a StateChange point or walks it to the point and plays a scene there.
 */
using Seltalia.Crazytv.GameState.JobFramework.Jobs;
using Seltalia.Crazytv.GameState.JobFramework.SceneData;
using Seltalia.Crazytv.GameState.Objects;
using System;

namespace Seltalia.Crazytv.GameState.JobFramework.Tasks.Methods
{
	[Serializable]
	public class IdleSceneMethod : TaskMethod
	{
		private string scenePointName;

		public string ScenePointName
		{
			get { return scenePointName; }
			private set { scenePointName = value; }
		}

		/// <summary>
		/// This constructor leaves ScenePointName unset, so IsUseable rejects every guy that passes
		/// the base check.
		/// </summary>
		public IdleSceneMethod()
			: base()
		{
			base.ForTask = Idle.ID;
		}
		public IdleSceneMethod(string scenePointName)
			: this()
		{
			base.RequiredGuyStatus = GuyStatus.Standing;
			this.ScenePointName = scenePointName;
		}

		public override int IsUseable(Task task, Guy guy)
		{
			int priority = base.IsUseable(task, guy);
			if (priority == -1)
				return priority;
			JobManager jm = guy.ActiveJobManager;
			if (string.IsNullOrEmpty(ScenePointName))
				return -1;
			ScenePoint sp;
			if (!jm.ScenePoints.TryGetValue(ScenePointName, out sp))
				return -1;
			if (sp.Occupier != null)
				return -1;
			// An empty restriction list allows everyone. Otherwise a guy without a work room is
			// rejected, and the other branches cast the guy to Worker.
			if (sp.Data.AllowedWorkerJobs.Count > 0)
			{
				if (guy.WorkRoom == null)
					return -1;
				else if (guy.WorkRoom is ProductionRoom)
				{
					ProductionStep step = ((ProductionRoom)guy.WorkRoom).Production;
					if (step == null || !sp.Data.AllowedWorkerJobs.Contains(step.GetGenderRoleOf((Worker)guy).Job))
						return -1;
				}
				else if (guy.WorkRoom is CubefarmRoom)
				{
					//this is a learner
					if (((Worker)guy).GenderRole.Job == JobType.Unemployed)
					{
						// In a cubefarm, an unemployed worker counts as Learning. For example, a
						// point restricted to [Learning] accepts it.
						if (!sp.Data.AllowedWorkerJobs.Contains(JobType.Learning))
							return -1;
					}
					else if (!sp.Data.AllowedWorkerJobs.Contains(((Worker)guy).GenderRole.Job))
						return -1;
				}
				else if (!sp.Data.AllowedWorkerJobs.Contains(((Worker)guy).GenderRole.Job))
					return -1;
			}
			return priority;
		}

		protected override JobSequence BuildNow(Task task, Guy guy)
		{
			IJobGuy ijg = guy;
			ScenePoint sp;
			JobSequence js = new JobSequence(guy);
			if (guy.ActiveJobManager.ScenePoints.TryGetValue(this.ScenePointName, out sp))
			{
				// At a StateChange point the sequence stays empty when the guy already has the
				// point's destination status. Otherwise the guy attaches, walks to the point and
				// changes state.
				if (sp.Data.Type == ScenePointData.ScenePointType.StateChange)
				{
					if (ijg.GuyStatus != sp.Data.DestinationStatus)
					{
						js.Append(new AttachTo(guy, sp));
						js.Append(new MoveTo(guy, sp.Location, true, true));
						js.Append(new ChangeState(guy, sp));
					}
				}
				else
				{
					js.Append(new AttachTo(guy, sp));
					js.Append(new MoveTo(guy, sp.Location, true, true));
					Job playSceneTask = new PlayScene(guy, sp);
					js.Append(playSceneTask);
					js.Append(new Jobs.Detach(guy));
				}
				
			}
			else
			{
				// If the point has vanished since IsUseable, the guy idles for 1000 instead.
				js.Append(new StillIdle(guy, 1000));
			}
			return js;
		}
	}
}
