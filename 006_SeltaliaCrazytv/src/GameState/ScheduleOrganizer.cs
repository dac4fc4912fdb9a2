/*
 * Plans a TV channel's daily program: it keeps a schedule for each work day, fills empty slots
 * with telecasts chosen by estimated viewers, and pays for them from a local budget. MakePlan is
 * the entry point; it picks a strategy by the game's goal type, and each strategy calls Plan,
 * PlanViewers, PlanAdvertisement and PlanNews in a fixed order, so later steps only see slots that
 * earlier steps left free. Candidates come from FindFittingTelecast, which looks in the channel's
 * own telecasts, its own production, concepts and the auction. GetTelecast then commits the
 * choice, removing it from its source and charging both AvailableMoney and the station. MakeCopy
 * clones the organizer with its schedules, and Dispose releases them.
 */
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.MudTV.AseParser;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Holds the planning state for one channel: the schedules keyed by work day, a private list of
    /// unused telecasts and a money budget that shrinks with every purchase, including test
    /// purchases.
    /// </summary>
    [Serializable()]
    public class ScheduleOrganizer : IDisposable
    {
        /// <summary>
        /// Supplies the station's archives (advertising contracts, concepts, telecasts) and the
        /// account that real purchases are charged to; Dispose sets it to null, so no planning call
        /// may follow Dispose.
        /// </summary>
        [Network(isNetworked = false)]
        private Channel channel;
        /// <summary>
        /// Source of every capability check: production, news and conception levels, transmitter
        /// level, AverageQuality for the quality window, and Difficulty for prices and viewer
        /// fuzziness.
        /// </summary>
        private ProgressManager progress;

        /// <summary>
        /// Telecasts the organizer may still place. GetTelecast removes a program telecast from
        /// this list when it is used, so each one is placed at most once by this organizer.
        /// </summary>
        private List<Telecast> availableTelecasts;
        /// <summary>
        /// Passed unchanged to every price calculation (production and news prices).
        /// </summary>
        private float costFactor;
        /// <summary>
        /// One Schedule per work day number. Entries are created on demand by CreateSchedule, and a
        /// day that already exists is never replaced.
        /// </summary>
        private Dictionary<int, Schedule> schedules;

        public Dictionary<int, Schedule> Schedules
        {
            get  { return schedules; }
            private set { schedules = value; }
        }

        /// <summary>
        /// Budget the planner spends against. It only ever decreases in the shown code: real
        /// purchases also charge the station, while test purchases (onlyTest) charge only this
        /// value.
        /// </summary>
        private int availableMoney;

        public int AvailableMoney
        {
            get { return availableMoney; }
            private set { availableMoney = value; }
        }

        /// <summary>
        /// The telecast list is copied, so removals made by GetTelecast never change the caller's
        /// list. The schedule dictionary starts empty.
        /// </summary>
        public ScheduleOrganizer(ProgressManager progress, Channel channel, List<Telecast> availableTelecasts, int availableMoney, float costFactor)
        {
            this.progress = progress;
            this.channel = channel;
            this.availableTelecasts = new List<Telecast>(availableTelecasts);
            this.AvailableMoney = availableMoney;
            this.costFactor = costFactor;
            this.Schedules = new Dictionary<int, Schedule>();
        }

        /// <summary>
        /// Plans slots firstSlot..lastSlot of the current work day, creating that day's schedule
        /// first if it is missing. A goal type not listed in the switch leaves the schedule created
        /// but unplanned.
        /// </summary>
        public void MakePlan(int firstSlot, int lastSlot)
        {
            int workDay = Game.Instance.Time.WorkDay;
            if (!Schedules.Keys.Contains(workDay))
                CreateSchedule(workDay);

            switch(GameSettings.Instance.GoalOfGame.GoalType)
            {
                case GameSettings.Goal.Type.Money:
                case GameSettings.Goal.Type.Endless:
                    MakePlanMoney(workDay, firstSlot, lastSlot);
                    break;
                case GameSettings.Goal.Type.WatcherCount:
                case GameSettings.Goal.Type.WatcherShare:
                case GameSettings.Goal.Type.Image:
                    MakePlanViewers(workDay, firstSlot, lastSlot);
                    break;
                case GameSettings.Goal.Type.Awards:
                    MakePlanAwards(workDay, firstSlot, lastSlot);
                    break;
                case GameSettings.Goal.Type.Intellectuals:
                    MakePlanIntellectuals(workDay, firstSlot, lastSlot);
                    break;
            }
        }

        /// <summary>
        /// Money strategy, in priority order: advertising contracts (earliest end first), then the
        /// award category, then shows, then news, then whatever available telecasts still fit. Each
        /// step only uses slots the previous steps left free.
        /// </summary>
        private void MakePlanMoney(int day, int firstSlot, int lastSlot)
        {
            List<AdvertisingContract> adContracts = SortAdContracts(channel.Station.ArchiveAdvertisingContracts);
            foreach (AdvertisingContract contract in adContracts)
            {
                // The contract's end day bounds the search over days. testStartSlot is lastSlot +
                // 1, so placements inside the requested range of the first day are real purchases,
                // while later slots and later days are only tested.
                PlanAdvertisement(contract.Advertisement, day, firstSlot, contract.GetEndOfContract(), contract.GetRemainingBroadcasts(), lastSlot + 1);
            }

            if (Game.Instance.MediaManager.AwardCategory != null)
            {
                // The award category yields at most one pattern. Plan evaluates it with the
                // general viewer estimate.
                Plan(GetPatterns(Game.Instance.MediaManager.AwardCategory), day, firstSlot, lastSlot, false);
            }

            Plan(GetPatterns(TelecastType.Show), day, firstSlot, lastSlot, false);

            // News runs after the other telecasts because PlanNews only fills a free slot that is
            // directly followed by an occupied one.
            if (progress.NewsProduction.Level > 0)
                PlanNews(day, firstSlot, lastSlot);

            // Here the pattern list is availableTelecasts itself, so a telecast that GetTelecast
            // removes also drops out of the candidates in Plan's next round.
            Plan(availableTelecasts, day, firstSlot, lastSlot, false);
        }

        /// <summary>
        /// Viewer strategy: the best-rated telecast goes into every free slot, then news is placed
        /// before the telecasts that now fill the schedule.
        /// </summary>
        private void MakePlanViewers(int day, int firstSlot, int lastSlot)
        {
            PlanViewers(day, firstSlot, lastSlot);

            if (progress.NewsProduction.Level > 0)
                PlanNews(day, firstSlot, lastSlot);
        }

        /// <summary>
        /// The award category gets first choice of slots. PlanViewers then fills the rest and still
        /// favours the award telecast when it is within 5 percent of the best candidate.
        /// </summary>
        private void MakePlanAwards(int day, int firstSlot, int lastSlot)
        {
            if (Game.Instance.MediaManager.AwardCategory != null)
            {
                Plan(GetPatterns(Game.Instance.MediaManager.AwardCategory), day, firstSlot, lastSlot, false);
            }

            PlanViewers(day, firstSlot, lastSlot);

            if (progress.NewsProduction.Level > 0)
                PlanNews(day, firstSlot, lastSlot);
        }

        /// <summary>
        /// Telecasts that interest intellectuals are planned first. The last argument true makes
        /// Plan rate them by intellectual viewers only, before the general viewer fill and news.
        /// </summary>
        private void MakePlanIntellectuals(int day, int firstSlot, int lastSlot)
        {
            Plan(GetPatterns(AudienceCategory.Intellectual), day, firstSlot, lastSlot, true);

            PlanViewers(day, firstSlot, lastSlot);

            if (progress.NewsProduction.Level > 0)
                PlanNews(day, firstSlot, lastSlot);
        }

        /// <summary>
        /// Attaches the best-matching contract ad to every scheduled telecast that has none yet and
        /// starts after the current time. News never gets an ad, because GetFittingAd returns null
        /// for it.
        /// </summary>
        public void SetAds(Schedule schedule)
        {
            foreach (ScheduledTelecast st in schedule.GetTelecastsIterator())
            {
                // The slot time must be strictly later than the current time; a telecast starting
                // now or earlier keeps its empty ad.
                if(st.Advertisement == null && !(schedule.Slots[st.StartSlot].Time <= Game.Instance.Time.GetCurrentTimeData()))
                {
                    Advertisement ad = GetFittingAd(st.Telecast);
                    if(ad != null)
                        schedule.AddAdvertisement(st.StartSlot, ad);
                }
            }
        }

        /// <summary>
        /// Simuliert die Werbungplanung und prueft, zu welcher Erfuellung der werbungsspezifischen Rammenbedingungen dieser Plan erfuellt. Gibt die Erfuellung im Intervall von [0, 1] zurueck, dabei ist 1 bedeutet, das der Plan erfuellt werden kann.
        /// </summary>
        /// <param name="ad"></param>
        /// <param name="firstDay"></param>
        /// <param name="firstSlot"></param>
        /// <param name="lastDay"></param>
        /// <param name="remainingBroadcasts"></param>
        /// <returns></returns>
        public float PlanAdvertisement(Advertisement ad, int firstDay, int firstSlot, int lastDay, int remainingBroadcasts, int testStartSlot)
        {
            // Every day up to the contract's end needs a schedule, because both loops below index
            // Schedules[i] directly.
            for (int i = firstDay; i <= lastDay; i++)
            {
                if (!Schedules.Keys.Contains(i))
                    CreateSchedule(i);
            }

            int freeSlots = 0;
            for (int i = firstDay; i <= lastDay; i++)
            {
                // Only the first day starts at firstSlot; later days count from slot 0 to the last
                // slot.
                freeSlots += Schedules[i].GetFreeSlots(i == firstDay ? firstSlot : 0, Schedules[i].Slots.Count - 1);
            }
            // Quick feasibility test: each remaining broadcast needs at least a series' minimum
            // duration of free slots. If that minimum were 2, then 5 broadcasts need 10 slots, and
            // 8 free slots return 0 at once.
            if (remainingBroadcasts * GameData.Instance.TelecastTypeData.GetMinimumDuration(TelecastType.Series) > freeSlots)
                return 0.0f;

            // Patterns come ordered by audience overlap with the ad, then by shorter effective
            // duration, so the best-matching and shortest types are tried first.
            List<Telecast> patterns = GetPatterns(ad);
            int channelCount = 0;
            foreach (Station s in Game.Instance.Stations)
                channelCount += s.Channels.Count;
            // Expected viewers are divided by this factor. After each pass that does not fulfil
            // the contract, it drops by half the channel count. With 4 channels the passes use 4,
            // then 2, and the loop ends at 0; with 1 channel only one pass runs.
            float availMonFactor = (float)channelCount;
            bool fulfilled = false;
            while (availMonFactor >= 1.0f)
            {
                for (int i = 0; i < patterns.Count; i++)
                {
                    /* finden aller scheduledTelecasts */
                    Concept concept = null;
                    // qualityLimit is false, so the lowest acceptable quality is 1 rather than the
                    // value taken from AverageQuality.
                    Telecast st = FindFittingTelecast(patterns[i], false, out concept);
                    if (st == null)
                    {
                        continue;
                    }
                    /* finden aller freien slots */
                    List<int> checkedSlots = new List<int>();
                    bool nextPattern = false;
                    for (int j = firstDay; j <= lastDay && !nextPattern; j++)
                    {
                        if (j == Game.Instance.Time.WorkDay && IsForbidden(st))
                            continue; // am aktuellen Tag darf es nicht passieren, weil diese Methode auch genutzt werden kann, um im laufenden Tag Werbung einzuplanen

                        foreach (int slot in GetFreeSlotIterator(st, Schedules[j], j == firstDay ? firstSlot : 0, Schedules[j].Slots.Count - 1))
                        {
                            if (checkedSlots.Contains(slot))
                                continue;

                            // One sample at the telecast's midpoint, summed over the ad's target
                            // audiences and divided by the current factor. With a factor of 2 and
                            // 9000 expected viewers, 4500 must reach ViewersPerBreak.
                            int expectedViewers = (int)Math.Round((float)GetExpectedViewers(st, Schedules[j].Slots[slot].Time, ad) / availMonFactor);
                            if (expectedViewers >= ad.ViewersPerBreak)
                            {
                                // A slot counts as a test when it lies on a later day or at or
                                // beyond testStartSlot on the first day. Test purchases only
                                // reduce AvailableMoney, yet the telecast is still written into
                                // the schedule.
                                bool onlyTest = j > firstDay || slot >= testStartSlot;
                                Telecast t = GetTelecast(st, concept, onlyTest);
                                // Once a slot passes the threshold, the day loop stops for this
                                // pattern whether or not the purchase succeeds.
                                nextPattern = true;
                                if (t == null)
                                {
                                    break; /* wenn fuer kein pattern t gefunden wird, kann ebensogut zu dem naechsten pattern gewechselt werden */
                                }
                                SetTelecast(Schedules[j], slot, t, ad);
                                // A movie counts as two broadcasts. For example, with 3 remaining,
                                // a movie and then a series reach 0 and finish the contract.
                                remainingBroadcasts -= (st is Movie) ? 2 : 1;
                                if (remainingBroadcasts <= 0)
                                {
                                    fulfilled = true;
                                    break;
                                }
                                // After a successful placement i is decremented, so the for loop
                                // retries the same pattern with a fresh checkedSlots list until it
                                // no longer finds a slot or a telecast.
                                i--;
                                break;
                            }
                            else
                                checkedSlots.Add(slot);
                        }
                    }
                    if (fulfilled)
                        break;
                }
                if (fulfilled)
                    break;
                availMonFactor -= (float)(channelCount / 2f);
            }

            // The result is 0 if broadcasts remain. Otherwise it is the factor of the pass that
            // finished divided by the channel count, for example 1.0 when the first pass succeeds
            // and 0.5 when the second one does.
            if (remainingBroadcasts > 0)
                return 0.0f;
            else
                return availMonFactor / channelCount;
        }

        /// <summary>
        /// Goes through slots firstSlot..lastSlot. At each still-empty slot it rates every type
        /// that fits the free run of slots there and places the telecast with the most expected
        /// viewers. Filled slots are skipped, including those covered by a telecast just placed.
        /// </summary>
        private void PlanViewers(int day, int firstSlot, int lastSlot)
        {
            Schedule daypPlan = Schedules[day];
            for (int i = firstSlot; i <= lastSlot; i++)
            {
                if (daypPlan.Slots[i].ScheduledTelecast != null)
                    continue;

                int freeSlots = 0;
                // Measures the free run starting at i, capped at a movie's minimum duration. If
                // that minimum were 4 and slots i and i+1 are free but i+2 is taken, freeSlots is
                // 2.
                for (int j = 0; j < GameData.Instance.TelecastTypeData.GetMinimumDuration(TelecastType.Movie); j++)
                {
                    if (i + j > daypPlan.Slots.Count - 1 || daypPlan.Slots[i + j].ScheduledTelecast != null)
                        break;
                    freeSlots++;
                }
                List<Telecast> patterns = GetPatterns(freeSlots);

                Dictionary<Telecast, int> evalTelecasts = new Dictionary<Telecast, int>();
                Dictionary<Telecast, Concept> concepts = new Dictionary<Telecast, Concept>();

                Telecast award = null;
                foreach (Telecast pattern in patterns)
                {
                    Concept concept = null;
                    // qualityLimit is true, so new production is only considered within the
                    // quality window around AverageQuality.
                    Telecast t = FindFittingTelecast(pattern, true, out concept);
                    if (t != null)
                    {
                        // Every candidate is sampled over a series' minimum duration, so movies,
                        // shows and series are compared over the same window of slots.
                        int expectedViewers = GetExpectedViewers(t, daypPlan.Slots[i].Time, GameData.Instance.TelecastTypeData.GetMinimumDuration(TelecastType.Series));
                        evalTelecasts.Add(t, expectedViewers);
                        concepts.Add(t, concept);
                        if (Game.Instance.MediaManager.AwardCategory != null && Game.Instance.MediaManager.AwardCategory.Equals(t))
                            award = t;
                    }
                }

                // evalCount starts at 0, so only a candidate with a positive estimate can be
                // chosen; if all estimates are 0 the slot stays empty.
                Telecast bestObj = null;
                int evalCount = 0;
                foreach(Telecast obj in evalTelecasts.Keys)
                {
                    if (evalTelecasts[obj] > evalCount)
                    {
                        bestObj = obj;
                        evalCount = evalTelecasts[obj];
                    }
                }

                if (bestObj != null)
                {
                    if (award != null)
                    {
                        // Relative gap between the best and the award candidate. With best 1000
                        // and award 960 the gap is 0.04, so the award telecast wins. The divisor
                        // is positive, because the best estimate exceeded 0.
                        float diff = Math.Abs((evalTelecasts[bestObj] - evalTelecasts[award]) / (float)(evalTelecasts[bestObj]));
                        if (diff <= 0.05f)
                            bestObj = award;
                    }
                    
                    // A real purchase (onlyTest false). If it fails, the slot stays empty and the
                    // loop moves on.
                    Telecast t = GetTelecast(bestObj, concepts[bestObj], false);

                    if (t != null)
                    {
                        SetTelecast(daypPlan, i, t, null);
                    }
                }
            }
        }

        /// <summary>
        /// Runs up to lastSlot - firstSlot rounds. Each round rebuilds the candidates, because
        /// money and available telecasts change, and places the single best pair of telecast and
        /// slot. With slots 2..10 there are at most 8 rounds, and with equal bounds none.
        /// </summary>
        private void Plan(List<Telecast> patterns, int day, int firstSlot, int lastSlot, bool intellectuals)
        {
            Dictionary<Telecast, List<Tuple<int, int>>> evalList = new Dictionary<Telecast,List<Tuple<int,int>>>();
            Dictionary<Telecast, Concept> concepts = new Dictionary<Telecast, Concept>();

            int days = lastSlot - firstSlot;
            while (days > 0)
            {
                evalList.Clear();
                concepts.Clear();
                foreach (Telecast pattern in patterns)
                {
                    if (IsForbidden(pattern))
                        continue;

                    Telecast t = null;
                    Concept concept = null;
                    // Non-temporary patterns are concrete telecasts and are used as they are,
                    // without a concept. Temporary ones are resolved to a purchasable telecast
                    // first.
                    if (pattern.IsTemp)
                        t = FindFittingTelecast(pattern, true, out concept);
                    else
                        t = pattern;

                    if (t != null)
                    {
                        evalList.Add(t, new List<Tuple<int, int>>());
                        concepts.Add(t, concept);
                    }
                }

                foreach (Telecast t in evalList.Keys)
                {
                    foreach(int slot in GetFreeSlotIterator(t, Schedules[day], firstSlot, lastSlot))
                    {
                        // In intellectual mode the estimate counts only intellectual viewers,
                        // averaged over the telecast's slots.
                        int expectedViewers = intellectuals ? GetExpectedViewers(t, Schedules[day].Slots[slot].Time, AudienceCategory.Intellectual) : GetExpectedViewers(t, Schedules[day].Slots[slot].Time);
                        evalList[t].Add(new Tuple<int, int>(slot, expectedViewers));
                    }
                }

                // abbruch, wenn keine werte vorhanden sind
                bool zeroCount = true;
                foreach (Telecast t in evalList.Keys)
                {
                    if (evalList[t].Count != 0)
                        zeroCount = false;
                }
                if (zeroCount)
                    return;

                Telecast st = null;
                // The starting pair has 0 viewers, so only a strictly positive estimate selects a
                // candidate; ties keep the first one found.
                Tuple<int, int> pair = new Tuple<int,int>(0, 0);
                foreach (Telecast t in evalList.Keys)
                {
                    foreach (Tuple<int, int> p in evalList[t])
                    {
                        if (p.Item2 > pair.Item2)
                        {
                            st = t;
                            pair = new Tuple<int, int>(p.Item1, p.Item2);
                        }
                    }
                }
                if (st == null)
                    return;

                // A failed acquisition still uses up a round. This keeps the loop finite when the
                // same candidate fails again in later rounds.
                Telecast t1 = GetTelecast(st, concepts[st], false);
                if (t1 == null)
                {
                    days--;
                    continue;
                }

                SetTelecast(Schedules[day], pair.Item1, t1, null);

                days--;
            }
        }

        /// <summary>
        /// A one-slot news probe marks candidate slots. The iterator is lazy, so a news placed here
        /// is already seen as occupied when the next slot is checked.
        /// </summary>
        private void PlanNews(int day, int firstSlot, int lastSlot)
        {
            foreach (int objSlot in GetFreeSlotIterator(new News(1, 1, 1), Schedules[day], firstSlot, lastSlot))
            {
                // The following slot must be inside both the planned range and the schedule and
                // must already hold a telecast, because the news is built for that follower's
                // audiences.
                if (objSlot < lastSlot && objSlot < Schedules[day].Slots.Count - 1 && Schedules[day].Slots[objSlot + 1].ScheduledTelecast != null)
                {
                    News news = GetFittingNews(Schedules[day].Slots[objSlot + 1].ScheduledTelecast.Telecast);
                    // No affordable news for this follower; the slot stays free.
                    if (news == null)
                        continue;

                    SetTelecast(Schedules[day], objSlot, news, null);
                }
            }
        }

        #region helpers
        /// <summary>
        /// Finds a fitting telecast for the given pattern in the available telecast list, the concepts or at the auction
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="concept">Set this concept to null before calling this function. If produceable, it will be the fitting concept</param>
        /// <returns></returns>
        private Telecast FindFittingTelecast(Telecast pattern, bool qualityLimit, out Concept concept)
        {
            // Builds a goal object of the pattern's type and genre. Any other top-level type
            // returns null at once.
            concept = null;
            Telecast tGoal = null;
            switch (pattern.TopLevelCategory)
            {
                case TelecastType.Series: tGoal = Series.CreateNonNetworkedSeries((GenreSeries)pattern.GetGenreAsInt()); break;
                case TelecastType.Show: tGoal = Show.CreateNonNetworkedShow((GenreShow)pattern.GetGenreAsInt()); break;
                case TelecastType.Movie: tGoal = Movie.CreateNonNetworkedMovie((GenreMovie)pattern.GetGenreAsInt()); break;
            }
            if (tGoal == null)
                return null;

            // Quality window for new production. With AverageQuality 3.4 and tolerance 1 it spans
            // round(2.4)=2 to round(4.4)=4; without qualityLimit the lower bound is 1.
            int lowerQualLimit = qualityLimit ? (int)Math.Round(progress.AverageQuality - GameData.Instance.AIData.BuyingQualityTolerance) : 1;
            int upperQualLimit = (int)Math.Round(progress.AverageQuality + GameData.Instance.AIData.BuyingQualityTolerance);

            // Goes from novelty 6 down to 1, so the best quality that can be found or afforded
            // wins. At each level the available telecasts are searched before any purchase.
            for (int novelty = 6; novelty >= 1; novelty--)
            {
                tGoal.Rating.SetRating(novelty);

                Telecast t = SearchCollection(availableTelecasts, tGoal, true);
                if (t != null)
                    return t;


                // automatische generierung von papeirsendungen
                if (novelty >= lowerQualLimit && novelty <= upperQualLimit)
                {
                    // Both checks include a random roll against BuyProbability and are evaluated
                    // again for every novelty level.
                    bool makeConcept = AbleToMakeConcept(tGoal);
                    bool produce = AbleToProduce(tGoal);
                    // With both abilities the goal itself is returned, together with an archived
                    // concept when one matches. A null concept means GetTelecast will produce the
                    // telecast from scratch.
                    if (makeConcept && produce)
                    {
                        // sendung steht noch aus -> suchen, ob konzept von ihr vorhanden
                        concept = SearchCollection(channel.Station.ArchiveConcepts, tGoal);
                        if (GameData.Instance.AIData.GetProducingPrice(tGoal, costFactor, progress.Difficulty) <= AvailableMoney)
                            return tGoal;
                        concept = null; // wieder zuruecksetzen
                        // wenn eigene produktion nicht rentabel, dann genauso wie konzep nicht bezahlbar
                    }
                    // Without conception the production needs an existing concept, from the
                    // archive first and then the auction.
                    if (!makeConcept && produce) 
                    {
                        concept = SearchCollection(channel.Station.ArchiveConcepts, tGoal);
                        if (concept == null)
                            concept = SearchCollection(Game.Instance.AuctionManager.OfferedConcepts, tGoal);

                        if (concept != null && GameData.Instance.AIData.GetProducingPrice(tGoal, costFactor, progress.Difficulty) <= AvailableMoney)
                            return tGoal;

                        concept = null;
                        produce = false; // die sendung nicht auf eigene produktion untersuchen, falls kein konzept vorhanden -> evtl suche auf auktion
                    }

                    // Reached when production is impossible or needed a concept that could not be
                    // had. If both checks passed but the price was too high, produce is still true
                    // and the auction is not searched at this novelty.
                    if (!produce)
                    {
                        Telecast tAuc = SearchCollection(Game.Instance.AuctionManager.OfferedTelecasts, tGoal, true);
                        if (tAuc != null && tAuc.Price <= AvailableMoney)
                            return tAuc;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Setzt die Sendung entweder auf auf ein MutableTelecast Objekt, dem schon ein konzept zugewiesen wurde, auf das Programm oder berechnet den preis fuer jede andere Sendung.
        /// Dabei wird je nach situation auf den vorhandenen Geldbestand des Senders abgebucht und bei papiersendung dem Sender hinzugefuegt.
        /// Dabei wird von onlyTest == true dem neuem AvailableMoney der kaufpreis abgezogen. Ausserdem wird bei papiersendungen immer ein neues objekt erzeugt.
        /// </summary>
        /// <returns></returns>
        private Telecast GetTelecast(Telecast t, Concept c, bool onlyTest)
        {
            // Program telecasts are taken as they are; temporary telecasts are produced, either
            // from their concept or from the pattern itself. Null means the source no longer holds
            // the telecast or nothing could be produced.
            if (!t.IsTemp)
            {
                if (!t.IsAtAuction) // programm-sendung
                {
                    // A program telecast is removed even in test mode, and no money is charged for
                    // it.
                    if (availableTelecasts.Remove(t))
                        return t;
                }
                else // auktions-programm-sendung
                {
                    // A test purchase of an auction telecast only lowers AvailableMoney; the
                    // telecast stays offered and the station is not charged.
                    if (onlyTest)
                    {
                        AvailableMoney -= t.Price;
                        return t;
                    }

                    // The price is only charged if the auction still offers the telecast; it then
                    // moves into the station's archive.
                    if (Game.Instance.AuctionManager.OfferedTelecasts.Remove(t))
                    {
                        int price = t.Price;
                        AvailableMoney -= price;
                        channel.Station.DecreaseMoney(price, MoneyDecreaseReason.BuyMedia);
                        t.IsAtAuction = false;
                        channel.Station.ArchiveTelecasts.Add(t);
                        return t;
                    }
                }
            }
            else // papiersendung
            {
                // A test returns the temporary object itself; no new telecast is produced.
                if (onlyTest)
                {
                    AvailableMoney -= GameData.Instance.AIData.GetProducingPrice(t, costFactor, progress.Difficulty);
                    return t;
                }

                if (c != null) // konzept-papiersendung
                {
                    // The concept is taken from the auction when it is marked as offered there,
                    // otherwise from the station's own concept archive.
                    IList<Concept> archive = c.IsAtAuction ? Game.Instance.AuctionManager.OfferedConcepts : channel.Station.ArchiveConcepts;
                    if (archive.Remove(c))
                    {
                        c.IsAtAuction = false;
                        // The produced telecast is the concept's own Telecast object with its
                        // rating changed; no copy is made.
                        Telecast t1 = ProduceTelecast(c, t.Rating.Value);
                        int price = GameData.Instance.AIData.GetProducingPrice(t1, costFactor, progress.Difficulty);
                        AvailableMoney -= price;
                        channel.Station.DecreaseMoney(price, MoneyDecreaseReason.BuyMedia);
                        channel.Station.ArchiveTelecasts.Add(t1);
                        return t1;
                    }
                }
                else // eigentliche papiersendung
                {
                    // Creates a new instance of the pattern's type and genre; the price is
                    // computed from that new object.
                    Telecast t1 = ProduceTelecast(t);
                    if (t1 != null)
                    {
                        int price = GameData.Instance.AIData.GetProducingPrice(t1, costFactor, progress.Difficulty);
                        AvailableMoney -= price;
                        channel.Station.DecreaseMoney(price, MoneyDecreaseReason.BuyMedia);
                        channel.Station.ArchiveTelecasts.Add(t1);
                        return t1;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The telecast goes in first; the ad is then attached at the same start slot. Only the
        /// advertising planner passes an ad.
        /// </summary>
        private void SetTelecast(Schedule schedule, int slot, Telecast t, Advertisement ad)
        {
            schedule.AddTelecast(slot, t);
            if (ad != null)
                schedule.AddAdvertisement(slot, ad);
        }

        /// <summary>
        /// Builds a new telecast of the pattern's type and genre, copies its rating and generates
        /// film info for it. Any other type returns null.
        /// </summary>
        private Telecast ProduceTelecast(Telecast pattern)
        {
            Telecast t = null;
            switch (pattern.TopLevelCategory)
            {
                case TelecastType.Series: t = new Series((GenreSeries)pattern.GetGenreAsInt(), true); break;
                case TelecastType.Show: t = new Show((GenreShow)pattern.GetGenreAsInt()); break;
                case TelecastType.Movie: t = new Movie((GenreMovie)pattern.GetGenreAsInt()); break;
            }

            if(t != null)
            {
                t.Rating.SetRating(pattern.Rating.Value);
                t.FilmInfo = new Seltalia.MudTV.AseParser.Film(GameData.Instance.GenreData.GetFilmletMeta(t), true, false).getFilmInfo();
            }

            return t;
        }

        /// <summary>
        /// Changes the rating of the concept's telecast in place and returns that same object.
        /// </summary>
        private Telecast ProduceTelecast(Concept concept, int quality)
        {
            Telecast tMain = concept.Telecast;
            tMain.Rating.SetRating(quality); // ist papiersendung
            return tMain;
        }

        private News GetFittingNews(Telecast follower)
        {
            // Tries quality 6 down to 1. Quality 6 needs news quality above 0 and production
            // quality of at least 5; lower qualities need production quality at least equal to the
            // quality.
            for (int quality = 6; quality >= 1; quality--)
            {
                if (quality == 6)
                {
                    if (progress.NewsQuality.Level <= 0 || (progress.ProductionQuality.Level < quality - 1))
                        continue;
                }
                else
                {
                    if (quality > progress.ProductionQuality.Level)
                        continue;
                }

                int count = 0;
                // Counts how many snippets the budget covers, at most one per follower audience.
                // If the prices for 1 and 2 snippets fit but the price for 3 does not, count is 2.
                while (count < follower.TargetAudiences.Count && GameData.Instance.AIData.GetPriceForNews(quality, count + 1, costFactor, progress.Difficulty) <= AvailableMoney)
                {
                    count++;
                }

                if (count != 0)
                {
                    List<NewsSnippet> snippets = new List<NewsSnippet>();
                    foreach (AudienceCategory ac in follower.TargetAudiences)
                    {
                        // Takes the first snippet in the pool with this quality for each audience.
                        // Audiences with no such snippet add nothing.
                        foreach (NewsSnippet snippet in News.SnippetPool.Snippets)
                        {
                            if (snippet.Rating.Value == quality && snippet.Audience == ac)
                            {
                                snippets.Add(snippet);
                                break;
                            }
                        }
                    }

                    if (snippets.Count != 0)
                    {
                        // Fewer snippets than affordable: count is capped so that indexing
                        // snippets[i] stays in range.
                        if (count > snippets.Count)
                            count = snippets.Count;

                        // Under the intellectuals goal the intellectual snippet is moved to the
                        // front, so it is kept even when count cuts the list short.
                        if (GameSettings.Instance.GoalOfGame.GoalType == GameSettings.Goal.Type.Intellectuals)
                        {
                            foreach (NewsSnippet snippet in snippets)
                            {
                                if (snippet.Audience == AudienceCategory.Intellectual)
                                {
                                    snippets.Remove(snippet);
                                    snippets.Insert(0, snippet);
                                    break;
                                }
                            }
                        }

                        // The news is stamped with the current work day and time.
                        News news = new News(Game.Instance.Time.WorkDay, Game.Instance.Time.Hour, Game.Instance.Time.Minute);
                        for (int i = 0; i < count; i++)
                        {
                            news.Add(snippets[i].ObjectId, i);
                        }

                        news.Rating.SetRating(quality);

                        news.FilmInfo = new Seltalia.MudTV.AseParser.Film(GameData.Instance.GenreData.GetFilmletMeta(news), true, false).getFilmInfo();

                        // The news is charged for the snippets it actually holds, a number that
                        // can be below the affordable count, and is then stored in the station's
                        // archive.
                        int price = GameData.Instance.AIData.GetPriceForNews(quality, news.Snippets.Count, costFactor, progress.Difficulty);

                        AvailableMoney -= price;
                        channel.Station.DecreaseMoney(price, MoneyDecreaseReason.BuyMedia);
                        channel.Station.ArchiveTelecasts.Add(news);

                        return news;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the ad of the contract whose target audiences overlap most with the telecast's.
        /// Ties keep the first contract, and no overlap returns null.
        /// </summary>
        private Advertisement GetFittingAd(Telecast t)
        {
            if (t == null || t.TopLevelCategory == TelecastType.News)
                return null;

            Advertisement goalAd = null;
            int matchRating = 0;
            foreach (AdvertisingContract contract in channel.Station.ArchiveAdvertisingContracts)
            {
                int matches = CompareTargetAudiences(t.TargetAudiences, contract.Advertisement);
                if (matches > matchRating)
                {
                    goalAd = contract.Advertisement;
                    matchRating = matches;
                }
            }

            return goalAd;
        }

        /// <summary>
        /// Gibt eine Liste mit Sendungen zurueck, die alle moeglichen Kategorien zu einer Werbung umfasst.
        /// Die Sendungen sind nach Passendheit und Dauer sortiert.
        /// </summary>
        /// <returns></returns>
        private List<Telecast> GetPatterns(Advertisement ad)
        {
            Dictionary<Telecast, int> matchingTelecasts = new Dictionary<Telecast, int>();

            foreach (int genre in GameData.Instance.GenreData.SeriesInterest.Keys)
            {
                int matches = CompareTargetAudiences(GameData.Instance.GenreData.SeriesInterest[genre], ad);
                if (matches != 0)
                {
                    Series s = Series.CreateNonNetworkedSeries((GenreSeries)genre);
                    matchingTelecasts.Add(s, matches);
                }
            }

            foreach (int genre in GameData.Instance.GenreData.ShowInterest.Keys)
            {
                int matches = CompareTargetAudiences(GameData.Instance.GenreData.ShowInterest[genre], ad);
                if (matches != 0)
                {
                    Show s = Show.CreateNonNetworkedShow((GenreShow)genre);
                    matchingTelecasts.Add(s, matches);
                }
            }

            foreach (int genre in GameData.Instance.GenreData.MovieInterest.Keys)
            {
                int matches = CompareTargetAudiences(GameData.Instance.GenreData.MovieInterest[genre], ad);
                if (matches != 0)
                {
                    Movie m = Movie.CreateNonNetworkedMovie((GenreMovie)genre);
                    matchingTelecasts.Add(m, matches);
                }
            }

            // sortie fur passendheit mit dem vorletzen slot jeder sendung wird die sortierung durch randwerte verfaelscht
            List<Telecast> patterns = new List<Telecast>(matchingTelecasts.Keys);

            // Seed for the tie breaker, taken from the channel's hash code and truncated to 16
            // bits.
            ushort seed = (ushort)channel.GetHashCode();
            patterns.Sort(new Comparison<Telecast>(
                delegate(Telecast t1, Telecast t2)
                {
                    if (t1 == t2)
                        return 0;

                    // Sorts by overlap in descending order, since t2 is compared to t1.
                    int matches = matchingTelecasts[t2].CompareTo(matchingTelecasts[t1]);
                    if (matches != 0)
                        return matches;

                    // A movie's effective duration is half its duration plus one: 120 gives 61, so
                    // movies can sort before series that run longer.
                    int dur1 = (t1 is Movie) ? (t1.Duration / 2 + 1) : t1.Duration;
                    int dur2 = (t2 is Movie) ? (t2.Duration / 2 + 1) : t2.Duration;
                    if (dur1 == dur2)
                    {
                        // Equal effective durations are ordered by comparing two Random.Project
                        // values derived from the channel seed.
                        return Seltalia.Util.Random.Project(seed, (ushort)dur1).CompareTo(Seltalia.Util.Random.Project(seed, (ushort)(dur2 + 1)));
                    }

                    return dur1.CompareTo(dur2);
                }
            ));
            return patterns;
        }

        /// <summary>
        /// Gibt eine Liste mit Sendungen zurueck, die alle moeglichen Kategorien zu einer Zielgruppe umfasst.
        /// </summary>
        /// <returns></returns>
        private List<Telecast> GetPatterns(AudienceCategory ac)
        {
            List<Telecast> patterns = new List<Telecast>();

            foreach (int genre in GameData.Instance.GenreData.SeriesInterest.Keys)
            {
                if (GameData.Instance.GenreData.SeriesInterest[genre].Contains(ac))
                {
                    Telecast t = Series.CreateNonNetworkedSeries((GenreSeries)genre);
                    if (!IsForbidden(t))
                        patterns.Add(t);
                }
            }

            foreach (int genre in GameData.Instance.GenreData.ShowInterest.Keys)
            {
                if (GameData.Instance.GenreData.ShowInterest[genre].Contains(ac))
                {
                    Telecast t = Show.CreateNonNetworkedShow((GenreShow)genre);
                    if (!IsForbidden(t))
                        patterns.Add(t);
                }
            }

            foreach (int genre in GameData.Instance.GenreData.MovieInterest.Keys)
            {
                if (GameData.Instance.GenreData.MovieInterest[genre].Contains(ac))
                {
                    Telecast t = Movie.CreateNonNetworkedMovie((GenreMovie)genre);
                    if (!IsForbidden(t))
                        patterns.Add(t);
                }
            }           

            return patterns;
        }

        /// <summary>
        /// One pattern for the category's type and genre; the list is empty for any other top-level
        /// type.
        /// </summary>
        private List<Telecast> GetPatterns(MediaCategory mc)
        {
            List<Telecast> list = new List<Telecast>();
            Telecast t = null;
            switch (mc.topLevelCategory)
            {
                case TelecastType.Series: t = Series.CreateNonNetworkedSeries((GenreSeries)mc.genre); break;
                case TelecastType.Show: t = Show.CreateNonNetworkedShow((GenreShow)mc.genre); break;
                case TelecastType.Movie: t = Movie.CreateNonNetworkedMovie((GenreMovie)mc.genre); break;
            }
            if(t != null)
                list.Add(t);

            return list;
        }

        /// <summary>
        /// One pattern per enum value of the type's genre, except the forbidden one; other types
        /// give an empty list.
        /// </summary>
        private List<Telecast> GetPatterns(TelecastType tlc)
        {
            List<Telecast> list = new List<Telecast>();
            switch(tlc)
            {
                case TelecastType.Series:
                    Array genreS = Enum.GetValues(typeof(GenreSeries));
                    foreach(GenreSeries gs in genreS)
                    {
                        Telecast t = Series.CreateNonNetworkedSeries(gs);
                        if (!IsForbidden(t))
                            list.Add(t);
                    }
                    break;
                case TelecastType.Show:
                    Array genreSh = Enum.GetValues(typeof(GenreShow));
                    foreach (GenreShow gs in genreSh)
                    {
                        Telecast t = Show.CreateNonNetworkedShow(gs);
                        if (!IsForbidden(t))
                            list.Add(t);
                    }
                    break;
                case TelecastType.Movie:
                    Array genreM = Enum.GetValues(typeof(GenreMovie));
                    foreach (GenreMovie gs in genreM)
                    {
                        Telecast t = Movie.CreateNonNetworkedMovie(gs);
                        if (!IsForbidden(t))
                            list.Add(t);
                    }
                    break;
            }
            return list;
        }

        /// <summary>
        /// Gibt eine Liste mit sen Sendungen zurueck, die auf die angegebene Slotanzahl passen.
        /// </summary>
        /// <param name="freeSlots"></param>
        /// <returns></returns>
        private List<Telecast> GetPatterns(int freeSlots)
        {
            List<Telecast> patterns = new List<Telecast>();

            Array genreS = Enum.GetValues(typeof(GenreSeries));
            if (freeSlots >= GameData.Instance.TelecastTypeData.GetMinimumDuration(TelecastType.Series))
            {
                foreach (GenreSeries genre in genreS)
                {
                    Telecast t = Series.CreateNonNetworkedSeries(genre);
                    if (!IsForbidden(t))
                        patterns.Add(t);
                }
            }

            Array genreSh = Enum.GetValues(typeof(GenreShow));
            if (freeSlots >= GameData.Instance.TelecastTypeData.GetMinimumDuration(TelecastType.Show))
            {
                foreach (GenreShow genre in genreSh)
                {
                    Telecast t = Show.CreateNonNetworkedShow(genre);
                    if (!IsForbidden(t))
                        patterns.Add(t);
                }
            }

            Array genreM = Enum.GetValues(typeof(GenreMovie));
            if (freeSlots >= GameData.Instance.TelecastTypeData.GetMinimumDuration(TelecastType.Movie))
            {
                foreach (GenreMovie genre in genreM)
                {
                    Telecast t = Movie.CreateNonNetworkedMovie(genre);
                    if (!IsForbidden(t))
                        patterns.Add(t);
                }
            }

            return patterns;
        }

        /// <summary>
        /// Calculates a estimated number of watchers from all scheduled slots.
        /// </summary>
        /// <param name="telecast"></param>
        /// <param name="startTime"></param>
        /// <returns></returns>
        private int GetExpectedViewers(Telecast telecast, TimeData startTime)
        {
            // Integer division: a 90-minute telecast with 30-minute slots is sampled over 3 slots,
            // and any remainder is dropped.
            int minimumSlotCount = telecast.Duration / GameData.Instance.MinutesPerSlot;
            return GetExpectedViewers(telecast, startTime, minimumSlotCount);
        }

        /// <summary>
        /// Samples the watcher count at the middle of each slot and averages the samples.
        /// requiredSlots must be at least 1, since the sum is divided by it.
        /// </summary>
        private int GetExpectedViewers(Telecast telecast, TimeData startTime, int requiredSlots)
        {
            int sum = 0;
            for (int i = 0; i < requiredSlots; i++)
            {
                TimeData time = startTime + new TimeData(0, GameData.Instance.MinutesPerSlot / 2) + new TimeData(0, i * GameData.Instance.MinutesPerSlot);
                sum += AudienceCountCalculator.GetWatcherCount(telecast, progress.BiggerTransmitter.Level, ref time, true);
            }

            // The division is an integer division before the fuzziness factor is applied:
            // 1000+1200+1300 over 3 gives 1166, which is then multiplied.
            return (int)Math.Round(sum / requiredSlots * GameData.Instance.AIData.GetRandomAudCalcFuzziness(progress.Difficulty));
        }

        /// <summary>
        /// Same averaging, but counting only the given audience category.
        /// </summary>
        private int GetExpectedViewers(Telecast telecast, TimeData startTime, AudienceCategory ac)
        {
            int sum = 0;
            int requiredSlots = telecast.Duration / GameData.Instance.MinutesPerSlot;
            for (int i = 0; i < requiredSlots; i++)
            {
                TimeData time = startTime + new TimeData(0, GameData.Instance.MinutesPerSlot / 2) + new TimeData(0, i * GameData.Instance.MinutesPerSlot);
                sum += AudienceCountCalculator.GetWatcherCount(telecast, progress.BiggerTransmitter.Level, ref time, ac, true);
            }

            return (int)Math.Round(sum / requiredSlots * GameData.Instance.AIData.GetRandomAudCalcFuzziness(progress.Difficulty));
        }

        /// <summary>
        /// Takes one sample at the telecast's midpoint for each of the ad's target audiences and
        /// returns their sum with fuzziness applied.
        /// </summary>
        private int GetExpectedViewers(Telecast telecast, TimeData startTime, Advertisement ad)
        {
            int sum = 0;
            TimeData time = startTime + new TimeData(0, telecast.Duration / 2);
            foreach (AudienceCategory ac in ad.TargetAudiences)
            {
                sum += AudienceCountCalculator.GetWatcherCount(telecast, progress.BiggerTransmitter.Level, ref time, ac, true);
            }

            return (int)Math.Round(sum * GameData.Instance.AIData.GetRandomAudCalcFuzziness(progress.Difficulty));
        }

        private void CreateSchedule(int day)
        {
            // Creates the day's schedule with one span per hour from the on-air start to the end
            // hour, starting at the on-air start, with slots of MinutesPerSlot minutes.
            Schedules.Add(day, new Schedule(false, Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour) - Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start), new TimeData(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start), 0), GameData.Instance.MinutesPerSlot, day));
        }

        /// <summary>
        /// Counts the entries of audiences that also appear in the ad's targets; a duplicate entry
        /// counts twice.
        /// </summary>
        private int CompareTargetAudiences(IList<AudienceCategory> audiences, Advertisement ad)
        {
            int matches = 0;
            foreach (AudienceCategory ac in audiences)
                if (ad.TargetAudiences.Contains(ac))
                    matches++;
            
            return matches;
        }

        /// <summary>
        /// True only while a forbidden category is set and equals the telecast.
        /// </summary>
        private bool IsForbidden(Telecast t)
        {
            MediaCategory forbiddenCategory = Game.Instance.MediaManager.ForbiddenCategory;
            return forbiddenCategory != null && forbiddenCategory.Equals(t);
        }

        /// <summary>
        /// Needs a production level above 0 and passes a random roll. With BuyProbability 0.3, a
        /// roll below 30 refuses production. Rating 6 or more also needs post production and
        /// production quality of at least 5.
        /// </summary>
        private bool AbleToProduce(Telecast t)
        {
            if (progress.Production.Level <= 0)
                return false;

            if (Seltalia.Util.Random.Next(0, 100) < GameData.Instance.AIData.BuyProbability * 100)
                return false;

            if (t.Rating.Value >= 6)
                return progress.PostProduction.Level > 0 && progress.ProductionQuality.Level >= 5;
            else
                return progress.ProductionQuality.Level >= t.Rating.Value;
        }

        /// <summary>
        /// The conception level for the telecast's type must be above 0, followed by the same
        /// random roll as AbleToProduce. Other types always return false.
        /// </summary>
        private bool AbleToMakeConcept(Telecast t)
        {
            switch (t.TopLevelCategory)
            {
                case TelecastType.Series:
                    if (progress.SeriesConception.Level <= 0)
                        return false;
                    break;
                case TelecastType.Show:
                    if (progress.ShowConception.Level <= 0)
                        return false;
                    break;
                case TelecastType.Movie:
                    if (progress.MovieConception.Level <= 0)
                        return false;
                    break;
                default: return false;
            }

            if (Seltalia.Util.Random.Next(0, 100) < GameData.Instance.AIData.BuyProbability * 100)
                return false;
            
            return true;
        }

        /// <summary>
        /// Searches in a collection for fitting telecasts 
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="pattern"></param>
        /// <param name="qualityFit">Bestimmt ob die Qualitaet exakt uebereinstimmen soll oder eine niedrigere auch akzeptiert wird</param>
        /// <returns></returns>
        private Telecast SearchCollection(IList<Telecast> collection, Telecast pattern, bool qualityFit)
        {
            if (pattern.TopLevelCategory == TelecastType.Series)
            {
                Series s = null;
                foreach (Telecast candidate in collection)
                {
                    if (candidate.TopLevelCategory == TelecastType.Series && candidate.GetGenreAsInt() == pattern.GetGenreAsInt()
                        && (!qualityFit || candidate.Rating.Novelty == pattern.Rating.Novelty)
                        && (s == null || ((Series)candidate).EpisodeCount > s.EpisodeCount))
                    {
                        s = (Series)candidate;
                    }
                }
                return s;
            }
            else
            {
                foreach (Telecast candidate in collection)
                {
                    if (candidate.TopLevelCategory == pattern.TopLevelCategory && candidate.GetGenreAsInt() == pattern.GetGenreAsInt() && (!qualityFit || candidate.Rating.Novelty == pattern.Rating.Novelty))
                    {
                        return candidate;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Sucht sich die beste Sendung aus einer Collection anhand des Musters heraus 
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        private Concept SearchCollection(IList<Concept> collection, Telecast pattern)
        {
            Concept concept = null;
            foreach (Concept candidate in collection)
            {
                if (candidate.Telecast.TopLevelCategory == pattern.TopLevelCategory && candidate.Telecast.GetGenreAsInt() == pattern.GetGenreAsInt() && candidate.Telecast.Rating.Novelty >= pattern.Rating.Novelty - progress.PostProduction.Level)
                {
                    if (concept == null)
                        concept = candidate;
                    else
                    {
                        // For series, more episodes win outright and fewer are skipped. With equal
                        // episodes, and for all other types, the lower novelty replaces the
                        // current choice.
                        if (pattern.TopLevelCategory == TelecastType.Series)
                        {
                            int cmp = ((Series)candidate.Telecast).EpisodeCount.CompareTo(((Series)concept.Telecast).EpisodeCount);
                            if (cmp < 0)
                                continue;
                            if (cmp > 0)
                                concept = candidate;
                        }
                        if (concept.Telecast.Rating.Novelty > candidate.Telecast.Rating.Novelty)
                        {
                            concept = candidate;
                        }
                    }
                }
            }

            return concept;
        }

        /// <summary>
        /// Sorts a copy by contract end in ascending order, then by remaining broadcasts in
        /// descending order. The archive list itself keeps its order.
        /// </summary>
        private List<AdvertisingContract> SortAdContracts(IList<AdvertisingContract> adContracts)
        {
            List<AdvertisingContract> list = new List<AdvertisingContract>(adContracts);
            list.Sort(new Comparison<AdvertisingContract>(
                delegate(AdvertisingContract a1, AdvertisingContract a2)
                {
                    int endCmp = a1.GetEndOfContract().CompareTo(a2.GetEndOfContract());
                    if (endCmp != 0)
                        return endCmp;

                    return a2.GetRemainingBroadcasts().CompareTo(a1.GetRemainingBroadcasts());
                }
            ));
            return list;
        }

        /// <summary>
        /// Lazily yields every start slot in the range where all slots the telecast needs are
        /// inside the schedule and empty. Only the start is bounded by lastSlot, so the telecast
        /// may run past it. Each slot is checked when it is reached, so placements made during
        /// iteration are taken into account.
        /// </summary>
        private IEnumerable<int> GetFreeSlotIterator(Telecast t, Schedule s, int firstSlot, int lastSlot)
        {
            for (int j = firstSlot; j <= lastSlot; j++)
            {
                bool fits = true;
                int sCount = s.GetSlotsRequired(t.Duration);
                for (int k = 0; k < sCount; k++)
                {
                    if (j + k > s.Slots.Count - 1 || s.Slots[j + k].ScheduledTelecast != null)
                    {
                        fits = false;
                        break;
                    }
                }

                if (!fits)
                    continue;

                yield return j;
            }
        }

        /// <summary>
        /// The constructor copies the telecast list, so the copy can remove telecasts without
        /// touching this organizer. Schedules are cloned through Schedule.Clone, while progress and
        /// channel are shared.
        /// </summary>
        public ScheduleOrganizer MakeCopy(bool registerObject)
        {
            ScheduleOrganizer so = new ScheduleOrganizer(progress, channel, availableTelecasts, AvailableMoney, costFactor);
            foreach (int i in Schedules.Keys)
                so.Schedules.Add(i, Schedules[i].Clone(registerObject));
            return so;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Drops the channel and disposes every schedule; the dictionary itself keeps its entries.
        /// </summary>
        public void Dispose()
        {
            this.channel = null;
            foreach (Schedule s in Schedules.Values)
                s.Dispose();
        }

        #endregion
    }
}
