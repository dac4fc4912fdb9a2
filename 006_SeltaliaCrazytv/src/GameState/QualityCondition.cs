/*
 * A progress condition that is met once the manager's EnemyQuality, rounded with Math.Round's
 * to-even rule (2.5 gives 2), reaches the given level.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class QualityCondition : IProgressCondition
    {
        private ProgressManager progress;

        public QualityCondition(ProgressManager progress)
        {
            this.progress = progress;
        }

        public bool Fulfilled(int level)
        {
            return Math.Round(progress.EnemyQuality) >= level;
        }
    }
}
