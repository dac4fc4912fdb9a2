using System;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState.GameEvents
{
    /// <summary>
    /// One game event as it happened: the station that caused it and a condition describing it,
    /// which the listening conditions are compared against.
    /// </summary>
    [Serializable]
    [NetworkAttribute(isNetworked = false)]
    public class ConditionArgs : EventArgs
    {
        public Station Activator { get; private set; }

        public Condition ConditionCompareObject { get; private set; }

        public ConditionArgs(Station activator, Condition conditionCompareObject)
        {
            this.Activator = activator;
            this.ConditionCompareObject = conditionCompareObject;
        }
    }
}
