using System;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// One advertising job of a company: what a station must reach within the time limit
    /// (broadcasts, viewers per break or total viewers), the fee it pays and the penalty on failure.
    /// Offered by the AdvertisementManager, signed into an AdvertisingContract.
    /// </summary>
    [Serializable]
    public class Advertisement : GameObject
    {
        #region Network Variables

        protected readonly NetworkVar<string> nameId;
        protected readonly NetworkVar<AdvertisingCompany> advertisingCompany;
        protected readonly NetworkVar<int> timeLimit;
        protected readonly NetworkVar<int> techLevel;
        protected readonly NetworkVar<int> value;
        protected readonly NetworkVar<int> penalty;

        /// <summary>
        /// Null targets are not part of the job; a contract counts the remaining broadcasts down here.
        /// </summary>
        protected readonly NetworkVar<int?> broadcasts;
        protected readonly NetworkVar<int?> viewersPerBreak;
        protected readonly NetworkVar<int?> totalViewers;
        protected readonly NetworkList<AudienceCategory> targetAudiences;

        #endregion

        #region Constructors

        public Advertisement()
        {
        }

        public Advertisement(int objectId)
            : base(objectId)
        {
        }

        #endregion

        #region Properties

        public string NameId
        {
            get { return nameId; }
            set { nameId.Set(value); }
        }

        public AdvertisingCompany AdvertisingCompany
        {
            get { return advertisingCompany; }
            set { advertisingCompany.Set(value); }
        }

        /// <summary>
        /// Work days the contract runs, the signing day included.
        /// </summary>
        public int TimeLimit
        {
            get { return timeLimit; }
            set { timeLimit.Set(value); }
        }

        public int TechLevel
        {
            get { return techLevel; }
            set { techLevel.Set(value); }
        }

        /// <summary>
        /// Fee paid on success.
        /// </summary>
        public int Value
        {
            get { return value; }
            set { this.value.Set(value); }
        }

        public int Penalty
        {
            get { return penalty; }
            set { penalty.Set(value); }
        }

        public int? Broadcasts
        {
            get { return broadcasts; }
            set { broadcasts.Set(value); }
        }

        public int? ViewersPerBreak
        {
            get { return viewersPerBreak; }
            set { viewersPerBreak.Set(value); }
        }

        public int? TotalViewers
        {
            get { return totalViewers; }
            set { totalViewers.Set(value); }
        }

        public NetworkList<AudienceCategory> TargetAudiences
        {
            get { return targetAudiences; }
        }

        #endregion

        /// <summary>
        /// Throws when the advertisement can't be signed: no company, no time or nothing to reach.
        /// </summary>
        public void CheckValid()
        {
            if (AdvertisingCompany == null)
                throw new InvalidOperationException(String.Format("Advertisement {0} has no advertising company.", NameId));
            if (TimeLimit <= 0)
                throw new InvalidOperationException(String.Format("Advertisement {0} has no time limit.", NameId));
            if (Broadcasts == null && TotalViewers == null)
                throw new InvalidOperationException(String.Format("Advertisement {0} has neither broadcasts nor total viewers to reach.", NameId));
        }
    }
}
