using System;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    public static class DayUtils
    {
        /// <summary>
        /// Format a given day by adding it to a localized base and return it.
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public static string FormatDay(int day)
        {
            return GuiManager.Singleton.Loc.Format("gui_executive_day", day);
        }

        /// <summary>
        /// Get the localized name of the day of the week of the given day.
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public static string GetWeekDay(int day)
        {
            // Day 1 maps to key index 0. With no wrap for days below 1, day 0 yields "-1" as the
            // key, unlike GetAbbrWeekDay.
            return GuiManager.Singleton.Loc[String.Format("day_of_the_week_{0}", ((day - 1)%7))];
        }

        /// <summary>
        /// Get the localized name of the abbreviation of the weekday
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public static string GetAbbrWeekDay(int day)
        {
            day--;
            // Adds 7 until non-negative, so day 0 gives index 6 and day -6 gives index 0.
            for (; day < 0; day += 7) ;
                
            return GuiManager.Singleton.Loc[String.Format("day_of_the_week_abbrv_{0}", (day % 7))];
        }
    }
}
