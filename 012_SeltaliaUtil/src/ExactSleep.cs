#region Namespace Declarations

using System.Runtime.InteropServices;
using System.Threading;

#endregion Namespace Declarations

namespace Seltalia.Util
{
    /// <summary>
    /// This class improves the precision of Thread.Sleep().  Usually you can rely on it to wake up from a sleep less than 2 ms late.  Basic use is:
    /// <code>
    /// ExactSleep.EnsureMaximumPrecision();   // do once at startup
    /// Thread.Sleep(10);                      // use Thread.Sleep as normal, but get small precision errors
    /// ExactSleep.ResetPrecision();           // do once at shutdown
    /// </code>
    /// ExactSleep uses Windows timeBeginPeriod/timeEndPeriod to request a maximum timer resolution.  Windows is not a realtime operating system, so might wake from sleeping late even with this level of available precision.
    /// </summary>
    public static class ExactSleep
    {
        /// <summary>
        /// This is the period passed to timeBeginPeriod. It stays 0 when none was requested, so
        /// ResetPrecision knows whether to call timeEndPeriod.
        /// </summary>
        private static uint myPrecision;

        /// <summary>
        /// Measures the duration of the shortest sleep the operating system will let us request, i.e. the precision of Thread.Sleep
        /// </summary>
        /// <returns>The number of milliseconds of the shortest sleep the operating system will let us request with Thread.Sleep</returns>
        private static uint MeasureCurrentPrecision()
        {
            // Averages ten 1 ms sleeps. The integer division floors the result, so 25 ms in total
            // reports 2.
            int trials = 10;
            long totalTime = 0;

            for (int i = trials; i > 0; i--)
            {
                long start = Timer.Milliseconds;
                System.Threading.Thread.Sleep(1);  // we're asking to sleep 1 ms; see how long we actually sleep
                totalTime += (Timer.Milliseconds - start);
            }
            return (uint)(totalTime / trials);
        }

        /// <summary>
        /// This method makes the next Thread.Sleep() call sleep for the shortest time the operating system will allow
        /// </summary>
        private static void SetMaximumPrecision()
        {
            WinAPI.Timecaps tc;
            tc = default(WinAPI.Timecaps);
            uint size = (uint)Marshal.SizeOf(typeof(WinAPI.Timecaps));
            WinAPI.timeGetDevCaps(ref tc, size);                    // figure out how low we can set the sleep timer
            // The minimum period is kept so that timeEndPeriod later receives the same value, as
            // each timeBeginPeriod call requires.
            myPrecision = tc.wPeriodMin;                            // remember it so that we can undo the settings later
            WinAPI.timeBeginPeriod(myPrecision);                    // tell the operating system to usually sleep this low
        }

        /// <summary>
        /// Measures the current Thread.Sleep() precision and requests the maximum timer resolution if it is worse than 2 ms.
        /// </summary>
        public static void EnsureMaximumPrecision()
        {
            // A mean of 2 ms or less counts as precise enough, and no period is requested.
            if (MeasureCurrentPrecision() > 2)
            {  // we didn't get the precision we wanted, maybe because a resource was unavailable at the time
                SetMaximumPrecision();
            }
        }

        /// <summary>
        /// Restores the original timer resolution with timeEndPeriod()
        /// </summary>
        public static void ResetPrecision()
        {
            // The reset runs only when a period was set. It then clears the value, so calling it
            // twice is harmless.
            if (myPrecision > 0)
            {
                WinAPI.timeEndPeriod(myPrecision);
            }
            myPrecision = 0;
        }
    }

}
