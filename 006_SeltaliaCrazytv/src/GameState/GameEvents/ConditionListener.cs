using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Util.IO;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameState.GameEvents
{
    /// <summary>
    /// Holds the condition collections of an event table, one per row, passes every game event on
    /// to them and raises ConditionFullfilled with the row name when a collection is fulfilled.
    /// </summary>
    [Serializable]
    public class ConditionListener
    {
        private Table table;

        protected List<ConditionCollection> conditions = new List<ConditionCollection>();

        public event EventHandler<ConditionFullfilledEventArgs> ConditionFullfilled;

        protected Table Table
        {
            get { return table; }
        }

        /// <summary>
        /// Starts empty; the rows are added by the subclass.
        /// </summary>
        public ConditionListener(Table table)
        {
            this.table = table;
        }

        /// <summary>
        /// Adds the condition of every data row (row 0 is the header); rows with an empty or
        /// unreadable condition are left out.
        /// </summary>
        public ConditionListener(Table table, string conditionColumn)
            : this(table)
        {
            for (int row = 1; row < table.Rows; row++)
            {
                AddConditionFromTable(conditionColumn, table.GetString(0, row));
            }
        }

        protected void AddConditionFromTable(string column, string rowName)
        {
            AddCondition(table.GetString(column, rowName), rowName);
        }

        /// <summary>
        /// Parses a condition script into a collection named after its row.
        /// </summary>
        public void AddCondition(string conditionString, string name)
        {
            ConditionCollection collection;
            if (!ConditionParser.TryParse(conditionString, out collection))
            {
                if (conditionString.Trim().Length > 0)
                    Logging.Warn("The condition \"{0}\" of {1} could not be read", conditionString, name);
                return;
            }
            collection.Name = name;
            collection.StatusChanged += conditionCollection_StatusChanged;
            conditions.Add(collection);
        }

        protected void RemoveCondition(ConditionCollection collection)
        {
            collection.StatusChanged -= conditionCollection_StatusChanged;
            conditions.Remove(collection);
        }

        /// <summary>
        /// Handlers may add or remove collections, so a copy of the list is walked.
        /// </summary>
        public void CallEvent(ConditionArgs args)
        {
            foreach (ConditionCollection collection in conditions.ToArray())
            {
                collection.CallEvent(args);
            }
        }

        protected virtual void conditionCollection_StatusChanged(ConditionCollection sender, ConditionArgs args)
        {
            if (sender.IsFullfilled && ConditionFullfilled != null)
            {
                ConditionFullfilled(this, new ConditionFullfilledEventArgs(sender.Name, args != null ? args.Activator : null, sender.SendTo, sender.GetInfo()));
            }
        }
    }
}
