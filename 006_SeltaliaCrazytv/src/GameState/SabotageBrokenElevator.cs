/*
 * Breaks the elevator. Triggered on a reception room, it disables every reception room of every
 * station for the rest of the working day and re-enables them all when it finishes. It bypasses
 * the base trigger and finish logic and handles room attachment, client messages and simulation
 * registration itself. As a result no station is stored, and the station-based parts of the base
 * class do not apply.
 */
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.MadGui;
using System;
using Math = System.Math;
using Random = Seltalia.Util.Random;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    class SabotageBrokenElevator : Sabotage
    {
        public SabotageBrokenElevator(int objectId)
            : base(objectId)
        {
        }
        internal SabotageBrokenElevator(TechTree techTree, TechData.TechType techType)
            : base(techTree, techType)
        {
            DefuseTimeInMinutes = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_broken_elevator_defuse_time));
            EffectDuration = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_broken_elevator_effect_duration));
            ParticleTrigger = "brokenElevator";
        }

        public override Sabotage Clone()
        {
            return new SabotageBrokenElevator(techTree, techType);
        }

        public override bool TriggerSabotage(Player player, Room room)
        {
            // Only a reception room is a valid target; any other room returns false and nothing
            // changes.
            if (room.RoomTypeId == "reception")
            {
                this.room.Set(room);
                triggeredPlayer.Set(player);

                //the sabotage does not lead to a duration, it is forced to last for the remaining worktime
                EffectDuration = Game.Instance.Time.GetCurrentTimeData().DifferenceInMinutes(
                                         new TimeData(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour), 0));
                // EffectDuration is the span from the current game time to end_hour:00; with
                // end_hour 18 at 14:30 that is 210 minutes, copied here as the starting countdown.
                EffectDurationRemaining = EffectDuration;

                // The target only needs to be valid: reception rooms in all stations, the
                // triggering player's own included, are disabled and get this sabotage attached.
                foreach (Station station in Game.Instance.Stations)
                {
                    //Disable Elevator (also from other stations)
                    foreach (Room _room in station.Floor.GetRoomsOfType("reception"))
                    {
                        _room.Disabled = true;
                        _room.AddSabotage(this);
                    }

                    foreach (Player _player in station.Players)
                    {
                        //Close possibly open ElevatorPopups
                        Game.Instance.ServerToClientMessageDispatcher.Dispatch(new MessageHeader(_player.ObjectId, new ClosePopupMessage(typeof(ElevatorPopup))));

                        Game.Instance.ServerToClientMessageDispatcher.Dispatch(new MessageHeader(_player.ObjectId, new SabotageTriggeredMessage(this)));
                    }
                }
                // Raises the trigger event and records sabotageType for the later time-out event.
                CallTriggerGameEvent(room, TechData.Modifier.sabotage_broken_elevator_enabled);
                //simulate the sabotage on the server
                Game.Instance.Time.UpdaterSimulation.Add(this);

                return useOnlyOnce;
            }
            else
            {
                return false; //sabotage was not besonderbar
            }
        }

        /// <summary>
        /// Client side: each reception room is notified, matching the rooms the server disabled.
        /// </summary>
        public override void SabotageTriggeredMessageReceived()
        {
            foreach (Station station in Game.Instance.Stations)
            {
                foreach (Room _room in station.Floor.GetRoomsOfType("reception"))
                {
                    _room.OnSabotageTriggered(this);
                }
            }
        }

        public override void SabotageFinishedMessageReceived()
        {
            foreach (Station station in Game.Instance.Stations)
            {
                foreach (Room _room in station.Floor.GetRoomsOfType("reception"))
                {
                    _room.OnSabotageFinished(this);
                }
            }
        }
        /// <summary>
        /// Replaces the base Finished entirely. It announces the end first, then re-enables and
        /// detaches each reception room, and never touches Station.ActiveSabotages, since this
        /// sabotage is never added there. Because Station stays null, a defuse plays its sound for
        /// every station.
        /// </summary>
        public override void Finished()
        {
            foreach (Station station in Game.Instance.Stations)
            {
                foreach (Player player in station.Players)
                {
                    Game.Instance.ServerToClientMessageDispatcher.Dispatch(new MessageHeader(player.ObjectId, new SabotageFinishedMessage(this)));
                }
                foreach (Room _room in station.Floor.GetRoomsOfType("reception"))
                {
                    _room.Disabled = false;
                    _room.RemoveSabotage(this);
                }
            }
            Dispose();
        }
    }
}
