/*
 * Runs a daily media award. A category is a telecast type plus a genre number, and the manager
 * picks the award category, ranks stations by audience in it and pays the winner. DefineCategories
 * rolls today's award category and a forbidden category that never matches it exactly, and keeps
 * the previous award category as yesterday's. CalculateAwardRanking orders stations by the summed
 * average audience of matching telecasts on today's schedules. PayPriceMoney grows the prize, then
 * pays the top-ranked station and credits the win to yesterday's category type. Network variables
 * hold all of this shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util;
using Seltalia.Util.Calculation;
using Random = Seltalia.Util.Random;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// The genre is held as the int value of the enum that belongs to topLevelCategory, so it only
    /// has meaning together with that type.
    /// </summary>
    [Serializable]
    public class MediaCategory : IEquatable<Telecast>
    {
        //0-Movie,1-Series,2-Show
        public TelecastType topLevelCategory;
        //Enum depend on the category
        public int genre;

        public MediaCategory() { }

        public bool Equals(Telecast other)
        {
            // Matches a telecast only when both its type and its genre number are equal.
            return topLevelCategory == other.TopLevelCategory && genre == other.GetGenreAsInt();
        }
    }

    [Serializable]
    public class MediaControllershipManager : GameObject
    {
        protected readonly NetworkVar<MediaCategory> yesterdaysAwardCategory;
        protected readonly NetworkVar<MediaCategory> awardCategory;
        protected readonly GameObjectList<Station> awardRanking;
        protected readonly NetworkVar<int> awardPrice;
        protected readonly NetworkVar<MediaCategory> forbiddenCategory;

        public MediaCategory YesterdaysAwardCategory
        {
            get { return yesterdaysAwardCategory; }
        }
        public MediaCategory AwardCategory
        {
            get { return awardCategory; }
        }
        public GameObjectList<Station> AwardRanking
        {
            get { return awardRanking; }
        }
        public int AwardPrice
        {
            get { return awardPrice; }
            set { awardPrice.Set(value); }
        }
        public MediaCategory ForbiddenCategory
        {
            get { return forbiddenCategory; }
        }

        public MediaControllershipManager(int objectId) : base(objectId) { }

        public MediaControllershipManager() { }

        public void DefineCategories()
        {
            // The current award category moves to yesterday before it is replaced.
            yesterdaysAwardCategory.Set(awardCategory);

            MediaCategory temp = new MediaCategory();
            temp.topLevelCategory = GetRandomCategory();
            temp.genre = GetRandomSubLevelCategory(temp.topLevelCategory, null);

            awardCategory.Set(temp);

            temp = new MediaCategory();
            temp.topLevelCategory = GetRandomCategory();
            // Passing the new award category makes the forbidden category differ from it in type,
            // genre or both.
            temp.genre = GetRandomSubLevelCategory(temp.topLevelCategory, awardCategory);
            forbiddenCategory.Set(temp);
        }

        public void CalculateAwardRanking()
        {
            awardRanking.Clear();

            // With no award category the ranking stays empty, and PayPriceMoney then pays no one.
            if (AwardCategory == null) return;

            Dictionary<Station, long> tempList = new Dictionary<Station, long>(Game.Instance.Stations.Count);
            foreach (Station station in Game.Instance.Stations)
            {
                long channelAudience = 0;
                foreach (Channel channel in station.Channels)
                {
                    foreach (ScheduledTelecast telecast in channel.ScheduleOfToday.GetTelecastsIterator())
                    {
                        if (telecast.Telecast.TopLevelCategory == AwardCategory.topLevelCategory)
                        {
                            switch (telecast.Telecast.TopLevelCategory)
                            {
                                case TelecastType.Movie:
                                    // Here continue skips to the next telecast, so a telecast of
                                    // the right type but another genre adds nothing.
                                    if ((int)(telecast.Telecast as Movie).Genre != AwardCategory.genre) continue;
                                    break;
                                case TelecastType.Series:
                                    if ((int)(telecast.Telecast as Series).Genre != AwardCategory.genre) continue;
                                    break;
                                case TelecastType.Show:
                                    if ((int)(telecast.Telecast as Show).Genre != AwardCategory.genre) continue;
                                    break;
                            }


                            // The audience window runs from the start slot to the slot just after
                            // the telecast, both on the current work day.
                            TimeData time1 = Schedule.SlotStepper.SetStep(telecast.StartSlot).Position;
                            TimeData time2 = Schedule.SlotStepper.SetStep(telecast.StartSlot + telecast.Slots).Position;
                            channelAudience += station.Stats.WatchStats[channel].GetAverageCount(new DayTimeData(Game.Instance.Time.WorkDay, time1), new DayTimeData(Game.Instance.Time.WorkDay, time2));
                        }
                    }
                }
                tempList.Add(station, channelAudience);
            }

            // If no station had any audience, the ranking stays empty and no prize is paid.
            if (tempList.Values.Any(v => v > 0))
            {
                var stations = new List<Station>(Game.Instance.Stations);
                // Sorts in descending order of audience. List.Sort is not stable, so the order
                // among stations with equal audiences is not fixed.
                stations.Sort((s1, s2) => { return tempList[s2].CompareTo(tempList[s1]); });
                awardRanking.Set(stations);
            }
        }

        public void PayPriceMoney(DayTimeData time)
        {
            // Grows the prize by a multiplier and rounds to the nearest 10000: 120000 × 1.25 =
            // 150000, which gives 15 × 10000 = 150000.
            int unroundedValue =
                (int)
                Math.Round((awardPrice*Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.award_price_multiplier)/10000f))*10000;
            // The start value is applied last, so it wins if the maximum is ever set below it.
            AwardPrice = Math.Max(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.award_price_start_value),
                            Math.Min(unroundedValue, Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.award_price_max_value)));

            if (awardRanking.Count > 0)
            {
                // Pays the newly updated prize, not the previous one.
                awardRanking[0].IncreaseMoney(awardPrice, MoneyIncreaseReason.Undefined);
                awardRanking[0].Stats.AwardSammy(YesterdaysAwardCategory.topLevelCategory);
                GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(awardRanking[0], new GameEvents.Conditions.Condition_Event(GameEvents.Parameters.Param_Custom.EVENT_AWARD_WON, AwardPrice, null)));
            }
        }


        private static int GetRandomSubLevelCategory(TelecastType topLevelCategory, MediaCategory ignoredCategory)
        {
            int result;
            do
            {
                switch (topLevelCategory)
                {
                    case TelecastType.Movie:
                        // Picks a declared enum value, not its position, so gaps in the enum's
                        // numbering are kept.
                        result = (int)Enum.GetValues(typeof(GenreMovie)).GetValue(Random.Next(Enum.GetValues(typeof(GenreMovie)).Length));
                        break;
                    case TelecastType.Series:
                        result = (int)Enum.GetValues(typeof(GenreSeries)).GetValue(Random.Next(Enum.GetValues(typeof(GenreSeries)).Length));
                        break;
                    case TelecastType.Show:
                        result = (int)Enum.GetValues(typeof(GenreShow)).GetValue(Random.Next(Enum.GetValues(typeof(GenreShow)).Length));
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("topLevelCategory");
                }
            } while (ignoredCategory != null && ignoredCategory.topLevelCategory == topLevelCategory && ignoredCategory.genre == result);

            return result;
        }

        private static TelecastType GetRandomCategory()
        {
            var temp = new List<TelecastType>();
            // Shows are always possible. Movies and series are added once any station has a level
            // above 0 in the matching concept technology.
            temp.Add(TelecastType.Show);

            foreach (var station in Game.Instance.Stations)
            {
                if (!temp.Contains(TelecastType.Movie) && station.TechTree.getTechLevel(TechData.TechType.make_movie_concept) > 0)
                {
                    temp.Add(TelecastType.Movie);
                }
                if (!temp.Contains(TelecastType.Series) && station.TechTree.getTechLevel(TechData.TechType.make_series_concept) > 0)
                {
                    temp.Add(TelecastType.Series);
                }
            }

            return temp[Random.Next(temp.Count)];
        }
    }
}
