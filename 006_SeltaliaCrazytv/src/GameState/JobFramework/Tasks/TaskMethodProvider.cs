using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameState.JobFramework.Tasks.Methods;using Seltalia.Crazytv.GameState.JobFramework.SceneData;

namespace Seltalia.Crazytv.GameState.JobFramework.Tasks
{
    /// <summary>
    /// Provides task methods. Provides building methods according to task and guy.
    /// </summary>
    [Serializable]
    public class TaskMethodProvider
    {
        /// <summary>
        /// All methods to complete tasks.
        /// </summary>
        private List<TaskMethod> methods = new List<TaskMethod>();

        /// <summary>
        /// Constructor, which adds basic methods for all tasks.
        /// </summary>
        /// <param name="isRoom">If this method provider is used for a room.</param>
        /// <param name="isFixed">If this method provider is used for a collector station.</param>
        public TaskMethodProvider(bool isRoom, bool isFixed)
        {
            // Order of registration decides order in the weighted draw of GetMethod, not the odds.
            methods.Add(new MoveMethod());
            // On a fixed station, AllStandUp is bound to LeaveStation only.
            if (isFixed)
            {
                methods.Add(new AllStandUp(LeaveStation.ID));
            }
            else
            {
                methods.Add(new AllStandUp());
            }
            if (isRoom)
            {
                // Rooms get no walking idle, only still idling while sitting or standing without
                // moving.
                methods.Add(new IdleStillMethod(GuyStatus.Sitting | GuyStatus.Standing_NoMove));
            }
            else
            {
                // Fixed stations also never idle by walking.
                if (!isFixed)
                {
                    methods.Add(new IdleWalkMethod());
                }
                methods.Add(new IdleStillMethod(GuyStatus.Standing | GuyStatus.Sitting | GuyStatus.Standing_NoMove));
            }
            methods.Add(new StartWorkMethod());
            methods.Add(new QuitWorkMethod());
            methods.Add(new AvatarOpenRoomMethod());
            methods.Add(new EnterStationMethod());
            methods.Add(new LeaveStationMethod());
            methods.Add(new AIOpenRoomMethod());
        }

        /// <summary>
        /// Add IdleSceneMethods for scene points.
        /// </summary>
        /// <param name="scenePoints">Scene points to add.</param>
        /// <param name="sKeyPrefix">If supplied the keys of scene points are prefixed with this. This is neccessary because scene points can have the same key for different guys.</param>
        public void AddScenePoints(IDictionary<string, ScenePoint> scenePoints, string sKeyPrefix)
        {
            // A null dictionary adds nothing.
            if (scenePoints == null)
            {
                return;
            }
            string sKey;
            foreach (KeyValuePair<string, ScenePoint> kv in scenePoints)
            {
                // The prefix keeps equal scene point keys of different guys apart; a null prefix
                // leaves the key unchanged.
                sKey = sKeyPrefix + kv.Key;
                // Avatar destinations and plain locations are not idle spots, so they get no
                // method.
                if (kv.Value.Data.Type != ScenePointData.ScenePointType.AvatarDestination && kv.Value.Data.Type != ScenePointData.ScenePointType.Location)
                {
                    this.methods.Add(new IdleSceneMethod(sKey));
                }
            }
        }

        /// <summary>
        /// Remove IdleSceneMethods for scene points.
        /// </summary>
        /// <param name="scenePoints">Scene points to remove.</param>
        /// <param name="sKeyPrefix">If supplied the keys of scene points are prefixed with this. This is neccessary because scene points can have the same key for different guys.</param>
        public void RemoveScenePoints(IDictionary<string, ScenePoint> scenePoints, string sKeyPrefix)
        {
            string sKey;
            // Walks backwards so RemoveAt does not shift entries that are still to be visited.
            for (int i = this.methods.Count-1; i >= 0; i--)
            {
                TaskMethod method = this.methods[i];
                if (method is IdleSceneMethod)
                {
                    IdleSceneMethod isc = (IdleSceneMethod)method;
                    foreach (KeyValuePair<string, ScenePoint> kv in scenePoints)
                    {
                        sKey = sKeyPrefix + kv.Key;
                        if (isc.ScenePointName == sKey)
                        {
                            this.methods.RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adjust priorities of IdleSceneMethods based on the amount of them present in this provider.
        /// This is to prevent a huge amount of IdleSceneMethods hindering other IdleSceneMethods from execution due to the chooseing algorithm.
        /// </summary>
        public void ReprioritizeMethods()
        {
            // Count number of scene methods.
            int numScenePoints = 0;
            foreach (TaskMethod method in this.methods)
            {
                if (method is IdleSceneMethod)
                {
                    numScenePoints++;
                }
            }
            // Return if no scene methods are present.
            if (numScenePoints == 0)
            {
                return;
            }
            // Calculate new Priority and apply.
            // Make sure new Priority is not 0.
            int newPriority = Math.Max(1, 50 / numScenePoints);
            foreach (TaskMethod method in this.methods)
            {
                if (method is IdleSceneMethod)
                {
                    method.Priority = newPriority;
                }
            }
        }

        /// <summary>
        /// Builds a a task method, possible methods are weighted by their priority.
        /// The higher the priority the more likly a method is chosen for building.
        /// </summary>
        /// <param name="task">Task to use for building method.</param>
        /// <param name="guy">Guy for whom this method is built.</param>
        /// <returns>Built task method or null if <i>no</i> method is useable.</returns>
        public TaskMethod GetMethod(Task task, Guy guy)
        {
            List<KeyValuePair<int, TaskMethod>> useAbleMethods = new List<KeyValuePair<int, TaskMethod>>();
            int totalPriority = 0;
            foreach (TaskMethod method in this.methods)
            {
                int prio = method.IsUseable(task, guy);
                // A negative value marks the method as unusable for this task and guy; zero counts
                // as usable but never wins the draw below.
                if (prio >= 0)
                {
                    totalPriority += prio;
                    useAbleMethods.Add(new KeyValuePair<int, TaskMethod>(prio, method));
                }
            }
            if (useAbleMethods.Count == 0)
            {
                return null;
            }
            // Roulette selection: with priorities 10 and 30, rand 0–9 picks the first method and
            // 10–39 the second.
            int rand = Seltalia.Util.Random.Next(0, totalPriority);
            totalPriority = 0;
            foreach (KeyValuePair<int, TaskMethod> pair in useAbleMethods)
            {
                totalPriority += pair.Key;
                if (rand < totalPriority)
                {
                    return pair.Value;
                }
            }
            return useAbleMethods[0].Value; //this is actually unreachable, but it's present in case there's an error in the "algorithm" ;)
        }
    }
}
