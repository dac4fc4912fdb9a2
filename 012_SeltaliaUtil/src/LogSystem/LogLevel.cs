/*
 * Log levels ordered from None to Debug; Default aliases Warn and NOTICE_LEVEL aliases Info.
 */
namespace Seltalia.Util.LogSystem
{
	public enum LogLevel
	{
		None = 0,
		Error = 1,
		Warn = 2,
		Info = 3,
		Debug = 4,
		Default = Warn,
		NOTICE_LEVEL = Info
	}
}
