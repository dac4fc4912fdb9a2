/*
 * Names the three sabotage kinds available to AI players.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum AISabotageType
    {
        HeavyMetalRadio,
        FireAlarm,
        JammingTransmitter
    }
}
