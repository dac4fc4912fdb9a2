/*
 * Names the kinds of progress an AI player makes: conceptions, production stages, quality,
 * transmitter and speed upgrades, and the three sabotage kinds.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum AIProgressType
    {
        SeriesConception,
        ShowConception,
        MovieConception,
        Production,
        PostProduction,
        NewsProduction,
        NewsQuality,
        ProductionQuality,
        BiggerTransmitter,
        Velocity,
        HeavyMetalRadio,
        FireAlarm,
        JammingTransmitter
    }
}
