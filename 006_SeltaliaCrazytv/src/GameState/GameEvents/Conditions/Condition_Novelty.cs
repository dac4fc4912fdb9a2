/*
 * Matches a telecast novelty event, optionally demanding that novelty has reached the rating
 * value.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Novelty : Condition
	{
		#region fields

		private bool maxQuality;

		#endregion

		#region ctor

		public Condition_Novelty( string[] parameters )
			: base( ConditionType.Novelty, parameters )
		{
		}

		public Condition_Novelty( Telecast telecast )
			: base( ConditionType.Novelty, new ConditionFullfillInfo( telecast.Rating.Novelty, null, telecast, null, null, GameEventActionType.undefined ) )
		{
			// True when the telecast's novelty equals its rating value.
			this.maxQuality = telecast.Rating.Novelty == telecast.Rating.Value;
		}

		#endregion

		protected override bool CheckCondition( Condition condition )
		{
			// A parsed condition without "max" matches any event; with "max" it matches only
			// events built from a telecast at that maximum.
			return !maxQuality || ( condition as Condition_Novelty ).maxQuality;
		}

		protected override bool TryParse( string[] parameters )
		{
			if ( parameters.Length == 0 ) {
				maxQuality = false;
				return true;
			}
			//max
			if ( parameters[0] == "max" ) {
				maxQuality = true;
				return true;
			}
			return false;
		}

		protected override void Serializing( BinaryWriter outStream )
		{
			Factory<bool>.Get().SerializeComplete( maxQuality, outStream );
		}

		protected override void Deserializing( BinaryReader inStream )
		{
			maxQuality = Factory<bool>.Get().Deserialize( inStream );
		}
	}
}
