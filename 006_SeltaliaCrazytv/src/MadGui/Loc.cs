/*
 * Extends the shared Localization class so that it can be used as an ILocalization, forwarding
 * each interface member to the inherited one. It also holds the lookup keys the GUI uses. The two
 * static helpers fill a key pattern and look the result up in the instance held by
 * GuiManager.Singleton, so they work only after that instance is set up.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml.XPath;
using Miyagi.Core;
using Seltalia.Util;
using Seltalia.Util.LogSystem;
using Localization = Seltalia.Util.Text.Localization;

namespace Seltalia.Crazytv.MadGui
{
	[SuppressMessage("Microsoft.Design", "CA1060:MoveP/InvokeToNativeMethodsClass", Justification = "Not all P/Invoke calls are in this class")]
	public class Loc : Localization, ILocalization
	{
	    /// <summary>
	    /// These explicit implementations can only be reached through an ILocalization reference;
	    /// each one calls the matching base Localization member unchanged, so both views give the
	    /// same text.
	    /// </summary>
	    string ILocalization.Format(string format, object arg0)
	    {
            return base.Format(format, arg0);
	    }

	    string ILocalization.Format(string format, object arg0, object arg1)
	    {
            return base.Format(format, arg0, arg1);
	    }

	    string ILocalization.Format(string format, object arg0, object arg1, object arg2)
	    {
            return base.Format(format, arg0, arg1, arg2);
	    }

	    string ILocalization.Format(string format, object[] args)
	    {
            return base.Format(format, args);
	    }

	    /// <summary>
	    /// A key lookup through the interface returns exactly what the base indexer returns for
	    /// that key, including its handling of unknown keys.
	    /// </summary>
	    string ILocalization.this[string key]
	    {
            get { return base[key]; }
	    }

	    #region Localization Constants

        /// <summary>
        /// Plain keys are used as they stand, for example GuiManager.Singleton.Loc[Loc.WAGE].
        /// </summary>
        public const string AUDIENCES = "audiences";
        public const string GENRES = "genres";
        public const string ADVERTISING_EARNINGS = "advertising_earnings";
        public const string ADVERTISING_PENALTY = "advertising_penalty";
        public const string ATTRIBUTE_QUALITY = "attribute_Quality";
        public const string ATTRIBUTE_SPEEDUP = "attribute_Speedup";
        public const string ATTRIBUTE_SPEEDDOWN = "attribute_Speeddown";
        public const string STRESS = "stress";
        public const string WAGE = "wage";
        public const string ARCHIVE_TELECASTS = "gui_archive_telecasts";
        public const string ARCHIVE_CONCEPTS = "gui_archive_concepts";
        public const string ARCHIVE_ADVERTISINGS = "gui_archive_advertisements";
        public const string EXECUTIVE_ARCHIVE = "gui_executive_archive";
        public const string EXECUTIVE_DAY_FORMATTER = "gui_executive_day";
        public const string PRODUCTION_TELECASTS = "gui_production_telecasts";
        public const string PRODUCTION_WORKERS = "gui_production_workers";
        public const string TV_AUDIENCE = "gui_tv_audience";
        public const string TV_RATINGS = "gui_tv_rating";
        public const string WRITERS_PRODUCTION = "gui_writers_production";
        public const string WRITERS_GENRES = "gui_writers_genres";
        /// <summary>
        /// Keys with {0} are patterns that must be filled before lookup, for example
        /// DAY_OF_WEEK_FORMAT with "3" gives "day_of_the_week_3".
        /// </summary>
        public const string DAY_OF_WEEK_FORMAT = "day_of_the_week_{0}";
        public const string DAY_OF_WEEK_FORMAT_ABBR = "day_of_the_week_abbrv_{0}";

        /// <summary>
        /// Each name and description pair differs only in its suffix, so one identifier gives both
        /// texts: OVERLAY_JOBS_NAME_FORMAT with "x" gives "overlay_jobs_x_name" and the description
        /// pattern gives "overlay_jobs_x_description".
        /// </summary>
        public const string OVERLAY_CATEGORIES_NAME_FORMAT = "overlay_category_{0}_name";
        public const string OVERLAY_CATEGORIES_DESCRIPTION_FORMAT = "overlay_category_{0}_description";
        public const string OVERLAY_GENRES_NAME_FORMAT = "overlay_subcategory_{0}_name";
        public const string OVERLAY_GENRES_DESCRIPTION_FORMAT = "overlay_subcategory_{0}_description";
        public const string OVERLAY_ATTRIBUTES_NAME_FORMAT = "overlay_attributes_{0}_name";
        public const string OVERLAY_ATTRIBUTES_DESCRIPTION_FORMAT = "overlay_attributes_{0}_description";
        public const string OVERLAY_AUDIENCES_NAME_FORMAT = "overlay_audience_{0}_name";
        public const string OVERLAY_AUDIENCES_DESCRIPTION_FORMAT = "overlay_audience_{0}_description";
        public const string OVERLAY_JOBS_NAME_FORMAT = "overlay_jobs_{0}_name";
        public const string OVERLAY_JOBS_DESCRIPTION_FORMAT = "overlay_jobs_{0}_description";
        public const string OVERLAY_ROOM_NAME_FORMAT = "overlay_rooms_{0}_name";
        public const string OVERLAY_ROOM_DESCRIPTION_FORMAT = "overlay_rooms_{0}_description";
        public const string OVERLAY_NEWS_FORMAT = "overlay_news_{0}";

	    #endregion Localization Constants

		public Loc(string languageId)
			: base(languageId)
		{
		}

        /// <summary>
        /// Fills the pattern with the current culture and then looks the key up in the global
        /// GuiManager instance, not in this object. For example ("overlay_news_{0}", "7") looks up
        /// "overlay_news_7".
        /// </summary>
        internal static string ConstructedLocaleText(string locIdFormat, string parameter1)
        {
            return GuiManager.Singleton.Loc[string.Format(CultureInfo.CurrentCulture, locIdFormat, parameter1)];
        }

        /// <summary>
        /// The pattern needs both {0} and {1} for the second parameter to show up in the key; extra
        /// placeholders without an argument make string.Format throw.
        /// </summary>
        internal static string ConstructedLocaleText(string locIdFormat, string parameter1, string parameter2)
        {
            return GuiManager.Singleton.Loc[string.Format(CultureInfo.CurrentCulture, locIdFormat, parameter1, parameter2)];
        }
	}
}
