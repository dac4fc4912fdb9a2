/*
 * Names worker jobs and places; Unemployed is -1, so Actor is zero and the rest count up from
 * there.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum JobType
    {
        Unemployed = -1,
        Actor,
        Actor_Male,
        Actor_Female,
        PostProducer,
        Director,
        Newscaster,
        Showhost,
        Writer,
        inKitchen,
        inWellness,
        Learning,
        NPC,
        FireAlarm
    }
}
