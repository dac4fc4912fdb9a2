/*
 * Job that fails on its first run, which also makes an enclosing JobSequence fail.
 */
namespace Seltalia.Crazytv.GameState.JobFramework.Jobs
{
    [System.Serializable]
    public class AlwaysFail : Job
    {
        public AlwaysFail(Guy guy) : base(guy) { }

        protected override bool Proceed()
        {
            Finished(false);
            return true;
        }
    }
}
