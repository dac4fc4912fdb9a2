/*
 * Owns one Progress tracker per AI capability, each gated by a room, tech or quality condition.
 * Hourly ticks from the AI player are relayed through the OnNextHour event, which every Progress
 * subscribes to in its constructor. When a tech-based level changes, the manager writes it into
 * the station's tech tree, and sabotage levels above 0 unlock that sabotage type. Once per day it
 * records the average quality of the AI's schedule and of the human station's channels.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class ProgressManager
    {
        GameSettings.DifficultyEnum difficulty;
        Progress showConception;
        Progress seriesConception;
        Progress movieConception;
        Progress production;
        Progress postProduction;
        Progress newsProduction;
        Progress newsQuality;
        Progress productionQuality;
        Progress biggerTransmitter;
        Progress velocity;
        Progress fireAlarm;
        Progress heavyMetalRadio;
        Progress jammingTransmitter;
        List<AISabotageType> possibleSabotages;
        float averageQuality;
        float enemyQuality;
        [Network(isNetworked=false)]
        Station station;

        public GameSettings.DifficultyEnum Difficulty
        {
            get { return difficulty; }
            private set { difficulty = value; }
        }
        public Progress ShowConception
        {
            get { return showConception; }
            private set { showConception = value; }
        }
        public Progress SeriesConception
        {
            get { return seriesConception; }
            private set { seriesConception = value; }
        }
        public Progress MovieConception
        {
            get { return movieConception; }
            private set { movieConception = value; }
        }
        public Progress Production
        {
            get { return production; }
            private set { production = value; }
        }
        public Progress PostProduction
        {
            get { return postProduction; }
            private set { postProduction = value; }
        }
        public Progress NewsProduction
        {
            get { return newsProduction; }
            private set { newsProduction = value; }
        }
        public Progress NewsQuality
        {
            get { return newsQuality; }
            private set { newsQuality = value; }
        }
        public Progress ProductionQuality
        {
            get { return productionQuality; }
            private set { productionQuality = value; }
        }
        public Progress BiggerTransmitter
        {
            get { return biggerTransmitter; }
            private set { biggerTransmitter = value; }
        }
        public Progress Velocity
        {
            get { return velocity; }
            private set { velocity = value; }
        }
        public Progress FireAlarm
        {
            get { return fireAlarm; }
            private set { fireAlarm = value; }
        }
        public Progress HeavyMetalRadio
        {
            get { return heavyMetalRadio; }
            private set { heavyMetalRadio = value; }
        }
        public Progress JammingTransmitter
        {
            get { return jammingTransmitter; }
            private set { jammingTransmitter = value; }
        }
        public List<AISabotageType> PossibleSabotages
        {
            get { return possibleSabotages; }
            private set { possibleSabotages = value; }
        }
        public float AverageQuality
        {
            get { return averageQuality; }
            private set { averageQuality = value; }
        }
        public float EnemyQuality
        {
            get { return enemyQuality; }
            private set { enemyQuality = value; }
        }

        public event Action OnNextHour;

        public ProgressManager(Station station, GameSettings.DifficultyEnum difficulty)
        {
            // Set before any Progress is built, because each Progress constructor calls
            // On_LevelChanged, which reads the station's tech tree.
            this.station = station;
            Difficulty = difficulty;

            ShowConception       = new Progress(AIProgressType.ShowConception, new RoomCondition("writersroom"), this);
            SeriesConception     = new Progress(AIProgressType.SeriesConception, new TechCondition(TechData.TechType.make_series_concept), this);
            MovieConception      = new Progress(AIProgressType.MovieConception, new TechCondition(TechData.TechType.make_movie_concept), this);
            Production           = new Progress(AIProgressType.Production, new RoomCondition("studio"), this);
            PostProduction       = new Progress(AIProgressType.PostProduction, new RoomCondition("postproduction"), this);
            NewsProduction       = new Progress(AIProgressType.NewsProduction, new RoomCondition("newsroom"), this);
            NewsQuality          = new Progress(AIProgressType.NewsQuality, new TechCondition(TechData.TechType.news_quality), this);
            ProductionQuality    = new Progress(AIProgressType.ProductionQuality, new QualityCondition(this), this);
            BiggerTransmitter    = new Progress(AIProgressType.BiggerTransmitter, new TechCondition(TechData.TechType.bigger_transmitter), this);
            Velocity             = new Progress(AIProgressType.Velocity, new TechCondition(TechData.TechType.speedup_workers), this);
            if (GameSettings.Instance.IsSabotageAllowed)
            {
                // Must exist before the three sabotage progresses are built, since their first
                // On_LevelChanged may add to it. It stays null when sabotage is not allowed.
                PossibleSabotages = new List<AISabotageType>();
                FireAlarm            = new Progress(AIProgressType.FireAlarm, new TechCondition(TechData.TechType.fire_alarm), this);
                HeavyMetalRadio      = new Progress(AIProgressType.HeavyMetalRadio, new TechCondition(TechData.TechType.heavy_metal_radio), this);
                JammingTransmitter   = new Progress(AIProgressType.JammingTransmitter, new TechCondition(TechData.TechType.jamming_transmitter), this);
            }

            // Neutral values used until the first day-end update.
            AverageQuality = 1;
            EnemyQuality = 1;
        }

        public void On_NextHour()
        {
            if (OnNextHour != null)
            {
                OnNextHour();
            }
        }

        public void On_LevelChanged(AIProgressType progress, int level, TechData.TechType tech)
        {
            Tech techObj = station.TechTree.getTech(tech);
            // Levels above the tech's maximum leave the tree at its last valid level.
            if (level <= techObj.MaxLevel)
            {
                station.TechTree.setTechLevel(tech, (byte)level);
            }

            // The progress type is checked first, so non-sabotage progress never touches
            // PossibleSabotages, even when it is null. The Contains check keeps each type in the
            // list only once.
            if (progress == AIProgressType.HeavyMetalRadio
            && level > 0
            && !PossibleSabotages.Contains(AISabotageType.HeavyMetalRadio))
                PossibleSabotages.Add(AISabotageType.HeavyMetalRadio);
            if (progress == AIProgressType.FireAlarm
            && level > 0
            && !PossibleSabotages.Contains(AISabotageType.FireAlarm))
                PossibleSabotages.Add(AISabotageType.FireAlarm);
            if (progress == AIProgressType.JammingTransmitter
            && level > 0
            && !PossibleSabotages.Contains(AISabotageType.JammingTransmitter))
                PossibleSabotages.Add(AISabotageType.JammingTransmitter);
        }

        /// <summary>
        /// Called at day end. EnemyQuality is the mean over the human station's channels; for
        /// example, channels at 3 and 4 give 3.5.
        /// </summary>
        public void UpdateAverageQuality()
        {
            AverageQuality = station.Channels[0].ScheduleOfToday.GetAverageQuality();

            EnemyQuality = 0;
            foreach (Channel c in Game.Instance.HumanPlayerStation.Channels)
            {
                EnemyQuality += c.ScheduleOfToday.GetAverageQuality();
            }
            EnemyQuality = EnemyQuality / Game.Instance.HumanPlayerStation.Channels.Count;
        }
    }
}
