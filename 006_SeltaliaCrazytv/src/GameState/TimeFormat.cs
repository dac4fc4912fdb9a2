/*
 * Names the European and American time display formats.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum TimeFormat
    {
        European,
        American
    }
}
