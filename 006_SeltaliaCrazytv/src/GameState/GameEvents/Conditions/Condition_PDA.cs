/*
 * One-custom-parameter condition for PDA tabs; when read from a script the tab byte must be one of
 * 21 to 24, and game events carry no fulfill data.
 */
using System;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_PDA : ConditionOneCustomParam
	{
		#region ctor

		public Condition_PDA( string[] parameters )
			: base( ConditionType.Pda, parameters )
		{
		}

		public Condition_PDA( byte tabType )
			: base( ConditionType.Pda, ConditionFullfillInfo.Empty, tabType )
		{
		}

		#endregion

		protected override bool IsValidParameter( byte parameter )
		{
			return ( parameter == 21 ||
					 parameter == 22 ||
					 parameter == 23 ||
					 parameter == 24 );
		}
	}
}
