/*
 * Builds the sequence for a guy entering the station: make the guy visible, walk to the nearest
 * door of the work room and start work when a work room is set, and in every case resume the
 * suspended task last.
 */
using System;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;
using Seltalia.Crazytv.GameState.JobFramework.SceneData;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState.JobFramework.Tasks.Methods
{
    [Serializable]
    public class EnterStationMethod : TaskMethod
    {        
        public EnterStationMethod()
        {
            ForTask = EnterStation.ID;
            RequiredGuyStatus = GuyStatus.Standing;
        }

        protected override JobSequence BuildNow(Task task, Guy guy)
        {
            JobSequence seq = new JobSequence(guy);

            seq.Append(new ChangeVisibility(guy, true));

            //falls kein Arbeitsraum, dann soll er den Tag bummelnd verbringen
            if (guy.WorkRoom != null)
            {
                PositionAndOrientation p = new PositionAndOrientation();
                // Only the position is filled in; the orientation stays as the parameterless
                // PositionAndOrientation constructor leaves it.
                p.Position = Pathfinding.Helpers.GetLocationOfNearestDoor(guy.Location.Position, guy.WorkRoom, guy.Speed);

                seq.Append(new MoveTo(guy, p, false, false));
                seq.Append(new Jobs.StartWork(guy, true));
            }

            seq.Append(new ResumeSuspendedTask(guy));

            return seq;
        }
    }
}
