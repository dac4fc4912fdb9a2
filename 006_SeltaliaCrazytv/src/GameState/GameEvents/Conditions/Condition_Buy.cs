/*
 * Integer condition for buying; the game-side constructor passes the telecast amount both to the
 * fulfill info and to the compared value.
 */
using System;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Buy : ConditionOneIntegerValue
	{
		public Condition_Buy( string[] parameters )
			: base( ConditionType.Buy, parameters )
		{
		}

		public Condition_Buy( int telecastAmount )
			: base( ConditionType.Buy, new ConditionFullfillInfo( telecastAmount, null, null, null, null, GameEventActionType.undefined ), telecastAmount )
		{
		}
	}
}
