/*
 * Job that queues a task and succeeds. When it runs inside the guy's current sequence, SetTask
 * stores the task as NextTask, which takes over once that sequence succeeds.
 */
using Seltalia.Crazytv.GameState.JobFramework.Tasks;
using System;

namespace Seltalia.Crazytv.GameState.JobFramework.Jobs
{
    [Serializable]
    class BeginTask : Job
    {
        protected Task nextTask;

        public BeginTask(Guy guy, Task task) : base(guy)
        {
            nextTask = task;
        }

        protected override bool Proceed()
        {
            Guy.ActiveJobManager.SetTask(Guy, nextTask, false);
            Finished(true);
            return true;
        }
    }
}
