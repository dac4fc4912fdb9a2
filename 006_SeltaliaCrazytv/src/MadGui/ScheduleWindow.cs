using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Free-standing window with the station's schedules, opened from the PDA. It only shows the
    /// schedules; telecasts are planned in the executive room.
    /// </summary>
    public class ScheduleWindow : Form
    {
        private ExecutiveSchedulePanel panel;

        public GameObjectList<Channel> Channels
        {
            get { return panel.Channels; }
            set { panel.Channels = value; }
        }

        public ScheduleWindow(string name) : base(name, "Popup", Size.Zero)
        {
            Padding = Popup.PADDING;
            Border.Size = Popup.BORDERSIZE;
            InnerBorder.Size = Popup.INNER_BORDERSIZE;
            panel = new ExecutiveSchedulePanel(name + "_schedule_panel", true);
            panel.CreateNonPopupCloseButton();
            Controls.Add(panel);
            Size = SizeFromClientSize(new Size(panel.Width, SchedulePanel.HEIGHT));
        }

        /// <summary>
        /// Brings the shown schedule up to the game time: a day in the past moves on to today,
        /// otherwise the shown day is fetched again; then the time bulbs and locks follow.
        /// </summary>
        public void Refresh()
        {
            if (panel.IsInvalidChannel())
                return;

            Time time = Game.Instance.Time;
            SchedulePanel schedulePanel = panel.SchedulePanel;
            schedulePanel.CurrentWorkDay = time.WorkDay;
            schedulePanel.CurrentTime = time.GetCurrentTimeData();

            if (schedulePanel.Schedule == null || schedulePanel.Schedule.WorkDay < time.WorkDay)
                panel.SetSchedule(time.WorkDay);
            else
                panel.TimeUpdate();

            schedulePanel.RefreshTimeBulbs();
            schedulePanel.UpdateLocks();
        }
    }
}
