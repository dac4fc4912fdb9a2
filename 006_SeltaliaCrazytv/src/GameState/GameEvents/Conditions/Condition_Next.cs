/*
 * Matches every "next" event: the check always holds, no data is serialized, and only a script
 * line without parameters parses.
 */
using System;
using System.IO;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Next : Condition
	{
		#region ctor

		public Condition_Next()
			: base( ConditionType.Next, ConditionFullfillInfo.Empty )
		{
		}

		public Condition_Next( string[] parameters )
			: base( ConditionType.Next, parameters )
		{
		}

		#endregion

		protected override bool CheckCondition( Condition condition )
		{
			return true;
		}

		protected override bool TryParse( string[] parameters )
		{
			// A trailing token makes the parse fail.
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
