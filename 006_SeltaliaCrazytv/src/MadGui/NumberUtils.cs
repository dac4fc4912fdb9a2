using System;
using Seltalia.Crazytv.GameState;
using Miyagi.Core;
using Seltalia.Util.Calculation;

namespace Seltalia.Crazytv.MadGui
{
	public static class NumberUtils
	{
		/// <summary>
		/// Returns a Money amount formated for the Main Numbers Panel.
		/// </summary>
		/// <param name="amount"></param>
		/// <returns></returns>
		public static string FormatMoney(int amount)
		{
		    return FormatNumber(amount);
		}

		/// <summary>
		/// Returns a Money amount formated for a smaller Info Panel, such as Marketing.
		/// </summary>
		/// <param name="amount"></param>
		/// <returns></returns>
		public static string FormatMoneySmall(int amount)
		{
			return String.Format("$ {0}", RoundBillion(amount));
		}

		/// <summary>
		/// Formatting for Spectators.
		/// </summary>
		/// <param name="amount"></param>
		/// <returns></returns>
		public static string RoundAndFormatSpectators(long amount)
		{
			int rounded;
			// The floored result is stored in an int, so audiences beyond int range do not fit.
			rounded = MathHelper.Floor(amount, GameData.Instance.SignificantDigits);
			return FormatSpectators(rounded);
		}

		public static string FormatSpectators(int spectators)
		{
			return RoundBillion(spectators);
		}

		public static string FormatSpectators(long spectators)
		{
			return RoundBillion(spectators);
		}

		private static string RoundBillion(int amount)
		{
			return RoundBillion((long)amount);
		}

		private static string RoundBillion(long amount)
		{
			if (Math.Abs(amount) < 1000000)
			{
				// Below one million the number shows with thousands separators; e.g. 12345 gives
				// "12,345".
				return amount != 0 ? String.Format("{0:#,0}", amount) : amount.ToString();
			}
			else
			{
				// E.g. 2500000 gives "2.5" plus the localized million abbreviation.
				return String.Format("{0:0.##} {1}", (amount / 1000000.0), GuiManager.Singleton.Loc["million_abbrv"]);
			}
		}

		public static string FormatPercentage(float percentage)
		{
		    // Expects a fraction: 0.256 gives 25; the fraction is truncated, not rounded.
		    return FormatPercentage((int) (percentage*100));
		}

		public static string FormatPercentage(int percentage)
		{
		    return String.Format("{0:0}%", percentage);
		}

		public static string FormatNumber(int number)
		{
            //if its over a certain level, cast it to a million
            if (Math.Abs(number) >= 1000000 && number.ToString().EndsWith("0000"))
            {
                return String.Format("{0:0.##} {1}", (number / 1000000.0), GuiManager.Singleton.Loc["million_abbrv"]);
            } 
            else
            {
                return number != 0 ? String.Format("{0:#,0}", number) : number.ToString();
            }
		}
	}
}
