/*
 * Works out each day's market shares, image changes and the per-category best and worst station
 * for all stations of the running game. DoEndOfDayCalculation first sums each channel's
 * per-category counts for the day's broadcast hours into a market share per station. It then
 * scores every station's telecasts of today per audience category and stores the top and bottom
 * scorers in LoveStation and HateStation. Finally it moves each station's image up or down by how
 * far its score lies from the average, clamped to the image limits. Image-change conditions are
 * raised through the server game event manager along the way.
 */
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Util;

#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
#endregion

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class GlobalDayStats : GameObject
    {
        #region Properties

        /// <summary>
        /// Keyed by every audience category except MassMarket; a null value means no station
        /// qualified that day.
        /// </summary>
        public readonly NetworkDictionary<AudienceCategory, Station> LoveStation;
        public readonly NetworkDictionary<AudienceCategory, Station> HateStation;

        #endregion

        public GlobalDayStats(int objectId)
            : base(objectId)
        {
        }

        /// <summary>
        /// Seeds both maps with null for each category except MassMarket, the same key set
        /// DoEndOfDayCalculation later assigns by indexer.
        /// </summary>
        public GlobalDayStats()
        {
            foreach (Station station in Game.Instance.Stations)
            {
                AddStation(station);
            }
            foreach (AudienceCategory ac in Enum.GetValues(typeof(AudienceCategory)))
            {
                if (ac != AudienceCategory.MassMarket)
                {
                    LoveStation.Add(ac, null);
                    HateStation.Add(ac, null);
                }
            }
        }

        public void AddStation(Station station)
        {
        }
        
        public void DoEndOfDayCalculation(int day)
        {
            // Per-channel counts per category, plus their running totals per station and over all
            // stations, feed the market share below.
            Dictionary<Channel, Dictionary<AudienceCategory, long>> sharelist = new Dictionary<Channel, Dictionary<AudienceCategory, long>>();
            Dictionary<Station, long> stationShare = new Dictionary<Station, long>();
            long totalShare = 0;
            foreach (Station station in Game.Instance.Stations)
            {
                stationShare.Add(station, 0);
                foreach (Channel c in station.Channels)
                {
                    // Dictionary.Add throws if the same channel is met twice across the stations'
                    // channel lists.
                    sharelist.Add(c, new Dictionary<AudienceCategory, long>());
                    foreach (AudienceCategory ac in Enum<AudienceCategory>.GetValues())
                    {
                        if (ac != AudienceCategory.MassMarket)
                        {
                            // Counts span the given day from the on_air_start hour to the
                            // end_hour, both read as rounded modifier values.
                            sharelist[c].Add(ac, station.Stats.WatchStats[c].GetIncorrectCount(new DayTimeData(day, Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start), 0), new DayTimeData(day, Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour), 0)));
                            stationShare[station] += sharelist[c][ac];
                            totalShare += sharelist[c][ac];
                        }
                    }
                }
            }
            foreach (Station station in Game.Instance.Stations)
            {
                // Share is the station's fraction of all counts, e.g. 30 and 10 give 0.75 and
                // 0.25; a total of zero gives 0 for every station.
                float marketshare = totalShare > 0 ? ((float) stationShare[station]) / ((float) totalShare) : 0f;
                station.Stats.MarketShare.Add(day, marketshare);
            }

            {
                Dictionary<AudienceCategory, Dictionary<Station, float>> attractiveness = new Dictionary<AudienceCategory, Dictionary<Station, float>>();
                {
                    // The exponent comes from a rounded integer, so the rating is always raised to
                    // a whole power.
                    float attractionExponent = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.image_quality_exponent);

                    foreach (AudienceCategory ac in Enum.GetValues(typeof(AudienceCategory)))
                    {
                        if (ac != AudienceCategory.MassMarket)
                        {
                            attractiveness.Add(ac, new Dictionary<Station, float>());
                            foreach (Station s in Game.Instance.Stations)
                            {
                                foreach (Channel c in s.Channels)
                                {
                                    // Every station with a channel gets a zero entry even without
                                    // telecasts, so it still takes part in the average and the
                                    // image step below.
                                    if (!attractiveness[ac].ContainsKey(c.Station))
                                        attractiveness[ac].Add(c.Station, 0f);

                                    foreach (ScheduledTelecast sc in c.ScheduleOfToday.GetTelecastsIterator())
                                    {
                                        if (sc.Telecast != null)
                                        {
                                            // Score is interest times rating to the exponent times
                                            // image weight, e.g. interest 2, rating 3, exponent 2,
                                            // weight 0.5 gives 2 * 9 * 0.5 = 9; scores of all
                                            // telecasts on all the station's channels add up.
                                            float attraction = GameData.Instance.GenreData.GetInterest(ac, sc.Telecast) * ((float)Math.Pow(sc.Telecast.Rating.Value, attractionExponent)) * GameData.Instance.TelecastTypeData.GetImageWeight(sc.Telecast);
                                            attractiveness[ac][c.Station] += attraction;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    foreach (AudienceCategory ac in attractiveness.Keys)
                    {
                        float totalAttractiveness = 0f;
                        // Maximum starts at 0 and so never goes negative, while minimum starts at
                        // float.MaxValue and takes the lowest score, zero scores included.
                        float maximumAttractiveness = 0f;
                        float minimumAttractiveness = float.MaxValue;
                        Station maximumStation = null;
                        Station minimumStation = null;
                        foreach (Station s in attractiveness[ac].Keys)
                        {
                            totalAttractiveness += attractiveness[ac][s];
                            if (attractiveness[ac][s] > maximumAttractiveness)
                                maximumAttractiveness = attractiveness[ac][s];
                            if (attractiveness[ac][s] < minimumAttractiveness)
                                minimumAttractiveness = attractiveness[ac][s];
                            // On equal scores the station with the higher current image wins; a
                            // station scoring exactly 0 is never picked.
                            if (maximumStation == null || attractiveness[ac][maximumStation] < attractiveness[ac][s]
                                || (attractiveness[ac][maximumStation] == attractiveness[ac][s] 
                                && maximumStation.Image[ac] < s.Image[ac]))
                            {
                                if(attractiveness[ac][s] != 0f) maximumStation = s;
                            }
                            // On equal scores the station with the lower current image is picked,
                            // and again a zero score never is.
                            if (minimumStation == null || attractiveness[ac][minimumStation] > attractiveness[ac][s]
                                || (attractiveness[ac][minimumStation] == attractiveness[ac][s]
                                && minimumStation.Image[ac] > s.Image[ac]))
                            {
                                if(attractiveness[ac][s] != 0f) minimumStation = s;
                            }
                        }

                        LoveStation[ac] = maximumStation;
                        if (maximumStation != null)
                        {
                            GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(maximumStation, Condition_Rise_Fall.CreateForImage(ac, int.MaxValue)));
                        }
                        // When only one station scores above zero it is both minimum and maximum,
                        // so it is loved but not hated.
                        HateStation[ac] = (minimumStation == maximumStation) ? null : minimumStation;
                        // The condition for the minimum station is raised whenever one exists,
                        // also when HateStation was just set to null.
                        if (minimumStation != null)
                        {
                            GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(minimumStation, Condition_Rise_Fall.CreateForImage(ac, int.MinValue + 1)));
                        }

                        //changes: stations with higher attraction values might get better images
                        float averageAttractiveness = totalAttractiveness / attractiveness[ac].Keys.Count;

                        foreach (Station s in attractiveness[ac].Keys)
                        {
                            // Scores above average are scaled against the maximum's distance from
                            // the average, those at or below it against the minimum's distance, so
                            // the range is -1 to 1 before scaling. E.g. scores 10, 20, 30 with a
                            // maximum difference of 4 give steps -4, 0 and 4; the int cast
                            // truncates toward zero.
                            float delta = attractiveness[ac][s] - averageAttractiveness;
                            float divisor = (delta > 0) ? maximumAttractiveness - averageAttractiveness : averageAttractiveness - minimumAttractiveness;
                            int step = (divisor == 0) ? 0 : (int)((delta / divisor) * GameData.Instance.StationCountData.GetMaxImageDifference(attractiveness[ac].Keys.Count));
                            
                            //some fuses
                            if (s.Image[ac] + step > Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.max_image))
                                step = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.max_image) - s.Image[ac];
                            else if (s.Image[ac] + step <= Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.min_image))
                                step = Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.min_image) - s.Image[ac] + 1;

                            // History is keyed by the current work day, not by the day argument.
                            int newImage = s.Image[ac] + step;
                            s.Stats.Image.AddOrChangeInnerData(ac, Game.Instance.Time.WorkDay, newImage);
                            s.Stats.ImageDifference.AddOrChangeInnerData(ac, Game.Instance.Time.WorkDay, step);
                            // The comparison needs the old image, so the assignment below must
                            // stay after it; the condition is raised only on a real change.
                            if (newImage != s.Image[ac])
                            {
                                GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(s, Condition_Rise_Fall.CreateForImage(ac, newImage)));
                            }
                            s.Image[ac] = newImage;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the velocity of the image changes.
        /// </summary>
        /// <param name="key">Station</param>
        /// <param name="image">List of all Stations sorted in ascending order</param>
        /// <param name="maximumImageChange">maximum image change</param>
        /// <returns>image change</returns>
        private int GetImageChange(Station key, List<Station> image, int maximumImageChange)
        {
            // Rank is the station's index plus one over the list length, times the maximum,
            // rounded half to even, e.g. index 1 of 4 with maximum 8 gives 8 * 2 / 4 = 4; a
            // station not in the list gives 0.
            return (int)Math.Round(maximumImageChange * ((float)(image.IndexOf(key) + 1) / (float)image.Count));
        }

        /// <summary>
        /// Sort a list why an AudienceCategory-type. Simple bubble-sort.
        /// </summary>
        /// <param name="stations">List of Stations</param>
        /// <param name="ac">AudienceCategory</param>
        /// <param name="highestFirst">true: highest first, otherwise: lowest first</param>
        private void SortStations(List<Station> stations, AudienceCategory ac, bool highestFirst)
        {
            // Sorts in place by today's watcher count for the category, comparing each pair i < j
            // and swapping when the later one should come first.
            for (int i = 0; i < stations.Count; i++)
            {
                for (int j = i + 1; j < stations.Count; j++)
                {
                    if ((highestFirst && stations[j].Stats.StatsOfToday.Watchers[ac] > stations[i].Stats.StatsOfToday.Watchers[ac])
                        || (!highestFirst && stations[j].Stats.StatsOfToday.Watchers[ac] < stations[i].Stats.StatsOfToday.Watchers[ac]))
                    {
                        Station temp = stations[i];
                        stations[i] = stations[j];
                        stations[j] = temp;
                    }
                }
            }
        }
    }
}
