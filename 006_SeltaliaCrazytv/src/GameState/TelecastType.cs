/*
 * Names the four kinds of telecast: show, series, movie and news.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum TelecastType
    {
        Show,
        Series,
        Movie,
        News
    }
}
