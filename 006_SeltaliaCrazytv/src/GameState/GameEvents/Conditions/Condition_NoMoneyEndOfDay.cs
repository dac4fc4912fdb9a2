/*
 * Matches an end-of-day event in which the compared money is below zero. The parsed condition
 * needs no parameters and ignores any given. Only the game-side constructor sets money, which is
 * also what travels in serialization.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_NoMoneyEndOfDay : Condition
	{
		#region fields

		private int money;

		#endregion

		#region ctor

		public Condition_NoMoneyEndOfDay( int money )
			: base( ConditionType.NoMoneyEndOfDay, new ConditionFullfillInfo( null, null, null, null, null, GameEventActionType.ShowMoneyStats ) )
		{
			this.money = money;
		}

		public Condition_NoMoneyEndOfDay( string[] parameters )
			: base( ConditionType.NoMoneyEndOfDay, parameters )
		{
		}

		#endregion

		protected override bool CheckCondition( Condition condition )
		{
			// Only the other condition's money is read, so a balance of -1 matches and 0 does not.
			return ( condition as Condition_NoMoneyEndOfDay ).money < 0;
		}

		protected override bool TryParse( string[] parameters )
		{
			return true;
		}

		protected override void Serializing( BinaryWriter outStream )
		{
			Factory<int>.Get().SerializeComplete( money, outStream );
		}

		protected override void Deserializing( BinaryReader inStream )
		{
			money = Factory<int>.Get().Deserialize( inStream );
		}
	}
}
