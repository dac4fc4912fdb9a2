/*
 * Integer condition for investing money; the game-side constructor uses the amount as both the
 * fulfill value and the compared value, with the money-stats action.
 */
using System;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Invest : ConditionOneIntegerValue
	{
		public Condition_Invest( string[] parameters )
			: base( ConditionType.Invest, parameters )
		{
		}

		public Condition_Invest( int amount )
			: base( ConditionType.Invest, new ConditionFullfillInfo( amount, null, null, null, null, GameEventActionType.ShowMoneyStats ), amount )
		{
		}
	}
}
