/*
 * Job that moves the guy into another room's job manager and gives it a first task there.
 */
using Seltalia.Crazytv.GameState.JobFramework.Tasks;
using System;

namespace Seltalia.Crazytv.GameState.JobFramework.Jobs
{
    [Serializable]
    class ChangeRoom : Job
    {
        protected Room newRoom;
        protected Task firstTask;

        public ChangeRoom(Guy guy, Room newRoom, Task firstTask) : base(guy)
        {
            this.newRoom = newRoom;
            this.firstTask = firstTask;
        }

        protected override bool Proceed()
        {
            JobManager oldJobManager = null;
            // The old manager must be read before WorkRoom changes, because afterwards
            // ActiveJobManager resolves to the new room's manager.
            oldJobManager = Guy.ActiveJobManager;
            Guy.WorkRoom = newRoom;
            Guy.ActiveJobManager.AddGuy(Guy);
            Guy.ActiveJobManager.SetTask(Guy, firstTask, true);
            // The guy is removed from the old manager last, after the new one already holds it and
            // its task.
            oldJobManager.RemoveGuy(Guy);
            Finished(true);
            return true;
        }
    }
}
