using System;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;

namespace Seltalia.Crazytv.GameState.JobFramework.Tasks
{
    /// <summary>
    /// A way to carry out a task: usable for one task id (or any task when ForTask is null) by a
    /// guy whose status shares a bit with RequiredGuyStatus; builds the guy's job sequence.
    /// </summary>
    [Serializable]
    public abstract class TaskMethod
    {
        private string forTask;
        private GuyStatus requiredGuyStatus;
        private int priority = 1;

        protected TaskMethod() { }

        public string ForTask
        {
            get { return forTask; }
            set { forTask = value; }
        }

        public GuyStatus RequiredGuyStatus
        {
            get { return requiredGuyStatus; }
            set { requiredGuyStatus = value; }
        }

        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        /// <summary>
        /// Returns -1 when not usable, otherwise the priority.
        /// </summary>
        public virtual int IsUseable(Task task, Guy guy)
        {
            if (forTask != null && task.Id != forTask)
                return -1;
            if ((requiredGuyStatus & ((IJobGuy)guy).GuyStatus) == 0)
                return -1;
            return priority;
        }

        public JobSequence Build(Task task, Guy guy)
        {
            return BuildNow(task, guy);
        }

        protected abstract JobSequence BuildNow(Task task, Guy guy);
    }
}
