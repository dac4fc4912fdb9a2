/*
 * Names the outcomes of a worker check, from success to reasons for failure.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum WorkerCheckResult
    {
        Success,
        Fail,
        Unskilled,
        WrongGenre,
        MaxReached
    }
}
