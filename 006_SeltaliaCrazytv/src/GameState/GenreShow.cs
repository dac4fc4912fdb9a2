/*
 * Names the eight show genres; metadata naming game maps to Entertainment.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum GenreShow
    {
        Comedy,
        Quiz,
        Casting,
        Culture,
        Talk,
        Cooking,
        Entertainment,
        Music
    }
}
