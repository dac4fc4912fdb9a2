/*
 * Builds the executive window: an archive panel of programs on the left and a schedule panel on
 * the right, kept in step with the game clock. The static factory sets spy mode before the layout
 * is built. In spy mode the window is narrower, there is no archive panel, and the archive setters
 * ignore what they are given. The constructor registers minute, slot and day-start callbacks with
 * the local updater, and Dispose removes them. Whenever the schedule changes, a slot passes or the
 * archive is shown, the program panels are re-marked by whether their telecast is still scheduled.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Crazytv.MadGui.Controls;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameSystem.Network;

#endregion

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class ExecutivePopup: Popup, ITime, IRoomPopup
    {
        
        /// <summary>
        /// MIN_WIDTH_SMALL and MIN_HEIGHT are constants, so this field gets its value even though
        /// they are declared below it.
        /// </summary>
        public static readonly Size MIN_SIZE_SMALL = new Size(MIN_WIDTH_SMALL, MIN_HEIGHT);
        public const int MIN_WIDTH_SMALL = 412;
        private static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);
        private const int MIN_WIDTH = 744;
        public const int MIN_HEIGHT = 665;
        public static readonly string[] MENUSORT_MATERIALS = new string[] { "Menusort_Stars", "Menusort_Alphabetical" };

        private bool spy;

        private ExecutiveArchivePanel archivePanel;

        private ExecutiveSchedulePanel schedulePanel;

        /// <summary>
        /// spy must be assigned before InitializePopup runs, because InitializePopup reads it to
        /// decide whether to build the archive panel.
        /// </summary>
        public static ExecutivePopup CreatePopup(string name, bool spy)
        {
            ExecutivePopup ret;
            if (spy)
                ret = new ExecutivePopup(name, MAIN_MATERIAL, MIN_SIZE_SMALL);
            else
                ret = new ExecutivePopup(name, MAIN_MATERIAL, MIN_SIZE);
            ret.spy = spy;
            ret.InitializePopup();
            return ret;
        }

        /// <summary>
        /// The size is also used as MinSize, and with FixedBoth the window cannot be resized away
        /// from it.
        /// </summary>
        private ExecutivePopup(string name, string material, Size size)
            : base(name, material, size)
        {
            MinSize = size;
            ResizeMode = Miyagi.Core.ResizeModes.FixedBoth;
            Seltalia.Crazytv.GameState.LocalUpdater.Updater.AddNextMinute(this, new Action(this.Minute_Update));
            Seltalia.Crazytv.GameState.LocalUpdater.Updater.AddNextSlot(this, new Action(this.Slot_Update));
            Seltalia.Crazytv.GameState.LocalUpdater.Updater.AddNextDayBegin(this, new Action(this.Day_Update));
        }

        /// <summary>
        /// Layout is suspended while both panels are added and resumed in one step. The archive
        /// views are attached only after layout resumes, and only when not in spy mode.
        /// </summary>
        protected override void InitializePopup()
        {
            SuspendLayout();
            if (!spy)
                InitializeLeftPanel();
            InitializeRightPanel();
            if (!spy)
                Controls.Add(archivePanel);
            Controls.Add(schedulePanel);
            ResumeLayout();
            if (!spy)
                archivePanel.ViewPanels = ViewUtils.InitViews<ExecArchiveView>(Name, false, 68);
        }

        private void InitializeLeftPanel()
        {
            // UpdateActivePrograms is passed in so the archive panel can ask for program states to
            // be recomputed.
            archivePanel = new ExecutiveArchivePanel(Name + "_ArchivePanel", spy, UpdateActivePrograms);
        }

        private void InitializeRightPanel()
        {
            schedulePanel = new ExecutiveSchedulePanel(Name + "_schedulePanel", spy);
            schedulePanel.CreateCloseButton(this);
            schedulePanel.ScheduleChanged += new Action(UpdateActivePrograms);
        }

        public PopupType PopupType
        {
            get { return PopupType.Executive; }
        }

        /// <summary>
        /// In spy mode archivePanel is never created, so this setter does nothing there.
        /// </summary>
        public GameObjectList<AdvertisingContract> AdvertisingContracts
        {
            get { return archivePanel.AdvertisingContracts; }
            set
            {
                if (!spy)
                    archivePanel.AdvertisingContracts = value;
            }
        }

        public GameObjectList<Channel> Channels
        {
            get { return schedulePanel.Channels; }
            set
            {
                schedulePanel.Channels = value;
            }
        }

        public GameObjectList<Telecast> Telecasts
        {
            get { return archivePanel.Telecasts; }
            set
            {
                if (!spy) archivePanel.Telecasts = value;
            }
        }

        public ExecArchiveView View
        {
            get { return archivePanel.View; }
            internal set { archivePanel.View = value; }
        }

        /// <summary>
        /// Setting Time to null goes through the property, which does not refresh the panels when
        /// the value is null. The same event handler is removed by creating an equal delegate.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Time = null;
                Seltalia.Crazytv.GameState.LocalUpdater.Updater.RemoveCall(this, new Action(Minute_Update));
                Seltalia.Crazytv.GameState.LocalUpdater.Updater.RemoveCall(this, new Action(Slot_Update));
                Seltalia.Crazytv.GameState.LocalUpdater.Updater.RemoveCall(this, new Action(Day_Update));
                schedulePanel.ScheduleChanged -= new Action(UpdateActivePrograms);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Collects every telecast that is still to air on any channel of the current channel's
        /// station, from the current work day to the channel's last day. A telecast counts if its
        /// schedule is on a later work day, or if its end on the current day is later than
        /// CurrentTime. The end is the start slot's time plus sp.Slots × MinutesPerSlot. For
        /// example, two slots of 30 minutes starting at 20:00 end at 21:00, so at 20:30 the
        /// telecast is still collected.
        /// </summary>
        private void UpdateActivePrograms()
        {
            if (spy || schedulePanel.IsInvalidChannel() || time == null)
                return;

            List<Telecast> actives = new List<Telecast>();
            for (int workDay = schedulePanel.SchedulePanel.CurrentWorkDay;
                 workDay <= schedulePanel.CurrentChannel.LastDay(); ++workDay)
            {
                foreach (Channel channel in schedulePanel.CurrentChannel.Station.Channels)
                {
                    Schedule schedule = channel.ScheduleOf(workDay);
                    
                    if (schedule != null)
                    {
                        foreach (ScheduledTelecast sp in schedule.GetTelecastsIterator())
                        {
                            // Each telecast is collected at most once. A past occurrence is not
                            // collected, but a later occurrence of the same telecast can still add
                            // it.
                            if (!actives.Contains(sp.Telecast))
                            {
                                bool active = schedule.WorkDay>schedulePanel.SchedulePanel.CurrentWorkDay ||
                                               schedule.Slots[sp.StartSlot].Time +
                                               new TimeData(
                                                   0, sp.Slots*GameData.Instance.MinutesPerSlot) >
                                               schedulePanel.SchedulePanel.CurrentTime;
                                if (active)
                                {
                                    actives.Add(sp.Telecast);
                                }
                            }
                        }
                    }
                }
            }
            MarkInactive(archivePanel, actives);
        }

        /// <summary>
        /// Panels whose program is in the list get Active = false, and all other panels get Active
        /// = true. Only the items of the first view panel are examined.
        /// </summary>
        private void MarkInactive(ExecutiveArchivePanel archivePanel, List<Telecast> inactiveTelecasts)
        {
            foreach(var pan in archivePanel.ViewPanels[0].GetItems())
            {
                var programPanel = ((ProgramPanel)pan);
                ((BaseControl)programPanel).Active = !inactiveTelecasts.Contains(programPanel.Program);
            }
        }

        public Time Time
        {
            get { return time; }
            set
            {
                // The panels refresh only when the value changes to a non-null time. The day is
                // updated first so CurrentWorkDay is set before the current time and the time
                // display are refreshed.
                if (time != value)
                {
                    time = value;
                    if (time != null)
                    {
                        Day_Update();
                        Minute_Update();
                        schedulePanel.TimeUpdate();
                    }
                }
            }
        }

        private Time time;

        /// <summary>
        /// Updates the current time and the time bulbs. It is called each minute and whenever a new
        /// Time is set.
        /// </summary>
        private void Minute_Update()
        {
            schedulePanel.SchedulePanel.CurrentTime = time.GetCurrentTimeData();
            schedulePanel.SchedulePanel.RefreshTimeBulbs();
        }

        /// <summary>
        /// Each new slot updates the slot locks and re-marks program panels, since telecasts may
        /// have finished airing.
        /// </summary>
        private void Slot_Update()
        {
            schedulePanel.SchedulePanel.UpdateLocks();
            UpdateActivePrograms();
        }

        private void Day_Update()
        {
            schedulePanel.SchedulePanel.CurrentWorkDay = time.WorkDay;
        }

        internal void RefreshSchedule(int scheduleId)
        {
            schedulePanel.RefreshSchedule(scheduleId);
        }

        internal void DisplayArchive()
        {
            if (spy) return;
            // Program states are recomputed right after showing the Programs view so the new
            // panels get their Active state.
            archivePanel.AssignContent(ExecArchiveView.Programs);
            UpdateActivePrograms();
        }
    }
}
