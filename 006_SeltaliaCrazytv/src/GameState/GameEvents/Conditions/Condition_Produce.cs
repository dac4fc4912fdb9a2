/*
 * Matches producing a telecast in a production room, requiring both the room and the telecast
 * parameters to match. Script tokens feed the room parameter first and then the telecast parameter
 * from where the room stops. The game-side constructor passes the product's rating value, the room
 * and the focus-room action to the fulfill info.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Produce : Condition
	{
		#region fields

		private Param_Room productionRoom;
		private Param_Telecast production;

		#endregion

		#region ctor

		public Condition_Produce( string[] parameters )
			: base( ConditionType.Produce, parameters )
		{
		}

		/// <summary>
		/// Defaults maxQuality to false for the telecast parameter.
		/// </summary>
		public Condition_Produce( ProductionRoom room, Telecast product )
			: this( room, product, false )
		{
		}

		public Condition_Produce( ProductionRoom room, Telecast product, bool maxQuality )
			: base( ConditionType.Produce, new ConditionFullfillInfo( product.Rating.Value, room, product, null, null, GameEventActionType.FocusRoom ) )
		{
			productionRoom = new Param_Room( room );
			production = new Param_Telecast( product, maxQuality );
		}

		#endregion

		protected override bool CheckCondition( Condition condition )
		{
			Condition_Produce compare = condition as Condition_Produce;
			return productionRoom.CompareWithGame( compare.productionRoom ) && production.CompareWithGame( compare.production );
		}

		protected override bool TryParse( string[] parameters )
		{
			int idx = 0;
			// Both parameters share idx, so swapping these lines would change which tokens each
			// one reads.
			productionRoom = new Param_Room( parameters, ref idx );
			production = new Param_Telecast( parameters, ref idx );
			return true;
		}

		protected override void Serializing( BinaryWriter outStream )
		{
			// Deserializing reads room then telecast, matching this order.
			Factory<Param_Room>.Get().SerializeComplete( productionRoom, outStream );
			Factory<Param_Telecast>.Get().SerializeComplete( production, outStream );
		}

		protected override void Deserializing( BinaryReader inStream )
		{
			productionRoom = Factory<Param_Room>.Get().Deserialize( inStream );
			production = Factory<Param_Telecast>.Get().Deserialize( inStream );
		}
	}
}
