using System;

namespace Seltalia.Crazytv.GameState.JobFramework.Jobs
{
    [Serializable]
    class ResumeSuspendedTask : Job
    {
        public ResumeSuspendedTask(Guy guy) : base(guy) { }

        /// <summary>
        /// The suspended task is queued as the next task, so it becomes current when this
        /// job's sequence ends with success.
        /// </summary>
        protected override bool Proceed()
        {
            GuyJobData data = Guy.ActiveJobManager.GetGuyData(Guy);
            if (data.SuspendedTask != null)
            {
                data.NextTask = data.SuspendedTask;
                data.SuspendedTask = null;
            }
            Finished(true);
            return true;
        }
    }
}
