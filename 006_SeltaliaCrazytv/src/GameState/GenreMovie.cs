/*
 * Names the eight movie genres; series and shows use separate lists.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum GenreMovie
    {
        Action,
        Scifi,
        Comedy,
        Crime,
        Erotica,
        Country,
        Drama,
        Documentary
    }
}
