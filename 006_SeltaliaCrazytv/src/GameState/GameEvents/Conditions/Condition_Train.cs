/*
 * Matches worker training as a Condition_Rise of type Train, comparing the Param_SkillChange that
 * the constructors store in changeType for an attribute and level.
 */
using System;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    [Serializable()]
    public class Condition_Train : Condition_Rise
    {
        public Condition_Train(String[] parameters)
            : base(ConditionType.Train, parameters)
        {
        }
        /// <summary>
        /// Uses int.MinValue as the level when none is given.
        /// </summary>
        public Condition_Train(Worker worker, EmployeeAttribute attribute) : this(worker, attribute, int.MinValue)
        {

        }
        public Condition_Train(Worker worker, EmployeeAttribute attribute, int level)
            : base(ConditionType.Train)
        {
            // Info is set here because the base constructor used takes only the type. The action
            // focuses the worker.
            Info = new ConditionFullfillInfo(level, null, null, null, worker, GameEventActionType.FocusWorker);
            changeType = new Param_SkillChange(attribute, level);
        }
    }
}
