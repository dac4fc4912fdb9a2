/*
 * Room condition for building, identical to Condition_Room except that a room value of 12 never
 * matches while GameSettings disallows sabotage.
 */
using System;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Build : Condition_Room
	{
		#region ctor

		public Condition_Build( string[] parameters )
			: base( ConditionType.Build, parameters )
		{
		}

		public Condition_Build( Room room )
			: base( ConditionType.Build, room )
		{
		}

		#endregion

		protected override bool CheckCondition( Condition condition )
		{
			if ( room.Value == 12 && !GameSettings.Instance.IsSabotageAllowed ) {
				return false;
			}
			return base.CheckCondition( condition );
		}
	}
}
