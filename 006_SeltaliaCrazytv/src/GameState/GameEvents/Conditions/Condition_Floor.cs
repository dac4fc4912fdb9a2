/*
 * Matches the floor a player is on, storing enemy-station floors with 100 added so that one byte
 * tells both stations apart.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Floor : Condition
	{
		#region fields

		/// <summary>
		/// Parsed from "own"; matches any own-station floor above the lobby.
		/// </summary>
		private const byte OWN_FLOOR = 222;
		/// <summary>
		/// Offset added to enemy floors, and also the parsed value of "enemy".
		/// </summary>
		private const byte ENEMY_FLOOR_MOD = 100;
		private byte floorLevel;

		#endregion

		#region ctor

		public Condition_Floor( byte floorLevel, bool isEnemyStation )
			: base( ConditionType.Floor, new ConditionFullfillInfo( floorLevel, null, null, null, null, GameEventActionType.undefined ) )
		{
			this.floorLevel = floorLevel;
			// Floor 0 gets no offset, so the lobby stays 0 for both stations; enemy floor 3
			// becomes 103.
			if ( isEnemyStation && floorLevel > 0 ) {
				this.floorLevel += ENEMY_FLOOR_MOD;
			}
		}

		public Condition_Floor( string[] parameters )
			: base( ConditionType.Floor, parameters )
		{
		}

		#endregion

		protected override bool CheckCondition( Condition condition )
		{
			Condition_Floor compare = condition as Condition_Floor;
			// Traced: "own" (222) matches 1 to 99, "enemy" (100) matches 100 and above, and a
			// number matches that floor on either station, e.g. 3 matches both 3 and 103 % 100 =
			// 3.
			if ( floorLevel == OWN_FLOOR ) {
				return compare.floorLevel > 0 && compare.floorLevel < ENEMY_FLOOR_MOD;
			}
			else if ( floorLevel == ENEMY_FLOOR_MOD ) {
				return compare.floorLevel >= ENEMY_FLOOR_MOD;
			}
			return floorLevel == compare.floorLevel % ENEMY_FLOOR_MOD;
		}

		protected override bool TryParse( string[] parameters )
		{
			//special floor cases: lobby = 0; enemy station = ENEMY_FLOOR_MOD; own station = OWN_FLOOR
			if ( parameters.Length > 1 ) {
				return false;
			}
			if ( parameters[0] == "lobby" ) {
				floorLevel = 0;
			}
			else if ( parameters[0] == "enemy" ) {
				floorLevel = ENEMY_FLOOR_MOD;
			}
			else if ( parameters[0] == "own" ) {
				floorLevel = OWN_FLOOR;
			}
			else if ( !byte.TryParse( parameters[0], out floorLevel ) ) {
				return false;
			}
			return true;
		}

		protected override void Serializing( BinaryWriter outStream )
		{
			Factory<byte>.Get().SerializeComplete( floorLevel, outStream );
		}

		protected override void Deserializing( BinaryReader inStream )
		{
			floorLevel = Factory<byte>.Get().Deserialize( inStream );
		}
	}
}
