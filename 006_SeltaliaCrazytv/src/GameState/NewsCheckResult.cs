/*
 * Names the outcomes of a news check, including a repeated-target result.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum NewsCheckResult
    {
        Success,
        Fail,
        RepeteadTarget
    }
}
