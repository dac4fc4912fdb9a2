/*
 * Runs jobs one after another as a single job, and also defines MoveTo, which walks the guy's
 * agent to a destination. The sequence is the OnFinish target of every child job. A child's
 * success starts the next child, a failure fails the whole sequence, and running past the last
 * child finishes the sequence with success.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameState.JobFramework.ClientJobs;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState.JobFramework.Jobs
{
	[Serializable]
	public class JobSequence : Job, IOnJobFinish
	{
		public JobSequence(Guy guy) : base(guy)
		{
		}

		public override void Dispose()
		{
			foreach (Job job in jobs)
			{
				job.Dispose();
			}
			base.Dispose();
		}

		public void Append(Job job)
		{
			job.OnFinish = this;
			jobs.Add(job);
			if (currentJob == null)
			{
				// The first appended job becomes current at once.
				StartNext();
			}
		}

		protected Job currentJob;

		public Job CurrentJob
		{
			get { return currentJob; }
		}

		protected int currentJobIdx;
		protected List<Job> jobs = new List<Job>();

		private void StartNext()
		{
			if (currentJobIdx >= jobs.Count)
			{
				// An empty sequence succeeds on its first update.
				Finished(true);
			}
			else
			{
				currentJob = jobs[currentJobIdx++];
			}
		}

		protected override bool Proceed()
		{
			if (CurrentJob == null)
			{
				StartNext();
			}
			if (CurrentJob != null)
			{
				CurrentJob.Update();
			}
			return true;
		}

		#region IOnJobFinish Members

		void IOnJobFinish.On_JobFinished(Job job, bool success)
		{
			if (success)
			{
				StartNext();
			}
			else
			{
				Finished(false);
			}
		}

		#endregion
	}

	[Serializable]
	public class MoveTo : Job
	{
		private PositionAndOrientation destination;
		private bool allowOutOfGrid;
		private bool forceDirection;
		
        public MoveTo(Guy guy, PositionAndOrientation destination, bool allowOutOfGrid, bool forceDirection) : base(guy)
		{
            this.destination = new PositionAndOrientation(destination);
		    this.allowOutOfGrid = allowOutOfGrid;
			this.forceDirection = forceDirection;
		}

		protected override bool Proceed()
		{
		    if(firstRun)
		    {
		        // The path is created only on the first run; later updates just wait for it to
		        // finish.
		        Guy.Agent.CreatePath(destination.Position, allowOutOfGrid);
		    }
            if (Guy.Agent.PathFinished)
            {
				Guy.Agent.HACK_UpdateAgentPosition();
                if(forceDirection)
                {
                    // Yaw is only forced when asked; otherwise the guy keeps the direction it
                    // arrived with.
                    Guy.Location.Yaw = destination.Yaw;
                }
                Guy.Agent.CancelPath();
				// MoveTo only ever finishes with success.
				Finished(true);
            }
            return true;
		}
	}
}
