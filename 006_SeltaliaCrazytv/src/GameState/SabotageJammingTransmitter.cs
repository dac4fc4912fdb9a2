/*
 * Jams the station of an executive room: IsJammed is set when triggered and cleared in Finished.
 * In singleplayer it picks the station's first executive room, runs the room trigger on it and
 * then the station-bound trigger, and shortens the effect when the opponent is an AI.
 */
using System;
using System.Collections.Generic;
using Math = System.Math;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    class SabotageJammingTransmitter : Sabotage
    {
        public SabotageJammingTransmitter(int objectId)
            : base(objectId)
        {
        }
        internal SabotageJammingTransmitter(TechTree techTree, TechData.TechType techType)
            : base(techTree, techType)
        {
            DefuseTimeInMinutes = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_jamming_transmitter_defuse_time));
            EffectDuration = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_jamming_transmitter_effect_duration));
        }

        public override Sabotage Clone()
        {
            return new SabotageJammingTransmitter(techTree, techType);
        }

        public override bool TriggerSabotage(Player player, Room room)
        {
            if (room.RoomTypeId == "executive")
            {
                // The flag is only set when the room's ElevatorStation is a Station.
                if (room.ElevatorStation is Station)
                {
                    (room.ElevatorStation as Station).IsJammed = true;
                }
                CallTriggerGameEvent(room, TechData.Modifier.sabotage_jamming_transmitter_enabled);
                return base.TriggerSabotage(player, room);
            }
            else
            {
                return false; //sabotage was not besonderbar
            }
        }

        public override bool TriggerSabotageInSingleplayer(Player player, Station station)
        {
            List<Room> availableExecRooms = station.Floor.GetRoomsOfType("executive");
            // Without an executive room the sabotage is logged as an error and not used.
            if (availableExecRooms.Count == 0)
            {
                Util.LogSystem.Logging.Error("The station needs an executive office to be able to use sabotage JammingTransmitter...");
                return false;
            }
            else
            {
                // The room trigger's result is ignored; what matters is that it stores Room and
                // the triggering player, which Finished reads later.
                TriggerSabotage(player, availableExecRooms[0]);
                bool result = base.TriggerSabotageInSingleplayer(player, station); //Useonlyonce
                if (station.Players[0] is AiPlayerCustom) //difficulty factor to speed up ai's defusing process
                {
                    // Remaining time is cut by EffectDuration times the factor for the AI's
                    // difficulty, truncated: a duration of 60 with a factor of 0.3 removes 18,
                    // leaving 42.
                    EffectDurationRemaining -= (int)(this.EffectDuration * GameData.Instance.AIData.GetRandomJammingDefuseFactor((station.Players[0] as AiPlayerCustom).difficulty));
                }
                return result;
            }

        }

        public override void Finished()
        {
            // Room is read without a null check; both trigger paths store it before the sabotage
            // is simulated.
            if (Room.ElevatorStation is Station)
            {
                (Room.ElevatorStation as Station).IsJammed = false;
            }
            base.Finished();
        }
    }
}
