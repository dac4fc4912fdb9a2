/*
 * Matches borrowing or paying back money by an amount, on top of the integer comparison inherited
 * from ConditionOneIntegerValue. A leading "pay" token marks the pay-back case, and that flag is
 * written before the base data.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Borrow : ConditionOneIntegerValue
	{
		#region fields

		private bool payBack;

		#endregion

		#region ctor

		public Condition_Borrow( string[] parameters )
			: base( ConditionType.Borrow, parameters )
		{
		}

		public Condition_Borrow( int money, bool payBack )
			: base( ConditionType.Borrow, new ConditionFullfillInfo( money, null, null, null, null, GameEventActionType.ShowMoneyStats ), money )
		{
			this.payBack = payBack;
		}

		#endregion

		protected override bool CheckCondition( Condition condition )
		{
			// The pay-back flag must be equal before the inherited amount check runs.
			return ( condition as Condition_Borrow ).payBack == payBack &&
				   base.CheckCondition( condition );
		}

		protected override bool TryParse( string[] parameters )
		{
			//if type pay
			if ( parameters.Length >= 1 && parameters[0] == "pay" ) {
				payBack = true;
				//and remove first string type
				string[] newParams = new string[parameters.Length - 1];
				// Copies every token after "pay" so the base parser sees only the amount, e.g.
				// ["pay","500"] becomes ["500"]; without "pay" the flag stays false and the array
				// passes through unchanged.
				for ( int i = 0; i < newParams.Length; i++ ) {
					newParams[i] = parameters[i + 1];
				}
				parameters = newParams;
			}
			return base.TryParse( parameters );
		}

		protected override void Serializing( BinaryWriter outStream )
		{
			// The flag comes first and the base data second; Deserializing reads in the same
			// order.
			Factory<bool>.Get().SerializeComplete( payBack, outStream );
			base.Serializing( outStream );
		}

		protected override void Deserializing( BinaryReader inStream )
		{
			payBack = Factory<bool>.Get().Deserialize( inStream );
			base.Deserializing( inStream );
		}
	}
}
