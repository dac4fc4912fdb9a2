/*
 * Names the audience categories: eight groups plus the general mass market.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum AudienceCategory
    {
        Nerd,
        Pensionist,
        Intellectual,
        Housewife,
        Macho,
        Emo,
        Hippie,
        Yuppie,
        MassMarket
    }
}
