/*
 * Groups the episodes of one telecast under a shared name and an optional episode limit, where 0
 * means no limit. Episodes are appended in airing order, so the last entry is the latest. Only the
 * latest can be taken back again, and GetEpisodeNameOf builds a localized title from the episode's
 * position.
 */
using System;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class TelecastSerial : GameObject
    {
        protected readonly NetworkVar<TelecastName> telecastName;
        protected readonly GameObjectList<Telecast> episodes;


        /// <summary>
        /// Maximum episodes up till the serial is over or 0
        /// </summary>
        protected readonly NetworkVar<int> maxEpisodeCount;

        public TelecastName TelecastName
        {
            get { return telecastName; }
        }

        public Telecast LatestEpsiode
        {
            // Assumes at least one episode; NextToLastEpisode likewise assumes at least two.
            get { return episodes[episodes.Count - 1]; }
        }

        public Telecast NextToLastEpisode
        {
            get { return episodes[episodes.Count - 2]; }
        }

        public int Count
        {
            get { return episodes.Count; }
        }

        /// <summary>
        /// A maximum of 0 means unlimited according to the field comment, so this property
        /// reports false whenever the maximum is 0.
        /// </summary>
        public bool HasReachedMaxEpisodeCount
        {
            get { return MaxEpisodeCount > 0 && Count >= MaxEpisodeCount; }
        }

        /// <summary>
        /// Gets the maximum episode amount
        /// </summary>
        public int MaxEpisodeCount
        {
            get { return (int)maxEpisodeCount; }
        }

        public TelecastSerial(int objectId) : base(objectId)
        {
        }

        public TelecastSerial(Telecast firstEpisode, int maxEpisodeCount)
        {
            this.maxEpisodeCount.Set(maxEpisodeCount);
            // The serial takes its name from the first episode.
            telecastName.Set(firstEpisode.TelecastName);
            AddEpisode(firstEpisode);
        }

        public void AddEpisode(Telecast episode)
        {
            episodes.Add(episode);
        }

        public void RemoveEpisodeIfLast(Telecast episode)
        {
            // Only the latest episode can be removed; a match anywhere else leaves the list
            // unchanged.
            if (episodes.Count > 0 && episodes[episodes.Count - 1] == episode)
            {
                episodes.RemoveAt(episodes.Count - 1);
            }
        }

        internal string GetEpisodeNameOf(Telecast telecast)
        {
            // An episode not in the list gives -1 + 1 = 0, which is treated as episode 1. Example:
            // the third episode of a serial limited to 10 is formatted with 3 and 10.
            int index = episodes.IndexOf(telecast) + 1;
            if (index == 0)
            {
                index = 1;
            }
            if (MaxEpisodeCount > 0)
            {
                return ClientMain.AppData.Loc.Format("telecast_series_limited", TelecastName.GetBaseName(), index, MaxEpisodeCount);
            }
            else if (index == 1)
            {
                return TelecastName.GetBaseName();
            }
            else
            {
                return ClientMain.AppData.Loc.Format("telecast_series", TelecastName.GetBaseName(), index);
            }
        }

        /// <summary>
        /// Matches by reference only and throws when the telecast is absent, unlike
        /// GetEpisodeNameOf, which falls back to 1.
        /// </summary>
        public int IndexOf(Telecast telecast)
        {
            for (int i = 0; i < episodes.Count; i++)
            {
                if (ReferenceEquals(telecast, episodes[i]))
                {
                    return i;
                }
            }
            throw new Exception("The Telecast is not part of the serial");
        }
    }
}
