/*
 * Forwards a client-side Condition to the server. There, Handle raises it through the server game
 * event manager, tagged with the sending player's station.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class CallConditionEventMessage : Message
    {
        public const byte ID = 0;

        protected Condition condition;

        public override byte MessageType
        {
            get { return CallConditionEventMessage.ID; }
        }

        public CallConditionEventMessage()
        {
        }

        public CallConditionEventMessage(Condition newResult)
        {
            // The Condition object itself is kept as the message payload, not an id.
            condition = newResult;
        }

        public override void Handle(Game gameState, Player player)
        {
            GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(player.Station, condition));
        }
    }
}
