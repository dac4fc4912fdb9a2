using System;

namespace Seltalia.Crazytv.GameState.JobFramework.Jobs
{
    /// <summary>
    /// One step a guy performs on the server; Update runs Proceed each frame until the job calls
    /// Finished, which reports to OnFinish once.
    /// </summary>
    [Serializable]
    public abstract class Job : IDisposable
    {
        private Guy guy;
        private IOnJobFinish onFinish;
        protected bool firstRun = true;
        private bool isFinished;
        private bool isDisposed;

        protected Job(Guy guy)
        {
            this.guy = guy;
        }

        public Guy Guy
        {
            get { return guy; }
        }

        public IOnJobFinish OnFinish
        {
            get { return onFinish; }
            set { onFinish = value; }
        }

        public bool IsFinished
        {
            get { return isFinished; }
        }

        public void Update()
        {
            if (isFinished)
                return;
            // A job disposed while still current (e.g. by JobManager.ResumeSuspendedTask) fails,
            // so its owner drops it and rebuilds jobs for the current task.
            if (isDisposed)
            {
                Finished(false);
                return;
            }
            Proceed();
            firstRun = false;
        }

        /// <summary>
        /// Does this frame's work; returns true when the frame was handled.
        /// </summary>
        protected abstract bool Proceed();

        protected virtual void Finished(bool success)
        {
            if (isFinished)
                return;
            isFinished = true;
            if (onFinish != null)
                onFinish.On_JobFinished(this, success);
        }

        public virtual void Dispose()
        {
            isDisposed = true;
        }
    }
}
