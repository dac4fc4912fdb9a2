/*
 * A radio sabotage for production rooms. Besides the usual defuse time and duration, it reads a
 * production time multiplier and an employee attribute modifier from the tech tree into the base
 * properties. The multiplayer trigger raises the game event and then runs the base room trigger;
 * the singleplayer trigger first notifies an AI opponent.
 */
using System;
using Math = System.Math;
using Random = Seltalia.Util.Random;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    class SabotageHeavyMetalRadio : Sabotage
    {
        public SabotageHeavyMetalRadio(int objectId)
            : base(objectId)
        {
        }
        internal SabotageHeavyMetalRadio(TechTree techTree, TechData.TechType techType)
            : base(techTree, techType)
        {
            DefuseTimeInMinutes = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_heavy_metal_radio_defuse_time));
            EffectDuration = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_heavy_metal_radio_effect_duration));
            // Kept as a float, unlike the rounded integer values around it.
            ProductionTimeMultiplicator = techTree.modifyValue(TechData.Modifier.sabotage_heavy_metal_radio_production_time);
            ProductionEmployeeAttributeModifier = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_heavy_metal_radio_zak_mckraken_hum));
            ParticleTrigger = "heavyMetalRadio";
        }

        public override Sabotage Clone()
        {
            return new SabotageHeavyMetalRadio(techTree, techType);
        }

        public override bool TriggerSabotage(Player player, Room room)
        {
            // Accepted targets are studio, writersroom, newsroom and postproduction; any other
            // room returns false.
            if (room.RoomTypeId == "studio"
                || room.RoomTypeId == "writersroom"
                || room.RoomTypeId == "newsroom"
                || room.RoomTypeId == "postproduction")
            {
                CallTriggerGameEvent(room, TechData.Modifier.sabotage_heavy_metal_radio_enabled);
                return base.TriggerSabotage(player, room);
            }
            else
            {
                return false; //sabotage was not besonderbar
            }
        }

        public override bool TriggerSabotageInSingleplayer(Player player, Station station)
        {
            if (station.Players[0] is AiPlayerCustom)
            {
                (station.Players[0] as AiPlayerCustom).OnHeavyMetalRadioTriggered(this);
            }
            // Set directly because the singleplayer path never calls CallTriggerGameEvent.
            sabotageType = TechData.Modifier.sabotage_heavy_metal_radio_enabled;
            return base.TriggerSabotageInSingleplayer(player, station);
        }
    }
}
