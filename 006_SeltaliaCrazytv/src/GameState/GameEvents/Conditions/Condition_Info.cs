/*
 * Matches the player getting information about a worker, advertisement, audience, telecast or
 * tech. Each constructor wraps its subject in the matching parameter type, and TryParse picks the
 * same type from the first script token. A single CheckCondition call then compares whichever
 * parameter both sides hold, and that parameter is serialized through the shared collection
 * serializer.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Info : Condition
	{
		#region fields

		private ConditionParameterCollection param;

		#endregion

		#region ctor

		public Condition_Info( string[] parameters )
			: base( ConditionType.Info, parameters )
		{
		}

		public Condition_Info( Worker worker )
			: base( ConditionType.Info, ConditionFullfillInfo.Empty )
		{
			// Worker information is represented by the fixed custom byte 16, the same value the
			// "worker" token produces, so the two compare by that byte alone.
			param = new Param_Custom( (byte)16 );
		}

		public Condition_Info( Advertisement advertisement )
			: base( ConditionType.Info, ConditionFullfillInfo.Empty )
		{
			param = new Param_Advertisement( advertisement );
		}

		public Condition_Info( AudienceCategory audience )
			: base( ConditionType.Info, ConditionFullfillInfo.Empty )
		{
			param = new Param_TargetAudience( audience );
		}

		public Condition_Info( Telecast telecast )
			: base( ConditionType.Info, ConditionFullfillInfo.Empty )
		{
			param = new Param_Telecast( telecast, false );
		}

		public Condition_Info( TechData.TechType tech )
			: base( ConditionType.Info, ConditionFullfillInfo.Empty )
		{
			param = new Param_Tech( tech );
		}

		#endregion

		protected override bool CheckCondition( Condition condition )
		{
			return param.CompareWithGame( ( condition as Condition_Info ).param );
		}

		protected override bool TryParse( string[] parameters )
		{
			int idx = 0;

			// worker
			if ( parameters[idx] == "worker" ) {
				param = new Param_Custom( (byte)16 );
			}
			// advertisement
			else if ( String.Equals( parameters[idx], "advertisement" ) ) {
				param = new Param_Advertisement( parameters, ref idx );
			}
			//target group
			else if ( parameters[idx].Contains( "audience." ) ) {
				param = new Param_TargetAudience( parameters, ref idx );
			}
			//telecast
			else if ( parameters[idx].Contains( "telecast." ) ) {
				param = new Param_Telecast( parameters, ref idx );
			}
			// tech
			else if ( parameters[idx].Contains( "tech." ) ) {
				param = new Param_Tech( parameters, ref idx );
			}
			else {
				// Any other first token fails the parse.
				return false;
			}
			return true;
		}

		protected override void Serializing( BinaryWriter outStream )
		{
			Factory<ConditionParameterCollection>.Get().SerializeComplete( param, outStream );
		}

		protected override void Deserializing( BinaryReader inStream )
		{
			param = Factory<ConditionParameterCollection>.Get().Deserialize( inStream );
		}
	}
}
