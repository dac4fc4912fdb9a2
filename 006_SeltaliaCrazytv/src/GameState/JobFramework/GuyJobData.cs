/*
 * Per-guy record kept by JobManager: the task being worked on, the job sequence built from it, a
 * task queued to follow it and a task put aside by SuspendCurrentTask. The class is marked as not
 * networked and only stores values, while JobManager decides when each field changes.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;
using Seltalia.Crazytv.GameState.JobFramework.Tasks;

namespace Seltalia.Crazytv.GameState.JobFramework
{
    [Serializable]
    [Network(isNetworked = false)]
    public class GuyJobData
    {
        protected Guy guy;
        public Guy Guy
        {
            get { return guy; }
            set { guy = value; }
        }

        protected Task currentTask;
        public Task CurrentTask
        {
            get { return currentTask; }
            set { currentTask = value; }
        }

        protected JobSequence currentJobs;
        public JobSequence CurrentJobs
        {
            get { return currentJobs; }
            set { currentJobs = value; }
        }

        protected Task nextTask;
        public Task NextTask
        {
            get { return nextTask; }
            set { nextTask = value; }
        }

        protected Task suspendedTask;
        public Task SuspendedTask
        {
            get { return suspendedTask; }
            set { suspendedTask = value; }
        }
    }
}
