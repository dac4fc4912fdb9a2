/*
 * Groups conditions that must all be fulfilled together and reports when that combined state
 * changes. Events come in through CallEvent, which passes them on to a condition of the same type.
 * A condition's StatusChanged makes the collection recompute its state in CheckStatus, which
 * notifies StatusChanged subscribers with the last event args. When ResetAfterFullfill is set,
 * CheckStatus resets every condition right after reporting fulfilment. GetInfo merges the
 * conditions' fulfil infos.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    [NetworkAttribute(isNetworked = false)]
    [Serializable]
    public class ConditionCollection : ICollection<Condition>
    {
        //if all conditions are fullfilled this will be true until one condition is !IsFullfilled
        private bool isFullfilled;
        //are there any event handlers that should be called if one condition has an input
        private event Action<ConditionCollection, ConditionArgs> statusChangedHandlers;

        private string name;
        //who should know that this collection is fullfilled
        private SendVisibility sendTo;

        // for recheck status
        private ConditionArgs lastArgs;

        private bool resetAfterFullfill;

        private List<Condition> conditions = new List<Condition>();

        // reference to game events for updating
        public List<Condition> Conditions
        {
            get { return conditions; }
        }

        public bool IsFullfilled
        {
            get { return isFullfilled; }
            private set { isFullfilled = value; }
        }

        // this should be triggered if one condition changes
        // when the collection changes to fullfilled, it has to be clarified if this fullfils the GameEvent
        public event Action<ConditionCollection, ConditionArgs> StatusChanged
        {
            add { statusChangedHandlers += value; }
            remove { statusChangedHandlers -= value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public SendVisibility SendTo
        {
            get { return sendTo; }
            set { sendTo = value; }
        }

        public bool ResetAfterFullfill
        {
            get { return resetAfterFullfill; }
            set { resetAfterFullfill = value; }
        }

        public ConditionCollection()
        {
            Name = "Undefined";
            SendTo = SendVisibility.OnwStation;
        }

        /// <summary>
        /// Recomputes only when a condition reports a state that differs from the collection's
        /// current one.
        /// </summary>
        private void item_StatusChanged(Condition sender, bool fullfilled)
        {
            if (fullfilled != IsFullfilled)
            {
                CheckStatus();
            }
        }

        //check if this conditions is fullfilled
        private void CheckStatus()
        {
            // AND over all conditions. An empty collection counts as fulfilled, so Clear on a
            // resettable collection reports fulfilment once and then drops back to false.
            bool fullfilled = true;

            foreach (Condition item in conditions)
            {
                fullfilled = fullfilled && item.IsFullfilled;
            }

            if (IsFullfilled != fullfilled || (IsFullfilled && !fullfilled && !ResetAfterFullfill))
            {
                IsFullfilled = fullfilled;

                //refresh gameevent or restart progress
                if (statusChangedHandlers != null)
                {
                    // Subscribers get the args of the last event passed in, or null if none has
                    // arrived yet, for example when Add finds the conditions already fulfilled.
                    statusChangedHandlers(this, this.lastArgs);
                }

                // With reset on, subscribers see the fulfilled state first; the conditions are
                // then reset and the collection is marked unfulfilled again, ready to count anew.
                if (ResetAfterFullfill && fullfilled)
                {
                    foreach (Condition item in conditions)
                    {
                        item.Reset();
                    }
                    IsFullfilled = false;
                }
            }
        }

        /// <summary>
        /// Offers the event to conditions of the same ConditionType in list order and stops at the
        /// first whose CallEvent returns true, so one event is matched by at most one condition.
        /// With three copies from a count of 3, it takes three matching events to get through all
        /// of them. Already fulfilled conditions are skipped unless HackCheck lets them through.
        /// </summary>
        public void CallEvent(ConditionArgs args)
        {
            lastArgs = args;

            foreach (Condition item in conditions)
            {
                if (item.ConditionType == args.ConditionCompareObject.ConditionType && (!item.IsFullfilled || HackCheck(item)))
                {
                    bool compared = item.CallEvent(args);

                    if (compared)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Starts from a fresh empty info and merges each condition's info in list order, so for
        /// every slot and for the action, the first condition that sets it wins.
        /// </summary>
        public ConditionFullfillInfo GetInfo()
        {
            ConditionFullfillInfo result = ConditionFullfillInfo.Empty;

            foreach (Condition item in conditions)
            {
                result.CombineWith(item.Info);
            }

            return result;
        }

        /// <summary>
        /// In collections named "win" or "lose", skill rise and fall conditions, and rise-fall
        /// conditions whose change is not an image change, keep receiving events after they are
        /// fulfilled.
        /// </summary>
        private bool HackCheck(Condition c)
        {
            return (Name == "win" || Name == "lose") && (c.ConditionType == ConditionType.Rise_Skill || c.ConditionType == ConditionType.Fall_Skill || (c.ConditionType == ConditionType.Rise_Fall && (c as Condition_Rise_Fall).Change.Type != Parameters.ConditionParameterType.ImageChange));
        }

        #region ICollection<Condition> Members

        /// <summary>
        /// Duplicates, as judged by the list's Contains, are ignored; a new condition is subscribed
        /// to and the status is rechecked at once.
        /// </summary>
        public void Add(Condition item)
        {
            if (!Contains(item))
            {
                conditions.Add(item);

                item.StatusChanged += item_StatusChanged;
                
                CheckStatus();
            }
        }

        public void Clear()
        {
            conditions.Clear();
            CheckStatus();
        }

        public bool Contains(Condition item)
        {
            return conditions.Contains(item);
        }

        public void CopyTo(Condition[] array, int arrayIndex)
        {
            conditions.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return conditions.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(Condition item)
        {
            if (Contains(item))
            {
                bool success = conditions.Remove(item);
                if (success)
                {
                    CheckStatus();
                }
                return success;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region IEnumerable<Condition> Members

        public IEnumerator<Condition> GetEnumerator()
        {
            foreach (Condition item in conditions)
            {
                yield return item;
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
