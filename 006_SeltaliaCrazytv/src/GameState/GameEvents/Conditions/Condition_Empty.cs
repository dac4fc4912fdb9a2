/*
 * Condition that matches anything. Unlike the keyword-only conditions it accepts any parameters,
 * its check always holds, and it writes and reads no data.
 */
using System;
using System.IO;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Empty : Condition
	{
		#region ctor

		public Condition_Empty()
			: base( ConditionType.Empty, ConditionFullfillInfo.Empty )
		{
		}

		public Condition_Empty( string[] parameters )
			: base( ConditionType.Empty, parameters )
		{
		}

		#endregion

		protected override bool CheckCondition( Condition condition )
		{
			return true;
		}

		protected override bool TryParse( string[] parameters )
		{
			// Tokens are ignored rather than rejected.
			return true;
		}

		protected override void Serializing( BinaryWriter outStream )
		{
		}

		protected override void Deserializing( BinaryReader inStream )
		{
		}
	}
}
