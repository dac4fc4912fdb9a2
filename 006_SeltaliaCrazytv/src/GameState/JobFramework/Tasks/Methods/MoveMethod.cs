/*
 * Turns a Move task into one MoveTo job for a standing guy, passing the task's destination and its
 * AllowOutOfGrid flag.
 */
using System;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;

namespace Seltalia.Crazytv.GameState.JobFramework.Tasks.Methods
{
	[Serializable]
	class MoveMethod : TaskMethod
	{
		public MoveMethod()
			: base()
		{
			base.ForTask = Move.ID;
			base.RequiredGuyStatus = GuyStatus.Standing;
		}

		protected override JobSequence BuildNow(Task task, Guy guy)
		{
			Move moveTask = (Move)task;
			var js = new JobSequence(guy);
			js.Append(new MoveTo(guy, moveTask.Destination,moveTask.AllowOutOfGrid, false));
			return js;
		}
	}
}
