/*
 * Runs a computer-controlled station in campaign mode. At the start of each day it fills the empty
 * slots of its first channel's schedule with newly generated telecasts, then takes a lobby tour
 * where it removes random offers from the ad agency and auction house. On_NextDayBeginning sets
 * `phase` from the workday, and every weight lookup afterwards reads it. Schedule asks
 * GetRandomTelecast for each free slot, which chains ChooseTLC, ChooseSLC (weighted by audience
 * sizes from `audiencePool` and time-of-day consumption) and ChooseQuality. A News telecast is
 * only placed together with a following telecast whose target audiences supply its snippets.
 */
using Seltalia.MudTV.AseParser;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Util.Calculation;
using Seltalia.Util;
using Seltalia.Util.LogSystem;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Random = Seltalia.Util.Random;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    class AiPlayerCampaign : AiPlayer
    {
        /// <summary>
        /// Set from the workday at each day start; passed to every AIData weight lookup (top-level
        /// category, quality, audience, transmitter level).
        /// </summary>
        private int          phase;
        /// <summary>
        /// Watcher counts per transmitter level and audience category; GetAudienceWeight sums the
        /// levels up to the station's transmitter tech level.
        /// </summary>
        private WatchData    audiencePool;

        /// <summary>
        /// Only passes the id to the base; `audiencePool` is not created here.
        /// </summary>
        public AiPlayerCampaign(int objectId)
            : base(objectId)
        {
        }

        public AiPlayerCampaign(Station station) : base(station)
        {
            // The pool is created and then reset through DailyEvents before any audience weight
            // can read it.
            audiencePool = new WatchData();
            Game.Instance.DailyEvents.ResetWatcherPool(audiencePool);
        }

        public override void On_NextDayBeginning()
        {
            // Phase must be updated first, because the transmitter level below and all choices in
            // Schedule read it.
            this.phase = GameData.Instance.AIData.GetPhase(Game.Instance.Time.WorkDay);
            Station.TechTree.setTechLevel(TechData.TechType.bigger_transmitter, (byte)GameData.Instance.AIData.GetBiggerTransmitterLevel(phase));
            // Scheduling runs before the time table is cleared and the lobby tour begins.
            Schedule();
            timeTable.Clear();
            MakeLobbyTour();
        }

        protected override void OnLobbyTourStopOver()
        {
            // Rooms other than the ad agency and the auction house do nothing.
            string roomTypeId = Avatar.GetCurrentRoom().RoomTypeId;
            if (roomTypeId == lobby.AdAgency.RoomTypeId)
            {
                BuyRandomItems(Game.Instance.AdvertisementManager.OfferedAdvertisements, GameData.Instance.AIData.AdOfferBuyingCount);
            }
            else if(roomTypeId == lobby.AuctionHouse.RoomTypeId)
            {
                // Bought workers are taken off auction and added to the global worker pool;
                // concepts and telecasts are only flagged as no longer at auction.
                BuyRandomItems(Game.Instance.AuctionManager.OfferedEmployees,   GameData.Instance.AIData.WorkerBuyingCount,     w => { w.IsAtAuction = false; Game.Instance.WorkerPool.Workers.Add(w); });
                BuyRandomItems(Game.Instance.AuctionManager.OfferedConcepts,    GameData.Instance.AIData.ConceptBuyingCount,      c => c.IsAtAuction = false);
                BuyRandomItems(Game.Instance.AuctionManager.OfferedTelecasts,   GameData.Instance.AIData.TelecastBuyingCount,     t => t.IsAtAuction = false);
            }
        }


        /// <summary>
        /// Removes up to `count` randomly picked items from the list and runs `onRemoved` on each
        /// one after its removal. It stops early once the list is empty. For example, with 2 items
        /// and count 3, both are removed and the third pass returns. A count of zero or less
        /// removes nothing.
        /// </summary>
        private void BuyRandomItems<T>(GameObjectList<T> itemList, int count, Action<T> onRemoved = null)
          where T : GameObject
        {
            for (int b = 0; b < count; b++)
            {
                if (itemList.Count == 0)
                {
                    return;
                }

                T item = itemList[Random.Next(0, itemList.Count)];
                itemList.Remove(item);
                if (onRemoved != null) {
                    onRemoved(item);
                }
            }
        }


        /// <summary>
        /// Fills each empty slot except the last, moving forward and skipping slots that already
        /// hold a telecast. `recentlyUsedSlc` is passed as allowNews, so news is only offered when
        /// the previous attempt did not just fail on a news follower.
        /// </summary>
        private void Schedule()
        {
            Schedule schedule = Station.Channels[0].ScheduleOfToday;
            bool recentlyUsedSlc = true;
            for (int i = 0; i < schedule.Slots.Count - 1; i++) //-1 to prevent series without ending
            {
                if (schedule.Slots[i].ScheduledTelecast != null)
                {
                    continue;
                }

                // Counts all slots from i to the end of the day, occupied or not. For 20 slots at
                // i = 5 this gives 15.
                int freeSlots = schedule.Slots.Count - i;
                TimeData startTime = schedule.Slots[i].Time;
                Telecast telecast = GetRandomTelecast(freeSlots, startTime, recentlyUsedSlc);
                // Nothing fits, so the slot stays empty and news is allowed again for the next
                // slot.
                if (telecast == null)
                {
                    //For Series in a row
                    recentlyUsedSlc = true;
                    continue;
                }


                Telecast follower = null;
                if (telecast is News)
                {
                    int newsMinDuration = GameData.Instance.TelecastTypeData.GetMinimumDuration(TelecastType.News);
                    // The follower starts right after the news's minimum duration and gets that
                    // many fewer free slots. With news lasting 1 slot at i = 5 of 20, it starts at
                    // slot 6 with 14 slots.
                    follower = GetRandomTelecast(freeSlots - newsMinDuration, schedule.Slots[i + newsMinDuration].Time, false);
                    if (follower == null || !AddNewsSnippets(telecast as News, follower))
                    {
                        // On failure, i-- repeats this same slot with news forbidden. This lets
                        // the retry choose a different category instead of looping on news.
                        recentlyUsedSlc = false;
                        i--;
                        continue;
                    }
                }

                recentlyUsedSlc = true;
                schedule.AddTelecast(i, telecast);
                if (follower != null)
                {
                   // For news, this offset is the news minimum duration, so the follower lands
                   // exactly where it was timed above.
                   schedule.AddTelecast(i + GameData.Instance.TelecastTypeData.GetMinimumDuration(telecast.TopLevelCategory), follower);
                }
            }
        }

        /// <summary>
        /// For each target audience of the follower, tries ratings from the news rating down to 1.
        /// It takes the first pool snippet with that exact rating and audience, so each audience
        /// gets at most one. For example, with news rated 3 and only a 1-star snippet for an
        /// audience, ratings 3 and 2 find nothing and the 1-star one is taken. Returns false if no
        /// audience got a snippet.
        /// </summary>
        private bool AddNewsSnippets(News news, Telecast follower)
        {
            List<NewsSnippet> snippets = new List<NewsSnippet>(follower.TargetAudiences.Count);
            foreach (AudienceCategory ac in follower.TargetAudiences)
            {
                bool snippetFound = false;
                for (int rating = news.Rating.Value; rating > 0; rating--)
                {
                    foreach(NewsSnippet snippet in News.SnippetPool.Snippets)
                    {
                        if(snippet.Rating.Value == rating && snippet.Audience == ac)
                        {
                            snippets.Add(snippet);
                            snippetFound = true;
                            break;
                        }
                    }
                    if (snippetFound)
                    {
                        break;
                    }
                }
            }

            if (snippets.Count == 0)
            {
                return false;
            }
            
            for (int j = 0; j < snippets.Count; j++)
            {
                // Each snippet is added with its position in the collected list as the second
                // argument.
                news.Add(snippets[j].ObjectId, j);
            }

            return true;
        }

        /// <summary>
        /// Choose randomly satisfying values of ITelecast 
        /// </summary>
        /// <param name="freeSlots">number of slots left in schedule of day </param>
        /// <param name="startTime">time of day in worktime </param>
        /// <param name="allowNews">True if news should be included in selection due to RecentlyUsedSlc</param>
        /// <returns>choosen ITelecast or null if nothing fits</returns>
        private Telecast GetRandomTelecast(int freeSlots, TimeData startTime, bool allowNews)
        {
            // Every stage below returns null when it finds no candidate, so a null result means
            // the slot is skipped or retried by Schedule.
            TelecastType? tlc = ChooseTLC(freeSlots, allowNews);
            if (tlc == null)
            {
                return null;
            }

            int? slc = null;
            switch (tlc)
            {
                case TelecastType.Series:
                    slc = ChooseSLC(startTime, TelecastType.Series);
                    break;
                case TelecastType.Show:
                    slc = ChooseSLC(startTime, TelecastType.Show);
                    break;
                case TelecastType.Movie:
                    slc = ChooseSLC(startTime, TelecastType.Movie);
                    break;
                default: //News
                    break;
            }
            // News has no genre, so only the other categories need a chosen SLC.
            if (tlc != TelecastType.News && slc == null)
            {
                return null;
            }
            
            int? quality = ChooseQuality();
            if (quality == null)
            {
                return null;
            }

            Telecast result = null;
            switch (tlc)
            {
                case TelecastType.Series:
                    result = new Series((GenreSeries)slc, true);
                    break;
                case TelecastType.Show:
                    result = new Show((GenreShow)slc);
                    break;
                case TelecastType.Movie:
                    result = new Movie((GenreMovie)slc);
                    break;
                case TelecastType.News:
                    // News is stamped with the current game workday, hour and minute.
                    result = new News(Game.Instance.Time.WorkDay, Game.Instance.Time.Hour, Game.Instance.Time.Minute);
                    break;
            }
            // A category outside the four handled cases leaves result null.
            if (result == null)
            {
                return null;
            }

            result.Rating.SetRating((int)quality);
            // Film info comes from the genre data's filmlet metadata for the finished telecast.
            result.FilmInfo = new Film(GameData.Instance.GenreData.GetFilmletMeta(result), true, false).getFilmInfo();

            return result;
        }

        /// <summary>
        /// Choose randomly top level category. News only if allowed through arg and known through tech tree.
        /// </summary>
        /// <param name="allowNews">True if news should be included in selection.</param>
        /// <returns>chosen TLC or null if nothing fits</returns>
        private TelecastType? ChooseTLC(int freeSlots, bool allowNews)
        {
            ProbabilityRandomizer<TelecastType?> tlcRand = new ProbabilityRandomizer<TelecastType?>();
            foreach (TelecastType tlc in Enum.GetValues(typeof(TelecastType)))
            {
                // Categories whose minimum duration exceeds the free slots are left out, and so is
                // news unless allowNews is set.
                if ((!allowNews && tlc == TelecastType.News) ||
                     GameData.Instance.TelecastTypeData.GetMinimumDuration(tlc) > freeSlots)
                { //News forbidden || not enough free Slots left
                    continue;
                }
                int weight = GameData.Instance.AIData.GetTopLevelWeight(tlc, phase);
                // Only positive phase weights enter the randomizer. When none qualify, TryNext
                // leaves the result null.
                if (weight > 0)
                {
                    tlcRand.Add(weight, tlc);
                }
            }

            TelecastType? result = null;
            tlcRand.TryNext(ref result);
            return result;
        }

        /// <summary>
        /// Chooses a ITelecast 's slc based on certain audience categories. Those categories are choosen according
	    /// to AudienceWeight (base weight available through AIData). Availability to a ITelecast is met only
	    /// if FHub rise equals. 
        /// </summary>
        /// <param name="startTime">time of day in workday time (8:00-26:00)</param>
        /// <param name="tlc">top level category of ITelecast to search</param>
        /// <returns>SLC of random ITelecast fits said criteria</returns>
        private int? ChooseSLC(TimeData startTime, TelecastType tlc)
        {
            // Narrows the genre keys of the interests list over at most three rounds. Each round
            // collects the audiences still named by the remaining genres, excluding audiences
            // already used, and picks one of them by weight. It then keeps only the genres
            // interested in that audience and returns once exactly one genre remains. For example,
            // with {1:[A,B], 2:[A,C], 3:[B]}, picking A leaves {1,2}; then picking C leaves {2},
            // which is returned. Otherwise it returns null.
            IDictionary<int, List<AudienceCategory>> interestsList = GameData.Instance.GenreData.GetInterestsList(tlc);
            SortedList<AudienceCategory, int> audWeights = GetAudienceWeights(startTime, tlc);

            List<int> possibleSlc = new List<int>(interestsList.Keys);
            List<AudienceCategory> usedAudiences = new List<AudienceCategory>();
            for (int i = 0; i < 3; i++)
            {
                List<AudienceCategory> possibleAudiences = new List<AudienceCategory>();
                foreach (int slc in possibleSlc)
                {
                    foreach (AudienceCategory audience in interestsList[slc])
                    {
                        if (!usedAudiences.Contains(audience) && !possibleAudiences.Contains(audience))
                        {
                            possibleAudiences.Add(audience);
                        }
                    }
                }

                AudienceCategory? choosenAudience = GetRandomAudienceCategory(possibleAudiences, audWeights);
                if(choosenAudience == null)
                {
                    return null;
                }
                usedAudiences.Add((AudienceCategory)choosenAudience);


                for (int j = 0; j < possibleSlc.Count; j++)
                {
                    if (!interestsList[possibleSlc[j]].Contains((AudienceCategory)choosenAudience))
                    {
                        possibleSlc.Remove(possibleSlc[j]);
                        // Removing shifts later entries down, so the index is stepped back to
                        // avoid skipping one.
                        j--; //Removed Element was before iterator
                    }
                }

                if (possibleSlc.Count == 1)
                {
                    return possibleSlc[0];
                }
            }

            
            return null;
        }

        /// <summary>
        /// Random quality chooser. Chosed quality has a minimum stars rating
        /// </summary>
        /// <returns>Random quality or null</returns>
        private int? ChooseQuality()
        {
            ProbabilityRandomizer<int?> quaRand = new ProbabilityRandomizer<int?>();
            // Candidate qualities are 1 through 6 stars, each weighted for the current phase;
            // non-positive weights are excluded.
            for (int q = 1; q <= 6; q++)
            {
                int weight = GameData.Instance.AIData.GetQualityWeight(q, phase);
                if (weight > 0)
                {
                    quaRand.Add(weight, q);
                }
            }

            int? result = null;
            quaRand.TryNext(ref result);
            return result;
        }

        /// <summary>
        /// Get AudienceCategory by weighted probability randomizer
        /// </summary>
        /// <returns>Random AudienceCategory or null</returns>
        private AudienceCategory? GetRandomAudienceCategory(List<AudienceCategory> possibleAudiences, SortedList<AudienceCategory, int> weights)
        {
            ProbabilityRandomizer<AudienceCategory?> audRandomizer = new ProbabilityRandomizer<AudienceCategory?>();
            foreach (AudienceCategory ac in possibleAudiences)
            {
                // Audiences missing from the weight map, such as MassMarket, or with weight zero
                // or below can never be chosen.
                if (weights.ContainsKey(ac) && weights[ac] > 0)
                {
                    audRandomizer.Add(weights[ac], ac);
                }
            }

            AudienceCategory? result = null;
            audRandomizer.TryNext(ref result);
            return result;
        }


        /// <summary>
        /// Calculates weights of audiences depending on several criteria.
        /// Key:base/targeted audience, (AudienceCategory, int) = (AudienceCategory, weight)
        /// </summary>
        /// <param name="startTime">time of day in workday time (8:00-26:00)</param>
        /// <param name="tlc">top level category of ITelecast to base calulations on</param>
        /// <returns>Map of Base AudienceCategories to their weight</returns>
        private SortedList<AudienceCategory, int> GetAudienceWeights(TimeData startTime, TelecastType tlc)
        {
            SortedList<AudienceCategory, int> result = new SortedList<AudienceCategory, int>();
            foreach (AudienceCategory ac in Enum.GetValues(typeof(AudienceCategory)))
            {        
                // MassMarket is never given a weight, so GetRandomAudienceCategory filters it out.
                if (ac == AudienceCategory.MassMarket) //no mass market selection
                {
                    continue;
                }
                result.Add(ac, GetAudienceWeight(ac, startTime, tlc) );
            }
            return result;
        }

        /// <summary>
        /// Combines Static audience values with time slot mod and added FHub scatter factor.
        /// All Remote viewers are also added potential viewers
        /// </summary>
        /// <param name="ac">audience itself</param>
        /// <param name="startTime">start time of ITelecast</param>
        /// <param name="tlc">ITelecast's tlc</param>
        /// <returns>weight for random choice</returns>
        private int GetAudienceWeight(AudienceCategory ac, TimeData startTime, TelecastType tlc)
        {
            //Fetch raw values and dirty stuff
            float audienceWeightFactor = GameData.Instance.AIData.TargetAudWeightFactor;
            float fuzzyness            = GameData.Instance.AIData.FuzzinessFactor;
            // A random multiplier above 1, drawn with the bounds fuzzyness/2 and fuzzyness; for a
            // factor of 0.4 the bounds are 0.2 and 0.4 before the 1 is added.
            float fuzzyValue           = Random.NextFloat(fuzzyness / 2, fuzzyness) + 1;
            int techLevel              = Station.TechTree.getTechLevel(TechData.TechType.bigger_transmitter);

            //collect targeted audience viewers
            int targetedAudience = 0;
            // Inclusive of techLevel, so level 0 counts even without transmitter upgrades.
            for (int f = 0; f <= techLevel; f++)
            {
                targetedAudience += audiencePool.GetCountOf(f, ac);
            }

            //Check average spread and "time of day" -modifier of targeted group
            float spread = 0;
            int timeslotSpan = GameData.Instance.TelecastTypeData.GetMinimumDuration(tlc);
            for (int i = 0; i < timeslotSpan; i++)
            {
                // Samples the middle of each slot the telecast would cover. With 30-minute slots
                // the offsets are 15, 45 and 75 minutes.
                TimeData time = startTime + new TimeData(0, i * GameData.Instance.MinutesPerSlot + GameData.Instance.MinutesPerSlot / 2);
                spread += ((float)targetedAudience) * GameData.Instance.TimeConsumeData.GetConsumationPercentage(ac, ref time);
            }
            // Averages the sampled audience over the minimum duration of the category.
            spread /= timeslotSpan;

            //Detail weight calculation
            int audience1 = (int)Math.Round(audienceWeightFactor * spread * fuzzyValue);
            int audience2 = (int)Math.Round((1f - audienceWeightFactor) * spread * GameData.Instance.AIData.GetAudienceWeight(ac, phase) * fuzzyValue);

            int result = audience1 + audience2;
            
            return  result;
        }

        /// <summary>
        /// Calls to this are dropped unless DEBUG is defined; it logs every slot of today's
        /// schedule on the first channel, with a dashed line for empty ones.
        /// </summary>
        [Conditional("DEBUG")]
        private void _ShowSchedule()
        {
            Logging.Info("xxxxxxxxxxxxx SCHEDULE OF TODAY xxxxxxxxxxxxxx");
            Schedule schedule = Station.Channels[0].ScheduleOfToday;
            for (int i = 0; i < schedule.Slots.Count; i++)
            {
                string scheduledTelecast = schedule.Slots[i].ScheduledTelecast != null ? (schedule.Slots[i].ScheduledTelecast.Telecast.TopLevelCategory + " " + schedule.Slots[i].ScheduledTelecast.Telecast.GetGenreAsInt() + " " + schedule.Slots[i].ScheduledTelecast.Telecast.ToString() + " >>>> " + schedule.Slots[i].ScheduledTelecast.Telecast.Rating.Value + " Sterne (" + (schedule.Slots[i].ScheduledTelecast.Telecast.Serial != null) + ")") : "------------------------------------";
                Logging.Info(i.ToString("00") + " " + schedule.Slots[i].Time.ToString() + " : " + scheduledTelecast);
            }
            Logging.Info("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
        }
    }
}
