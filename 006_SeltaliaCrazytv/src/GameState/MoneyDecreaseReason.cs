/*
 * Names why money is deducted, such as personnel, building, bank, research and sabotage costs.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum MoneyDecreaseReason
    {
        PersonellCosts,
        BuildingCosts,
        BankCosts,
        AdvertisementFailed,
        BuyMedia,
        Research,
        Sabotage,
        ForbiddenFormat
    }
}
