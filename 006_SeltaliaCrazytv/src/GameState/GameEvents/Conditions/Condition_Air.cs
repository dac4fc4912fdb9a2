/*
 * Matches a game event in which a telecast or an advertisement goes on air, comparing only the
 * item itself. The telecast constructor also hands the telecast's novelty rating to the fulfill
 * info, while the advertisement constructor passes no value.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Air : Condition
	{
		#region fields

		private ConditionParameterCollection obj;

		#endregion

		#region ctor

		public Condition_Air( string[] parameters )
			: base( ConditionType.Air, parameters )
		{
		}

		public Condition_Air( Telecast telecast )
			: base( ConditionType.Air, new ConditionFullfillInfo( telecast.Rating.Novelty, null, telecast, null, null, GameEventActionType.undefined ) )
		{
			obj = new Param_Telecast( telecast, false );
		}

		public Condition_Air( Advertisement ad )
			: base( ConditionType.Air, new ConditionFullfillInfo( null, null, null, ad, null, GameEventActionType.undefined ) )
		{
			obj = new Param_Advertisement( ad );
		}

		#endregion

		protected override bool CheckCondition( Condition compareObject )
		{
			Condition_Air compare = compareObject as Condition_Air;
			return obj.CompareWithGame( compare.obj );
		}

		protected override bool TryParse( string[] parameters )
		{
			int idx = 0;
			// The first token picks advertisement or telecast parsing. Tokens left after the
			// parameter are not checked, and parsing always reports success.
			if ( ConditionParser.CheckForAdvertisement( parameters[0] ) ) {
				obj = new Param_Advertisement( parameters, ref idx );
			}
			else {
				obj = new Param_Telecast( parameters, ref idx );
			}
			return true;
		}

		protected override void Serializing( BinaryWriter outStream )
		{
			// The single parameter is written through the collection serializer, which
			// Deserializing mirrors.
			Factory<ConditionParameterCollection>.Get().SerializeComplete( obj, outStream );
		}

		protected override void Deserializing( BinaryReader inStream )
		{
			obj = Factory<ConditionParameterCollection>.Get().Deserialize( inStream );
		}
	}
}
