/*
 * Holds an immutable record of when a callback is due, with an optional name and object id. The
 * short constructor uses an empty name and id 0, and a null name also becomes empty.
 */
namespace Seltalia.Util.Updater
{
	public class TimedEvent
	{
		public long EventTime { get; private set; }
		public Updater.TimedCallback Callback { get; private set; }
		public string CallbackName { get; private set; }
		public uint ObjectId { get; private set; }

		public TimedEvent(long eventTime, Updater.TimedCallback callback)
			: this(eventTime, callback, "", 0)
		{
		}

		public TimedEvent(long eventTime, Updater.TimedCallback callback, string callbackName, uint objectId)
		{
			EventTime = eventTime;
			Callback = callback;
			CallbackName = callbackName ?? "";
			ObjectId = objectId;
		}
	}
}
