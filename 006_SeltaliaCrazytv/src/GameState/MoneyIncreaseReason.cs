/*
 * Names why money is added, including an Undefined reason.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum MoneyIncreaseReason
    {
        AdvertisementSigned,
        Gameshow,
        InterestYield,
        Undefined
    }
}
