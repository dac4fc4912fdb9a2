/*
 * One small event history entry on the client: a GameObject holding the icon, title, text and game
 * time shown for an event, plus the ConditionFullfillInfo used to act on it.
 */
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using System;

namespace Seltalia.Crazytv.GameState.GameEvents
{
    [Serializable()]
    public class SmallEventInfo : GameObject
    {
        /// <summary>
        /// Separate from the Info text property; it holds the event's fulfill data for DoAction.
        /// </summary>
        ConditionFullfillInfo info;

        public SmallEventInfo(String logoMaterial, String title, String infoText, DayTimeData time, ConditionFullfillInfo info)
        {
            LogoMaterial = logoMaterial;
            Title = title;
            Info = infoText;
            Time = time;

            this.info = info;
        }

        public SmallEventInfo(int netId) : base(netId)
        {
        }
        public String Info { get; private set; }
        public String LogoMaterial { get; private set; }
        public DayTimeData Time { get; private set; }
        public String Title { get; private set; }


        /// <summary>
        /// Forwards to ConditionFullfillInfo.DoAction, whose action type was chosen by the
        /// condition that produced the event.
        /// </summary>
        public void DoAction()
        {
            info.DoAction();
        }
    }
}
