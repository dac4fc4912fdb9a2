/*
 * Keeps one work day's broadcast plan as a time-ordered list of slots, each pointing at the
 * ScheduledTelecast that covers it (or null when free). A telecast spanning several slots is one
 * ScheduledTelecast object, shared by every slot it covers, which records its StartSlot and slot
 * count. Times become slot indices through TimeInSchedule and a binary search over slot start
 * times. Adding and removing telecasts refuse to touch one whose start slot is at or before the
 * current slot start on the schedule's own work day. Init must run before TryGetCenterTimeData,
 * because it builds the static SlotStepper used there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// This class holds the schedule of a single work day. The amount of slots is calculated via the given length of the schedule and the minutes per slot
    /// </summary>
    [Serializable]
    public class Schedule : GameObject
    {
        /// <summary>
        /// Shared by every schedule and excluded from serialization; it stays null until Init
        /// builds it from the tech-data defaults for slot length and on-air start hour.
        /// </summary>
        [NonSerialized]
        public static IntervallStepperTimeData SlotStepper;

        /// <summary>
        /// Slots are kept in ascending start-time order, because the constructor appends them with
        /// increasing times; BinarySearch and TimeInSchedule rely on that order.
        /// </summary>
        protected readonly NetworkList<ScheduleSlot> slots;
        protected readonly NetworkVar<int> minutesPerSlot;
        protected readonly NetworkVar<int> workDay;

        public static void Init()
        {
            // The first TimeData is a step of zero hours and the default minutes per slot; the
            // second is the default on-air start hour at minute zero.
            SlotStepper = new IntervallStepperTimeData(new TimeData(0, Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.minutes_per_slot)),
                                                       new TimeData(Game.Instance.TechData.getModifierDefaultValueRoundToInt(TechData.Modifier.on_air_start), 0), true);
        }

        public Schedule(int objectId) : base(objectId)
        {
        }

        public Schedule(int hours, TimeData startTime, int minutesPerSlot, int workDay) : this(true, hours, startTime, minutesPerSlot, workDay)
        {
        }

        public Schedule(bool register, int hours, TimeData startTime, int minutesPerSlot, int workDay) : base(register)
        {
            // Valid input is 2 to 23 hours, 1 to 60 minutes per slot, and a work day of zero or
            // more; anything else throws before any slot is built.
            if (hours < 2 || hours > 23)
            {
                throw new ArgumentOutOfRangeException("hours", "The length of the schedule is invalid");
            }
            if (minutesPerSlot <= 0 || minutesPerSlot > 60)
            {
                throw new ArgumentOutOfRangeException("minutesPerSlot", "The duration of a slot is invalid");
            }
            if (workDay < 0)
            {
                throw new ArgumentOutOfRangeException("workDay", "The absolute day of the schedule is invalid");
            }

            // This is integer division: 30 minutes per slot gives 2 slots per hour, so 4 hours
            // gives 8 slots.
            int slotPerHour = 60 / minutesPerSlot;
            int slots = hours*slotPerHour;

            TimeData currentTime = startTime;
            TimeData timeDiff = new TimeData(0, minutesPerSlot);
            for (int i = 0; i < slots; i++)
            {
                // Each slot is registered exactly as the schedule itself was, so an unregistered
                // schedule gets unregistered slots.
                ScheduleSlot newSlot = new ScheduleSlot(IsRegisteredGameObject, currentTime);
                this.slots.Add(newSlot);
                // Each slot starts minutesPerSlot after the previous one; a start of 18:00 with
                // 30-minute slots gives 18:00, 18:30, 19:00 and so on.
                currentTime += timeDiff;
            }

            this.minutesPerSlot.Set(minutesPerSlot);
            this.workDay.Set(workDay);
        }

        private Schedule(bool register) : base(register)
        {
        }

        /// <summary>
        /// Returns the length of one slot in minutes, not the length of the whole schedule.
        /// </summary>
        public int Duration
        {
            get { return minutesPerSlot; }
        }

        public ReadOnlyCollection<ScheduleSlot> Slots
        {
            // Callers cannot add or remove slots through this wrapper, but the slot objects they
            // get back are the live ones.
            get { return slots.AsReadOnly(); }
        }

        public int WorkDay
        {
            get { return workDay; }
        }

        protected override void Dispose(bool isDisposing)
        {
            // Telecasts are disposed before the slots, because the iterator finds them through the
            // slots. The iterator yields each shared ScheduledTelecast once.
            foreach (ScheduledTelecast telecast in GetTelecastsIterator())
            {
                telecast.Dispose();
            }
            foreach (ScheduleSlot slot in slots)
            {
                slot.Dispose();
            }
            slots.Clear();
            base.Dispose(isDisposing);
        }

        /// <summary>
        /// A time counts as inside from the first slot's start up to and including the last slot's
        /// end.
        /// </summary>
        internal bool TimeInSchedule(TimeData time)
        {
            if (slots.Count == 0)
            {
                return false;
            }

            if (time < slots[0].Time)
            {
                return false;
            }

            TimeData lastTime = slots[slots.Count - 1].Time;
            int hourDiff = time.Hour - lastTime.Hour;
            // An hour earlier than the last slot's hour (and already at or after the first slot)
            // is inside.
            if (hourDiff < 0)
            {
                return true;
            }
            // Example with a last slot at 22:30 and 30-minute slots: 23:00 gives 60 <= 60, which
            // is inside; 23:01 gives 61, which is outside.
            int minuteDiff = hourDiff*60 + time.Minute;
            return minuteDiff <= lastTime.Minute + minutesPerSlot;
        }

        /// <summary>
        /// Returns the index of a slot starting exactly at time; otherwise it returns the bitwise
        /// complement of the insertion point. Example with slots 18:00, 18:30 and 19:00: searching
        /// 18:40 ends with lower = 2 and returns ~2 = -3.
        /// </summary>
        private int BinarySearch(IList<ScheduleSlot> list, TimeData time)
        {
            int lower = 0;
            int upper = list.Count - 1;
            while (lower <= upper)
            {
                // Written as lower + (upper - lower)/2 so the midpoint cannot overflow the way
                // lower + upper could.
                int mid = lower + (upper - lower)/2;
                int cmpResult = list[mid].Time.CompareTo(time);
                if (cmpResult < 0)
                {
                    lower = mid + 1;
                }
                else if (cmpResult > 0)
                {
                    upper = mid - 1;
                }
                else
                {
                    return mid;
                }
            }
            return ~lower;
        }

        /// <summary>
        /// Rounds up to whole slots: with 30-minute slots, 90 minutes needs 3 slots, 100 minutes
        /// needs 4, and 0 needs 0.
        /// </summary>
        public int GetSlotsRequired(int minutes)
        {
            if (minutes%minutesPerSlot == 0)
            {
                return minutes/minutesPerSlot;
            }
            else
            {
                return minutes/minutesPerSlot + 1;
            }
        }

        public int GetIndexFromTime(TimeData time)
        {
            // Rounds down to a fixed half hour regardless of minutesPerSlot, so 18:45 becomes
            // 18:30. The rounded time must still be some slot's start, or the exact lookup throws.
            if (time.Minute % 30 != 0)
                time = new TimeData(time.Hour, time.Minute - time.Minute % 30);
            return GetIndexFromTime(time, true);
        }

        /// <summary>
        /// Gets the slot index of a specific time.
        /// </summary>
        /// <param name="time">The time to convert</param>
        /// <param name="exactMatch">If no exact match is found: true will throw an exception, false will return the index of the slot the given time lies within</param>
        public int GetIndexFromTime(TimeData time, bool exactMatch)
        {
            // A time outside the schedule yields -1 even when exactMatch is true, so callers
            // passing the result on must handle -1.
            if (!TimeInSchedule(time))
            {
                return -1;
            }

            int index = BinarySearch(slots, time);
            if (index < 0)
            {
                if (exactMatch)
                {
                    throw new ArgumentOutOfRangeException("time", "There is not a slot with the required time");
                }
                else
                {
                    // ~index is the insertion point, and one less is the slot that started before
                    // time: 18:40 gives ~(-3) - 1 = 1, the 18:30 slot. TimeInSchedule has already
                    // ensured the result is not negative.
                    index = ~index - 1;
                }
            }
            return index;
        }

        /// <summary>
        /// Returns true if the telecast could be added
        /// </summary>
        public bool AddTelecast(TimeData time, Telecast telecast)
        {
            // A time outside the schedule becomes index -1, which makes the index overload throw
            // instead of returning false.
            return AddTelecast(GetIndexFromTime(time), telecast);
        }

        /// <summary>
        /// Returns true if the telecast could be added
        /// </summary>
        public bool AddTelecast(int index, Telecast telecast)
        {
            if (index < 0 || index >= slots.Count)
            {
                throw new ArgumentOutOfRangeException("index", "The index is invalid");
            }

            // Example: a 90-minute telecast with 30-minute slots needs 3 slots, so starting at
            // index 6 of 8 slots gives 9 > 8 and is rejected.
            int slotsRequired = GetSlotsRequired(telecast.Duration);
            if (index + slotsRequired > slots.Count)
            {
                return false;
            }

            // A covered slot holding a telecast already on air on the current work day cannot be
            // replaced; returns false without changing anything.
            for (int i = index; i < index + slotsRequired; i++)
            {
                ScheduledTelecast existing = slots[i].ScheduledTelecast;
                // On air means the existing telecast's start slot time is at or before the current
                // slot start; on any other work day this check never blocks.
                if (existing != null && Game.Instance.Time.WorkDay == WorkDay && slots[existing.StartSlot].time <= Game.Instance.Time.CurrentSlotStartTime)
                {
                    return false;
                }
            }

            // One instance is stored in every covered slot; RemoveTelecast and
            // GetTelecastsIterator depend on that sharing, together with StartSlot and Slots.
            ScheduledTelecast scheduledTelecast = new ScheduledTelecast(IsRegisteredGameObject, telecast, index, slotsRequired);

            for (int i = index; i < index + slotsRequired;i++ )
            {
                ScheduleSlot slot = slots[i];
                // An existing telecast overlapping any covered slot is removed whole, not just
                // from the overlapping slots, using non-strict removal. Telecasts already on air
                // were rejected above, so this removal is not refused.
                if (slot.ScheduledTelecast != null)
                {
                    RemoveTelecast(i, false);
                }
                slot.scheduledTelecast.Set(scheduledTelecast);
            }
            return true;
        }

        public ScheduledTelecast GetTelecast(TimeData time)
        {
            // Inexact lookup, so any time inside a slot finds the telecast covering it; a time
            // outside the schedule gives null.
            int slot = GetIndexFromTime(time, false);
            if (slot == -1)
            {
                return null;
            }
            else
            {
                return GetTelecast(slot);
            }
        }

        public ScheduledTelecast GetTelecast(int index)
        {
            // Unlike the add and remove methods, a bad index here is logged with a stack trace and
            // returns null instead of throwing.
            if (index < 0 || index >= slots.Count)
            {
                Logging.Warn(
                    "A ScheduledTelecast was requested of index {0}, which lay outside the supported index range [0, {1}].\r\n{2}",
                    index, slots.Count, Environment.StackTrace);
                return null;
            }
            return slots[index].ScheduledTelecast;
        }

        /// <summary>
        /// Returns true if a telecast was removed
        /// </summary>
        public bool RemoveTelecast(TimeData time)
        {
            // Strict removal: after the half-hour rounding, the time must land on the telecast's
            // start slot, or nothing is removed.
            return RemoveTelecast(GetIndexFromTime(time), true);
        }

        /// <summary>
        /// Returns true if a telecast was removed
        /// </summary>
        /// <param name="strictIndex">If true telecast can only be removed using the start index!</param>
        public bool RemoveTelecast(int index, bool strictIndex)
        {
            if (index < 0 || index >= slots.Count)
            {
                throw new ArgumentOutOfRangeException("index", "The index is invalid");
            }

            ScheduledTelecast scheduledTelecast = slots[index].ScheduledTelecast;
            if (scheduledTelecast != null)
            {
                // Strict mode accepts only the start slot. AddTelecast calls the non-strict mode,
                // so any covered slot can remove the whole telecast.
                if (strictIndex && index != scheduledTelecast.StartSlot)
                {
                    return false;
                }

                // Uses the same on-air rule as AddTelecast, which has already checked this rule
                // for every slot it is about to replace.
                if (Game.Instance.Time.WorkDay == WorkDay && slots[scheduledTelecast.StartSlot].time <= Game.Instance.Time.CurrentSlotStartTime)
                    return false;

                // Clears every covered slot from the telecast's own start: StartSlot 4 with Slots
                // 3 clears slots 4, 5 and 6. Afterwards the shared object is disposed.
                for (int i = 0; i < scheduledTelecast.Slots; i++)
                {
                    slots[i + scheduledTelecast.StartSlot].scheduledTelecast.Set(null);
                }
                scheduledTelecast.Dispose();
                return true;
            }
            return false;
        }

        public void AddAdvertisement(TimeData time, Advertisement advertisement)
        {
            AddAdvertisement(GetIndexFromTime(time), advertisement);
        }

        /// <summary>
        /// Any covered slot works, because all of them share one ScheduledTelecast; an existing
        /// advertisement is replaced.
        /// </summary>
        public void AddAdvertisement(int index, Advertisement advertisement)
        {
            if (index < 0 || index >= slots.Count)
            {
                throw new ArgumentOutOfRangeException("index", "The index is invalid");
            } 

            if (slots[index].ScheduledTelecast == null)
            {
                throw new ArgumentException("index", "The index doesn't contain a schedulede telecast");
            }

            slots[index].ScheduledTelecast.advertisement.Set(advertisement);
        }

        public bool RemoveAdvertisement(TimeData time)
        {
            return RemoveAdvertisement(GetIndexFromTime(time));
        }

        /// <summary>
        /// Throws when the slot has no telecast, and returns false only when a telecast exists but
        /// has no advertisement.
        /// </summary>
        private bool RemoveAdvertisement(int index)
        {
            if (index < 0 || index >= slots.Count)
            {
                throw new ArgumentOutOfRangeException("index", "The index is invalid");
            }

            if (slots[index].ScheduledTelecast == null)
            {
                throw new ArgumentException("index", "The index doesn't contain a schedulede telecast");
            }

            if (slots[index].ScheduledTelecast.Advertisement == null)
            {
                return false;
            }

            slots[index].ScheduledTelecast.advertisement.Set(null);
            return true;
        }

        /// <summary>
        /// Gives the first slot that starts strictly after currentTime: 18:30 matches index 1 and
        /// returns 2, and 18:40 also returns 2. The result equals slots.Count past the last slot,
        /// so callers must bound-check it.
        /// </summary>
        public int GetNextSlot(TimeData currentTime)
        {
            int nextSlotIndex = BinarySearch(slots, currentTime);
            if (nextSlotIndex < 0)
            {
                nextSlotIndex = ~nextSlotIndex;
            }
            else
            {
                nextSlotIndex++;
            }
            return nextSlotIndex;
        }

        public IEnumerable<ScheduledTelecast> GetTelecastsIterator()
        {
            // Jumps over the whole span of each telecast, so a shared ScheduledTelecast is yielded
            // once: a telecast at slot 2 spanning 3 slots is yielded there, and the scan continues
            // at slot 5.
            for (int step = 1, i = 0; i < slots.Count; i += step)
            {
                if (slots[i].ScheduledTelecast != null)
                {
                    step = slots[i].ScheduledTelecast.Slots;
                    yield return slots[i].ScheduledTelecast;
                }
                else
                {
                    step = 1;
                }
            }
        }

        public bool TryGetCenterTimeData(TimeData time, out TimeData centerTime)
        {
            ScheduledTelecast telecast = GetTelecast(time);
            if(telecast == null)
            {
                centerTime = TimeData.Midnight;
                return false;
            }

            // The centre is measured in slot units: StartSlot 4 with Slots 3 gives 5.5, which
            // SlotStepper turns into a TimeData position.
            centerTime = SlotStepper.SetAccurateStep((float)(telecast.StartSlot + (telecast.Slots / 2f))).Position;
            return true;
        }

        /// <summary>
        /// Both bounds are inclusive (2 to 4 counts three slots) and are not range-checked here.
        /// </summary>
        internal int GetFreeSlots(int startSlot, int endSlot)
        {
            int freeSlotsCount = 0;
            for (int i = startSlot; i <= endSlot; i++)
            {
                if (slots[i].ScheduledTelecast == null)
                {
                    freeSlotsCount++;
                }
            }
            return freeSlotsCount;
        }

        /// <summary>
        /// Averages Rating.Value over the distinct telecasts: ratings 4 and 7 give 5.5. An empty
        /// schedule, or a rating sum of zero or less, returns 1.
        /// </summary>
        public float GetAverageQuality()
        {
            int qualitySum = 0;
            int count = 0;
            foreach (ScheduledTelecast telecast in GetTelecastsIterator())
            {
                qualitySum += telecast.Telecast.Rating.Value;
                count++;
            }

            if (qualitySum <= 0 || count <= 0)
            {
                return 1;
            }
            return (float)qualitySum/count;
        }

        /// <summary>
        /// The private constructor builds no slots, so the loop recreates each slot time. The
        /// Telecast and Advertisement references are reused, not copied.
        /// </summary>
        public Schedule Clone(bool registerObject)
        {
            Schedule newSchedule = new Schedule(registerObject);
            newSchedule.minutesPerSlot.Set(minutesPerSlot);
            newSchedule.workDay.Set(workDay);
            for (int i = 0; i < slots.Count; i++)
            {
                ScheduleSlot newSlot = new ScheduleSlot(registerObject, slots[i].Time);
                // A fresh ScheduledTelecast is made for every covered slot, so in the clone the
                // slots of one telecast hold distinct objects. These objects compare equal, since
                // they share StartSlot and Telecast.
                if (slots[i].ScheduledTelecast != null)
                {
                    ScheduledTelecast scheduledTelecast = new ScheduledTelecast(registerObject, slots[i].ScheduledTelecast.Telecast, slots[i].ScheduledTelecast.StartSlot, slots[i].ScheduledTelecast.Slots);
                    scheduledTelecast.advertisement.Set(slots[i].ScheduledTelecast.Advertisement);
                    newSlot.scheduledTelecast.Set(scheduledTelecast);
                }
                newSchedule.slots.Add(newSlot);
            }
            return newSchedule;
        }
    }

    /// <summary>
    /// A slot holds its start time and the ScheduledTelecast covering it, which is null when free.
    /// Both are public NetworkVar fields, so Schedule sets them directly.
    /// </summary>
    [Serializable]
    public class ScheduleSlot : GameObject
    {
        public readonly NetworkVar<TimeData> time;

        public TimeData Time
        {
            get { return time; }
        }

        public ScheduleSlot(TimeData time)
        {
            this.time.Set(time);
        }

        public ScheduleSlot(bool register, TimeData time) : base(register)
        {
            this.time.Set(time);
        }

        public readonly NetworkVar<ScheduledTelecast> scheduledTelecast;

        public ScheduledTelecast ScheduledTelecast
        {
            get { return scheduledTelecast; }
        }

        public ScheduleSlot(int objectId) : base(objectId)
        {
        }

        public ScheduleSlot()
        {
        }
    }

    /// <summary>
    /// This class holds the data required to identify a telecast in the schedule and an optional advertisment.
    /// </summary>
    [Serializable]
    public class ScheduledTelecast : GameObject
    {
        /// <summary>
        /// Slots and startSlot are slot indices into the owning schedule's list; advertisement is
        /// public so Schedule can set it directly.
        /// </summary>
        protected readonly NetworkVar<Telecast> telecast;
        protected readonly NetworkVar<int> slots;
        protected readonly NetworkVar<int> startSlot;
        public readonly NetworkVar<Advertisement> advertisement;

        public Telecast Telecast
        {
            get { return telecast; }
        }

        public int Slots
        {
            get { return slots; }
        }

        public int StartSlot
        {
            get { return startSlot; }
        }

        public Advertisement Advertisement
        {
            get { return advertisement; }
        }

        public ScheduledTelecast(int objectId) : base(objectId)
        {
        }

        protected override void Dispose(bool isDisposing)
        {
            // The references are released only on explicit disposal, not on the finalizer path.
            if (isDisposing)
            {
                telecast.Set(null);
                advertisement.Set(null);
            }
            base.Dispose(isDisposing);
        }

        public ScheduledTelecast(Telecast telecast, int startSlot, int slots)
        {
            this.telecast.Set(telecast);
            this.startSlot.Set(startSlot);
            this.slots.Set(slots);
        }

        public ScheduledTelecast(bool register, Telecast telecast, int startSlot, int slots) : base(register)
        {
            this.telecast.Set(telecast);
            this.startSlot.Set(startSlot);
            this.slots.Set(slots);
        }

        /// <summary>
        /// Two nulls are equal, and a null left side is never equal to a non-null right side;
        /// otherwise the call goes to Equals.
        /// </summary>
        public static bool operator ==(ScheduledTelecast scheduledTelecast1, ScheduledTelecast scheduledTelecast2)
        {
            if (ReferenceEquals(scheduledTelecast1, null))
            {
                return ReferenceEquals(scheduledTelecast2, null);
            }
            return scheduledTelecast1.Equals(scheduledTelecast2);
        }

        public static bool operator !=(ScheduledTelecast scheduledTelecast1, ScheduledTelecast scheduledTelecast2)
        {
            return !(scheduledTelecast1 == scheduledTelecast2);
        }

        public override bool Equals(object obj)
        {
            if (obj is ScheduledTelecast)
            {
                ScheduledTelecast scheduledTelecast = (ScheduledTelecast)obj;
                // Equality looks only at StartSlot and the Telecast (compared with ==); Slots and
                // Advertisement are ignored.
                return StartSlot == scheduledTelecast.StartSlot && Telecast == scheduledTelecast.Telecast;
            }
            return false;
        }

        public bool Equals(ScheduledTelecast scheduledTelecast)
        {
            return !ReferenceEquals(scheduledTelecast, null) && StartSlot == scheduledTelecast.StartSlot && Telecast == scheduledTelecast.Telecast;
        }

        public override int GetHashCode()
        {
            if (Telecast == null)
            {
                return base.GetHashCode();
            }
            // Combines the same two fields Equals uses, so equal non-null telecasts at the same
            // start slot hash alike.
            return Telecast.GetHashCode() ^ StartSlot;
        }
    }
}
