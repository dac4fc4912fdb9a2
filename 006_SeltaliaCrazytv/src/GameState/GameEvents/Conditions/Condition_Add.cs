/*
 * Matches a game event in which a telecast or an advertisement is added to a target given as one
 * custom byte. Script tokens are parsed into the two parameter objects, while game code builds
 * them from live objects. CheckCondition requires both to match. The same two fields are written
 * and read in a fixed order for the network.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Add : Condition
	{
		#region fields

		private ConditionParameterCollection obj;
		private Param_Custom target;

		#endregion

		#region ctor

		public Condition_Add( string[] parameters )
			: base( ConditionType.Add, parameters )
		{
		}

		public Condition_Add( Telecast telecast, byte target )
			: base( ConditionType.Add, new ConditionFullfillInfo( null, null, telecast, null, null, GameEventActionType.undefined ) )
		{
			obj = new Param_Telecast( telecast, false );
			this.target = new Param_Custom( target );
		}

		public Condition_Add( Advertisement ad, byte target )
			: base( ConditionType.Add, new ConditionFullfillInfo( null, null, null, ad, null, GameEventActionType.undefined ) )
		{
			obj = new Param_Advertisement( ad );
			this.target = new Param_Custom( target );
		}

		#endregion

		protected override bool CheckCondition( Condition compareObject )
		{
			Condition_Add compare = compareObject as Condition_Add;
			// Both the item and the target must match for the condition to hold.
			return obj.CompareWithGame( compare.obj ) && target.CompareWithGame( compare.target );
		}

		protected override bool TryParse( string[] parameters )
		{
			int idx = 0;
			// The first token alone decides whether the item is read as an advertisement or a
			// telecast; the chosen parameter advances idx past the tokens it consumes.
			if ( ConditionParser.CheckForAdvertisement( parameters[0] ) ) {
				obj = new Param_Advertisement( parameters, ref idx );
			}
			else {
				obj = new Param_Telecast( parameters, ref idx );
			}
			// Exactly two tokens must remain after the item: the ">>" separator and the target.
			// For example, if the item takes two of four tokens, idx is 2 and 4 - 2 = 2 passes.
			if ( parameters.Length - idx != 2 ) {
				return false;
			}
			if ( parameters[idx++] != ">>" ) {
				return false;
			}
			target = new Param_Custom( parameters, ref idx );

			return true;
		}

		protected override void Serializing( BinaryWriter outStream )
		{
			// Deserializing reads in this same order, so the two calls must stay in step.
			Factory<ConditionParameterCollection>.Get().SerializeComplete( obj, outStream );
			Factory<Param_Custom>.Get().SerializeComplete( target, outStream );
		}

		protected override void Deserializing( BinaryReader inStream )
		{
			obj = Factory<ConditionParameterCollection>.Get().Deserialize( inStream );
			target = Factory<Param_Custom>.Get().Deserialize( inStream );
		}
	}
}
