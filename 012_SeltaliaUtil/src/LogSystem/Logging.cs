/*
 * Collects log messages per thread in fixed-size ring buffers and writes them later to any number
 * of named TextWriter outputs. The static Debug, Info, Warn and Error methods forward to the
 * calling thread's ThreadLog, which is built around that thread's InternalThreadLog. Flush, under
 * the shared mutex, merges all buffers in timestamp order, formats each entry with time of day,
 * thread number and level tag, and writes it to every output whose level admits it. A full buffer,
 * or AutoFlush, makes the logging thread run Flush itself. Close flushes, then closes and drops
 * every output.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Threading;
using System.Collections.Generic;

namespace Seltalia.Util.LogSystem
{
	public static class Logging
	{
        /// <summary>
        /// One registered output; logLevel is the highest LogLevel value it still writes, because
        /// Flush skips entries whose level compares above it.
        /// </summary>
        private struct LogOutput
        {
            internal string name;
            internal LogLevel logLevel;
            internal TextWriter outWriter;

            internal LogOutput(string name, TextWriter outWriter, LogLevel logLevel)
            {
                this.name = name;
                this.outWriter = outWriter;
                this.logLevel = logLevel;
            }
        }

        /// <summary>
        /// FILETIME counts 100-nanosecond units, hence 10,000 per millisecond; these constants
        /// split a timestamp into clock fields.
        /// </summary>
        const Int64 TicksPerMillisecond = 10000;
        const Int64 TicksPerSecond = TicksPerMillisecond * 1000;
        const Int64 TicksPerMinute = TicksPerSecond * 60;
        const Int64 TicksPerHour = TicksPerMinute * 60;

        /// <summary>
        /// A buffer of 300 slots holds at most 299 unread entries, because a non-empty buffer needs
        /// writeIndex distinct from readIndex.
        /// </summary>
        public const Int32 LOG_THREAD_RINGBUFFER_SIZE = 300;

public const LogLevel DEFAULT_LOG_LEVEL = LogLevel.Warn;

        /// <summary>
        /// Guards logOutputs, internalThreadLogs and all reading of the buffers; Monitor locks are
        /// reentrant, so Flush may run on a thread that already holds it.
        /// </summary>
        private static Object mutex = new Object();
        private static readonly Char[] LINEBREAKS = new Char[] { '\r', '\n' };

        private static List<LogOutput> logOutputs = new List<LogOutput>();
        private static List<InternalThreadLog> internalThreadLogs = new List<InternalThreadLog>();

        private static bool autoFlush = false;

        /// <summary>
        /// Per-thread cache of that thread's ThreadLog, so the usual lookup needs no lock.
        /// </summary>
        [ThreadStatic]
        private static ThreadLog threadLog;

		public static void AddConsoleOutWriter()
		{
			AddOutWriter("console", Console.Out, LogLevel.Debug);

            // Every Log call now runs Flush, so console lines appear at once, at the cost of
            // taking the mutex for each entry.
            AutoFlush = true;
		}

		public static void AddOutWriter(string name, TextWriter textWriter, LogLevel logLevel)
		{
            lock (mutex)
            {
                // Names are unique: a second writer under an existing name is ignored and the
                // first one stays registered.
                foreach (LogOutput logOutput in logOutputs)
                {
                    if (logOutput.name == name)
                        return;
                }

            	logOutputs.Add(new LogOutput(name, textWriter, logLevel));
            }
		}

		public static void RemoveOutWriter(string name)
		{
            lock (mutex)
            {
                foreach (LogOutput logOutput in logOutputs)
                {
                    if (logOutput.name == name)
                    {
                        // Removing inside the foreach works only because the method returns right
                        // away, before the enumerator advances.
                        logOutputs.Remove(logOutput);
                        return;
                    }
                }
                
                // A missing name is reported through the log itself rather than thrown.
                Warn("Could not remove {0} from the list of log output writers, since it could not be found.", name);
            }
		}

		public static bool AutoFlush
		{
			get { return autoFlush; }
			set { autoFlush = value; }
		}

		public static ThreadLog ThreadLog
		{
			get
			{
                // After the first call on a thread, the cached instance is returned without
                // locking.
                if (threadLog != null)
                    return threadLog;

                lock (mutex)
                {
                    // Looks for a log already created for this thread before making a new one.
                    Int32 count = internalThreadLogs.Count;
                    for (Int32 i = 0; i < count; i++)
                    {
                        InternalThreadLog existingThreadLog = internalThreadLogs[i];
                        if (existingThreadLog.IsCurrentThread)
                            return existingThreadLog.ThreadLog;
                    }

                    InternalThreadLog internalThreadLog = new InternalThreadLog(LOG_THREAD_RINGBUFFER_SIZE);
                    // counter is the index in the list and is printed as the thread number; the
                    // list is only ever appended to, so numbers stay unique.
                    internalThreadLog.counter = internalThreadLogs.Count;
                    internalThreadLogs.Add(internalThreadLog);

                    threadLog = internalThreadLog.ThreadLog;
                }
                
                return threadLog;
            }
		}

		//Schließt und flusht alle Streams und löscht die Liste der Log-Output-Writers
		public static void Close()
		{
            lock (mutex)
            {
                // Exceptions from the final flush and from each writer are swallowed, so one
                // failing writer does not stop the others from being closed.
                try { Flush(); }
                catch (Exception) { }

                foreach (LogOutput logOutput in logOutputs)
                {
                    try
                    {
                        logOutput.outWriter.Close();
                        logOutput.outWriter.Dispose();
                    }
                    catch (Exception) { }
                }

                // Afterwards entries are still buffered, but Flush has nowhere to write them until
                // a writer is added again.
                logOutputs.Clear();
            }
		}

		//Flusht alle Log-Output-Writers
		public static void Flush()
		{
            lock (mutex)
            {
                Timer.FILETIME time;
                // Entries stamped after this moment stay in their buffers for a later flush, which
                // keeps the loop finite while other threads keep logging.
                Timer.GetSystemTimeAsFileTime(out time);
            	UInt64 timeStamp = ((UInt64)time.dwHighDateTime << 32) + time.dwLowDateTime;

                // Entries above every output's level are consumed without being formatted.
                LogLevel maxLogLevel = LogLevel.None;
                foreach (LogOutput logOutput in logOutputs)
                {
                    if (logOutput.logLevel > maxLogLevel)
                        maxLogLevel = logOutput.logLevel;
                }

                Int32 threadIdSize = 0;
                // Counts the decimal digits of the highest thread number, plus one for a
                // separating space: 12 logs give 11, two digits, width 3; a single log gives 0,
                // and no thread column is printed.
                for (Int32 thread = internalThreadLogs.Count - 1; thread > 0; thread /= 10)
                    threadIdSize++;

                if (threadIdSize > 0)
                    threadIdSize++;

                // The prefix is 24 + threadIdSize characters: 12 for "HH:MM:SS.mmm" and 12 for the
                // level tag.
                StringBuilder output = new StringBuilder(24 + threadIdSize);

                // Continuation lines of a multi-line message start with a newline and this many
                // spaces, so they align under the first line's text.
                StringBuilder nextLine = new StringBuilder(24 + threadIdSize + Environment.NewLine.Length).Append(Environment.NewLine).Append(' ', 24 + threadIdSize);

                // A copy, so logs can be dropped from the candidate set as they run dry without
                // touching the shared list.
                List<InternalThreadLog> readableInternalThreadLogs = new List<InternalThreadLog>(internalThreadLogs);
                // Each pass emits at most one entry; i shrinks only when a log is dropped, and the
                // loop ends once no candidate remains.
                for (Int32 i = readableInternalThreadLogs.Count - 1; i >= 0; )
                {
                    UInt64? firstTicks = null;
                    InternalThreadLog selectedThreadLog = null;

                    // Picks the log whose oldest unread entry has the smallest timestamp, removing
                    // empty logs on the way, so lines from all threads come out in time order.
                    for (Int32 k = i; k >= 0; k--)
                    {
                        InternalThreadLog threadLog = readableInternalThreadLogs[k];
                        UInt64? ticks = threadLog.Age;

                        if (ticks == null)
                        {
                            readableInternalThreadLogs.RemoveAt(k);
                            i--;
                            continue;
                        }

                        if (firstTicks == null || ticks.Value < firstTicks.Value)
                        {
                            firstTicks = ticks.Value;
                            selectedThreadLog = threadLog;
                        }
                    }

                    if (selectedThreadLog == null)
                        continue;

                    InternalThreadLog.LogEntry entry = selectedThreadLog.ringBuffer[selectedThreadLog.readIndex];

                    // A log whose next entry is newer than the flush start is dropped for this
                    // pass; that entry stays unread.
                    if (selectedThreadLog.Empty || entry.ticks > timeStamp)
                    {
                        readableInternalThreadLogs.Remove(selectedThreadLog);
                        i--;
                        continue;
                    }

                    // Advancing readIndex frees the slot for the owning thread, which compares
                    // against it in Log.
                    selectedThreadLog.readIndex = (selectedThreadLog.readIndex + 1) % selectedThreadLog.ringBufferSize;

                    if (entry.level > maxLogLevel)
                        continue;

                    output.Length = 0;

                    // Integer division of the FILETIME value gives the UTC time of day; the
                    // variable ms holds each field in turn, e.g. 3,000,000,000 ticks yields minute
                    // 5, printed as 05.
                    Int32 ms = (Int32)(entry.ticks / TicksPerHour % 24);
                    if (ms < 10)
                        output.Append('0');
                    output.Append(ms).Append(':');

                    ms = (Int32)(entry.ticks / TicksPerMinute % 60);
                    if (ms < 10)
                        output.Append('0');
                    output.Append(ms).Append(':');

                    ms = (Int32)(entry.ticks / TicksPerSecond % 60);
                    if (ms < 10)
                        output.Append('0');
                    output.Append(ms).Append('.');

                    // Milliseconds get two leading zeros below 10 and one below 100, so 7 prints
                    // as 007 and 42 as 042.
                    ms = (Int32)(entry.ticks / TicksPerMillisecond % 1000);
                    if (ms < 100)
                    {
                        if (ms >= 10)
                            output.Append('0');
                        else output.Append("00");
                    }
                    output.Append(ms);

                    // The thread number is right-aligned in threadIdSize characters, and the
                    // padding doubles as the space after the time.
                    if (internalThreadLogs.Count > 1)
                    {
                        String threadLogCounter = selectedThreadLog.counter.ToString();
                        output.Append(' ', threadIdSize - threadLogCounter.Length);
                        output.Append(threadLogCounter);
                    }

                    switch (entry.level)
                    {
                        case LogLevel.Debug: output.Append(": debug   > "); break;
                        case LogLevel.Warn: output.Append(": WARNING > "); break;
                        case LogLevel.Error: output.Append(": *ERROR* > "); break;
                        default: output.Append(":         > "); break;
                    }

                    String finalMessage;
                    // Without any arguments the message is used verbatim, so braces in it are not
                    // read as format items; otherwise String.Format runs now, at flush time, so
                    // arguments show their state when flushed, not when logged.
                    if (entry.parameters == null)
                        if (entry.param1 == null && entry.param2 == null && entry.param3 == null && entry.param4 == null)
                            finalMessage = entry.message;
                        else finalMessage = String.Format(entry.message, entry.param1, entry.param2, entry.param3, entry.param4);
                    else finalMessage = String.Format(entry.message, entry.parameters);

                    // Multi-line text is split at its line breaks and rejoined with nextLine, so
                    // every line keeps the indentation.
                    if (finalMessage.IndexOfAny(LINEBREAKS) >= 0)
                        finalMessage = String.Join(nextLine.ToString(), finalMessage.SplitAtLineBreaks());

                    foreach (LogOutput logOutput in logOutputs)
                    {
                        // Each output sees only entries whose level does not exceed its own.
                        if (logOutput.logLevel < entry.level)
                            continue;

                        logOutput.outWriter.Write(output);
                        logOutput.outWriter.WriteLine(finalMessage);
                    }
                }

                foreach (LogOutput logOutput in logOutputs)
                {
                    try
                    {
                        // Writers that were already disposed are skipped here.
                        logOutput.outWriter.Flush();
                    }
                    catch (ObjectDisposedException) { }
                }
            }
		}

		/// <summary>
		/// Debug calls are removed at compile time unless the calling code defines DEBUG or
		/// LOGLEVEL_DEBUG, and their arguments are then not evaluated either.
		/// </summary>
		[Conditional("DEBUG"), Conditional("LOGLEVEL_DEBUG")]
		public static void Debug(String message) { ThreadLog.Debug(message); }
		[Conditional("DEBUG"), Conditional("LOGLEVEL_DEBUG")]
		public static void Debug(String message, Object param1) { ThreadLog.Debug(message, param1); }
		[Conditional("DEBUG"), Conditional("LOGLEVEL_DEBUG")]
		public static void Debug(String message, Object param1, Object param2) { ThreadLog.Debug(message, param1, param2); }
		[Conditional("DEBUG"), Conditional("LOGLEVEL_DEBUG")]
		public static void Debug(String message, Object param1, Object param2, Object param3) { ThreadLog.Debug(message, param1, param2, param3); }
		[Conditional("DEBUG"), Conditional("LOGLEVEL_DEBUG")]
		public static void Debug(String message, Object param1, Object param2, Object param3, Object param4) { ThreadLog.Debug(message, param1, param2, param3, param4); }
		[Conditional("DEBUG"), Conditional("LOGLEVEL_DEBUG")]
		public static void Debug(String message, params Object[] parameters) { ThreadLog.Debug(message, parameters); }

		/// <summary>
		/// Info calls also remain when only LOGLEVEL_INFO is defined.
		/// </summary>
		[Conditional("DEBUG"), Conditional("LOGLEVEL_DEBUG"), Conditional("LOGLEVEL_INFO")]
		public static void Info(String message) { ThreadLog.Info(message); }
		[Conditional("DEBUG"), Conditional("LOGLEVEL_DEBUG"), Conditional("LOGLEVEL_INFO")]
		public static void Info(String message, Object param1) { ThreadLog.Info(message, param1); }
		[Conditional("DEBUG"), Conditional("LOGLEVEL_DEBUG"), Conditional("LOGLEVEL_INFO")]
		public static void Info(String message, Object param1, Object param2) { ThreadLog.Info(message, param1, param2); }
		[Conditional("DEBUG"), Conditional("LOGLEVEL_DEBUG"), Conditional("LOGLEVEL_INFO")]
		public static void Info(String message, Object param1, Object param2, Object param3) { ThreadLog.Info(message, param1, param2, param3); }
		[Conditional("DEBUG"), Conditional("LOGLEVEL_DEBUG"), Conditional("LOGLEVEL_INFO")]
		public static void Info(String message, Object param1, Object param2, Object param3, Object param4) { ThreadLog.Info(message, param1, param2, param3, param4); }
		[Conditional("DEBUG"), Conditional("LOGLEVEL_DEBUG"), Conditional("LOGLEVEL_INFO")]
		public static void Info(String message, params Object[] parameters) { ThreadLog.Info(message, parameters); }

		/// <summary>
		/// Warn and Error have no Conditional attribute and are always compiled in.
		/// </summary>
		public static void Warn(Exception exception) { ThreadLog.Warn("{0}", exception); }
		/// <summary>
		/// The message comes first, then the exception's string form.
		/// </summary>
		public static void Warn(Exception exception, String message) { ThreadLog.Warn("{0}: {1}", message, exception); }
		public static void Warn(String message) { ThreadLog.Warn(message); }
        public static void Warn(String message, Object param1) { ThreadLog.Warn(message, param1); }
        public static void Warn(String message, Object param1, Object param2) { ThreadLog.Warn(message, param1, param2); }
        public static void Warn(String message, Object param1, Object param2, Object param3) { ThreadLog.Warn(message, param1, param2, param3); }
        public static void Warn(String message, Object param1, Object param2, Object param3, Object param4) { ThreadLog.Warn(message, param1, param2, param3, param4); }
        public static void Warn(String message, params Object[] parameters) { ThreadLog.Warn(message, parameters); }
		public static void Error(Exception exception) { ThreadLog.Error("{0}", exception); }
		public static void Error(Exception exception, String message) { ThreadLog.Error("{0}: {1}", message, exception); }
		public static void Error(String message) { ThreadLog.Error(message); }
        public static void Error(String message, Object param1) { ThreadLog.Error(message, param1); }
        public static void Error(String message, Object param1, Object param2) { ThreadLog.Error(message, param1, param2); }
        public static void Error(String message, Object param1, Object param2, Object param3) { ThreadLog.Error(message, param1, param2, param3); }
        public static void Error(String message, Object param1, Object param2, Object param3, Object param4) { ThreadLog.Error(message, param1, param2, param3, param4); }
        public static void Error(String message, params Object[] parameters) { ThreadLog.Error(message, parameters); }

		[DebuggerStepThrough, Conditional("DEBUG")]
		public static void Assert(bool assertion) { }
		[DebuggerStepThrough, Conditional("DEBUG")]
		public static void Assert(bool assertion, String message) { }
		[DebuggerStepThrough, Conditional("DEBUG")]
		public static void Assert(bool assertion, String message, Object param1) { }
		[DebuggerStepThrough, Conditional("DEBUG")]
		public static void Assert(bool assertion, String message, Object param1, Object param2) { }
		[DebuggerStepThrough, Conditional("DEBUG")]
		public static void Assert(bool assertion, String message, Object param1, Object param2, Object param3) { }
		[DebuggerStepThrough, Conditional("DEBUG")]
		public static void Assert(bool assertion, String message, Object param1, Object param2, Object param3, Object param4) { }
		[DebuggerStepThrough, Conditional("DEBUG")]
		public static void Assert(bool assertion, String message, params Object[] parameters) { }




		/// <summary>
		/// A single-writer ring buffer: only the owning thread fills entries and advances
		/// writeIndex, while Flush, under the mutex, reads entries and advances readIndex; equal
		/// indexes mean empty.
		/// </summary>
		internal class InternalThreadLog
		{
			private Thread assignedThread;

			internal Int32 counter; //für Ausgabe

			internal readonly Int32 ringBufferSize;
			private Int32 writeIndex;
			internal Int32 readIndex;
			internal LogEntry[] ringBuffer;

			private ThreadLog threadLog;

			/// <summary>
			/// param1 to param4 carry up to four arguments without an array; when parameters is not
			/// null, Flush formats with it instead.
			/// </summary>
			internal struct LogEntry
			{
				internal UInt64 ticks; //für Ausgabezeit
				internal LogLevel level;
				internal String message;
				internal Object param1, param2, param3, param4;
				internal Object[] parameters;
				
				internal void Set(LogLevel level, String message,
					Object param1, Object param2, Object param3, Object param4, Object[] parameters)
				{
					Timer.FILETIME time;
					Timer.GetSystemTimeAsFileTime(out time);
					// Taken at log time; Flush orders and filters entries by this value.
					this.ticks = ((UInt64)time.dwHighDateTime << 32) + time.dwLowDateTime;

					this.level = level;
					this.message = message;
					this.param1 = param1;
					this.param2 = param2;
					this.param3 = param3;
					this.param4 = param4;
					this.parameters = parameters;
				}
			}

			internal InternalThreadLog(Int32 ringBufferSize)
			{
				this.assignedThread = Thread.CurrentThread;

				this.ringBufferSize = ringBufferSize;
				this.ringBuffer = new LogEntry[ringBufferSize];

				readIndex = 0;
				writeIndex = 0;

				this.threadLog = new ThreadLog(this);
			}

			internal Boolean IsCurrentThread
			{
				// Compares references against the thread that created this log.
				get { return (Object)Thread.CurrentThread == (Object)assignedThread; }
			}

			internal ThreadLog ThreadLog
			{
				get { return threadLog; }
			}

			internal void Log(LogLevel logLevel, String message,
				Object param1 = null, Object param2 = null, Object param3 = null, Object param4 = null, Object[] parameters = null)
			{
				// The slot at writeIndex is not yet readable, because Flush stops at writeIndex;
				// the barrier makes the filled entry visible before the index moves past it.
				ringBuffer[writeIndex].Set(logLevel, message, param1, param2, param3, param4, parameters);
				Thread.MemoryBarrier(); //vor update von writeIndex!
				
				Int32 nextWriteIndex = (writeIndex + 1) % ringBufferSize;

				// Advancing onto readIndex would make a full buffer look empty, so Flush drains it
				// first; the new entry sits beyond writeIndex and survives the drain.
				if (nextWriteIndex == readIndex) //buffer is full?
				{
					Logging.Flush();
					Thread.MemoryBarrier(); //Nach Flush und vor update von writeIndex!
				}
				// The atomic exchange publishes the new entry to Flush.
				Interlocked.Exchange(ref writeIndex, nextWriteIndex); //macht die neue Zeile lesbar

				if (Logging.autoFlush)
					Logging.Flush();
			}

			internal Boolean Empty
			{
				get { return writeIndex == readIndex; }
			}

			//age = timestamp of the oldest unread entry, to flush in timed order
			internal UInt64? Age
			{
				get
				{
					// Null for an empty log, which Flush then removes from its candidate set.
					if (Empty)
						return null;
					else return ringBuffer[readIndex].ticks;
				}
			}
		}
	}
}
