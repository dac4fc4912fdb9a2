/*
 * Employing condition that adds a worker count before the worker parameters handled by
 * Condition_Employ_Fire. The count is read by the PreParse hook and serialized ahead of the base
 * data. A count of 255 in the parsed condition lets any count match.
 */
using System;
using System.IO;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Employ : Condition_Employ_Fire
	{
		#region fields

		/// <summary>
		/// Stored both for "max" in scripts and for maximum hires in game events, so the two match
		/// each other.
		/// </summary>
		private const byte MAX = 253;
		private byte workerCount;

		#endregion

		#region ctor

		public Condition_Employ( Worker worker, byte workerCount, bool maximum )
			: base( ConditionType.Employ, worker )
		{
			workerSkills = new Param_Worker( worker );
			this.workerCount = maximum ? MAX : workerCount;
		}

		public Condition_Employ( string[] parameters )
			: base( ConditionType.Employ, parameters )
		{
		}

		#endregion

		protected override void PreParse( string[] parameters, ref int idx )
		{
			if ( parameters.Length > 0 ) {
				// "max" gives MAX and a number gives that byte, and both consume the token.
				// Anything else sets the wildcard 255 and leaves idx unchanged, so that token is
				// read as worker data.
				if ( parameters[idx] == "max" ) {
					workerCount = MAX;
					idx++;
				}
				else if ( byte.TryParse( parameters[idx], out workerCount ) ) {
					idx++;
				}
				else {
					workerCount = 255;
				}
			}
			else {
				workerCount = 255;
			}
		}

		protected override bool CheckCondition( Condition condition )
		{
			// A count of 255 skips the count comparison, so only the worker parameters decide.
			return ( workerCount == 255 || workerCount == ( condition as Condition_Employ ).workerCount ) &&
				   base.CheckCondition( condition );
		}

		protected override void Serializing( BinaryWriter outStream )
		{
			Factory<byte>.Get().SerializeComplete( workerCount, outStream );
			base.Serializing( outStream );
		}

		protected override void Deserializing( BinaryReader inStream )
		{
			workerCount = Factory<byte>.Get().Deserialize( inStream );
			base.Deserializing( inStream );
		}
	}
}
