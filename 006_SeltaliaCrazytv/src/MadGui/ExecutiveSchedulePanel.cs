/*
 * Shows one channel's schedule for one work day in a right-docked panel, with an arrow bar on top
 * for days and one at the bottom for channels. Assigning Channels selects the first channel, and
 * SetChannel then shows that channel's schedule for today through SetSchedule. SetSchedule looks
 * the schedule up, updates the day label, passes it to the embedded SchedulePanel and raises
 * ScheduleChanged. The fields currentChannel and currentSchedule hold the selection that the arrow
 * handlers and TimeUpdate read, so Channels must be set before those are used.
 */
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Miyagi.Collections;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class ExecutiveSchedulePanel : Panel
    {
        /// <summary>
        /// Fixed width of 358 plus the horizontal total of the SchedulePanel margin.
        /// </summary>
        public static readonly int PANEL_WIDTH = 358 + SchedulePanel.MARGIN.Horizontal;

        /// <summary>
        /// Index into channels, not a channel id.
        /// </summary>
        private int currentChannel;
        /// <summary>
        /// Work day number being shown, not an index.
        /// </summary>
        private int currentSchedule;
        private Label dayLabel;
        private Label channelLabel;
        private GameObjectList<Channel> channels;
        private Panel menubarUp;

        public SchedulePanel SchedulePanel { get; private set; }

        public GameObjectList<Channel> Channels
        {
            get
            {
                return channels;
            }
            set
            {
                channels = value;
                // Replacing the list always resets the view to index 0 and that channel's current
                // day.
                SetChannel(0);
            }
        }

        public Channel CurrentChannel
        {
            get
            {
                return channels[currentChannel];
            }
        }

        public event Action ScheduleChanged;

        public ExecutiveSchedulePanel(string name, bool isLocked)
            : base(name)
        {
            SuspendLayout();
            menubarUp = LayoutUtils.CreateMenubar(Name, DockStyle.Top, true);
            Button previousButton, nextButton;

            // Going back stops at the game's current work day, so past days are not reachable with
            // the arrow.
            Action lambda1 = () =>
            {
                if (currentSchedule > Game.Instance.Time.WorkDay)
                {
                    SetSchedule(currentSchedule - 1);
                }
            };

            // Going forward stops at the selected channel's LastDay().
            Action lambda2 = () =>
            {
                if (currentSchedule < Channels[currentChannel].LastDay())
                {
                    SetSchedule(currentSchedule + 1);
                }
            };

            LayoutUtils.CreateArrows(menubarUp.Name, lambda1, lambda2, out previousButton, out nextButton);

            dayLabel = new Label(menubarUp.Name + "_Day") { Dock = DockStyle.Fill, TextSchemeName = "bigBlueFont", TextElement = { Alignment = TextAlignment.MiddleCenter }, Margin = Constants.MENUBAR_TEXT_MARGIN };

            menubarUp.Controls.Add(dayLabel);
            menubarUp.Controls.Add(previousButton);
            menubarUp.Controls.Add(nextButton);

            Panel channelPanel = LayoutUtils.CreateMenubar(Name, DockStyle.Bottom, true);

            // Wraps backwards: with 3 channels, index 0 goes to 2.
            Action lambda3 = () => SetChannel(currentChannel == 0 ? Channels.Count - 1 : currentChannel - 1);

            // Wraps forwards: with 3 channels, (2 + 1) % 3 gives 0.
            Action lambda4 = () => SetChannel((currentChannel + 1) % Channels.Count);

            LayoutUtils.CreateArrows(channelPanel.Name, lambda3, lambda4, out previousButton, out nextButton);

            channelLabel = new Label(channelPanel.Name + "_Channel") { Dock = DockStyle.Fill, TextSchemeName = "bigBlueFont", TextElement = { Alignment = TextAlignment.MiddleCenter }, Margin = Constants.MENUBAR_TEXT_MARGIN };
            
            channelPanel.Controls.Add(channelLabel);
            channelPanel.Controls.Add(previousButton);
            channelPanel.Controls.Add(nextButton);

            SchedulePanel = new SchedulePanel(Name + "_SchedulePanel", isLocked) { Dock = DockStyle.Fill };
            
            Controls.Add(SchedulePanel);
            Controls.Add(channelPanel);
            Controls.Add(menubarUp);
            
            Width = PANEL_WIDTH;
            Dock = DockStyle.Right;

            ResumeLayout();
        }

        public void CreateCloseButton(Popup popup)
        {
            Button closeButton = LayoutUtils.CreateCloseButton(popup);
            menubarUp.Controls.Add(closeButton);
        }

        /// <summary>
        /// Close button for when the panel is shown outside a popup.
        /// </summary>
        public void CreateNonPopupCloseButton()
        {
            Button closeButton = LayoutUtils.CreateCloseButton(this, HelpWindow.CloseTopControl(this));
            menubarUp.Controls.Add(closeButton);
        }

        /// <summary>
        /// The label and SchedulePanel.CurrentChannel are updated before SetSchedule, so
        /// ScheduleChanged fires with the new channel already selected.
        /// </summary>
        private void SetChannel(int channelIndex)
        {
            Channel channel = channels[channelIndex];
            currentChannel = channelIndex;
            channelLabel.Text = channel.DerivedLocName;
            SchedulePanel.CurrentChannel = channelIndex;
            SetSchedule(channel.ScheduleOfToday.WorkDay);
        }

        /// <summary>
        /// Unlike the arrow handlers, this public entry point does not bound workDay.
        /// </summary>
        public void SetSchedule(int workDay)
        {
            Schedule schedule = channels[currentChannel].ScheduleOf(workDay);
            currentSchedule = workDay;
            dayLabel.Text = DayUtils.FormatDay(workDay);
            SchedulePanel.Schedule = schedule;
            if (ScheduleChanged != null)
            {
                ScheduleChanged();
            }
        }

        /// <summary>
        /// Redraws the current schedule in place and notifies listeners, without looking the
        /// schedule up again.
        /// </summary>
        public void RefreshSchedule(int scheduleId)
        {
            SchedulePanel.Schedule_Updated();
            if (ScheduleChanged != null)
            {
                ScheduleChanged();
            }
        }

        /// <summary>
        /// True when no list is set or the stored index falls outside it.
        /// </summary>
        public bool IsInvalidChannel()
        {
            return Channels == null || (currentChannel < 0 || currentChannel >= Channels.Count);
        }

        /// <summary>
        /// Looks up the same day again so the shown schedule reflects the advanced game time, and
        /// raises ScheduleChanged.
        /// </summary>
        public void TimeUpdate()
        {
            SetSchedule(currentSchedule);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SchedulePanel.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
