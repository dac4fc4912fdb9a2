/*
 * Integer condition for receiving or paying interest. It adds a direction byte that is checked
 * before the inherited amount comparison and serialized ahead of the base data.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Interest : ConditionOneIntegerValue
	{
		#region fields

		/// <summary>
		/// RECEIVE and PAY are the only values the constructor sets; a parsed first token other
		/// than "receive" or "pay" leaves type at 0.
		/// </summary>
		private const byte RECEIVE = 1;
		private const byte PAY = 2;
		private byte type;

		#endregion

		#region ctor

		public Condition_Interest( string[] parameters )
			: base( ConditionType.Interest, parameters )
		{
		}

		public Condition_Interest( int amount, bool receive )
			: base( ConditionType.Interest, new ConditionFullfillInfo( amount, null, null, null, null, GameEventActionType.ShowMoneyStats ), amount )
		{
			type = receive ? RECEIVE : PAY;
		}

		#endregion

		protected override bool CheckCondition( Condition condition )
		{
			return type == ( condition as Condition_Interest ).type && base.CheckCondition( condition );
		}

		protected override bool TryParse( string[] parameters )
		{
			if ( parameters[0] == "receive" ) {
				type = RECEIVE;
			}
			else if ( parameters[0] == "pay" ) {
				type = PAY;
			}

			if ( parameters.Length > 0 ) {
				// The first token is always dropped, whether or not it named a direction, e.g.
				// ["pay","200"] hands ["200"] to the base parser. Exceptions from that parse are
				// swallowed and success is reported.
				try {
					// Drops the leading type token and parses the remaining values.
					string[] rest = new string[parameters.Length - 1];
					Array.Copy( parameters, 1, rest, 0, rest.Length );
					return base.TryParse( rest );
				}
				catch ( Exception ) {
				}
			}
			return true;
		}

		protected override void Serializing( BinaryWriter outStream )
		{
			Factory<byte>.Get().SerializeComplete( type, outStream );
			base.Serializing( outStream );
		}

		protected override void Deserializing( BinaryReader inStream )
		{
			type = Factory<byte>.Get().Deserialize( inStream );
			base.Deserializing( inStream );
		}
	}
}
