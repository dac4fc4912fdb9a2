/*
 * Builds a computer player's job sequence for an AIOpenRoom task. The method applies only to that
 * task id and to standing guys, with priority 100. Each optional step is appended only when its
 * delay is positive or its field is set, so a bare task yields just show and move.
 */
using System;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;
using Seltalia.Crazytv.GameState.JobFramework.SceneData;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState.JobFramework.Tasks.Methods
{
    /// <summary>
    /// A computer player's visit: show the guy, walk to the room (or the given spot), wait
    /// FirstDelay, hide if ChangeVisibility, wait SecondDelay, call the callback, then begin the
    /// following task.
    /// </summary>
    [Serializable]
    public class AIOpenRoomMethod : TaskMethod
    {
        public AIOpenRoomMethod()
        {
            ForTask = AIOpenRoom.ID;
            RequiredGuyStatus = GuyStatus.Standing;
            Priority = 100;
        }

        protected override JobSequence BuildNow(Task task, Guy guy)
        {
            AIOpenRoom aiOpenRoom = (AIOpenRoom)task;
            JobSequence seq = new JobSequence(guy);
            seq.Append(new ChangeVisibility(guy, true));
            // A set Destination wins; otherwise GetMoveDestination picks a point of the room.
            seq.Append(new MoveTo(guy, aiOpenRoom.Destination ?? GetMoveDestination(aiOpenRoom.Room), false, true));
            if (aiOpenRoom.FirstDelay > 0)
                seq.Append(new StillIdle(guy, aiOpenRoom.FirstDelay));
            if (aiOpenRoom.ChangeVisibility)
                seq.Append(new ChangeVisibility(guy, false));
            if (aiOpenRoom.SecondDelay > 0)
                seq.Append(new StillIdle(guy, aiOpenRoom.SecondDelay));
#pragma warning disable 618
            if (aiOpenRoom.Callback != null)
                seq.Append(new InvokeCallback(guy, aiOpenRoom.Callback));
#pragma warning restore 618
            if (aiOpenRoom.FollowingTask != null)
                seq.Append(new BeginTask(guy, aiOpenRoom.FollowingTask));
            return seq;
        }

        /// <summary>
        /// A free AvatarDestination point of the room, else any such point, else the room's location.
        /// </summary>
        private static PositionAndOrientation GetMoveDestination(Room room)
        {
            ScenePoint target = null;
            // Keeps the first AvatarDestination point as a fallback, replaces it with the first
            // free one and stops there. Example: A occupied, B free gives B; A and C both occupied
            // gives A.
            foreach (ScenePoint point in room.ScenePoints.Values)
            {
                if (point.Data.Type != ScenePointData.ScenePointType.AvatarDestination)
                    continue;
                if (target == null || point.Occupier == null)
                    target = point;
                if (point.Occupier == null)
                    break;
            }
            // With no AvatarDestination point at all, the guy walks to the room's own location.
            return target == null ? room.Location : target.Location;
        }

        [Serializable]
        private class InvokeCallback : Job
        {
            private Action callback;

            public InvokeCallback(Guy guy, Action callback) : base(guy)
            {
                this.callback = callback;
            }

            protected override bool Proceed()
            {
                // The job is marked finished and its owner told before the callback runs, so an
                // exception from the callback still leaves the job finished.
                Finished(true);
                callback();
                return true;
            }
        }
    }
}
