/*
 * Four IComparer implementations order ServerInformationPanel items by ping, name, condition text
 * or player count. The ping and player comparers read a public sortBy field that chooses ascending
 * order, the default, or descending. The name and condition comparers have no such field and order
 * ascending with culture-sensitive String.Compare.
 */
using System.Collections.Generic;
using System;

namespace Seltalia.Crazytv.MadGui
{
    public class ServerComparer_byPing : IComparer<ServerInformationPanel>
    {
        public enum SortCriteria { FromBigToSmall, FromSmallToBig }

        /// <summary>
        /// May be changed between sorts to flip the order; any value other than FromSmallToBig
        /// gives descending.
        /// </summary>
        public SortCriteria sortBy = SortCriteria.FromSmallToBig;

        public int Compare(ServerInformationPanel x, ServerInformationPanel y)
        {
            if (sortBy == SortCriteria.FromSmallToBig)
            {
                if (x.Ping < y.Ping)
                {
                    return -1;
                }
                else if (x.Ping > y.Ping)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                // Descending: a smaller ping returns 1, so pings 30 and 80 sort as 80 first.
                if (x.Ping < y.Ping)
                {
                    return 1;
                }
                else if (x.Ping > y.Ping)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }       
    }

    public class ServerComparer_byName : IComparer<ServerInformationPanel>
    {
        public int Compare(ServerInformationPanel x, ServerInformationPanel y)
        {
            // String.Compare ranks a null name before any string, so unnamed servers come first.
            return String.Compare(x.ServerName, y.ServerName);
        }
    }

    public class ServerComparer_byCondition : IComparer<ServerInformationPanel>
    {
        public int Compare(ServerInformationPanel x, ServerInformationPanel y)
        {
            // Compares the condition as text, so the order is alphabetical rather than any ranking
            // of states.
            return String.Compare(x.Condition, y.Condition);
        }
    }

    public class ServerComparer_byPlayers : IComparer<ServerInformationPanel>
    {
        public enum SortCriteria { FromBigToSmall, FromSmallToBig }

        /// <summary>
        /// Same rule as the ping comparer: FromSmallToBig ascends and any other value descends.
        /// </summary>
        public SortCriteria sortBy = SortCriteria.FromSmallToBig;

        public int Compare(ServerInformationPanel x, ServerInformationPanel y)
        {
            if (sortBy == SortCriteria.FromSmallToBig)
            {
                if (x.PlayerCount < y.PlayerCount)
                {
                    return -1;
                }
                else if (x.PlayerCount > y.PlayerCount)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                // Descending: a server with more players returns -1 and so sorts first.
                if (x.PlayerCount < y.PlayerCount)
                {
                    return 1;
                }
                else if (x.PlayerCount > y.PlayerCount)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }       
    }
}
