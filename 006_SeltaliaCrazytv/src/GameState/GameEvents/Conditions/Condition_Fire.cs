/*
 * Firing condition that relies fully on Condition_Employ_Fire, only setting workerSkills from the
 * fired worker once the base constructor has stored the fulfill info.
 */
using System;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Fire : Condition_Employ_Fire
	{
		#region ctor

		public Condition_Fire( Worker worker )
			: base( ConditionType.Fire, worker )
		{
			workerSkills = new Param_Worker( worker );
		}

		public Condition_Fire( string[] parameters )
			: base( ConditionType.Fire, parameters )
		{
		}

		#endregion
	}
}
