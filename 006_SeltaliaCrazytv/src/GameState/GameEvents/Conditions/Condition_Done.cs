/*
 * Matches a finished advertising contract by its advertisement and by an outcome code held in the
 * custom parameter. The game-side constructor maps the outcome to codes 1 to 4, and
 * IsValidParameter accepts exactly those codes from scripts.
 */
using System;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
	[Serializable]
	public class Condition_Done : ConditionOneCustomParam
	{
		#region fields

		private Param_Advertisement ad;

		#endregion

		#region ctor

		public Param_Advertisement ParamAdvertisement
		{
			get { return ad; }
		}

		public Condition_Done( string[] parameters )
			: base( ConditionType.Done, parameters )
		{
		}

		public Condition_Done( AdvertisingContract ad, bool succeeded, bool complete )
			: base( ConditionType.Done, new ConditionFullfillInfo( succeeded ? ad.Advertisement.Value : ad.Advertisement.Penalty, null, null, ad.Advertisement, null, GameEventActionType.undefined ) )
		{
			this.ad = new Param_Advertisement( ad );
			// Succeeded and complete gives 1, succeeded but incomplete gives 2, failed and
			// complete gives 3, and failed and incomplete gives 4. The fulfill info carries the
			// ad's value on success and its penalty otherwise.
			if ( succeeded ) {
				param = new Param_Custom( complete ? (byte)1 : (byte)2 );
			}
			else {
				param = new Param_Custom( complete ? (byte)3 : (byte)4 );
			}
		}

		#endregion

		protected override bool CheckCondition( Condition condition )
		{
			Condition_Done compare = condition as Condition_Done;
			return ad.CompareWithGame( compare.ad ) && base.CheckCondition( condition );
		}

		protected override bool TryParse( string[] parameters )
		{
			int idx = 0;
			// The advertisement tokens come first; the outcome code is then read from where they
			// end.
			this.ad = new Param_Advertisement( parameters, ref idx );

			return TryParseOneParam( parameters, ref idx );
		}

		protected override bool IsValidParameter( byte parameter )
		{
			return parameter == 3 || parameter == 4 || parameter == 1 || parameter == 2;
		}
	}
}
