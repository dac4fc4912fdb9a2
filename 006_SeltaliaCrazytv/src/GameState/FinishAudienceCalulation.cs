/*
 * Declares a callback type taking a telecast, scoring inputs, one audience category, the qualified
 * channels and a per-channel result dictionary.
 */
using System.Collections.Generic;

namespace Seltalia.Crazytv.GameState
{
    public delegate void FinishAudienceCalulation(Telecast telecast, float factor, float maxWeight, int techLevel, int qualityLevel, AudienceCategory audience, List<Channel> qualifiedChannels, Dictionary<Channel, WatchData> result);
}
