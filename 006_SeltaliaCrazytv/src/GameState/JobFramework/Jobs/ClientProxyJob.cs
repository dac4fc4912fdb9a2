using System;
using Seltalia.Crazytv.GameState.JobFramework.ClientJobs;

namespace Seltalia.Crazytv.GameState.JobFramework.Jobs
{
    /// <summary>
    /// Server half of a job that is played on the clients: the first run creates the ClientJob
    /// and hands it to the NetworkedJobManager, and the job finishes once a client reports the
    /// client job done (ClientJobFinishedMessage).
    /// </summary>
    [Serializable]
    public abstract class ClientProxyJob : Job
    {
        private ClientJob clientJob;
        private bool finishMessageReceived;

        protected ClientProxyJob(Guy guy) : base(guy) { }

        public ClientJob ClientJob
        {
            get { return clientJob; }
        }

        protected abstract ClientJob CreateClientJob();

        protected virtual void ServerFirstRun() { }

        protected virtual void ServerLastRun() { }

        public void OnFinishMessageReceived()
        {
            finishMessageReceived = true;
        }

        protected override bool Proceed()
        {
            if (firstRun)
            {
                ServerFirstRun();
                clientJob = CreateClientJob();
                Game.Instance.NetworkedJobManager.AddClientJob(clientJob);
            }
            if (finishMessageReceived)
            {
                ServerLastRun();
                RemoveClientJob();
                Finished(true);
            }
            return true;
        }

        private void RemoveClientJob()
        {
            if (clientJob != null && Game.Instance != null && Game.Instance.NetworkedJobManager != null)
                Game.Instance.NetworkedJobManager.RemoveClientJob(clientJob);
            clientJob = null;
        }

        public override void Dispose()
        {
            RemoveClientJob();
            base.Dispose();
        }
    }
}
