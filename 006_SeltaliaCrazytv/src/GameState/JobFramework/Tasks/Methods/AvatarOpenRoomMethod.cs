/*
 * Builds the job sequence that walks an avatar to a room and opens it. BuildNow gets a destination
 * from GetMoveDestination, which also reserves an avatar scene point for the guy. It then fires a
 * Condition_In game event for the avatar's player station and queues a MoveTo followed by an
 * OpenRoom job. The method is registered for AvatarOpenRoom tasks and requires a standing guy.
 */
using System;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;
using Seltalia.Crazytv.GameState.JobFramework.SceneData;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState.GameEvents;

namespace Seltalia.Crazytv.GameState.JobFramework.Tasks.Methods
{
    [Serializable]
    public class AvatarOpenRoomMethod : TaskMethod
    {

        #region enums

        private enum MoveToRoomTyp
        {
            USERPATH, AUTOPATH, NONE
        }
        #endregion

        public AvatarOpenRoomMethod()
        {
            ForTask = AvatarOpenRoom.ID;
            RequiredGuyStatus = GuyStatus.Standing;
            Priority = 100;
        }

        protected override JobSequence BuildNow(Task task, Guy guy)
        {
            AvatarOpenRoom avatarOpenRoom = (AvatarOpenRoom)task;

            PositionAndOrientation moveDestination = GetMoveDestination(avatarOpenRoom, guy);

            // Relies on guy being an Avatar: the as cast yields null for any other guy, and the
            // Player access then throws.
            GameEventManager.ServerInstance.CallGameEvent(
                new ConditionArgs((guy as Avatar).Player.Station, new GameEvents.Conditions.Condition_In())
            );

            JobSequence seq = new JobSequence(guy);
            seq.Append(new MoveTo(guy, moveDestination, false, true));
            seq.Append(new OpenRoom(guy, avatarOpenRoom.Room));

            return seq;
        }

        /// <summary>
        /// Takes the first unoccupied AvatarDestination point in the enumeration order of the
        /// room's ScenePoints. If every such point is occupied, it falls back to the first one
        /// seen; with none at all it uses the room's own Location. A chosen point is marked as
        /// occupied by the guy when the sequence is built, before the guy moves.
        /// </summary>
        private PositionAndOrientation GetMoveDestination(AvatarOpenRoom task, Guy guy)
        {
            ScenePoint scenePointToMove = null;

            foreach (ScenePoint point in task.Room.ScenePoints.Values)
            {
                if (point.Data.Type != ScenePointData.ScenePointType.AvatarDestination)
                {
                    continue;
                }

                if (scenePointToMove == null)
                {
                    scenePointToMove = point;
                }

                if (point.Occupier == null)
                {
                    scenePointToMove = point;
                    break;
                }
            }

            PositionAndOrientation moveDestination;
            if (scenePointToMove == null)
            {
                moveDestination = task.Room.Location;
            }
            else
            {
                moveDestination = scenePointToMove.Location;
                scenePointToMove.Occupier = guy;
                guy.OccupiedScenePoint = scenePointToMove;
            }

            return moveDestination;
        }
    }
}
