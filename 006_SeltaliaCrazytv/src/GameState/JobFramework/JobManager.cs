/*
 * Drives guys through tasks, keeping a GuyJobData for each guy keyed by ObjectId. Every frame
 * On_NextFrame turns a guy's current task into a JobSequence through the TaskMethodProvider, then
 * updates every running sequence. When a sequence finishes, the manager is called back as its
 * OnFinish target. It then keeps the task for another try, promotes the queued NextTask or clears
 * a finished task. Room scene points are stored under a room-id prefix and handed to the method
 * provider, and the manager stays registered with the game's NetworkedJobManager until Dispose.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;
using Seltalia.Crazytv.GameState.JobFramework.ClientJobs;
using Seltalia.Crazytv.GameState.JobFramework.SceneData;
using Seltalia.Crazytv.GameState.JobFramework.Tasks;
using Seltalia.Crazytv.GameState.JobFramework.Tasks.Methods;
using Seltalia.Util;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.Threading;
using Seltalia.Util.LogSystem;
using Seltalia.Crazytv.GameState.LocalUpdater;

namespace Seltalia.Crazytv.GameState.JobFramework
{
    [Serializable]
    public class JobManager : IOnJobFinish, IDisposable
    {
        protected Dictionary<int, GuyJobData> guys = new Dictionary<int, GuyJobData>();

        protected TaskMethodProvider methods;
        
        protected Dictionary<String, ScenePoint> scenePoints = new Dictionary<String, ScenePoint>();
        public Dictionary<String, ScenePoint> ScenePoints
        {
            get { return scenePoints; }
        }

        private TaskMethodProvider Methods
        {
            get { return methods; }
        }

        public JobManager(bool isRoom, bool isFixed)
        {
            methods = new TaskMethodProvider(isRoom, isFixed);
            // Registered with NetworkedJobManager here and unregistered in Dispose.
            Game.Instance.NetworkedJobManager.RegisterJobManager(this);
            // Schedules On_NextFrame with the Updater; Dispose removes that call.
            OnInitObjectServer(false);
        }

        public void Dispose()
        {
            if(Game.Instance != null && Game.Instance.NetworkedJobManager != null)
            {
                Game.Instance.NetworkedJobManager.UnregisterJobManager(this);
            }
            Updater.RemoveCall(this, On_NextFrame);
            // The records are copied and the map cleared, so the dictionary is already empty while
            // their sequences are disposed.
            List<GuyJobData> guyJobs = new List<GuyJobData>(guys.Values);
            guys.Clear();
            for(int i = guyJobs.Count - 1; i >= 0; i--)
            {
                var jobSeqence = guyJobs[i].CurrentJobs;
                if(jobSeqence != null)
                {
                    jobSeqence.Dispose();
                }
            }
        }

        public void OnInitObjectServer(bool isSaveGame)
        {
            Updater.AddNextFrame(this, On_NextFrame);
        }

        public void InitScenePoints(Room room)
        {
            // The room id becomes a key prefix, so room id "R1" and point "desk" give "R1_desk";
            // Dictionary.Add throws if the same room is added twice.
            string roomPrefix = room.Id + "_";
            foreach (KeyValuePair<string, ScenePoint> sn in room.ScenePoints)
            {
                ScenePoints.Add(roomPrefix + sn.Key, sn.Value);
            }
            Methods.AddScenePoints(room.ScenePoints, roomPrefix);

            if (room.IsPublic())  // not for ResearchRooms!
            {
                Methods.ReprioritizeMethods();
            }
        }

        public void RemoveScenePoints(Room room)
        {
            string roomPrefix = room.Id + "_";
            foreach (KeyValuePair<string, ScenePoint> sn in room.ScenePoints)
            {
                // Keys that are missing from the map are ignored by Remove.
                scenePoints.Remove(roomPrefix + sn.Key);
            }
            Methods.RemoveScenePoints(room.ScenePoints, roomPrefix);
        }

        public void AddGuy(Guy guy)
        {
            // Adding the same guy twice is ignored, and its existing record is kept.
            if(guys.ContainsKey(guy.ObjectId))
            {
                return;
            }
            if (guy.AttachedTo != null)
            {
                // Any scene point still held is freed, so the guy starts here without an
                // attachment.
                guy.AttachedTo.Occupier = null;
                guy.AttachedTo = null;
            }
            GuyJobData guyData = new GuyJobData();
            guyData.Guy = guy;
            guys.Add(guy.ObjectId, guyData);
        }

        public void RemoveGuy(Guy guy)
        {
            // ResetCurrentTask goes through GetGuyData, so a guy not yet in the map is added with
            // a warning and then dropped again by the Remove below.
            ResetCurrentTask(guy);
            if (guy.AttachedTo != null)
            {
                guy.AttachedTo.Occupier = null;
                guy.AttachedTo = null;
            }
            guys.Remove(guy.ObjectId);
        }

        public GuyJobData GetGuyData(Guy guy)
        {
            GuyJobData data;
            var success = guys.TryGetValue(guy.ObjectId, out data);
            if (!success)
            {
                // Missing guys are added on the fly, so this method always returns a record.
                AddGuy(guy);
                guys.TryGetValue(guy.ObjectId, out data);
                Logging.Warn("New GUY added to Jobmanager by SetTask. You have to add the guy with AddGuy first!!");
            }
            return data;
        }

        public void SuspendCurrentTask(Guy guy)
        {
            GuyJobData jobData = GetGuyData(guy);
            // The running sequence is disposed and the current task cleared, so On_NextFrame skips
            // this guy until a task is set or resumed.
            jobData.SuspendedTask = jobData.CurrentTask;
            jobData.CurrentTask = null;
            if (jobData.CurrentJobs != null)
            {
                jobData.CurrentJobs.Dispose();
            }
            jobData.CurrentJobs = null;
        }

        public void ResumeSuspendedTask(Guy guy)
        {
            GuyJobData jobData = GetGuyData(guy);
            if (jobData.CurrentJobs != null)
            {
                jobData.CurrentJobs.Dispose();
            }
            // The task moves back to current and the suspended slot is emptied.
            jobData.CurrentTask = jobData.SuspendedTask;
            jobData.SuspendedTask = null;
        }

        public void ResetCurrentTask(Guy guy)
        {
            GuyJobData jobData = GetGuyData(guy);
            if(jobData == null || jobData.CurrentJobs == null)
            {
                return;
            }
            if (jobData.CurrentJobs != null)
            {
                jobData.CurrentJobs.Dispose();
            }
            // Only the jobs are cleared and the task stays, so On_NextFrame builds a new sequence
            // for it on the next frame.
            jobData.CurrentJobs = null;
            Game.Instance.NetworkedJobManager.RemoveJobsOfGuy(guy);
        }

        public void SetTask(Guy guy, Task task, bool modifyTime = false)
        {
            GuyJobData jobData = GetGuyData(guy);
            // modifyTime forces the switch now and disposes the running sequence, and an idle guy
            // also switches at once. Otherwise the task waits in NextTask, replacing any task
            // already queued, until the current sequence succeeds.
            if (modifyTime || jobData.CurrentJobs == null)
            {
                jobData.CurrentTask = task;
                if (jobData.CurrentJobs != null)
                {
                    jobData.CurrentJobs.Dispose();
                }
                jobData.CurrentJobs = null;
            }
            else
            {
                jobData.NextTask = task;
            }
        }

        public Task GetTask(Guy guy)
        {
            GuyJobData jobData;
            // Unlike GetGuyData, this does not add an unknown guy; it returns null.
            if(!guys.TryGetValue(guy.ObjectId, out jobData))
            {
                return null;
            }
            return jobData.CurrentTask;
        }

        public void On_NextFrame()
        {
            // A copy is iterated because RemoveGuy changes the dictionary inside the loop.
            List<GuyJobData> guysList = new List<GuyJobData>(guys.Values);
            for (int i = guysList.Count - 1; i >= 0; i--)
            {
                GuyJobData jobData = guysList[i];

                // We might teleported to another floor
                if(jobData.Guy.ActiveJobManager != this)
                {
                    // A guy whose ActiveJobManager is now another manager leaves this one.
                    RemoveGuy(jobData.Guy);
                    continue;
                }
                // No Task - no Job
                if (jobData.CurrentTask == null)
                {
                    continue;
                }

                // Task but no jobs yet to do
                if (jobData.CurrentTask != null && jobData.CurrentJobs == null)
                {
                    // If no method matches or Build returns null, the guy keeps its task without
                    // jobs and the lookup is tried again next frame.
                    TaskMethod taskMethod = Methods.GetMethod(jobData.CurrentTask, jobData.Guy);
                    if (taskMethod != null)
                    {
                        JobSequence newJobSeqence = taskMethod.Build(jobData.CurrentTask, jobData.Guy);
                        if (newJobSeqence != null)
                        {
                            jobData.CurrentJobs = newJobSeqence;
                            // This makes the sequence report its finish to On_JobFinished below.
                            jobData.CurrentJobs.OnFinish = this;
                        }
                    }
                }
            }

            // Just update all jobs from guy after they have been added to the jobs
            for (int i = guysList.Count - 1; i >= 0; i--)
            {
                GuyJobData jobData = guysList[i];
                // Sequences built above are updated in the same frame; guys removed above had
                // their jobs cleared by ResetCurrentTask and are skipped.
                if (jobData.CurrentJobs != null)
                {
                    jobData.CurrentJobs.Update();
                }
            }
        }

        public void Production_OnQuitWork(Worker worker)
        {
            JobManager jobManager = worker.ActiveJobManager;
            if (jobManager == null)
            {
                return;
            }
            if (jobManager == this)
            {
                // A worker in this manager is forced into QuitWork, while a worker in another
                // manager is forced into Idle there.
                jobManager.SetTask(worker, new QuitWork(), true);
            }
            else if(jobManager != null)
            {
                jobManager.SetTask(worker, new Idle(), true);
            }
        }

        void IOnJobFinish.On_JobFinished(Job job, bool success)
        {
            GuyJobData guyData;
            guys.TryGetValue(job.Guy.ObjectId, out guyData);
            // Finishes from a sequence that is no longer the guy's current one, or from a guy no
            // longer here, are ignored.
            if(guyData == null || job != guyData.CurrentJobs)
	            return;

	        if (guyData.CurrentJobs != null)
	        {
                guyData.CurrentJobs.Dispose();
	        }
            guyData.CurrentJobs = null;

            // On failure the task is kept and NextTask stays queued, so a new sequence for the
            // same task is built next frame.
            if(!success) 
                return;
            // On success a queued task takes over; otherwise a non-looped task ends and a looped
            // one is rebuilt next frame.
            if (guyData.NextTask != null)
            {
                guyData.CurrentTask = guyData.NextTask;
                guyData.NextTask = null;
            }
            else if (guyData.CurrentTask != null && !guyData.CurrentTask.Looped)
            {
                guyData.CurrentTask = null;
            }
        }
    }
}
