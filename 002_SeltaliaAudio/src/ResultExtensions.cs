/*
 * Logs a failed SlimDX Result as a warning, as an extension on Result.
 */
using Seltalia.Util.LogSystem;
using SlimDX;

namespace Seltalia.Audio
{
    internal static class ResultExtensions
    {
        public static void LoggingWarn(this Result result)
        {
            Logging.Warn("DirectSound call failed: {0}", result);
        }
    }
}
