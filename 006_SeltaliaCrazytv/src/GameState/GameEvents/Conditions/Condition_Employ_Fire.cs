/*
 * Shared base for employing and firing a worker, comparing worker skill parameters. The game-side
 * constructor fills only the fulfill info, with the worker's fee and the worker, so subclasses
 * assign workerSkills themselves. TryParse calls PreParse first, letting a subclass take leading
 * tokens before the rest is read as worker data.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public abstract class Condition_Employ_Fire : Condition
	{
		protected Param_Worker workerSkills;

		protected Condition_Employ_Fire( ConditionType type, Worker worker )
			: base( type, new ConditionFullfillInfo( worker.Fee, null, null, null, worker, GameEventActionType.undefined ) )
		{
		}

		protected Condition_Employ_Fire( ConditionType type, string[] parameters )
			: base( type, parameters )
		{
		}

		protected override bool CheckCondition( Condition condition )
		{
			Condition_Employ_Fire compare = condition as Condition_Employ_Fire;

			return workerSkills.CompareWithGame( compare.workerSkills );
		}

		protected override bool TryParse( string[] parameters )
		{
			int idx = 0;
			// PreParse may advance idx, and Param_Worker starts reading at whatever index it
			// leaves.
			PreParse( parameters, ref idx );
			workerSkills = new Param_Worker( parameters, ref idx );
			return true;
		}

		protected virtual void PreParse( string[] parameters, ref int indexer )
		{
		}

		protected override void Serializing( BinaryWriter outStream )
		{
			Factory<Param_Worker>.Get().SerializeComplete( workerSkills, outStream );
		}

		protected override void Deserializing( BinaryReader inStream )
		{
			workerSkills = Factory<Param_Worker>.Get().Deserialize( inStream );
		}
	}
}
