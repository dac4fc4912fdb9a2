/*
 * One-custom-parameter condition for game events whose type byte must be 11 or 12; the game-side
 * constructor also passes a value and a telecast with the day-stats action.
 */
using System;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Event : ConditionOneCustomParam
	{
		#region ctor

		public Condition_Event( byte eventType, int value, Telecast telecast )
			: base( ConditionType.Event, new ConditionFullfillInfo( value, null, telecast, null, null, GameEventActionType.ShowDayStats ), eventType )
		{
		}

		public Condition_Event( string[] parameters )
			: base( ConditionType.Event, parameters )
		{
		}

		#endregion

		protected override bool IsValidParameter( byte parameter )
		{
			return ( parameter == 12 || parameter == 11 );
		}
	}
}
