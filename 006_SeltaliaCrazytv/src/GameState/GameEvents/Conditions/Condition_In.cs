/*
 * Room condition for being in a room; the parameterless constructor uses the byte 255 room
 * parameter set up by Condition_Room.
 */
using System;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_In : Condition_Room
	{
		#region ctor

		public Condition_In( string[] parameters )
			: base( ConditionType.In, parameters )
		{
		}

		public Condition_In( Room room )
			: base( ConditionType.In, room )
		{
		}

		public Condition_In()
			: base( ConditionType.In )
		{
		}

		#endregion
	}
}
