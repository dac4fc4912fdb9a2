/*
 * Models a telecast that runs as a serial of episodes with a genre, a running average quality and
 * an accumulated fanbase. Constructors set the name, then CommonInit fills genre, category,
 * fanbase, logo and a minimum duration, then StartSerial is given a random episode limit. Each
 * airing folds the current rating into OverAllQuality and, on the client from the second episode
 * on, asks the audience calculator to call FanbaseCalculation, which adds fans for the channel
 * airing this series.
 */
using System;
using System.Collections.Generic;
using Seltalia.Util;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// This class models a series that can run multiple episodes
    /// </summary>
    [Serializable]
    public class Series : Telecast
    {
        /// <summary>
        /// The genre of the series
        /// </summary>
        protected readonly GameSystem.Network.NetworkVar<GenreSeries> genre;
        /// <summary>
        /// The overall quality of all aired episodes
        /// </summary>
        protected readonly GameSystem.Network.NetworkVar<int> overAllQuality;
        /// <summary>
        /// Fanbase of the series
        /// </summary>
        protected WatchData fanBase;

        /// <summary>
        /// Genre if the series
        /// </summary>
        public GenreSeries Genre
        {
            get { return genre; }
            set { genre.Set(value); }
        }

        /// <summary>
        /// The current episode count
        /// </summary>
        public int EpisodeCount
        {
            // Without a serial the series counts as a single episode.
            get { return Serial == null ? 1 : Serial.Count; }
        }

        /// <summary>
        /// Overall quality of the series
        /// </summary>
        public int OverAllQuality
        {
            get { return overAllQuality; }
            set { overAllQuality.Set(value); }
        }

        /// <summary>
        /// The fanbase obtained of this series
        /// </summary>
        public WatchData Fanbase
        {
            get { return fanBase; }
            set { fanBase = value; }
        }

        public Series(int objectId) : base(objectId)
        {
        }

        public Series(GenreSeries genre, bool isUserProduction) : this(genre, new TelecastName(genre, false), isUserProduction)
        {
        }

        public Series(GenreSeries genre, TelecastName telecastName, bool isUserProduction)
        {
            this.telecastName.Set(telecastName);
            CommonInit(genre);
            StartSerial(GetRandomEpisodeCount(isUserProduction));
        }

        public static int GetRandomEpisodeCount(bool isUserProduction)
        {
            // User productions always get the configured maximum; other series draw a random count
            // between the configured bounds.
            return isUserProduction ? GameData.Instance.SeriesMaxepisodesMax : Seltalia.Util.Random.Next(GameData.Instance.SeriesMaxepisodesMin, GameData.Instance.SeriesMaxepisodesMax);
        }

        /// <summary>
        /// Builds an unregistered temporary series without a name or serial; reached through
        /// CreateNonNetworkedSeries.
        /// </summary>
        protected Series(bool register, GenreSeries genre) : base(register)
        {
            CommonInit(genre);
            IsTemp = true;
        }

        public static Series CreateNonNetworkedSeries(GenreSeries genre)
        {
            return new Series(false, genre);
        }

        protected void CommonInit(GenreSeries genre)
        {
            Genre = genre;
            TopLevelCategory = TelecastType.Series;
            Fanbase = new WatchData();
            LogoMaterial = GameData.Instance.GenreData.GetMaterialName(genre);
            // The minimum slot count times minutes per slot: for example, 2 slots at 30 minutes
            // gives 60 minutes.
            Duration = GameData.Instance.TelecastTypeData.GetMinimumDuration(TelecastType.Series)*GameData.Instance.MinutesPerSlot;
        }

        public override void StartTelecast(Station station)
        {
            // A running integer average: 3 episodes averaging 60 plus a rating of 80 gives (180 +
            // 80) / 4 = 65.
            OverAllQuality = ((EpisodeCount*OverAllQuality) + Rating.Value)/(EpisodeCount + 1);
            DayTimeData now = new DayTimeData(Game.Instance.Time.WorkDay, Game.Instance.Time.CurrentSlotStartTime);
            // The first episode builds no fanbase; the calculator runs only on the client and only
            // when the serial already has more than one episode.
            if(Game.Instance.IsClient && EpisodeCount > 1)
            {
                Game.Instance.AudienceCalculator.Calculate(now, FanbaseCalculation);
            }
            base.StartTelecast(station);
        }

        private void FanbaseCalculation(Telecast tele, float factor, float maxWeight, int techLevel, int qualityLevel, AudienceCategory audience, List<Channel> qualifiedChannels, Dictionary<Channel, WatchData> result)
        {
            foreach(Channel channel in qualifiedChannels)
            {
                // Only the channel currently airing this series gains fans, and the loop stops
                // after the first such channel.
                if(channel.CurrentProgram.Telecast != this)
                    continue;

                float fanbaseExp = Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.audience_calculation_exponent);
                float fanbaseBase = GameData.Instance.GenreData.GetSeriesInterest(Genre, audience) *
                                    Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.fanbase_percentage);
                // Quality divided by quality raised to the exponent gives quality^(1-exp). An
                // OverAllQuality of 0 would produce 0/0, so it yields no fans.
                int fanAmount = OverAllQuality == 0 ? 0 : (int)(factor*fanbaseBase*(OverAllQuality/(float)Math.Pow((double)OverAllQuality, (double)fanbaseExp)));

                // Example: exponent 0.5 and quality 64 give 64 / 8 = 8; with factor 1 and a base
                // of 10, that adds 80 fans for this tech level and audience.
                Fanbase.Add(techLevel, audience, fanAmount);
                break;
            }
        }

        internal override int GetGenreAsInt()
        {
            return (int)Genre;
        }
    }
}
