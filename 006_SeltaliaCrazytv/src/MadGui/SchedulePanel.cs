/*
 * Shows one schedule as a scrollable column of slots: time bulbs on the left, slot frames beside
 * them, and telecast panels laid over the frames, with a slider on the right. Assigning Schedule
 * resizes the slot and bulb lists to the schedule's slot count, resets the bulbs and rebuilds the
 * telecast panels. Dragging a telecast or scheduled telecast over the telecast area shows a marker
 * sized to the telecast and snapped to the slot under the cursor, and scrolls on a timer near the
 * panel's top or bottom edge. Drops are not applied locally but dispatched as client-to-server
 * scheduler actions, and the panel redraws when Schedule_Updated is called. On the current work
 * day, slots at or before CurrentTime are locked and refuse drops.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;
using Miyagi.Collections;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.LogSystem;
using Advertisement=Seltalia.Crazytv.GameState.Advertisement;
using Position=Miyagi.Core.Position;
using Size=Miyagi.Core.Size;
using Telecast=Seltalia.Crazytv.GameState.Telecast;

#endregion

namespace Seltalia.Crazytv.MadGui {
    /// <summary>
    /// This panel is used in two different places:
    /// * ProgramManagement
    /// * Pda
    /// If isLocked is set to true, scheduled telecasts cannot be dragged.
    /// </summary>
    [Network(isNetworked = false)]
    public class SchedulePanel : Panel, IPreCheck {
        public static readonly Padding MARGIN = new Padding(8);
        /// <summary>
        /// Width works out to 4 + 38 + 300 + 16 = 358, the same as WIDTH.
        /// </summary>
        public static readonly Size SIZE = new Size(SCHEDULEAREA_XOFFSET + TIMEBULBPANEL_WIDTH + SLOT_WIDTH +
                                                    (2 * 8), HEIGHT);

        public static readonly Size SCHEDULEAREA_SIZE = new Size(SLOT_WIDTH, SCHEDULEAREA_HEIGHT);
        public static readonly Size SLOT_SIZE = new Size(SLOT_WIDTH, SLOT_HEIGHT);

        #region Constants

        private const int HORIZONTALMARGIN = 4;
        public const int HEIGHT = 520;
        public const int WIDTH = 358;

        private const int SCHEDULEAREA_XOFFSET = 4;
        private const int SCHEDULEAREA_WIDTH = 300;
        /// <summary>
        /// 32 * 16 = 512 pixels, which holds only for the default slot count; AdjustSlots later
        /// sets the area's height from the schedule's own slot count.
        /// </summary>
        private const int SCHEDULEAREA_HEIGHT = SLOT_HEIGHT * DEFAULT_SLOTS_NUMBER;

        private const int BULB_XOFFSET = 2;

        private const int TIMEBULBPANEL_WIDTH = 38;

        public const int DEFAULT_SLOTS_NUMBER = 16;

        public const int SLOT_WIDTH = 300;
        public const int SLOT_HEIGHT = 32;

        private const int CAP_HEIGHT = 4;
        /// <summary>
        /// 38 - 2 = 36 pixels.
        /// </summary>
        private const int CAP_WIDTH = TIMEBULBPANEL_WIDTH - 2;

        private static readonly Size CAP_SIZE = new Size(CAP_WIDTH, CAP_HEIGHT);

        public const float ICON_OPACITY = 0.5f;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Stacks the top cap at Y 0, the bulb panel and schedule area from Y 4, and the bottom cap
        /// below them, all inside one panel that the slider scrolls.
        /// </summary>
        public SchedulePanel(string name, bool isLocked) : base(name, string.Empty, SIZE) {
            this.isLocked = isLocked;
            SuspendLayout();
            Margin = MARGIN;
            top_cap = new BaseTexturedControl(name + "_TopCap", "TimebulbCap_Top", CAP_SIZE);
            InitializeTimeBulbs();
            InitializeScheduleArea();
            // With 16 slots the schedule area ends at 4 + 512 = 516, so the bottom cap ends at
            // 520, matching HEIGHT.
            bottom_cap = new BaseTexturedControl(name + "_BottomCap", "TimebulbCap_Bottom", CAP_SIZE) { Top = scheduleArea.Bottom };
            // Width is the schedule area's right edge (42 + 300 = 342), so the slider panel placed
            // at its Right sits just beside the slots.
            scrollablePanel = new Panel(name + "_ScrollablePanel", string.Empty, new Size(scheduleArea.Right, bottom_cap.Bottom));
            scrollablePanel.Controls.Add(top_cap);
            scrollablePanel.Controls.Add(timeBulbPanel);
            scrollablePanel.Controls.Add(scheduleArea);
            scrollablePanel.Controls.Add(bottom_cap);

            sliderPanel = ScrollUtils.InitializeSliderPanel(name, out slider, out upArrow, out bottomArrow);
            sliderPanel.Left = scrollablePanel.Right;

            Controls.Add(scrollablePanel);
            Controls.Add(sliderPanel);
            ResumeLayout();

            // The slider stays hidden until checkScrollbar is called.
            sliderPanel.Visible = false;

            ScrollUtils.EnableScrolling(slider, upArrow, bottomArrow, scrollablePanel);
            // Heights are passed as delegates, so every call reads the current content and client
            // heights, for example after AdjustSlots grows the scrollable panel.
            checkScrollbar = ScrollUtils.GetCheckScrollbarFunc(sliderPanel, slider, scrollablePanel, 
                                                               () => scrollablePanel.Height, 
                                                               () => ClientSize.Height);

            // The edge zone is tolerance times the panel height: with 520 pixels, (int)(520 / 32)
            // = 16 pixels at each edge start auto-scrolling.
            autoScrollTolerance = (1.0f / 32);
            timer = new Timer();
            timer.Interval = 200;
            timer.AutoReset = true;
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler only
            // queues Timer_Elapsed through Gui.AddDelayedAction instead of touching the slider
            // directly.
            timer.Elapsed += (sender, e) => Gui.AddDelayedAction(Timer_Elapsed);

            upArrow.Visible = true;
        }

        private void InitializeTimeBulbs() {
            // Top equals CAP_HEIGHT so bulb i lines up with slot frame i in the schedule area,
            // which also starts at Y 4.
            timeBulbPanel = new Panel(Name + "_TimeBulbPanel", string.Empty, new Size(TIMEBULBPANEL_WIDTH, SCHEDULEAREA_HEIGHT)) { Top = CAP_HEIGHT };

            timeBulbs = new List<TimeBulb>(DEFAULT_SLOTS_NUMBER);
            for (int i = 0; i < DEFAULT_SLOTS_NUMBER; i++) {
                InitializeTimeBulb(i);
            }
        }

        private void InitializeTimeBulb(int index) {
            // Bulbs start at TimeData.Midnight with duration 0; ResetTimeBulbs gives each its
            // slot's time once a Schedule is set. Bulb i sits at Y i * 32.
            var timeBulb = new TimeBulb(Name + "_TimeBulb" + index, TimeData.Midnight, 0) { Position = new Position(BULB_XOFFSET, index * SLOT_HEIGHT) };
            timeBulbPanel.Controls.Add(timeBulb);
            timeBulbs.Add(timeBulb);
        }

        private void InitializeScheduleArea() {
            // X 42 is SCHEDULEAREA_XOFFSET + TIMEBULBPANEL_WIDTH, putting the slots right of the
            // bulb column.
            scheduleArea = new Panel(Name + "_ScheduleArea", string.Empty, SCHEDULEAREA_SIZE, new Position(42, CAP_HEIGHT));
            emptySlots = new List<BaseTexturedControl>(DEFAULT_SLOTS_NUMBER);
            // Keyed by the start time of the bulb at each telecast's start slot.
            telecastList = new SortedList<TimeData, ScheduledTelecastPanel>();
            for (int i = 0; i < DEFAULT_SLOTS_NUMBER; i++) {
                InitializeEmptySlot(i);
            }

            // Added after every slot frame, then the marker last; AdjustSlots relies on these two
            // being the final controls of the schedule area.
            telecastArea = new Panel(Name + "_TelecastArea") { Dock = DockStyle.Fill };
            scheduleArea.Controls.Add(telecastArea);
            marker = new BaseTexturedControl(Name + "_Marker") { Width = SLOT_WIDTH, Visible = false, Enabled = false };
            scheduleArea.Controls.Add(marker);

            DragDropData.RegisterDrop(telecastArea);
            telecastArea.AllowDrop = true;
            telecastArea.DragEnter += ScheduleArea_DragEnter;
            telecastArea.DragLeave += ScheduleArea_DragLeave;
            telecastArea.DragDrop += ScheduleArea_DragDrop;
            // Only children present now get the hover handler; telecast panels added later are
            // hooked separately in InitializeTelecastPanel.
            EnableMovePropagation(telecastArea);
        }

        private void InitializeEmptySlot(int index) {
            // Frame i sits at Y i * 32; its Visible and lock state are later used as the per-slot
            // occupied and locked flags.
            var slot = new BaseTexturedControl(Name + "_EmptySlot" + index, Constants.SCHEDULEFRAME_MATERIALS[0], SLOT_SIZE) { Top = index * SLOT_HEIGHT };
            scheduleArea.Controls.Add(slot);
            emptySlots.Add(slot);
        }

        #endregion

        #region Update methods

        /// <summary>
        /// The setter only stores the value; callers must call RefreshTimeBulbs or UpdateLocks
        /// themselves for the display to follow.
        /// </summary>
        public TimeData CurrentTime {
            get { return currentTime; }
            set {
                if (currentTime != value) {
                    currentTime = value;
                }
            }
        }

        public int CurrentWorkDay { get; set; }
        public int CurrentChannel { get; set; }

        /// <summary>
        /// Order matters: AdjustSlots first makes the bulb and frame counts equal
        /// schedule.Slots.Count so ResetTimeBulbs can index Slots[a] for every bulb, and
        /// checkScrollbar then sees the new height. Assigning null only stores it and leaves the
        /// display as it was.
        /// </summary>
        public Schedule Schedule {
            get { return schedule; }
            set {
                schedule = value;
                if (schedule != null) {
                    AdjustSlots();
                    checkScrollbar();
                    ResetTimeBulbs();
                    ResetTelecasts();
                    RefreshTimeBulbs();
                    RefreshSchedule();
                }
            }
        }

        /// <summary>
        /// Dereferences Schedule, so every caller needs a Schedule to be set.
        /// </summary>
        private bool IsWorkDay {
            get { return CurrentWorkDay == Schedule.WorkDay; }
        }

        public void RefreshTimeBulbs() {
            if (!IsWorkDay) {
                return;
            }
            // Each bulb picks its material by comparing its own slot with CurrentTime.
            timeBulbs.ForEach(timebulb => timebulb.SetMaterial(CurrentTime));
        }

        /// <summary>
        /// Locks only what starts at CurrentTime: a panel starting there plus every frame it spans,
        /// or a single frame if none starts there. A two-slot telecast at index 5 locks frames 5
        /// and 6. It then reruns the hover handler so an active drag's marker is hidden if it now
        /// sits on a locked slot.
        /// </summary>
        public void UpdateLocks() {
            if (!IsWorkDay) {
                return;
            }
            int slots = 1;
            ScheduledTelecastPanel panel;
            if (telecastList.TryGetValue(CurrentTime, out panel)) {
                panel.Lock();
                slots = panel.GetSlots();
            }

            int scheduleIndex = Schedule.GetIndexFromTime(CurrentTime, false);

            if (IndexInSchedule(scheduleIndex)) {
                for (int a = scheduleIndex; a < scheduleIndex + slots; ++a) {
                    LayoutUtils.ModifyLocked(true, emptySlots[a]);
                }
            }

            ScheduleArea_MouseMove(this, null);
        }

        /// <summary>
        /// The timer is stopped first so no further delayed scroll actions are queued, and tooltip
        /// overlays are removed while the bulb list still holds the bulbs.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                timer.Stop();
                timer.Dispose();
                OverlayToolTip.RemoveOverlays(timeBulbs.ToArray());
                Schedule = null;
                DragDropData.ClearDrop(telecastArea);
                emptySlots.Clear();
                telecastList.Clear();
                timeBulbs.Clear();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Grows or shrinks the bulbs and slot frames from the end so they match the schedule's
        /// slot count; with an equal count nothing changes.
        /// </summary>
        private void AdjustSlots() {
            int difference = schedule.Slots.Count - emptySlots.Count;

            if (difference == 0) {
                return;
            }

            scheduleArea.SuspendLayout();
            timeBulbPanel.SuspendLayout();

            if (difference > 0) {
                // The telecast area and marker are taken out and re-added after the new frames so
                // they stay the last two controls, drawn above the frames.
                scheduleArea.Controls.Remove(marker);
                scheduleArea.Controls.Remove(telecastArea);
                for (int count = 0; count < difference; count++) {
                    InitializeTimeBulb(timeBulbs.Count);
                    InitializeEmptySlot(emptySlots.Count);
                }
                scheduleArea.Controls.Add(telecastArea);
                scheduleArea.Controls.Add(marker);
            } else {
                difference = -difference;
                timeBulbs.RemoveRange(timeBulbs.Count - difference, difference);
                emptySlots.RemoveRange(emptySlots.Count - difference, difference);
                for (int count = 0; count < difference; count++) {
                    BaseControl control = timeBulbPanel.Controls[timeBulbPanel.Controls.Count - 1];
                    timeBulbPanel.Controls.Remove(control);
                    control.Dispose();
                    // Skips the two trailing controls (telecast area and marker): with 16 frames
                    // there are 18 controls and index 18 - 1 - 2 = 15 is the last frame.
                    control = scheduleArea.Controls[(scheduleArea.Controls.Count - 1) - 2];
                    scheduleArea.Controls.Remove(control);
                    control.Dispose();
                }
            }

            // With 20 slots, both panels become 640 high, the bottom cap moves to 644 and the
            // scrollable panel to 648.
            timeBulbPanel.Height = scheduleArea.Height = SLOT_HEIGHT * schedule.Slots.Count;
            bottom_cap.Top = scheduleArea.Bottom;
            scrollablePanel.Height = bottom_cap.Bottom;
            scheduleArea.ResumeLayout();
            timeBulbPanel.ResumeLayout();
        }

        private bool IndexInSchedule(int index) {
            return index >= 0 && index < emptySlots.Count;
        }

        private void InitializeTelecastPanel(ScheduledTelecast st) {
            // The panel is obtained by a name built from the schedule id and start slot, then
            // positioned over the frame at that slot.
            var item = ScheduledTelecastPanel.Get(Name + "_" + Schedule.ObjectId + "_" + st.StartSlot + "_", st.Telecast);
            item.Advertisement = st.Advertisement;
            item.Position = emptySlots[st.StartSlot].Position;
            // Hiding the covered frames marks those slots as occupied in the display.
            for (int i = st.StartSlot; i < st.StartSlot + item.GetSlots(); i++) {
                emptySlots[i].Visible = false;
            }
            TimeData time = timeBulbs[st.StartSlot].Time;

            // On a duplicate start time the error is logged and the panel is neither listed nor
            // added.
            if (telecastList.ContainsKey(time)) {
                Logging.Error(string.Format("Error, Time slot {0} already contains an entry", time));
                return;
            }

            telecastList.Add(time, item);
            telecastArea.Controls.Add(item);

            //deactivate all telecastPanels which are in the past
            if (IsWorkDay && time <= CurrentTime) {
                item.Lock();
                for (int i = st.StartSlot; i < st.StartSlot + item.GetSlots(); i++) {
                    LayoutUtils.ModifyLocked(true, emptySlots[i]);
                }
            }

            EnableMovePropagation(item);

            if (!isLocked) {
                // Only an unlocked panel lets its icon be dragged; the callback dispatches removal
                // of the telecast at this start time, and the target's drop handler adds it
                // elsewhere.
                DragDropData.EnableDrag(item.Icon, st, null, DragDropEffects.Move, null, null, control => RemoveTelecast(time), true, null);
            }
            // News telecasts get no advertisement drop target on their publicity icon.
            if (st.Telecast.TopLevelCategory != TelecastType.News) {
                DragDropData.EnableDrop(item.PublicityIcon, obj => AddAdvertisement(time, obj), this, typeof(AdvertisingContract), typeof(Advertisement));
            }
            if (st.Advertisement != null) {
                // Both callbacks dispatch removal of the advertisement at this start time.
                DragDropData.EnableDrag(item.PublicityIcon, st.Advertisement, null, DragDropEffects.Move, control => RemoveAdvertisement(time), null, control => RemoveAdvertisement(time), true, null);
            }
        }

        /// <summary>
        /// Frames are unlocked and shown by ResetTelecasts, then past slots relocked, before panels
        /// are rebuilt, so stale locks from an earlier CurrentTime do not remain.
        /// </summary>
        private void RefreshSchedule() {
            ResetTelecasts();
            for (int a = 0; a < emptySlots.Count; ++a) {
                if (IsWorkDay && timeBulbs[a].Time <= CurrentTime) {
                    LayoutUtils.ModifyLocked(true, emptySlots[a]);
                }
            }
            foreach (ScheduledTelecast st in Schedule.GetTelecastsIterator()) {
                InitializeTelecastPanel(st);
            }
            SetTimeBulbOverlays();
        }

        private void ResetTelecasts() {
            telecastList.Clear();
            telecastArea.Clear(true);
            for (int a = 0; a < emptySlots.Count; ++a) {
                emptySlots[a].Visible = true;
                LayoutUtils.ModifyLocked(false, emptySlots[a]);
            }
        }

        private void ResetTimeBulbs() {
            // Needs Slots.Count at least timeBulbs.Count, which the Schedule setter ensures by
            // calling AdjustSlots first.
            ReadOnlyCollection<ScheduleSlot> Slots = Schedule.Slots;
            OverlayToolTip.RemoveOverlays(timeBulbs.ToArray());
            for (int a = 0; a < timeBulbs.Count; a++) {
                timeBulbs[a].Time = Slots[a].Time;
                timeBulbs[a].Duration = Schedule.Duration;
                timeBulbs[a].ResetMaterial();
            }
            SetTimeBulbOverlays();
        }

        private void SetTimeBulbOverlays() {
            for (int index = 0; index < timeBulbs.Count; index++) {
                var tooltip = GuiMgr.DefaultGui.ToolTip as OverlayToolTip;
                // The per-iteration copy gives each lambda its own bulb; capturing index would
                // leave every tooltip with its final value. The overlay is built on demand and
                // reads Schedule and CurrentChannel at display time.
                TimeBulb closure = timeBulbs[index];
                tooltip.SetLazyToolTip(closure, () => new ScheduleSlotOverlay(closure.Name + "_Overlay", closure.Time, Schedule, CurrentChannel));
            }
        }

        /// <summary>
        /// Adds the Top of the item and each ancestor below scrollablePanel, then
        /// scrollablePanel.Top; item must be a descendant of scrollablePanel for the loop to end. A
        /// panel at Top 64 in the telecast area (Top 0) inside the schedule area (Top 4) gives 68
        /// plus scrollablePanel.Top.
        /// </summary>
        private int TopRelativeToScrollablePanel(BaseControl item) {
            int top = scrollablePanel.Top;
            for (BaseControl current = item; current != scrollablePanel; current = current.Parent) {
                top += current.Top;
            }
            return top;
        }

        /// <summary>
        /// Snaps the marker to the slot under the cursor, keeping the height set by ActivateMarker:
        /// cursor Y 100 in the schedule area gives slot 3 and marker Top 96.
        /// </summary>
        private void ShowMarker() {
            int targetIndex = GetSlotUnderCursor();

            if (!IsDropableSlot(targetIndex)) {
                marker.Visible = false;
                return;
            }

            marker.Top = targetIndex * SLOT_HEIGHT;
            marker.Visible = true;
            marker.BringToFront();
        }

        private void HideMarker() {
            marker.Visible = false;
        }

        private void ActivateMarker(int occupiedSlots, string material) {
            marker.MaterialSchemeName = material;
            // A three-slot telecast gives a 96 pixel marker.
            marker.Height = occupiedSlots * SLOT_HEIGHT;
        }

        private Position CursorInArea(BaseControl control) {
            var position = new Position(GuiMgr.InputManager.MouseX, GuiMgr.InputManager.MouseY);
            // Subtracting DerivedPosition turns the mouse position into coordinates relative to
            // the control.
            return position - control.DerivedPosition;
        }

        private void EnableMovePropagation(BaseControl control) {
            control.MouseHover += ScheduleArea_MouseMove;
            foreach (BaseControl baseControl in control.Controls) {
                EnableMovePropagation(baseControl);
            }
        }

        /// <summary>
        /// Integer division by 32 maps the local Y to a slot index, or -1 when the cursor lies
        /// outside the schedule area.
        /// </summary>
        private int GetSlotUnderCursor() {
            Position position = CursorInArea(scheduleArea);
            if (!IsInside(position, scheduleArea)) {
                return -1;
            }
            return position.Y / SLOT_HEIGHT;
        }

        /// <summary>
        /// Refuses indexes out of range, a locked start frame, and a marker that would run past the
        /// area's bottom. With 16 slots (512 pixels) a 96 pixel marker at slot 14 reaches 448 + 96
        /// = 544 and is refused. Only the start slot's lock is checked.
        /// </summary>
        private bool IsDropableSlot(int targetSlot) {
            if (targetSlot < 0 || targetSlot >= emptySlots.Count) {
                return false;
            }
            if (LayoutUtils.CheckLocked(emptySlots[targetSlot])) {
                return false;
            }
            int upperPixel = targetSlot * SLOT_HEIGHT;
            return upperPixel + marker.Height <= scheduleArea.Height;
        }

        private bool IsInside(Position position, BaseControl control) {
            return position.X >= 0 && position.Y >= 0 && position.X < control.Width && position.Y < control.Height;
        }

        private bool CursorAtTopEdge(BaseControl item, double tolerance) {
            // The threshold is tolerance times the item's height, truncated to whole pixels.
            return PointsWithinThreshold(item.DerivedPosition.Y, GuiMgr.InputManager.MouseY, (int)(tolerance * item.Height));
        }

        private bool CursorAtBottomEdge(BaseControl item, double tolerance) {
            return PointsWithinThreshold(item.DerivedPosition.Y + item.Height, GuiMgr.InputManager.MouseY, (int)(tolerance * item.Height));
        }

        private bool PointsWithinThreshold(int point1, int point2, int threshold) {
            // Strictly less than, so a distance equal to the threshold counts as outside.
            return Math.Abs(point1 - point2) < threshold;
        }

        /// <summary>
        /// Scrolls one slot height per tick toward the nearer edge only while the slider can still
        /// move that way; anywhere else stops scrolling.
        /// </summary>
        private void CheckAutoScroll() {
            if (CursorAtTopEdge(this, autoScrollTolerance) && slider.Value > slider.Min) {
                StartAutoScroll(-SLOT_HEIGHT);
            } else if (CursorAtBottomEdge(this, autoScrollTolerance) && slider.Value < slider.Max) {
                StartAutoScroll(SLOT_HEIGHT);
            } else {
                ResetAutoScroll();
            }
        }

        private void ResetAutoScroll() {
            isAtEdge = false;
            timer.Stop();
            scrollAmount = 0;
        }

        /// <summary>
        /// Only the first call while at an edge starts the timer and sets the amount; later calls
        /// keep that amount until ResetAutoScroll clears isAtEdge.
        /// </summary>
        private void StartAutoScroll(int scrollAmount) {
            if (!isAtEdge) {
                isAtEdge = true;
                timer.Start();
                this.scrollAmount = scrollAmount;
            }
        }

        /// <summary>
        /// Accepts an AdvertisingContract (its Advertisement is used) or an Advertisement; any
        /// other object is ignored without dispatching.
        /// </summary>
        private void AddAdvertisement(TimeData time, object ad) {
            Advertisement advertising;
            if (ad is AdvertisingContract) {
                advertising = ((AdvertisingContract)ad).Advertisement;
            } else if (ad is Advertisement) {
                advertising = ((Advertisement)ad);
            } else {
                return;
            }
            Dispatcher.Dispatch(new SchedulerAddAdvertising(schedule, time, advertising));
        }

        private void RemoveAdvertisement(TimeData time) {
            Dispatcher.Dispatch(new SchedulerRemoveAdvertising(schedule, time));
        }

        /// <summary>
        /// The time from the schedule slot will not be used in this case!
        /// </summary>  
        private void AddTelecast(TimeData time, Telecast telecast) {
            // The schedule is not changed here; the dispatched action carries the change, and the
            // panel redraws when Schedule_Updated runs.
            Dispatcher.Dispatch(new SchedulerAddTelecast(schedule, time, telecast));
        }

        /// <summary>
        /// The time from the scheduled telecast will not be used in this case!
        /// </summary>  
        private void RemoveTelecast(TimeData time) {
            Dispatcher.Dispatch(new SchedulerRemoveTelecast(schedule, time));
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Does nothing unless an accepted drag is over the area; UpdateLocks calls it with null
        /// arguments, which are not read.
        /// </summary>
        private void ScheduleArea_MouseMove(object sender, MouseEventArgs e) {
            if (!cursorInArea) {
                return;
            }
            ShowMarker();
            CheckAutoScroll();
        }

        /// <summary>
        /// A plain Telecast is added at the target slot's time. A ScheduledTelecast is moved by
        /// dispatching removal at its old start time, then addition at the new one.
        /// </summary>
        private void ScheduleArea_DragDrop(object sender, DragEventArgs e) {
            int targetIndex = GetSlotUnderCursor();
            if (IsDropableSlot(targetIndex)) {
                var data = (DragDropData)e.Data;
                if (data.Item is Telecast) {
                    AddTelecast(timeBulbs[targetIndex].Time, (Telecast) data.Item);
                } else if (data.Item is ScheduledTelecast) {
                    var scheduledTelecast = (ScheduledTelecast) data.Item;

                    ScheduledTelecast scheduledTelecastAtTargetIndex = Schedule.GetTelecast(timeBulbs[targetIndex].Time);
                    //verify that
                    //1. the target scheduled telecast is not the same as the one thats beaing draged
                    //2. the start time of the target is not the same as the one thats being draged
                    //ensures duplication of scheduledtelecast cant happen
                    bool targetAndStartAreNotTheSame = scheduledTelecastAtTargetIndex == null ? false : targetIndex == scheduledTelecast.StartSlot && 
                                                                                                        scheduledTelecastAtTargetIndex == scheduledTelecast; 

                    // Validate the earlier telecast for lock status
                    bool isLocked = LayoutUtils.CheckLocked(emptySlots[scheduledTelecast.StartSlot]);

                    // The move is skipped when the telecast is dropped back onto its own start
                    // slot or its original start frame is locked.
                    if (!targetAndStartAreNotTheSame && !isLocked) {
                        //remove scheduled telecast from the finish position (tvschema)
                        RemoveTelecast(timeBulbs[scheduledTelecast.StartSlot].Time);
                        //add scheduled telecast to the new position (tvschema)
                        AddTelecast(timeBulbs[targetIndex].Time, scheduledTelecast.Telecast);
                        // The advertisement is carried over by dispatching it for the new start
                        // time.
                        if (scheduledTelecast.Advertisement != null) {
                            AddAdvertisement(timeBulbs[targetIndex].Time, scheduledTelecast.Advertisement);
                        }
                    }
                }
            }

            // Drag state is cleared whether or not the drop was accepted.
            cursorInArea = false;
            HideMarker();
            ResetAutoScroll();
        }

        private void ScheduleArea_DragEnter(object sender, DragEventArgs e) {
            // Repeated enter events during an accepted drag are ignored so the marker is not
            // reset.
            if (cursorInArea) {
                return;
            }

            var dataType = DragDropEffects.Move;

            DragDropData.Enter(e, dataType, this, typeof(Telecast), typeof(ScheduledTelecast));
            // Zero effects means DragDropData.Enter refused the item, so no marker is shown.
            if (e.Effects == 0) {
                return;
            }

            cursorInArea = true;
            var data = (DragDropData)e.Data;
            // Anything not a Telecast is treated as a ScheduledTelecast, the only other type
            // passed to Enter.
            Telecast telecast = data.Item is Telecast
                                    ? (Telecast)data.Item
                                    : ((ScheduledTelecast)data.Item).Telecast;
            // Marker height and material both come from the telecast's top-level category.
            int slots = ScheduledTelecastPanel.GetSlots(telecast.TopLevelCategory);
            ActivateMarker(slots, ScheduledTelecastPanel.GetBorderMaterial(telecast.TopLevelCategory));
            ShowMarker();
        }

        private void ScheduleArea_DragLeave(object sender, DragEventArgs e) {
            cursorInArea = false;
            DragDropData.Leave(e);
            HideMarker();
            ResetAutoScroll();
        }

        private void Timer_Elapsed() {
            // Scrolling is skipped while the slider panel belongs to a GUI other than the default
            // one.
            if (sliderPanel.Gui != GuiManager.Singleton.DefaultGui) {
                return;
            }
            // At a 200 ms interval, a 32 pixel step scrolls 160 pixels per second.
            slider.Value += scrollAmount;
            // The content moved under a still cursor, so the marker is snapped again.
            ShowMarker();
        }

        /// <summary>
        /// Refuses items held in the PDA inventory with the feedback key; other items pass with an
        /// empty key.
        /// </summary>
        public bool IsAllowed(GameObject item, out string rejectionMotiveKey) {
            rejectionMotiveKey = string.Empty;
            if (ClientMain.ModeGame.Pda.InventoryElements.Contains(item)) 
            {
                rejectionMotiveKey = "feedback_text_41";
                return false;
            }
            return true;
        }

        #endregion

        public Form OwnerControl {
            // Null when the top-level control is not a Form.
            get { return TopLevelControl as Form; }
        }

        /// <summary>
        /// Rebuilds only the telecast panels and locks; the slot count and bulb times change only
        /// when Schedule is assigned.
        /// </summary>
        public void Schedule_Updated() {
            RefreshSchedule();
        }

        #region Fields

        /// <summary>
        /// When true, telecast icons get no drag source, so scheduled telecasts cannot be dragged
        /// out.
        /// </summary>
        private readonly bool isLocked;
        /// <summary>
        /// timeBulbs[i] and emptySlots[i] describe the same slot i; both lists always change
        /// together.
        /// </summary>
        private List<TimeBulb> timeBulbs;
        private List<BaseTexturedControl> emptySlots;
        private SortedList<TimeData, ScheduledTelecastPanel> telecastList;

        private Panel scrollablePanel;
        private Panel timeBulbPanel;
        private Panel scheduleArea;
        private Panel telecastArea;

        private BaseTexturedControl top_cap;
        private BaseTexturedControl bottom_cap;
        /// <summary>
        /// Drop preview; hidden and disabled until a drag is over the area.
        /// </summary>
        private BaseTexturedControl marker;

        private Panel sliderPanel;
        private Slider slider;
        private Button upArrow;
        private Button bottomArrow;

        /// <summary>
        /// Shows or hides the slider from the current content and client heights.
        /// </summary>
        private Action checkScrollbar;

        // Auto scrolling fields
        private bool isAtEdge;
        /// <summary>
        /// Set when DragEnter accepts an item and cleared on leave or drop; it gates marker and
        /// auto-scroll updates.
        /// </summary>
        private bool cursorInArea;
        private double autoScrollTolerance;
        /// <summary>
        /// Pixels per timer tick: -32 scrolls up, 32 scrolls down, 0 when idle.
        /// </summary>
        private int scrollAmount;
        private Timer timer;

        private TimeData currentTime;
        private Schedule schedule;
        #endregion
    }
}
