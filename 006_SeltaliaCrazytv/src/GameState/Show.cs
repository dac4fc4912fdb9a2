/*
 * Models a show telecast with a show genre and a minimum duration taken from game data. When a
 * broadcast ends it pays the station money based on the average audience over the show's running
 * time, scaled by a tech modifier, and then runs the base end-of-broadcast handling.
 */
using System;
using Seltalia.Crazytv.GameSystem;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class Show : Telecast
    {
        protected readonly GameSystem.Network.NetworkVar<GenreShow> genre;
        
        public GenreShow Genre
        {
            get { return genre; }
            set { genre.Set(value); }
        }

        public Show(int objectId) : base(objectId)
        {
        }

        public Show(GenreShow genre) : this(genre, new TelecastName(genre, false))
        {
        }

        public Show(GenreShow genre, TelecastName telecastName)
        {
            this.telecastName.Set(telecastName);
            CommonInit(genre);
        }

        /// <summary>
        /// Builds an unregistered temporary show without a name; reached through
        /// CreateNonNetworkedShow.
        /// </summary>
        protected Show(bool register, GenreShow genre) : base(register)
        {
            CommonInit(genre);
            IsTemp = true;
        }

        public static Show CreateNonNetworkedShow(GenreShow genre)
        {
            return new Show(false, genre);
        }

        protected void CommonInit(GenreShow genre)
        {
            this.genre.Set(genre);
            TopLevelCategory = TelecastType.Show;
            LogoMaterial = GameData.Instance.GenreData.GetMaterialName(genre);
            Duration = GameData.Instance.TelecastTypeData.GetMinimumDuration(TelecastType.Show)*GameData.Instance.MinutesPerSlot;
        }

        internal override int GetGenreAsInt()
        {
            return (int)Genre;
        }

        public override void BroadcastEnds(Channel chan)
        {
            var endTime = Game.Instance.Time.GetCurrentDayTimeData();
            // The start time is the current time minus the show's Duration in minutes, computed
            // through the on-air day calculator.
            var startTime = GameData.Instance.OnAirDayCalculator.Subtract(endTime, DayTimeData.CreateFromMinutes(Duration));

            int averageWatchCount = chan.Station.Stats.WatchStats[chan].GetAverageCount(startTime, endTime);
            // The average viewer count times the show_money modifier, truncated to an int: 1000
            // viewers at 1.5 pays 1500.
            chan.Station.IncreaseMoney((int)(averageWatchCount*chan.Station.TechTree.modifyValue(TechData.Modifier.show_money)),
                                       MoneyIncreaseReason.Gameshow);
            base.BroadcastEnds(chan);
        }
    }
}
