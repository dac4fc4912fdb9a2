/*
 * Carries the details of one fulfilled condition row: the row id, the activating station, who
 * should be told, and the fulfil info. Each property is set once in the constructor and is
 * read-only afterwards, and the type is marked as not networked.
 */
using System;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState.GameEvents
{
    [NetworkAttribute(isNetworked = false)]
    public class ConditionFullfilledEventArgs : EventArgs
    {
        public string RowID { get; private set; }

        public Station Activator { get; private set; }

        public SendVisibility SendTo { get; private set; }

        public ConditionFullfillInfo Info { get; private set; }

        public ConditionFullfilledEventArgs(string rowId, Station activator, SendVisibility sendTo, ConditionFullfillInfo info)
        {
            this.RowID = rowId;
            this.Activator = activator;
            this.SendTo = sendTo;
            this.Info = info;
        }

        public override string ToString()
        {
            // A null activator prints as "NULL" instead of throwing.
            return string.Format("ConditionFullfilledEventArgs: Row '{0}', Station '{1}', SendVisibility '{2}', ConditionFullfillInfo '{3}'", RowID, Activator != null ? Activator.NameId : "NULL", SendTo, Info);
        }
    }
}
