/*
 * Idles a guy with the given status at the point it is attached to. It plays one of the point's
 * possible animations when there are any, and otherwise stands idle for a random time between 2000
 * and 6000.
 */
using System;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;
using Seltalia.Crazytv.GameState.JobFramework.SceneData;

namespace Seltalia.Crazytv.GameState.JobFramework.Tasks.Methods
{
	[Serializable]
	class IdleStillMethod : TaskMethod
	{
		public IdleStillMethod(GuyStatus limitTo)
			: base()
		{
			base.ForTask = Idle.ID;
			base.RequiredGuyStatus = limitTo;
		}
		protected override JobSequence BuildNow(Task task, Guy guy)
		{
			var js = new JobSequence(guy);
			ScenePoint sp = guy.AttachedTo;
			if (sp == null || sp.Data.PossibleAnimations.Count == 0)
			{
				js.Append(new StillIdle(guy, Util.Random.Next(2000, 6000)));
			}
			else
			{
				int id = Util.Random.Next(0, sp.Data.PossibleAnimations.Count);
				string animationToPlay = sp.Data.PossibleAnimations[id];
				// The name is picked here and passed to PlayScene, so its constructor does not
				// pick again.
				js.Append(new PlayScene(guy, sp, animationToPlay));
			}
			return js;
		}
	}
}
