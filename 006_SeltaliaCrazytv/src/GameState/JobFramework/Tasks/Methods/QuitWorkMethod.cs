/*
 * For a standing worker whose work room is a production room or has the room type "cubefarm",
 * quitting work means a ChangeRoom job with a null room and a new Idle task.
 */
using System;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;

namespace Seltalia.Crazytv.GameState.JobFramework.Tasks.Methods
{
	[Serializable]
	class QuitWorkMethod : TaskMethod
	{
		public QuitWorkMethod()
			: base()
		{
			base.ForTask = QuitWork.ID;
			base.RequiredGuyStatus = GuyStatus.Standing;
		}

		protected override JobSequence BuildNow(Task task, Guy guy)
		{
			QuitWork quitWorkTask = (QuitWork)task;
			JobSequence js = new JobSequence(guy);
			if (guy.WorkRoom != null && guy is Worker)
			{
				// Any other case returns an empty sequence.
				if (guy.WorkRoom is ProductionRoom || guy.WorkRoom.RoomTypeId == "cubefarm")
				{
					js.Append(new ChangeRoom(guy, null, new Idle()));
				}
			}
			return js;
		}
	}
}
