/*
 * Matches any connection event: the check always succeeds, nothing is serialized, and a script
 * line parses only when it carries no parameters.
 */
using System;
using System.IO;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Connected : Condition
	{
		#region ctor

		public Condition_Connected()
			: base( ConditionType.Connected, ConditionFullfillInfo.Empty )
		{
		}

		public Condition_Connected( string[] parameters )
			: base( ConditionType.Connected, parameters )
		{
		}

		#endregion

		protected override bool CheckCondition( Condition condition )
		{
			return true;
		}

		protected override bool TryParse( string[] parameters )
		{
			// Any token after the keyword makes the parse fail.
			return ( parameters.Length == 0 );
		}

		protected override void Serializing( BinaryWriter outStream )
		{
		}

		protected override void Deserializing( BinaryReader inStream )
		{
		}
	}
}
