/*
 * Wraps the Windows high-resolution performance counter and the system clock. A Timer instance
 * remembers the counter at construction and at its last reading, so each GetElapsed or
 * GetElapsedMicroSeconds call returns the time since the previous call.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace Seltalia.Util
{
	public class Timer
	{
        [StructLayout(LayoutKind.Sequential)]
        public struct FILETIME
        {
            /// <summary>
            /// The two halves of one 64-bit count of 100-nanosecond units; callers combine them as
            /// (high &lt;&lt; 32) + low.
            /// </summary>
            public UInt32 dwLowDateTime;
            public UInt32 dwHighDateTime;
        }

		[DllImport("Kernel32.dll")]
		[SuppressUnmanagedCodeSecurity()]
		public static extern bool QueryPerformanceCounter(out long perfcount);

		[DllImport("Kernel32.dll")]
		[SuppressUnmanagedCodeSecurity()]
		static extern bool QueryPerformanceFrequency(out long freq);

        [DllImport("kernel32.dll")]
        public static extern void GetSystemTimeAsFileTime(out FILETIME lpSystemTimeAsFileTime);

		static long frequency;
		long first;

		long last;

        static Timer()
		{
			// Read once and shared by every instance and by Milliseconds.
			QueryPerformanceFrequency(out frequency);
		}

	    public static long Milliseconds
		{
			get
			{
				long result;
				QueryPerformanceCounter(out result);
				return (result*1000)/frequency;
			}
		}

		public Timer()
		{
			QueryPerformanceCounter(out first);
			last=first;
		}

		public long GetElapsed()
		{
			long result;
			QueryPerformanceCounter(out result);
			// Both terms are truncated from the same origin, so the results add up: at 10,000,000
			// counts per second, readings of 25,000 and 50,000 return 2 ms and then 3 ms, summing
			// to the true 5 ms.
			long now=(1000*(result-first))/frequency;
			long time=now-(1000*(last-first))/frequency;
			last=result;
			return time;
		}

        public long GetElapsedMicroSeconds()
		{
			long result;
			QueryPerformanceCounter(out result);
			// Same scheme as GetElapsed, scaled to microseconds.
			long now = (1000000 * (result - first)) / frequency;
			long time=now-(1000000*(last-first))/frequency;
			last=result;
			return time;
		}
	}
}
