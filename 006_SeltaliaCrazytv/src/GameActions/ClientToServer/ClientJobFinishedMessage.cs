/*
 * Reports to the server that a client-run job has finished. If the job's guy is currently running
 * a ClientProxyJob, Handle tells that job. It then removes the job from the networked job manager.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.JobFramework;
using Seltalia.Crazytv.GameState.JobFramework.ClientJobs;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [GameSystem.Network.Network(isNetworked = false)]
    [Serializable]
    public class ClientJobFinishedMessage : Message
    {
        public const byte ID = 10;
        protected ClientJob job;

        public override byte MessageType
        {
            get { return ClientJobFinishedMessage.ID; }
        }


        public ClientJobFinishedMessage()
        {
        }

        public ClientJobFinishedMessage(ClientJob job)
        {
            this.job = job;
        }

        public override void Handle(Game gameState, Player player)
        {
            // A null job returns before anything is touched, so nothing is removed.
            if (job == null)
            {
                return;
            }

            // Each link in the chain from guy to current job is null-checked, and the job's type
            // is tested before the cast.
            if (job.Guy != null && job.Guy.ActiveJobManager != null)
            {
                GuyJobData data = job.Guy.ActiveJobManager.GetGuyData(job.Guy);
                if (data != null && data.CurrentJobs != null &&
                    data.CurrentJobs.CurrentJob is ClientProxyJob)
                {
                    ((ClientProxyJob) job.Guy.ActiveJobManager.GetGuyData(job.Guy).CurrentJobs.CurrentJob).
                        OnFinishMessageReceived();
                }
            }
            // Removal happens whenever the job is non-null, whether or not a proxy job was told.
            Game.Instance.NetworkedJobManager.RemoveClientJob(job);
        }
    }
}
