/*
 * Raises station tech levels from the techtree_conditions.csv table. Rows with an empty
 * requirement are granted to every station when Init runs. Any other row is granted to the station
 * that fulfils its condition, reported through the ConditionFullfilled event.
 */
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Util;
using System;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class TechConditionListener : ConditionListener
    {
        private const string TECH_COLUMN = "tech";
        private const string CONDITION_COLUMN = "requirement";

        public TechConditionListener()
            : base(GameSettings.Instance.LoadDataTable("techtree_conditions.csv"), CONDITION_COLUMN)
        { }

        internal void Init()
        {
            // Starts at row 1, so row 0 is never treated as a tech entry; column 0 holds the row
            // name used for lookups.
            for (int i = 1; i < Table.Rows; i++)
            {
                string rowName = Table.GetString(0, i);

                if (Table.GetString(CONDITION_COLUMN, rowName) == String.Empty)
                {
                    foreach (Station station in Game.Instance.Stations)
                    {
                        IncreaseTech(rowName, station);
                    }
                }
            }

            // Subscribed after the initial pass. Init must run once Game.Instance.Stations is
            // filled, since only those stations receive the unconditional techs.
            this.ConditionFullfilled += TechConditionListener_ConditionFullfilled;
        }

        void TechConditionListener_ConditionFullfilled(object sender, ConditionFullfilledEventArgs e)
        {
            IncreaseTech(e.RowID, e.Activator);
        }

        /// <summary>
        /// Maps the row's tech column to a TechType and raises that tech's level in the given
        /// station's tech tree.
        /// </summary>
        private void IncreaseTech(string rowName, Station station)
        {
            string tech = Table.GetString(TECH_COLUMN, rowName);
            TechData.TechType techID = Enum<TechData.TechType>.Parse(tech);
            station.TechTree.increaseTechLevel(techID);
        }
    }
}
