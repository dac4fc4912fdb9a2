/*
 * Names a person's sex, with undefined as the zero default.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum Sex
    {
        undefined,
        Male,
        Female
    }
}
