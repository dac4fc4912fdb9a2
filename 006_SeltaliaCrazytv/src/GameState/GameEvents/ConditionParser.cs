/*
 * Turns the text of a condition script into a ConditionCollection, and offers helpers that turn
 * dotted parameter words such as "room.x" or "telecast.movie.y" into byte codes. TryParse
 * lowercases the script, then reads an optional visibility prefix, an optional keep-progress
 * marker, an optional repeat count and finally '+'-separated conditions. Each condition is built
 * by its own Condition class from the words inside its brackets. The helpers share the sentinels
 * ALL, ANY and NULL and the private GetEnum, which matches a word against an enum's lowercased
 * names.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Util;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameState.GameEvents
{
    public static class ConditionParser
    {
        /// <summary>
        /// Splits the text after '(' into parameter words; listing ')' drops the closing bracket,
        /// so "5, telecast.any)" becomes ["5", "telecast.any"].
        /// </summary>
        public static readonly char[] PARAMETER_SEPERATORS = new char[] {' ', ',', ')'};
        /// <summary>
        /// Byte sentinels returned by the parse helpers: ALL and ANY for wildcard words, NULL for
        /// no match. Parsed ids and enum values are cast to byte, so they stay distinct from these
        /// only while below 253.
        /// </summary>
        public const byte ALL = 253;
        public const byte ANY = 254;
        public const byte NULL = 255;

        private const char ADD_CONDITION_CHAR = '+';
        private const char OPEN_BRACKET = '(';
        private const char TO_ALL_CHAR = '*';
        private const char TO_ENEMIES_CHAR = '!';
        private const char RESET_CHAR = '~';

        /// <summary>
        /// Builds the collection step by step and returns false as soon as a part is malformed;
        /// conditions is assigned first, so on failure the caller still receives whatever was built
        /// so far. Example: "!~2 buy(a)+air(b)" gives SendTo EnemyStations, ResetAfterFullfill
        /// false and amount 2, then two buy conditions and two air conditions are added in that
        /// order.
        /// </summary>
        public static bool TryParse(string conditionsString, out ConditionCollection conditions)
        {
            conditions = new ConditionCollection();

            conditionsString = conditionsString.Trim();
            conditionsString = conditionsString.ToLowerInvariant(); // lowercase the conditionTypes and parameters

            if (conditionsString.Length == 0)
            {
                return false;
            }

            // Without a prefix, SendTo keeps the default set by the ConditionCollection
            // constructor.
            if (conditionsString[0] == TO_ALL_CHAR)
            {
                conditions.SendTo = SendVisibility.AllStations;
                conditionsString = conditionsString.Remove(0, 1);
            }
            else if (conditionsString[0] == TO_ENEMIES_CHAR)
            {
                conditions.SendTo = SendVisibility.EnemyStations;
                conditionsString = conditionsString.Remove(0, 1);
            }

            // A prefix may have been removed, so the string can be empty here; a script made only
            // of "*" or "!" is rejected below.
            if (conditionsString.Length > 0 && conditionsString[0] == RESET_CHAR)
            {
                // '~' keeps the conditions' progress after the collection is fulfilled; without it
                // the collection resets its conditions each time they are all fulfilled.
                conditions.ResetAfterFullfill = false;
                conditionsString = conditionsString.Remove(0, 1);
            }
            else
            {
                conditions.ResetAfterFullfill = true;
            }

            // Trims again so spaces between the prefix characters and the count are ignored: "* 2
            // air(x)" becomes "2 air(x)".
            conditionsString = conditionsString.Trim();

            int amount = 1;
            string amountString = string.Empty;
            int digit;

            // Leading digits form the repeat count. For example "3 air(...)" gives amount 3, and
            // the air condition is added three times. An empty string or one made only of digits
            // is rejected.
            while (conditionsString.Length > 0 && int.TryParse(conditionsString[0].ToString(), out digit))
            {
                amountString += digit.ToString();
                conditionsString = conditionsString.Remove(0, 1);
            }

            if (conditionsString.Length == 0)
            {
                return false;
            }

            if (amountString != string.Empty)
            {
                // Drops the single character that follows the digits, the separator in "3
                // air(...)", before the count is read.
                conditionsString = conditionsString.Remove(0, 1);
                amount = int.Parse(amountString);
            }

            // Empty pieces are dropped, so a doubled or trailing '+' adds nothing.
            string[] conditionsArray = conditionsString.Split(new char[] { ADD_CONDITION_CHAR }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < conditionsArray.Length; i++)
            {
                Condition item = null;

                string[] conditionParts = conditionsArray[i].Split(OPEN_BRACKET);
                string conditionTypeString = conditionParts[0].ToLower().Trim();
                // Each condition must contain '('. Without it conditionParts has one element and
                // the script is rejected.
                if (conditionParts.Length < 2)
                {
                    return false;
                }
                // Only the text between the first '(' and any next '(' is used for parameters.
                string[] parameters = conditionParts[1].Split(PARAMETER_SEPERATORS, StringSplitOptions.RemoveEmptyEntries);

                for (int n = 0; n < amount; n++)
                {
                    // Each copy is a new instance parsed from the same words; an unknown type name
                    // logs a warning and fails the whole script.
                    switch (conditionTypeString)
                    {
                        case "add": item = new Condition_Add(parameters); break;
                        case "air": item = new Condition_Air(parameters); break;
                        case "borrow": item = new Condition_Borrow(parameters); break;
                        case "buy": item = new Condition_Buy(parameters); break;
                        case "build": item = new Condition_Build(parameters); break;
                        case "connected": item = new Condition_Connected(parameters); break;
                        case "dayrise": item = new Condition_DayRise(parameters); break;
                        case "done": item = new Condition_Done(parameters); break;
                        case "employ": item = new Condition_Employ(parameters); break;
                        case "-": item = new Condition_Empty(parameters); break;
                        case "event": item = new Condition_Event(parameters); break;
                        case "fall": item = new Condition_Fall(parameters); break;
                        case "fire": item = new Condition_Fire(parameters); break;
                        case "floor": item = new Condition_Floor(parameters); break;
                        case "in": item = new Condition_In(parameters); break;
                        case "info": item = new Condition_Info(parameters); break;
                        case "interest": item = new Condition_Interest(parameters); break;
                        case "invest": item = new Condition_Invest(parameters); break;
                        case "next": item = new Condition_Next(parameters); break;
                        case "nomoney": item = new Condition_NoMoneyEndOfDay(parameters); break;
                        case "novelty": item = new Condition_Novelty(parameters); break;
                        case "pda": item = new Condition_PDA(parameters); break;
                        case "produce": item = new Condition_Produce(parameters); break;
                        case "quit": item = new Condition_Quit(parameters); break;
                        case "research": item = new Condition_Research(parameters); break;
                        case "rise": item = new Condition_Rise(parameters); break;
                        case "sabotage": item = new Condition_Sabotage(parameters); break;
                        case "time": item = new Condition_Time(parameters); break;
                        case "train": item = new Condition_Train(parameters); break;
                        case "unpopular": item = new Condition_Unpopular(parameters); break;
                        default:
                            Logging.Warn("the command \"" + conditionTypeString + "\" is not available");
                            return false;
                    }

                    if (item != null)
                    {
                        conditions.Add(item);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Case-insensitive test for the bare word "advertisement".
        /// </summary>
        public static bool CheckForAdvertisement(string parameter)
        {
            return parameter.ToLower() == "advertisement";
        }

        /// <summary>
        /// Reads "telecast.&lt;type&gt;[.&lt;genre&gt;]". "any" and "news" need no genre and leave
        /// genre ANY; show, series and movie need a third part, where "any" or "all" give genre ANY
        /// and an unknown genre fails. Example: "telecast.series" fails for lack of a genre, while
        /// "telecast.news" succeeds with type News.
        /// </summary>
        public static bool TryParseTelecast(string parameter, out byte type, out byte genre)
        {
            string[] telecastParts = parameter.Split('.');
            type = ANY;
            genre = ANY;

            if (telecastParts.Length <= 1 || telecastParts[0] != "telecast")
            {
                return false;
            }

            bool valid = false;
            if (telecastParts[1] == "any")
            {
                valid = true;
            }
            else if (telecastParts[1] == "news")
            {
                type = (byte)TelecastType.News;
                valid = true;
            }
            else if (telecastParts.Length < 3)
            {
                valid = false;
            }
            else if (telecastParts[1] == "show")
            {
                type = (byte)TelecastType.Show;
                GenreShow? g;
                valid = GetEnum(Enum<GenreShow>.GetValues, telecastParts[2], out g);
                genre = g == null ? ANY : (byte)g;
            }
            else if (telecastParts[1] == "series")
            {
                type = (byte)TelecastType.Series;
                GenreSeries? g;
                valid = GetEnum(Enum<GenreSeries>.GetValues, telecastParts[2], out g);
                genre = g == null ? ANY : (byte)g;
            }
            else if (telecastParts[1] == "movie")
            {
                type = (byte)TelecastType.Movie;
                GenreMovie? g;
                valid = GetEnum(Enum<GenreMovie>.GetValues, telecastParts[2], out g);
                genre = g == null ? ANY : (byte)g;
            }
            return valid;
        }

        /// <summary>
        /// Reads "audience.&lt;category&gt;". GetEnum accepts "any" and "all" without a value, so
        /// they are mapped here to ANY and ALL; a named category gives its enum value, and anything
        /// else fails and leaves NULL.
        /// </summary>
        public static bool TryParseAudienceCategory(string parameter, out byte targetAudience)
        {
            string[] audienceParts = parameter.Split('.');
            targetAudience = NULL;

            if (audienceParts.Length <= 1 || audienceParts[0] != "audience")
            {
                return false;
            }

            AudienceCategory? c;
            bool valid = GetEnum(Enum<AudienceCategory>.GetValues, audienceParts[1], out c);
            if (valid)
            {
                targetAudience = c == null ? audienceParts[1] == "any" ? ANY :
                    audienceParts[1] == "all" ? ALL : NULL : (byte)c;
            }

            return valid;
        }

        /// <summary>
        /// Reads "skill.&lt;attribute&gt;"; both "any" and "all" give ANY, and an unknown attribute
        /// fails with NULL.
        /// </summary>
        public static bool TryParseEmployeeAttribute(string parameter, out byte skill)
        {
            string[] skillParts = parameter.Split('.');
            skill = NULL;

            if (skillParts.Length <= 1 || skillParts[0] != "skill")
            {
                return false;
            }

            EmployeeAttribute? eAttribute;
            bool valid = GetEnum(Enum<EmployeeAttribute>.GetValues, skillParts[1], out eAttribute);
            if (valid)
            {
                skill = eAttribute == null ? ANY : (byte)eAttribute;
            }

            return valid;
        }

        /// <summary>
        /// Reads "room.&lt;type&gt;". The code is the type id's position in the sorted room list,
        /// so it depends on that list's order: a match on the third entry gives 2. "reception" is
        /// looked up as "elevator", and the comparison lowercases each id.
        /// </summary>
        public static bool TryParseRoom(string parameter, out byte roomType)
        {
            roomType = NULL;
            string[] roomParts = parameter.Split('.');

            if (roomParts.Length <= 1 || roomParts[0] != "room")
            {
                return false;
            }

            if (roomParts[1] == "any")
            {
                roomType = ANY;
                return true;
            }

            if (roomParts[1] == "reception")
                roomParts[1] = "elevator";

            var rooms = GameData.Instance.RoomData.GetRoomTypeIdsSorted();
            for (int i = 0; i < rooms.Count; i++)
            {
                if (rooms[i].ToLower() == roomParts[1])
                {
                    roomType = (byte)i;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads "sabotage.&lt;name&gt;" and looks for a TechData.Modifier named
        /// "sabotage_&lt;name&gt;_enabled", so "sabotage.x" needs a modifier sabotage_x_enabled;
        /// "any" gives ANY.
        /// </summary>
        public static bool TryParseSabotage(string parameter, out byte sabotage)
        {
            string[] sabotageParts = parameter.Split('.');
            sabotage = NULL;

            if (sabotageParts.Length <= 1 || sabotageParts[0] != "sabotage")
            {
                return false;
            }

            bool valid;
            if (sabotageParts[1] != "any")
            {
                TechData.Modifier? modifier;
                valid = GetEnum(Enum<TechData.Modifier>.GetValues, "sabotage_" + sabotageParts[1] + "_enabled", out modifier);
                if (valid)
                {
                    sabotage = (byte)modifier.Value;
                }
            }
            else
            {
                sabotage = ANY;
                valid = true;
            }

            return valid;
        }

        /// <summary>
        /// Reads "tech.&lt;type&gt;" against TechData.TechType; "any" and "all" give ANY, and an
        /// unknown type fails with NULL.
        /// </summary>
        public static bool TryParseTech(string parameter, out byte tech)
        {
            string[] techParts = parameter.Split('.');
            tech = NULL;

            if (techParts.Length <= 1 || techParts[0] != "tech")
            {
                return false;
            }

            TechData.TechType? type;
            bool valid = GetEnum(Enum<TechData.TechType>.GetValues, techParts[1], out type);
            if (valid)
            {
                tech = (byte)(type == null ? ANY : (byte)type);
            }

            return valid;
        }

        /// <summary>
        /// Returns true with a null result for the wildcard words "any" and "all", leaving the
        /// caller to pick the sentinel. Otherwise it walks the values from the supplied list
        /// function and returns the first whose lowercased name equals compareString, or false with
        /// null when none does.
        /// </summary>
        private static bool GetEnum<T>(Func<IList<T>> enumerable, string compareString, out T? result) where T : struct
        {
            result = null;
            if (compareString == "any" || compareString == "all")
            {
                return true;
            }

            foreach (T type in enumerable())
            {
                if (compareString == type.ToString().ToLower())
                {
                    result = type;
                    return true;
                }
            }

            return false;
        }
    }
}
