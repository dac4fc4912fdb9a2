/*
 * Names the eight series genres, which differ from movies by Docusoap instead of Country.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum GenreSeries
    {
        Action,
        Scifi,
        Comedy,
        Crime,
        Erotica,
        Drama,
        Docusoap,
        Documentary
    }
}
