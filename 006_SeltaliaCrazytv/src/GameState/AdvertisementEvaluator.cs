/*
 * Scores each currently offered advertisement for the station, then picks one at random, weighted
 * by those scores. InitEvaluation must run first. It copies the offer list and records the largest
 * value, penalty and time limit and the smallest broadcast count, which later scale each score.
 * RateAdOffer is then called once per index: it plans the ad into its own copy of the pattern
 * organizer and stores the weight and that copy. ChooseAdOffer draws from the stored weights,
 * returns the chosen offer's organizer and disposes of the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util;
using Seltalia.Util.Calculation;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class AdvertisementEvaluator
    {
        [Network(isNetworked=false)]
        private Station station;
        private GameSettings.DifficultyEnum difficulty;

        private int startSlot;
        /// <summary>
        /// Base schedule for every rated ad; its AvailableMoney minus a copy's AvailableMoney gives
        /// the money that planning the ad used up.
        /// </summary>
        private ScheduleOrganizer patternOrganizer;

        /// <summary>
        /// The weight and the planned organizer for each rated offer are added together in
        /// RateAdOffer and released in ChooseAdOffer.
        /// </summary>
        private ProbabilityRandomizer<AdvertisingOffer> adRandomizer;
        private Dictionary<AdvertisingOffer, ScheduleOrganizer> organizers;
        private List<AdvertisingOffer> adOffers;
        private int maxProfit, maxPenalty, maxTimeLimit, minBroadcasts;

        public AdvertisementEvaluator(Station station, GameSettings.DifficultyEnum difficulty)
        {
            this.station = station;
            this.difficulty = difficulty;
        }

        public void InitEvaluation(int startSlot, ScheduleOrganizer patternOrganizer)
        {
            this.startSlot = startSlot;
            this.patternOrganizer = patternOrganizer;

            adRandomizer = new ProbabilityRandomizer<AdvertisingOffer>();
            organizers = new Dictionary<AdvertisingOffer, ScheduleOrganizer>();
            adOffers = new List<AdvertisingOffer>(Game.Instance.AdvertisementManager.OfferedAdvertisements);

            // Starting the maxima at 1 keeps the later divisions away from zero, even with no
            // offers or all-zero values.
            maxProfit = maxPenalty = maxTimeLimit = 1;
            minBroadcasts = int.MaxValue;

            foreach(AdvertisingOffer offer in adOffers)
            {
                if (offer.Advertisement.Value > maxProfit) maxProfit = offer.Advertisement.Value;
                if (offer.Advertisement.Penalty > maxPenalty) maxPenalty = offer.Advertisement.Penalty;
                if (offer.Advertisement.TimeLimit > maxTimeLimit) maxTimeLimit = offer.Advertisement.TimeLimit;
                if (offer.Advertisement.Broadcasts < minBroadcasts && offer.Advertisement.Broadcasts.HasValue) minBroadcasts = offer.Advertisement.Broadcasts.Value;
            }
        }

        /// <summary>
        /// Evaluate an offered advertisement.
        /// </summary>
        /// <param name="frame">Index of the offered advertisement.</param>
        /// <returns>Returns whether the final evaluation (end of the advertisement offer list) has been reached.</returns>
        public bool RateAdOffer(int frame)
        {
            // Indices past the end rate nothing and only report completion.
            if(frame >= adOffers.Count) return true;
            bool finished = (frame == (adOffers.Count - 1));

            AdvertisingOffer offer = adOffers[frame];
            Advertisement ad = offer.Advertisement;
            // Offers withdrawn since InitEvaluation took its copy of the list are skipped.
            if (!Game.Instance.AdvertisementManager.OfferedAdvertisements.Contains(offer)) return finished;
            // Skips an offer without a broadcast count, since it cannot be planned or rated.
            if (!ad.Broadcasts.HasValue) return finished;

            // Is contract with company already contracted?
            foreach(AdvertisingContract contract in station.ArchiveAdvertisingContracts)
            {
                if (contract.Advertisement.AdvertisingCompany.ObjectId == ad.AdvertisingCompany.ObjectId) return finished;
            }

            // The worst-case liability is this ad's penalty plus every archived contract's
            // penalty, and the ad is dropped when that exceeds the station's money.
            int penalty = ad.Penalty;
            foreach (AdvertisingContract contract in this.station.ArchiveAdvertisingContracts)
            {
                penalty += contract.Advertisement.Penalty;
            }

            // Is the liquidity too low?
            if (penalty > 1.0f * station.Money) return finished;

            AIData data = GameData.Instance.AIData;

            // Rate the ad...
            float rating = 0;

            ScheduleOrganizer adOrganizer = patternOrganizer.MakeCopy(false);
            int beginningDay = Game.Instance.Time.WorkDay;
            // The last day is inclusive: a time limit of 3 starting on work day 10 allows days 10
            // to 12.
            int endDay = beginningDay + ad.TimeLimit - 1;

            // plan the offer as far as possible as early as possible
            float ratingBroadcasts = adOrganizer.PlanAdvertisement(ad, beginningDay, startSlot, endDay, ad.Broadcasts.Value, startSlot);
            rating += ratingBroadcasts * data.AdRatingWeight;

            // win of money
            int adProfit = ad.Value - (patternOrganizer.AvailableMoney - adOrganizer.AvailableMoney);
            if(adProfit > 0)
            {
                float ratingProfit = (float)adProfit / (float)maxProfit;
                rating += ratingProfit * data.AdProfitWeight;
            }

            // penalty in case of non-compliance with the contract
            float adPenalty = (float)ad.Penalty / (float)maxPenalty;
            // Whether the penalty raises or lowers the score depends on the sign of
            // AdPenaltyWeight.
            rating += adPenalty * data.AdPenaltyWeight;

            // time limit heuristics
            int slotsPerDay = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.program_slots_per_day);
            // The right side is worked out in integers before it becomes a float, so it is
            // truncated: time limit 5, 10 slots per day and 3 broadcasts give 50 / 3 = 16, not
            // 16.67.
            float ratingTime = ad.TimeLimit * slotsPerDay / ad.Broadcasts.Value;
            float ratingMaxTime = (float)(maxTimeLimit * slotsPerDay) / (float)minBroadcasts;
            float adRatingTime = ratingTime / ratingMaxTime;
            rating += adRatingTime * data.AdSlotBufferWeight;

            // factor the ad rating out
            rating = (float)Math.Pow(rating, data.GetAdWeightFactor(difficulty));

            // add the ad to the randomizer
            adRandomizer.Add((int)Math.Round(rating), offer);
            // Each offer can be rated only once per InitEvaluation, because Add throws if the
            // offer is already a key.
            organizers.Add(offer, adOrganizer);

            return finished;
        }

        public AdvertisingOffer ChooseAdOffer(out ScheduleOrganizer filledOrganizer)
        {
            AdvertisingOffer chosenOffer = null;
            bool ended = false;
            // Draws until it finds an offer that is still offered, removing stale ones; if TryNext
            // fails, the result stays null.
            while (!ended)
            {
                chosenOffer = null;
                if (!adRandomizer.TryNext(ref chosenOffer)) break;
                if (Game.Instance.AdvertisementManager.OfferedAdvertisements.Contains(chosenOffer)) ended = true; else adRandomizer.Remove(chosenOffer);
            }

            filledOrganizer = chosenOffer == null ? null : organizers[chosenOffer];

            // clean up all the planned organizers
            foreach (var organizer in organizers.Values)
            {
                // Every organizer except the chosen one is disposed, so the caller takes over the
                // returned organizer.
                if (chosenOffer == null || organizer != organizers[chosenOffer]) organizer.Dispose();
            }
            organizers.Clear();
            return chosenOffer;
        }
    }
}
