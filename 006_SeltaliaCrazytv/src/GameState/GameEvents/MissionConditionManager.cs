/*
 * Extends ConditionListener with mission rows, including chains named prefix.0, prefix.1 and so on
 * that become active one at a time. The constructor adds plain rows, the first step of each chain,
 * and fixed LOSE and ENEMY_LOSE conditions. When a chain step is fulfilled, the status handler
 * adds the next step and removes the current one before the base handler runs.
 */
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Util.IO;
using System;
using System.Collections.Generic;

namespace Seltalia.Crazytv.GameState.GameEvents
{
    [Serializable()]
    public class MissionConditionManager : ConditionListener
    {
        public const String WIN = "win";
        public const String WIN_ENEMY_LOSE = "win_enemy_lose";
        public const String LOSE = "lose";
        public const String ENEMY_LOSE = "enemy_lose";

        /// <summary>
        /// Maps each chain prefix to the index of its active step. SortedList.Add throws if two .0
        /// rows share a prefix.
        /// </summary>
        SortedList<String, int> connectedConditions = new SortedList<string, int>();
        public MissionConditionManager(Table table)
            : base(table)
        {
            InitializeConditions();

        }
        void InitializeConditions()
        {
            for (int i = 0; i < Table.Rows; i++)
            {
                String row = Table.GetString(0, i);
                // Row names shorter than two characters are skipped. A name with exactly one dot
                // is loaded only if its suffix is 0, so later steps wait for the chain. Names with
                // no dot or with two or more dots load immediately.
                if (row.Length < 2)
                {
                    continue;
                }
                String[] split = row.Split(new char[] { '.' });
                if (split.Length == 2)
                {
                    if (split[1] == "0")
                    {
                        AddConditionFromTable("condition", row);
                        connectedConditions.Add(row.Split(new char[] { '.' })[0], 0);
                    }
                }
                else
                {
                    AddConditionFromTable("condition", row);
                }
            }

            // Added after the table rows under the fixed LOSE and ENEMY_LOSE names.
            AddCondition("nomoney()", LOSE);
            AddCondition("!quit(game_over)", ENEMY_LOSE);
        }

        /// <summary>
        /// Example: when "Tutorial.0" is fulfilled, the counter for "Tutorial" becomes 1, row
        /// "Tutorial.1" is added if the table has it, and "Tutorial.0" is removed. The base handler
        /// still sees the fulfilled step. A chain ends once the next name is missing.
        /// </summary>
        protected override void conditionCollection_StatusChanged(ConditionCollection sender, ConditionArgs args)
        {
            if (sender.IsFullfilled)
            {

                String name = sender.Name;
                String startName = name.Split(new char[] { '.' })[0];
                
                if (connectedConditions.ContainsKey(startName))
                {
                    connectedConditions[startName]++;
                    String nextName = startName + "." + connectedConditions[startName];
                    if (Table.ContainsRow(nextName))
                    {
                        AddConditionFromTable("condition", nextName);
                    }
                    RemoveCondition(sender);
                }
            }
            base.conditionCollection_StatusChanged(sender, args);
        }

        /// <summary>
        /// Returns the first condition of the first collection with the given name, or null if
        /// there is none.
        /// </summary>
        internal Seltalia.Crazytv.GameState.GameEvents.Conditions.Condition GetCondition(string p)
        {
            foreach (ConditionCollection collection in conditions)
            {
                if (collection.Name == p)
                {
                    return collection.Conditions[0];
                }
            }
            return null;
        }
    }
}
