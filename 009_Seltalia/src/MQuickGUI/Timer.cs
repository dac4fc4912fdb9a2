using System;

namespace MQuickGUI
{
    public class Timer
    {
        public static int time(Timer t)
        {
            // This is effectively Seconds since epoch - it is all we need for the console
            // during development it will roll over on 19 January 2038 (See https://en.wikipedia.org/wiki/Time_formats)
            // and not produce valid results.
            // The result is cast to a 32-bit int (which is why it will roll over); the parameter
            // is unused but kept so that the signature stays compatible with existing callers.

            return (int)(((DateTime.UtcNow.Ticks - ticks1970) / 10000000));
        }

        /// <summary>
        /// Unix epoch in DateTime ticks. At 100 ns per tick, dividing the difference by 10,000,000
        /// yields whole seconds.
        /// </summary>
        const long ticks1970 = 621355968000000000L;
    }
}
