/*
 * A fire alarm for a cubefarm room: triggering sends the employees of that room's station away,
 * and finishing brings them back. In singleplayer it only notifies an AI opponent and runs the
 * station-bound base trigger.
 */
using System;
using Math = System.Math;
using Random = Seltalia.Util.Random;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    class SabotageFireAlarm : Sabotage
    {
        public SabotageFireAlarm(int objectId)
            : base(objectId)
        {
        }
        internal SabotageFireAlarm(TechTree techTree, TechData.TechType techType)
            : base(techTree, techType)
        {
            DefuseTimeInMinutes = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_firealarm_defuse_time));
            EffectDuration = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_firealarm_effect_duration));
            ParticleTrigger = "fireAlarm";
        }

        public override Sabotage Clone()
        {
            return new SabotageFireAlarm(techTree, techType);
        }

        public override bool TriggerSabotage(Player player, Room room)
        {
            // Only a cubefarm target is accepted; other rooms return false.
            if (room.RoomTypeId == "cubefarm")
            {
                (room.ElevatorStation as Station).EmployeesLeave();
                CallTriggerGameEvent(room, TechData.Modifier.sabotage_firealarm_enabled);
                return base.TriggerSabotage(player, room);
            }
            else
            {
                return false; //sabotage was not besonderbar
            }
        }

        public override bool TriggerSabotageInSingleplayer(Player player, Station station)
        {
            // Only the station's first player is checked for being an AI.
            if (station.Players[0] is AiPlayerCustom)
            {
                (station.Players[0] as AiPlayerCustom).OnFirealarmTriggered(this);
            }
            // The singleplayer path never calls CallTriggerGameEvent, so sabotageType is set here
            // for the end events.
            sabotageType = TechData.Modifier.sabotage_firealarm_enabled;
            return base.TriggerSabotageInSingleplayer(player, station);
        }
        public override void Finished()
        {
            // Room is only set by the multiplayer trigger, so singleplayer alarms finish without
            // calling EmployeesEnter.
            if (Room != null)
            {
                (Room.ElevatorStation as Station).EmployeesEnter();
            }

            base.Finished();
        }
    }
}
