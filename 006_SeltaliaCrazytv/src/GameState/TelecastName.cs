/*
 * Builds and resolves the display title of a telecast, stored in networked values. A title takes
 * one of three forms: a custom user text, a news slot given as day, hour and minute, or up to four
 * localization keys picked at random for a movie, series or show genre. The constructors fill one
 * form each, drawing keys from the localization table with key patterns that end in \d+.
 * GetBaseName later turns whichever form is set back into text, in that same order of precedence.
 * Equality and hashing use the object id alone, so two names with the same text but different ids
 * are not equal.
 */
#region Using Statements
using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.MadGui;
using Seltalia.Util;
using Seltalia.Util.LogSystem;

#endregion

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class TelecastName : GameObject
    {
        /// <summary>
        /// When this holds non-empty text it wins over every other field in GetBaseName.
        /// </summary>
        protected readonly NetworkVar<string> customUserName;
        /// <summary>
        /// Localization keys for the title parts; with only namePartId1 set, the name is one whole
        /// key rather than joined parts.
        /// </summary>
        protected readonly NetworkVar<string> namePartId1;
        protected readonly NetworkVar<string> namePartId2;
        protected readonly NetworkVar<string> namePartId3;
        protected readonly NetworkVar<string> namePartId4;
        /// <summary>
        /// A value above zero marks the name as a news slot, shown through DayUtils.GetWeekDay with
        /// the hour and minute.
        /// </summary>
        protected readonly NetworkVar<int> newsDay;
        protected readonly NetworkVar<int> newsHour;
        protected readonly NetworkVar<int> newsMinute;

        /// <summary>
        /// Leaves every part unset; CreateByNameId and Clone use it and fill the parts themselves.
        /// </summary>
        private TelecastName() { }
        
        /// <summary>
        /// Hands an existing object id to the base class, unlike the other constructors, which use
        /// the base's parameterless constructor.
        /// </summary>
        public TelecastName(int objectId) : base(objectId)
        {
        }

      

        public TelecastName(string customLocalizedUserName)
        {
            // A null or empty text is replaced by the localized 'empty_custom_telecast_name'
            // entry, so the custom form is still used instead of falling through to the generated
            // parts.
            if (string.IsNullOrEmpty(customLocalizedUserName))
                customLocalizedUserName = ClientMain.AppData.Loc["empty_custom_telecast_name"];
            customUserName.Set(customLocalizedUserName);
        }

        public TelecastName(int newsDay, int newsHour, int newsMinute)
        {
            // Example: (3, 7, 5) later reads as the weekday for day 3 followed by ', 07:05'.
            this.newsDay.Set(newsDay);
            this.newsHour.Set(newsHour);
            this.newsMinute.Set(newsMinute);
        }

        public TelecastName(GenreMovie movieGenre, bool fixedTitle)
        {
            // A fixed title is one whole key from the lowercase '<kind>_title_<genre>_N' family;
            // otherwise the title is assembled from the capitalised 'title_<Kind>_<genre>_...'
            // families. The three genre constructors differ only in the kind word they pass.
            if (!fixedTitle)
                Init("Movie", movieGenre.ToString());
            else
                InitFixed("movie", movieGenre.ToString());
        }

        public TelecastName(GenreSeries seriesGenre, bool fixedTitle)
        {
            if (!fixedTitle)
                Init("Series", seriesGenre.ToString());
            else
                InitFixed("series", seriesGenre.ToString());
        }
        public TelecastName(GenreShow seriesGenre, bool fixedTitle)
        {
            if (!fixedTitle)
                Init("Show", seriesGenre.ToString());
            else
                InitFixed("show", seriesGenre.ToString());
        }

        private void InitFixed(string tlc, string genre)
        {
            // Only namePartId1 is set, which is the case GetBaseName resolves with a direct lookup
            // when namePartId2 is null.
            var available = ClientMain.AppData.Loc.GetAllKeys(tlc + "_title_" + genre + "_\\d+");
            namePartId1.Set(Seltalia.Util.Random.NextItem(available));
        }

        private void Init(string tlc, string genre)
        {
            // Random.Next(2) returning 0 selects the four-part long form; any other result selects
            // the short two-part form.
            if (Seltalia.Util.Random.Next(2) == 0)
            {
                namePartId1.Set(RandomPart(tlc, genre, 1));
                namePartId2.Set(RandomPart(tlc, genre, 2));
                namePartId3.Set(RandomPart(tlc, genre, 3));
                namePartId4.Set(RandomPart(tlc, genre, 4));
            }
            else
            {
                namePartId1.Set(RandomPartShort(tlc, genre, 1));
                namePartId2.Set(RandomPartShort(tlc, genre, 2));
                // Parts 3 and 4 hold the key 'BLANK' rather than null; GetBaseName looks them up
                // with an empty fallback and trims the joined result.
                namePartId3.Set("BLANK");
                namePartId4.Set("BLANK");
            }
        }

        private  string RandomPart(string tlc, string genre, int part)
        {
            // Example: tlc 'Series' and part 3 give the pattern title_Series_<genre>_3_\d+. Null
            // is returned when no key matches, instead of passing an empty set to NextItem.
            var available = ClientMain.AppData.Loc.GetAllKeys("title_" + tlc + "_" + genre + "_" + part + "_\\d+");
            if (available.Count == 0)
                return null;
            return Seltalia.Util.Random.NextItem(available);
        }

        private  string RandomPartShort(string tlc, string genre, int part)
        {
            // Same as RandomPart, but it searches the '_short_' key family used by the two-part
            // form.
            var available = ClientMain.AppData.Loc.GetAllKeys("title_" + tlc + "_" + genre + "_short_" + part + "_\\d+");
            if (available.Count == 0)
                return null;
            return Seltalia.Util.Random.NextItem(available);
        }

        /// <summary>
        /// Wraps a single known localization key, giving the same shape as a fixed title, so
        /// GetBaseName looks nameId up directly.
        /// </summary>
        public static TelecastName CreateByNameId(string nameId)
        {
            var n = new TelecastName();
            n.namePartId1.Set(nameId);
            return n;
        }

        public override String ToString()
        {
            // Logs a warning on every call, but still returns the same text as GetBaseName.
            Logging.Warn("Don't use TelecastName.ToString() to retrieve UI names, you'll miss serials!");
            return GetBaseName();
        }
        
        public string GetBaseName()
        {
            // The forms are checked in order: custom text, then news slot, then a single-key
            // title, then the joined parts.
            if (!string.IsNullOrEmpty(customUserName))
                return customUserName;
            var loc = ClientMain.AppData.Loc;
            // Hour and minute are padded to two digits: day 3, hour 7 and minute 5 pass
            // '<weekday>, 07:05' into the title_News format.
            if (newsDay > 0)
                return loc.Format("title_News", DayUtils.GetWeekDay(newsDay) + ", "
                    + ((int)newsHour).ToString("00") + ":" + ((int)newsMinute).ToString("00"));
            if (namePartId2 == null)
                return loc[namePartId1];

            // Missing keys become empty text, and Trim removes separators left at the ends: parts
            // 'A', 'B', '', '' join to 'A B  ' and come back as 'A B'.
            return (loc.TryGet(namePartId1, string.Empty) + " " + loc.TryGet(namePartId2, string.Empty) + " "
                    + loc.TryGet(namePartId3, string.Empty) + " " + loc.TryGet(namePartId4, string.Empty)).Trim();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is TelecastName))
                return false;
            // Only ObjectId is compared, matching GetHashCode, so equal text alone does not make
            // two names equal.
            return ObjectId == (obj as TelecastName).ObjectId;
        }
        public override int GetHashCode()
        {
            return ObjectId.GetHashCode();
        }


        internal TelecastName Clone()
        {
            // Copies all eight stored values into a fresh instance built with the private
            // constructor; this object's id is not passed to the copy.
            TelecastName r = new TelecastName();
            r.customUserName.Set(customUserName);
            r.namePartId1.Set(namePartId1);
            r.namePartId2.Set(namePartId2);
            r.namePartId3.Set(namePartId3);
            r.namePartId4.Set(namePartId4);
            r.newsDay.Set(newsDay);
            r.newsHour.Set(newsHour);
            r.newsMinute.Set(newsMinute);
            return r;
        }
    }
}
