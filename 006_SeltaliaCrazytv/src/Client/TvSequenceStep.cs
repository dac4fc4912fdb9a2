/*
 * Names the stages of the client's TV transition, from game fade-out to game fade-in.
 */
namespace Seltalia.Crazytv.Client
{
    public enum TvSequenceStep
    {
        GameFadeOut,
        NoiseComing,
        DefectPicture,
        ShowPicture,
        BlendPicture,
        FadeOutPicture,
        PrepareLoad,
        LoadGame,
        GameFadeIn
    }
}
