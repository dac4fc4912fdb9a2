/*
 * A bank sabotage that sets the game-wide FinancialCrisisTriggered flag and lasts until the end of
 * the working day. It reuses the base room trigger, but its simulation update only counts the
 * effect down, so no defuse progress is made and no time-out event is raised.
 */
using Seltalia.Crazytv.GameActions.ServerToClient;
using System;
using Math = System.Math;
using Random = Seltalia.Util.Random;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    class SabotageFinancialCrisis : Sabotage
    {
        public SabotageFinancialCrisis(int objectId)
            : base(objectId)
        {
        }
        internal SabotageFinancialCrisis(TechTree techTree, TechData.TechType techType)
            : base(techTree, techType)
        {
            DefuseTimeInMinutes = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_financial_crisis_defuse_time));
            EffectDuration = (int)Math.Round(techTree.modifyValue(TechData.Modifier.sabotage_financial_crisis_effect_duration));
            ParticleTrigger = "financialCrisis";
        }

        public override Sabotage Clone()
        {
            return new SabotageFinancialCrisis(techTree, techType);
        }

        public override bool TriggerSabotage(Player player, Room room)
        {
            //the sabotage does not lead to a duration, it is forced to last for the remaining worktime
            if (room.RoomTypeId == "bank")
            {
                // Must run before base.TriggerSabotage, which copies EffectDuration into the
                // remaining countdown.
                EffectDuration = Game.Instance.Time.GetCurrentTimeData().DifferenceInMinutes(
                                        new TimeData(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.end_hour), 0));
                // Set game-wide; nothing in this class clears it.
                Game.Instance.FinancialCrisisTriggered = true;
                CallTriggerGameEvent(room, TechData.Modifier.sabotage_financial_crisis_enabled);
                return base.TriggerSabotage(player, room);
            }
            else
            {
                return false; //sabotage was not besonderbar
            }
        }

        /// <summary>
        /// Replaces the base update without calling it: no defuse progress and no time-out event.
        /// With 90 minutes left, the effect ends on the 90th update.
        /// </summary>
        public override void On_SimulationUpdate()
        {
            if (--EffectDurationRemaining <= 0)
            {
                Finished();
            }
        }

        /// <summary>
        /// These three overrides only pass through to the base behaviour.
        /// </summary>
        public override void Finished()
        {
            base.Finished();
        }

        public override void SabotageTriggeredMessageReceived()
        {
            base.SabotageTriggeredMessageReceived();
        }

        public override void SabotageFinishedMessageReceived()
        {
            base.SabotageFinishedMessageReceived();
        }
    }
}
