using System;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState.JobFramework.ClientJobs
{
    /// <summary>
    /// Client half of a ClientProxyJob: a game object made on the server and mirrored to the
    /// clients through the NetworkedJobManager's list. Each client plays it in ClientUpdate; the
    /// client that hosts the server reports the end with a ClientJobFinishedMessage.
    /// </summary>
    [Serializable]
    public abstract class ClientJob : GameObject
    {
        protected readonly NetworkVar<Guy> guy;

        [NonSerialized] private bool started;
        [NonSerialized] private bool finished;

        protected ClientJob(int objectId) : base(objectId) { }

        protected ClientJob(Guy guy)
        {
            this.guy.Set(guy);
        }

        public Guy Guy
        {
            get { return guy; }
        }

        protected long Now
        {
            get { return Game.Instance.Time.GameTime; }
        }

        public void ClientUpdate()
        {
            if (finished)
                return;
            if (!started)
            {
                started = true;
                ClientStart();
            }
            if (!ClientProceed())
                return;
            finished = true;
            if (ClientMain.App.Server != null)
                Dispatcher.Dispatch(new ClientJobFinishedMessage(this));
        }

        protected virtual void ClientStart() { }

        /// <summary>
        /// Returns true once the job is done on this client.
        /// </summary>
        protected virtual bool ClientProceed()
        {
            return true;
        }
    }
}
