/*
 * Holds one station's figures for the current day: income and outgo per reason, watchers per
 * audience category, advertisement counts, licence income and the balance the day started with.
 * NewDayStarts zeroes these for the next day and takes a fresh money snapshot from the station.
 */
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameSystem.Network;

#region Using Directives

using System;

#endregion

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Describes the income and outgo of a Station on each day.
    /// </summary>
    [Serializable]
    public class StationDayStats : GameObject
    {
        #region Properties

        public readonly NetworkDictionary<MoneyIncreaseReason, int> Income;
        public readonly NetworkDictionary<MoneyDecreaseReason, int> Outgo;
        /// <summary>
        /// Filled elsewhere and emptied, not zeroed, at each new day, so a category may be missing.
        /// </summary>
        public readonly NetworkDictionary<AudienceCategory, int> Watchers;
        protected readonly NetworkVar<int> moneyAtBeginOfDay;
        /// <summary>
        /// Only settable from outside; neither the constructor nor NewDayStarts resets it.
        /// </summary>
        protected readonly NetworkVar<int> moneyDifference;
        protected readonly NetworkVar<int> advertisementCount;
        protected readonly NetworkVar<int> advertisementSuccessCount;
        protected readonly NetworkVar<int> advertisementFailCount;
        protected readonly NetworkVar<int> gezIncome;
        /// <summary>
        /// Kept across days as well, since NewDayStarts does not touch it.
        /// </summary>
        protected readonly NetworkVar<AudienceCategory> mostImportantAudience;
        protected readonly NetworkVar<Station> station;
        

        public int MoneyAtBeginOfDay { get { return moneyAtBeginOfDay; } }
        public int MoneyDifference { get { return moneyDifference; } set { moneyDifference.Set(value); } }
        public int AdvertisementCount { get { return advertisementCount; } set { advertisementCount.Set(value); } }
        public int AdvertisementSuccessCount { get { return advertisementSuccessCount; } set { advertisementSuccessCount.Set(value); } }
        public int AdvertisementFailCount { get { return advertisementFailCount; } set { advertisementFailCount.Set(value); } }
        public int GEZIncome { get { return gezIncome; } set { gezIncome.Set(value); } }
        public AudienceCategory MostImportantAudience { get { return mostImportantAudience; } set { mostImportantAudience.Set(value); } }

        protected Station Station { get { return station; } }

        #endregion

        public StationDayStats(int objectId)
            : base(objectId)
        {
        }

		/// <summary>
		/// Constructor of StationDayStats.
		/// </summary>
		/// <param name="station">Station</param>
		public StationDayStats(Station station)
		{
		    // The station must be set before NewDayStarts runs, as it reads Station.Money.
		    this.station.Set(station);
		    moneyAtBeginOfDay.Set(station.Money);
			foreach (MoneyIncreaseReason mir in Enum.GetValues(typeof(MoneyIncreaseReason)))
			{
				// Every reason gets a zero entry here, so the indexer writes in NewDayStarts
				// target existing keys.
				Income.Add(mir, 0);
			}
            foreach(MoneyDecreaseReason mdr in Enum.GetValues(typeof(MoneyDecreaseReason)))
            {
                Outgo.Add(mdr, 0);
            }
		}

		/// <summary>
		/// Notifies StationDayStats to set values for a new day.
		/// </summary>
		public void NewDayStarts()
		{
            foreach (MoneyDecreaseReason mdr in Enum.GetValues(typeof(MoneyDecreaseReason)))
            {
                Outgo[mdr] = 0;
            }
            foreach (MoneyIncreaseReason mir in Enum.GetValues(typeof(MoneyIncreaseReason)))
            {
                Income[mir] = 0;
            }
            Watchers.Clear();

		    // The snapshot is taken when this runs, so it has to be called before any of the new
		    // day's money changes.
		    moneyAtBeginOfDay.Set(Station.Money);
		    advertisementCount.Set(0);
            advertisementFailCount.Set(0);
            advertisementSuccessCount.Set(0);
            gezIncome.Set(0);
		}
	}
}
