/*
 * Defines the task descriptors that name what a guy should do, and the method that turns a
 * StartWork task into a job sequence. Each Task subclass hides the static ID with its own string
 * and overrides the instance Id to return it, so code holding a plain Task can still read the
 * concrete id. StartWorkMethod binds itself to StartWork.ID. When the guy is not yet in the task's
 * room, BuildNow walks him to the room's nearest door and changes room, handing the same task
 * along. When he is already there, it starts work and then begins a looping Idle task.
 */
using System;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;
using Seltalia.Crazytv.GameState.JobFramework.Tasks;
using Seltalia.Crazytv.GameState.JobFramework.Tasks.Methods;
using Seltalia.Crazytv.GameState.Pathfinding;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState.JobFramework.Tasks.Methods
{
    [Serializable]
    internal class StartWorkMethod : TaskMethod
    {
        /// <summary>
        /// Binds this method to tasks whose id is StartWork.ID and records Standing as the guy
        /// status it requires.
        /// </summary>
        public StartWorkMethod()
        {
            ForTask = StartWork.ID;
            RequiredGuyStatus = GuyStatus.Standing;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the task is not a StartWork. The branch is
        /// picked by comparing the guy's WorkRoom ObjectId with the task room's ObjectId; a guy
        /// with no WorkRoom always takes the move-and-change-room path.
        /// </summary>
        override protected JobSequence BuildNow(Task task, Guy guy)
        {
            StartWork starWork = (StartWork)task;
            JobSequence job = new JobSequence(guy);
            // The null test comes first so the short-circuit keeps WorkRoom.ObjectId from being
            // read on a null room.
            if ((guy.WorkRoom == null) || (guy.WorkRoom.ObjectId != starWork.Room.ObjectId))
            {
                PositionAndOrientation target = new PositionAndOrientation();
                // Only Position is filled in; the orientation keeps whatever a new
                // PositionAndOrientation holds.
                target.Position = Helpers.GetLocationOfNearestDoor(guy.Location.Position, starWork.Room, guy.Speed);
                job.Append(new MoveTo(guy, target, false, false));
                // The original task is passed to ChangeRoom after the MoveTo, so the room change
                // happens only once the walk to the door is queued.
                job.Append(new ChangeRoom(guy, starWork.Room, task));
            }
            else
            {
                // The guy is already in the target room, so no movement is appended.
                job.Append(new Jobs.StartWork(guy, false));
                // Idle sets Looped to true, so the guy is handed a looping task after starting
                // work.
                job.Append(new BeginTask(guy, new Idle()));
            }
            return job;
        }
    }
}

namespace Seltalia.Crazytv.GameState.JobFramework.Tasks
{
    /// <summary>
    /// Base of all task descriptors. It is marked with the Network attribute set to isNetworked =
    /// false, and Looped defaults to false.
    /// </summary>
    [Serializable]
    [GameSystem.Network.Network(isNetworked = false)]
    public abstract class Task
    {
        public bool Looped;

        public Task()
        {
            Looped = false;
        }

        /// <summary>
        /// Static members are not virtual, so each subclass hides this with its own "new" ID; code
        /// that only has a Task instance must use Id instead.
        /// </summary>
        public static String ID
        {
            get
            {
                return "ABSTRACT TASK";
            }
        }

        /// <summary>
        /// Any subclass that does not override this throws when its Id is read.
        /// </summary>
        virtual public String Id
        {
            get
            {
                throw new InvalidOperationException("Id::get must be overwritten in subclass");
            }
        }
    }

    [Serializable]
    public class StartWork : Task
    {
        /// <summary>
        /// Declared as Room, but the constructors only accept a ProductionRoom or a CubefarmRoom.
        /// </summary>
        public Room Room;

        public StartWork(ProductionRoom room)
        {
            Room = room;
        }

        public StartWork(CubefarmRoom room)
        {
            Room = room;
        }

        /// <summary>
        /// Used as the ForTask key by StartWorkMethod, so the two must stay equal for the method to
        /// match this task.
        /// </summary>
        public static new String ID
        {
            get
            {
                return "StartWork";
            }
        }

        public override String Id
        {
            get
            {
                return ID;
            }
        }
    }

    [Serializable]
    public class QuitWork : Task
    {
        public static new String ID
        {
            get
            {
                return "QuitWork";
            }
        }

        public override String Id
        {
            get
            {
                return ID;
            }
        }
    }

    [Serializable]
    public class Idle : Task
    {
        /// <summary>
        /// Idle is the only task shown here that sets Looped to true in its constructor.
        /// </summary>
        public Idle()
        {
            Looped = true;
        }

        public static new String ID
        {
            get
            {
                return "Idle";
            }
        }

        public override String Id
        {
            get
            {
                return ID;
            }
        }
    }

    [Serializable]
    public class Move : Task
    {
        public bool AllowOutOfGrid;
        public PositionAndOrientation Destination;

        /// <summary>
        /// Destination is built as a new PositionAndOrientation from the argument instead of
        /// storing the argument itself.
        /// </summary>
        public Move(PositionAndOrientation destination, bool allowOutOfGrid)
        {
            Destination = new PositionAndOrientation(destination);
            AllowOutOfGrid = allowOutOfGrid;
        }

        public static new String ID
        {
            get
            {
                return "Move";
            }
        }

        public override String Id
        {
            get
            {
                return ID;
            }
        }
    }

    [Serializable]
    public class AvatarOpenRoom : Task
    {
        public PositionAndOrientation Destination = null;
        public Room Room = null;

        /// <summary>
        /// Like Move, it builds a new PositionAndOrientation from the destination; Room is stored
        /// as given.
        /// </summary>
        public AvatarOpenRoom(PositionAndOrientation destination, Room room)
        {
            Destination = new PositionAndOrientation(destination);
            Room = room;
        }

        public static new String ID
        {
            get
            {
                return "AvatarOpenRoom";
            }
        }

        public override String Id
        {
            get
            {
                return ID;
            }
        }
    }

    [Serializable]
    public class AIOpenRoom : Task
    {
        public Room Room = null;
        public PositionAndOrientation Destination = null;
        public long FirstDelay;
        public long SecondDelay;
        public bool ChangeVisibility;
        /// <summary>
        /// Backing field for Callback; the property's setter is private, so only the constructors
        /// assign it.
        /// </summary>
        protected Action callback;
        public Task FollowingTask;

        /// <summary>
        /// Room-based variant: Destination is always null here, and both delays default to 0.
        /// </summary>
        public AIOpenRoom(Room room, long firstDelay = 0, bool changeVisibility = false, long secondDelay = 0, Action callback = null, Task followingTask = null)
        {
            Room = room;
            Destination = null;
            FirstDelay = firstDelay;
            SecondDelay = secondDelay;
            ChangeVisibility = changeVisibility;
            Callback = callback;
            FollowingTask = followingTask;
        }

        /// <summary>
        /// Destination-based variant: Room is always null here, and the destination reference is
        /// stored as passed, without building a new one.
        /// </summary>
        public AIOpenRoom(PositionAndOrientation destination, long firstDelay, bool changeVisibility, long secondDelay = 0, Action callback = null, Task followingTask = null)
        {
            Room = null;
            Destination = destination;
            FirstDelay = firstDelay;
            SecondDelay = secondDelay;
            ChangeVisibility = changeVisibility;
            Callback = callback;
            FollowingTask = followingTask;
        }

        public static new String ID
        {
            get
            {
                return "AIOpenRoom";
            }
        }

        public override String Id
        {
            get
            {
                return ID;
            }
        }

        [Obsolete("Is this callback Save/Load safe?")]
        public Action Callback
        {
            get
            {
                return callback;
            }
            private set
            {
                callback = value;
            }
        }
    }

    /// <summary>
    /// Carries no data beyond its id; the same holds for EnterStation and DoNothing below.
    /// </summary>
    [Serializable]
    public class LeaveStation : Task
    {
        public static new String ID
        {
            get
            {
                return "LeaveStation";
            }
        }

        public override String Id
        {
            get
            {
                return ID;
            }
        }
    }

    [Serializable]
    public class EnterStation : Task
    {
        public static new String ID
        {
            get
            {
                return "EnterStation";
            }
        }

        public override String Id
        {
            get
            {
                return ID;
            }
        }
    }

    [Serializable]
    public class DoNothing : Task
    {
        public static new String ID
        {
            get
            {
                return "DoNothing";
            }
        }

        public override String Id
        {
            get
            {
                return ID;
            }
        }
    }
}
