namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Sub steps of a writers room production, passed as the mode of a StartProductionMessage:
    /// Production writes the next part of a serial telecast (MODE_CONCEPT_SERIAL_TELECAST),
    /// AddScoreAndAdjust improves an already rated concept (MODE_CONCEPT_IMPROVE_OLD).
    /// </summary>
    public enum ProductionSubStep
    {
        Production = 3,
        AddScoreAndAdjust = 4
    }
}
