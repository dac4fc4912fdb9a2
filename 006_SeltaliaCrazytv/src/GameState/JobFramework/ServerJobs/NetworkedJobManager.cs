using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameState.JobFramework.ClientJobs;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState.JobFramework.ServerJobs
{
    /// <summary>
    /// Held by the game: knows the job managers on the server and the client jobs that are
    /// running. The list of client jobs is networked, so each client plays them in Update.
    /// </summary>
    [Serializable]
    public class NetworkedJobManager : NetworkedClass
    {
        protected readonly NetworkList<ClientJob> clientJobs;

        private List<JobManager> jobManagers = new List<JobManager>();

        public NetworkedJobManager() { }

        public void RegisterJobManager(JobManager jobManager)
        {
            if (!jobManagers.Contains(jobManager))
                jobManagers.Add(jobManager);
        }

        public void UnregisterJobManager(JobManager jobManager)
        {
            jobManagers.Remove(jobManager);
        }

        public void AddClientJob(ClientJob job)
        {
            clientJobs.Add(job);
        }

        /// <summary>
        /// Removes the client job and disposes it, which removes it from the clients too.
        /// </summary>
        public void RemoveClientJob(ClientJob job)
        {
            if (job == null)
                return;
            if (clientJobs.Remove(job))
                job.Dispose();
        }

        public void RemoveJobsOfGuy(Guy guy)
        {
            foreach (ClientJob job in clientJobs.ToArray())
            {
                if (job.Guy != null && job.Guy.ObjectId == guy.ObjectId)
                    RemoveClientJob(job);
            }
        }

        /// <summary>
        /// Client side: plays the client jobs.
        /// </summary>
        public void Update()
        {
            foreach (ClientJob job in clientJobs.ToArray())
            {
                if (job != null)
                    job.ClientUpdate();
            }
        }
    }
}
