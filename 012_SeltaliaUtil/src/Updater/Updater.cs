/*
 * Drives a simulated clock. UpdateAll advances internalTime, fires due timed events in time order,
 * then updates every registered IUpdatable with the same time step. Timed events are kept in a
 * linked list sorted by EventTime, so firing only ever looks at the head. Events with a non-empty
 * name can be saved as times relative to the clock and restored onto a clock later, all bound to
 * one callback.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Seltalia.Util.Updater
{
	public class Updater
	{
		public delegate void TimedCallback(long timeLeft, TimedEvent timedEvent);

		private readonly List<IUpdatable> updatables = new List<IUpdatable>();
		private readonly LinkedList<TimedEvent> timedEvents = new LinkedList<TimedEvent>();
		private long internalTime;

		public long InternalTime { get { return internalTime; } }

		public TimedEvent[] GetNamedEvents()
		{
			var namedEvents = new List<TimedEvent>(timedEvents.Count);
			foreach (TimedEvent evt in timedEvents)
			{
				if (evt.CallbackName.Length > 0)
				{
					namedEvents.Add(evt);
				}
			}
			return namedEvents.ToArray();
		}

		/// <summary>
		/// Writes the count, then for each event its remaining time as a long, its ObjectId and its
		/// name; UnpersistNamedEvents reads the same order.
		/// </summary>
		public void PersistNamedEvents(BinaryWriter writer)
		{
			var namedEvents = new List<TimedEvent>();
			foreach (TimedEvent evt in timedEvents)
			{
				if (evt.CallbackName.Length > 0)
				{
					namedEvents.Add(evt);
				}
			}

			writer.Write(namedEvents.Count);
			foreach (TimedEvent evt in namedEvents)
			{
				writer.Write(evt.EventTime-internalTime);
				writer.Write(evt.ObjectId);
				writer.Write(evt.CallbackName);
			}
		}

		/// <summary>
		/// Restored times are relative, so they count from the current internalTime, and every
		/// event gets the same callback.
		/// </summary>
		public void UnpersistNamedEvents(BinaryReader reader, TimedCallback callback)
		{
			int namedEvents = reader.ReadInt32();
			for (uint i = 0; i < namedEvents; i++)
			{
				long time = reader.ReadInt64();
				uint objectId = reader.ReadUInt32();
				string eventName = reader.ReadString();

				AddTimedEvent(callback, time, eventName, objectId);
			}
		}

		/// <summary>
		/// Registered updatables are kept.
		/// </summary>
		public void Reset()
		{
			timedEvents.Clear();
			internalTime = 0;
		}

		public void UpdateAll(long updateTimeFrame)
		{
			internalTime += updateTimeFrame;

			// Only events strictly before the new time fire, each given its overshoot. With time
			// 90, an event at 100 and a step of 20, the callback gets 10. An event a callback adds
			// with zero wait lands at the new time and waits for the next update.
			while (timedEvents.Count > 0 && timedEvents.First.Value.EventTime < internalTime)
			{
				TimedEvent evt = timedEvents.First.Value;
				// The event is removed before its callback runs, so the callback can re-add itself
				// or remove other events while the loop reads the new head.
				timedEvents.RemoveFirst();
				evt.Callback(internalTime - evt.EventTime, evt);
			}

			// Walking backwards lets an updatable remove itself during Update without the loop
			// skipping the others.
			for (int i = updatables.Count - 1; i >= 0; i--)
			{
				IUpdatable updatable = updatables[i];
				updatable.Update(updateTimeFrame);
			}
		}

		public void AddUpdatable(IUpdatable updatable)
		{
			if (updatables.Contains(updatable))
			{
				throw new ArgumentException("Trying to add the same element to the list of updatables twice.");
			}
			updatables.Add(updatable);
		}

		public void RemoveUpdatable(IUpdatable updatable)
		{
			if (!updatables.Contains(updatable))
			{
				throw new ArgumentException("Trying to remove an invalid element from the list of updatables.");
			}
			updatables.Remove(updatable);
		}

		public long AddTimedEvent(TimedCallback callback, long waitingPeriod)
		{
			long newTime = internalTime + waitingPeriod;
			TimedEvent newEvent = new TimedEvent(newTime, callback);

			AddTimedEvent(newEvent);
			return newTime;
		}

		public long AddTimedEvent(TimedCallback callback, long waitingPeriod, string callbackName, uint objectId)
		{
			long newTime = internalTime + waitingPeriod;
			TimedEvent newEvent = new TimedEvent(newTime, callback, callbackName, objectId);

			AddTimedEvent(newEvent);
			return newTime;
		}

		/// <summary>
		/// Inserts before the first event with an equal or later time, so among equal times the
		/// most recently added event fires first.
		/// </summary>
		private void AddTimedEvent(TimedEvent newEvent)
		{
			long newTime = newEvent.EventTime;
			bool insertionDone = false;

			LinkedListNode<TimedEvent> currentTimedEvent = timedEvents.First;
			do
			{
				if (currentTimedEvent == null)
				{
					timedEvents.AddLast(newEvent);
					insertionDone = true;
				}
				else if (newTime <= currentTimedEvent.Value.EventTime)
				{
					timedEvents.AddBefore(currentTimedEvent, newEvent);
					insertionDone = true;
				}
				else
				{
					currentTimedEvent = currentTimedEvent.Next;
				}
			}
			while (!insertionDone);
		}

		/// <summary>
		/// Removes only the earliest event whose callback equals the given delegate.
		/// </summary>
		public bool RemoveTimedEvent(TimedCallback callback)
		{
			for (LinkedListNode<TimedEvent> item = timedEvents.First; item != null; item = item.Next)
			{
				if (item.Value.Callback == callback)
				{
					timedEvents.Remove(item);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Removes all events that use the specified callback.
		/// </summary>
		/// <param name="callback">The callback.</param>
		/// <returns>The number of events removed</returns>
		public int RemoveAllTimedEvents(TimedCallback callback)
		{
			// The list only serves to count removals. After each removal the scan restarts at the
			// head.
			List<TimedEvent> removedEvents = new List<TimedEvent>();
			LinkedListNode<TimedEvent> item = timedEvents.First;
			while (item != null)
			{
				if (item.Value.Callback == callback)
				{
					removedEvents.Add(item.Value);
					timedEvents.Remove(item);
					item = timedEvents.First;
				}
				else
				{
					item = item.Next;
				}
			}
			return removedEvents.Count;
		}

		public void RemoveTimedEvent(uint objectId)
		{
			LinkedListNode<TimedEvent> item = timedEvents.First;
			while (item != null)
			{
				if (item.Value.ObjectId == objectId)
				{
					// Next is read before removal, because a removed node no longer links to the
					// list.
					LinkedListNode<TimedEvent> next = item.Next;
					timedEvents.Remove(item);
					item = next;
				}
				else
				{
					item = item.Next;
				}
			}
		}
	}
}
