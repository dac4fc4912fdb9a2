/*
 * Rise condition: the Rise_Fall comparison with the direction fixed to rising.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;


namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    [Serializable]
    public class Condition_Rise : Condition_Rise_Fall
    {

        /// <summary>
        /// Erstellt eine Condition die ein Steigen beschreibt.
        /// </summary>
        /// <param name="parameters">Die übergebenen Parameter</param>
        public Condition_Rise(string[] parameters)
            : base(ConditionType.Rise_Fall, parameters)
        {
        }

        /// <summary>
        /// For subclasses. The type-only chain ends in a Condition_Rise_Fall constructor that
        /// supplies empty fulfil info and skips parsing.
        /// </summary>
        protected Condition_Rise(ConditionType type)
            : base(type) { }

        protected Condition_Rise(ConditionType type, string[] parameters)
            : base(type, parameters) { }


        /// <summary>
        /// Overrides the Rise_Fall version, which throws, so that rise conditions can be evaluated.
        /// </summary>
        protected override bool CheckCondition(Condition condition)
        {
            return CheckCondition(condition, true);
        }

    }
}
