/*
 * Builds an idle walk to a random spot with a random heading between 0 and two pi. The spot is
 * inside the guy's work room, or near a random corridor when it has none.
 */
using System;
using Mogre;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;
using Seltalia.Crazytv.GameState.Objects;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState.JobFramework.Tasks.Methods
{
	[Serializable]
	class IdleWalkMethod : TaskMethod
	{
		public IdleWalkMethod()
			: base()
		{
			base.ForTask = Idle.ID;
			base.RequiredGuyStatus = GuyStatus.Standing;
		}

		protected override JobSequence BuildNow(Task task, Guy guy)
		{
			Idle idleTask = (Idle)task;
			var js = new JobSequence(guy);
			GameSystem.Types.PositionAndOrientation rp = new PositionAndOrientation(GetRandomRoomPosition(guy), new Radian((float)(Util.Random.NextDouble() * Mogre.Math.TWO_PI)));
			js.Append(new MoveTo(guy, rp,false,false));
			return js;
		}

		private Vector3 GetRandomRoomPosition(Guy guy)
		{
			if (guy.WorkRoom == null)
			{
				// Without a work room, a random corridor on the floor is chosen, and up to 30 is
				// added or subtracted in x and z. The corridor's y is kept.
				Vector3 corridor = guy.Station.Floor.GetRandomRoom("corridor").Location.Position;
				return new Vector3(corridor.x+Util.Random.NextFloat(-30f, 30f), corridor.y, corridor.z+Util.Random.NextFloat(-30f, 30f));
			}
			else
			{
				Vector3 basePos = Scene.CalculateWorldPosition(guy.WorkRoom.CellPosition, guy.WorkRoom.CellOrientation, guy.WorkRoom.Width, guy.WorkRoom.Height, guy.Station.Floor.FloorSideLength);
				Vector3 result = new Vector3();
				// The spread is 60 per cell minus 21, and the offset is centred, so it stays
				// within half of it. For example, a width of 2 gives dx = 99 and x within ±49.5 of
				// basePos. y keeps the Vector3 default.
				float dx = guy.WorkRoom.Width * 60f - 21;
				float dz = guy.WorkRoom.Height * 60f - 21;
				result.x = (float)(basePos.x + (Util.Random.NextDouble() - 0.5) * dx);
				result.z = (float)(basePos.z + (Util.Random.NextDouble() - 0.5) * dz);
				return result;
			}
		}
	}
}
