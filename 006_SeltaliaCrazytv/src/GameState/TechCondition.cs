/*
 * A progress condition that is met once the human player's station reaches at least the given
 * level in one fixed technology. The tech tree is read again on every call.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class TechCondition : IProgressCondition
    {
        private TechData.TechType techType;
        public TechData.TechType TechType
        {
            get { return techType; }
            private set { techType = value; }
        }

        public TechCondition(TechData.TechType techType)
        {
            TechType = techType;
        }

        public bool Fulfilled(int level)
        {
            return Game.Instance.HumanPlayerStation.TechTree.getTechLevel(TechType) >= level;
        }
    }
}
