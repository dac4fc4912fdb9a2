/*
 * Offers a priority-10 method for any task to a guy who is sitting or standing without moving. It
 * stands the guy up and detaches it, then appends an AlwaysFail job.
 */
using System;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;

namespace Seltalia.Crazytv.GameState.JobFramework.Tasks.Methods
{
	[Serializable]
	public class AllStandUp : TaskMethod
	{
		public AllStandUp()
			: base()
		{
			base.ForTask = null;
			// The two statuses are combined with a bitwise OR.
			base.RequiredGuyStatus = GuyStatus.Sitting | GuyStatus.Standing_NoMove;
			base.Priority = 10;
		}

		public AllStandUp(string taskLimit)
			: base()
		{
			base.ForTask = taskLimit;
			base.RequiredGuyStatus = GuyStatus.Sitting | GuyStatus.Standing_NoMove;
			base.Priority = 10;
		}

		protected override JobSequence BuildNow(Task task, Guy guy)
		{
			var js = new JobSequence(guy);
			js.Append(new StandUp(guy));
			js.Append(new Seltalia.Crazytv.GameState.JobFramework.Jobs.Detach(guy));
			js.Append(new AlwaysFail(guy));
			return js;
		}
	}
}
