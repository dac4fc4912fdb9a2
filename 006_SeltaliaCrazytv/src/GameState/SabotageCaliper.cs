using System;
using Math = System.Math;
using Random = Seltalia.Util.Random;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Removes another sabotage that is already active in the target room.
    /// </summary>
    [Serializable]
    class SabotageCaliper : Sabotage
    {
        public SabotageCaliper(int objectId)
            : base(objectId)
        {
        }
        internal SabotageCaliper(TechTree techTree, TechData.TechType techType)
            : base(techTree, techType)
        {
            DefuseTimeInMinutes = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_caliper_defuse_time));
            EffectDuration = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_caliper_effect_duration));
        }

        public override Sabotage Clone()
        {
            return new SabotageCaliper(techTree, techType);
        }

        /// <summary>
        /// is called on the server and on all clients
        /// </summary>
        /// <returns>true if the sabotage must be removed from the station's sabotage list after the call</returns>
        public override bool TriggerSabotage(Player player, Room room)
        {
            //remove other sabotage
            if (room.ActiveSabotage != null)
            {
                // A value of 0 makes the target's next On_SimulationUpdate call Finished and raise
                // its timeout event.
                room.ActiveSabotage.EffectDurationRemaining = 0;
                return useOnlyOnce;
            }
            else
            {
                // An empty room consumes nothing, so the unit is kept.
                return false; //sabotage was not besonderbar
            }
        }

        public override bool TriggerSabotageInSingleplayer(Player player, Station station)
        {
            //no practical use in singleplayer
            return false;
        }
    }
}
