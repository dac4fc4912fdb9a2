/*
 * A spying sabotage on an executive or archive room. It only records the target and the triggering
 * player and sends the trigger message, and the triggering player's client then opens that room's
 * popup. It is never attached to a room or station here, nor added to the simulation updater, so
 * no countdown or defuse runs for it.
 */
using Seltalia.Crazytv.GameActions.ServerToClient;
using System;
using Math = System.Math;
using Random = Seltalia.Util.Random;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    class SabotageSpyingTool : Sabotage
    {
        public SabotageSpyingTool(int objectId)
            : base(objectId)
        {
        }
        internal SabotageSpyingTool(TechTree techTree, TechData.TechType techType)
            : base(techTree, techType)
        {
            DefuseTimeInMinutes = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_spying_tool_defuse_time));
            EffectDuration = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_spying_tool_effect_duration));
            ParticleTrigger = "sypingTool";
        }

        public override Sabotage Clone()
        {
            return new SabotageSpyingTool(techTree, techType);
        }

        /// <summary>
        /// is called on the server and on all clients
        /// </summary>
        /// <returns>true if the sabotage must be removed from the station's sabotage list after the call</returns>
        public override bool TriggerSabotage(Player player, Room room)
        {
            // Executive and archive rooms are the only valid targets; other rooms return false.
            if (room.RoomTypeId == "executive" || room.RoomTypeId == "archive")
            {
                this.room.Set(room);
                triggeredPlayer.Set(player);

                foreach (Station station in Game.Instance.Stations)
                {
                    foreach (Player _player in station.Players)
                    {
                        Game.Instance.ServerToClientMessageDispatcher.Dispatch(new MessageHeader(_player.ObjectId, new SabotageTriggeredMessage(this)));
                    }
                }
                CallTriggerGameEvent(room, TechData.Modifier.sabotage_spying_tool_enabled);
                // Returns useOnlyOnce without calling the base trigger.
                return useOnlyOnce;
            }
            else
            {
                return false; //sabotage was not besonderbar
            }
        }

        public override bool TriggerSabotageInSingleplayer(Player player, Station station)
        {
            // Singleplayer always targets the first executive room; without one it logs an error
            // and returns false.
            System.Collections.Generic.List<Room> executiveRooms = station.Floor.GetRoomsOfType("executive");
            if (executiveRooms.Count == 0)
            {
                Util.LogSystem.Logging.Error("The station needs an executive office to be able to spy...");
                return false;
            }
            else
            {
                this.room.Set(executiveRooms[0]);
                // Only the triggering player gets the message here, whereas the multiplayer path
                // messages every player.
                Game.Instance.ServerToClientMessageDispatcher.Dispatch(new MessageHeader(player.ObjectId, new SabotageTriggeredMessage(this)));
                triggeredPlayer.Set(player);
                return useOnlyOnce;
            }
        }

        public override void SabotageTriggeredMessageReceived()
        {
            // Runs on each client that receives the message, but only the client whose own player
            // triggered it shows the popup, passing true to ShowRoomPopup.
            if (ClientMain.App.Player == TriggeredPlayer)
            {
                ClientMain.ModeGame.ShowRoomPopup(Room, true);
            }
        }
    }
}
