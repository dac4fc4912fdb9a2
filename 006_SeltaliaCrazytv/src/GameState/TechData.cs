/*
 * Loads the research tree and its modifier settings from CSV tables through GameSettings and
 * serves lookups on them. The constructor maps every Modifier and TechType name to its enum value
 * and marks which techs skip localization. It then allocates one level-sorted list per TechType,
 * runs reload, and reads the initially visible techs. reload clears the lists, refills the
 * per-modifier arrays, builds Tech objects from the tech table with their modifier cells attached,
 * and then raises OnReloaded. Lookups index arrays by an enum's byte value and the sorted lists by
 * level, so they rely on enum values running from 0 in declaration order.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util;
using Seltalia.Util.IO;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    [Network(isNetworked = false)]
    public class TechData
    {
        /// <summary>
        /// Member names double as lookup keys: the constructor maps each ToString result to its
        /// value, loadModifiers finds table rows by that name, and loadTechtree resolves
        /// "name=value" cells against it. So renaming a member changes which row or cell it
        /// matches. The byte value indexes the three modifier arrays, so inserting a member shifts
        /// the index of every later one.
        /// </summary>
        public enum Modifier : byte
        {
            kitchen_enabled,
            wellness_enabled,
            spying_enabled,
            postproduction_enabled,
            postproduction_speed,
            newsroom_enabled,
            newsroom_speed,
            writersroom_enabled,
            writersroom_speed,
            studio_enabled,
            studio_speed,
            research_enabled,
            cubefarm_enabled,
            archive_enabled,
            workers_velocity,
            workers_stress,
            training_time,
            training_price,
            observer,
            sabotage_timer,

            sabotage_heavy_metal_radio_enabled,
            sabotage_heavy_metal_radio_effect_duration,
            sabotage_heavy_metal_radio_defuse_time,
            sabotage_heavy_metal_radio_production_time,
            sabotage_heavy_metal_radio_zak_mckraken_hum,
            sabotage_jamming_transmitter_enabled,
            sabotage_jamming_transmitter_effect_duration,
            sabotage_jamming_transmitter_defuse_time,
            sabotage_broken_elevator_enabled,
            sabotage_broken_elevator_effect_duration,
            sabotage_broken_elevator_defuse_time,
            sabotage_caliper_enabled,
            sabotage_caliper_effect_duration,
            sabotage_caliper_defuse_time,
            sabotage_firealarm_enabled,
            sabotage_firealarm_effect_duration,
            sabotage_firealarm_defuse_time,
            sabotage_financial_crisis_enabled,
            sabotage_financial_crisis_effect_duration,
            sabotage_financial_crisis_defuse_time,
            sabotage_spying_tool_enabled,
            sabotage_spying_tool_effect_duration,
            sabotage_spying_tool_defuse_time,
            sabotage_defuse_speed,

            archive_capacity,
            channels_count,
            workers_count,
            news_price,
            rooms_price,
            news_quality,

            inventory, //or backpack
            briefcase,
            segway,

            scheduler_daycount,

            research_caliper_enabled,
            research_heavy_metal_radio_enabled,
            research_broken_elevator_enabled,
            research_financial_crisis_enabled,
            research_fire_alarm_enabled,
            research_jamming_transmitter_enabled,
            research_motivate_lazy_workers_enabled,
            research_speedup_workers_enabled,
            research_cocaine_in_coffee_enabled,
            research_bigger_transmitter_enabled,
            research_illicit_worker_enabled,
            research_more_workers_enabled,
            research_effective_training_enabled,
            research_new_channel_enabled,
            research_newsroom_enabled,
            research_news_quality_enabled,
            research_postproduction_enabled,
            research_backpack_enabled,
            research_bigger_archive_enabled,
            research_spying_enabled,
            research_sabotage_timer_enabled,
            research_better_shows_enabled,
            research_make_series_concept_enabled,
            research_make_show_concept_enabled,
            research_make_movie_concept_enabled,
            research_max_employees_skill_level_enabled,

            show_money,
            real_estate_investment,
            make_series_concept,
            make_show_concept,
            make_movie_concept,
            hire_workers,
            workers_stay_whole_day,
            start_hour,
            on_air_start,
            end_hour,
            program_slots_per_day,
            awards_show_start_minute,
            awards_show_end_minute,
            mass_market_interest,
            tech_level_grow,
            minutes_per_slot,
            maximum_tech_level,
            audience_calculation_exponent,
            lead_in_percentage,
            fanbase_percentage,
            milliseconds_per_ingame_minute,
            max_news_interest,
            min_news_interest,
            serial_production_speed_up,
            serial_production_speed_down,
            employee_wage_factor,
            max_image,
            min_image,
            image_quality_exponent,
            max_speed,
            leave_station_delta,
            advertisement_count,
            offered_employees_count,
            offered_telecasts_count,
            offered_concepts_count,
            investment_interest_rate,
            credit_interest_rate,
            novelty_loss_cost_factor,
            auction_price_factor_min,
            auction_price_factor_max,
            auction_employees_price_factor_min,
            auction_employees_price_factor_max,
            max_employees_factor,
            award_price_multiplier,
            award_price_start_value,
            award_price_max_value,
            forbidden_format_fine,

            gez_factor,

            max_credit,
            max_investment,
            max_employees_skill_level,
            sabotage_allowed,
            daily_events_enabled,
            custom_film_sell_propability,
            custom_worker_percentage,
            news_snippets_count,
            default_speed_scale,
            pda_speed_scale_1,
            pda_speed_scale_2,
            workers_start_count,
            workers_cubefarm_count,
            cubefarm_npc_start_count,
            significant_digits,
            sabotage_heavy_metal_radio_cost,
            sabotage_jamming_transmitter_cost,
            sabotage_broken_elevator_cost,
            sabotage_caliper_cost,
            sabotage_firealarm_cost,
            sabotage_financial_crisis_cost,
            sabotage_spying_tool_cost,
        }

        /// <summary>
        /// loadModifiers picks the value from a cell string: "=" gives set, "+=" add, "*=" mul,
        /// "const" constant, and anything else ignore with a logged error. The value also chooses
        /// the fallback default when a default cell cannot be read.
        /// </summary>
        public enum ModifierConcatenation : byte
        {
            set,
            add,
            mul,
            constant,
            ignore,
        }

        /// <summary>
        /// Filled by the constructor from the enum names. A tech name in a table that is not a
        /// TechType member throws KeyNotFoundException when indexed here, in loadTechtree and in
        /// the init-techs loop.
        /// </summary>
        public readonly Dictionary<string, TechType> stringToTechType = new Dictionary<string, TechType>();
        /// <summary>
        /// Techs in this set get fixed placeholder title and description text in loadTechtree
        /// instead of a localization lookup.
        /// </summary>
        public readonly HashSet<TechType> unlocalizedTechs = new HashSet<TechType>();
        public readonly Dictionary<string, Modifier> stringToModifier = new Dictionary<string, Modifier>();
        /// <summary>
        /// Keyed by tech type with the raw column 1 string of the init techs table; Add throws if
        /// that table lists a tech twice.
        /// </summary>
        public readonly Dictionary<TechType, string> VisibleTechs = new Dictionary<TechType, string>();

        /// <summary>
        /// The byte value indexes techTree, and the member names must match the NAME column of the
        /// tech table and column 0 of the init techs table.
        /// </summary>
        public enum TechType : byte
        {
            motivate_lazy_workers,
            speedup_workers,
            cocaine_in_coffee,
            bigger_transmitter,
            illicit_worker,
            more_workers,
            effective_training,
            new_channel,
            newsroom,
            news_quality,
            postproduction,
            backpack,
            bigger_archive,
            spying,
            sabotage_timer,

            kitchen,
            wellness,
            writersroom,
            cubefarm,
            research,
            studio,
            archive,
            heavy_metal_radio,
            financial_crisis,
            cheaper_news,
            jamming_transmitter,
            broken_elevator,
            fire_alarm,
            caliper,

            research_caliper_enabled,
            research_heavy_metal_radio_enabled,
            research_broken_elevator_enabled,
            research_financial_crisis_enabled,
            research_fire_alarm_enabled,
            research_jamming_transmitter_enabled,
            research_motivate_lazy_workers_enabled,
            research_speedup_workers_enabled,
            research_cocaine_in_coffee_enabled,
            research_bigger_transmitter_enabled,
            research_illicit_worker_enabled,
            research_more_workers_enabled,
            research_effective_training_enabled,
            research_new_channel_enabled,
            research_newsroom_enabled,
            research_news_quality_enabled,
            research_postproduction_enabled,
            research_backpack_enabled,
            research_bigger_archive_enabled,
            research_spying_enabled,
            research_sabotage_timer_enabled,
            research_better_shows_enabled,
            research_make_series_concept_enabled,
            research_make_show_concept_enabled,
            research_make_movie_concept_enabled,
            research_max_employees_skill_level_enabled,

            real_estate_investment,
            make_series_concept,
            make_show_concept,
            make_movie_concept,
            hire_workers,
            workers_stay_whole_day,
            better_shows,
            better_series,
            better_movies,
            max_employees_skill_level,
        }

        #region fields

        private const string FILENAME_OF_TECHTREE_MODIFIERS_TABLE = "techtree_modifiers.csv";
        private const string FILENAME_OF_TECHTREE_TABLE = "techtree.csv";
        private const string FILENAME_OF_INIT_TECHS_TABLE = "init_techs.csv";
        private const string MODIFIER_NAME = "name";
        private const string MODIFIER_DEFAULT_VALUE = "default_value";
        private const string MODIFIER_CONCATENATION = "concatenation";
        private const string MODIFIER_DESCRIPTION = "description";

        /// <summary>
        /// Column indices into the tech table; column 0 is never read here. VALUE1 to VALUE3 feed
        /// GetDescription only.
        /// </summary>
        private const byte NAME = 1;
        private const byte LEVEL = 2;
        private const byte DESCRIPTION = 3;
        private const byte VALUE1 = 4;
        private const byte VALUE2 = 5;
        private const byte VALUE3 = 6;
        private const byte PRICE = 7;
        private const byte BUILD_TIME = 8;
        private const byte ICON_MATERIAL = 9;
        private const byte MAX_LEVEL = 10;
        private const byte REQUIREMENTS_DESCRIPTION = 11;
        /// <summary>
        /// Modifier cells start in this column and continue rightwards until the first empty cell.
        /// </summary>
        private const byte FIRST_PARAM_COLUMN = 14;
        /// <summary>
        /// Rows 0 to 2 of the tech table are skipped by loadTechtree.
        /// </summary>
        private const byte FIRST_ROW = 3;

        /// <summary>
        /// Prefix of localization keys, e.g. tech "spying" gives "overlay_research_spying_name".
        /// </summary>
        private const string KEY_PREFFIX = "overlay_research_";

        /// <summary>
        /// Sized to the number of Modifier members and indexed by a modifier's byte value;
        /// loadModifiers replaces them with new arrays each time it runs.
        /// </summary>
        private ModifierConcatenation[] modifierConcatenation;
        private float[] modifierDefaultValue;
        private string[] modifierDescription;

        /// <summary>
        /// One SortedList per TechType, indexed by its byte value, each keyed by tech level.
        /// </summary>
        internal SortedList<byte, Tech>[] techTree;
        /// <summary>
        /// Backing delegate of OnReloaded, invoked at the end of reload and by SetModifier.
        /// </summary>
        private System.Action gc;

        #endregion

        /// <summary>
        /// The SortedList indexer looks up by key, so a level with no row in the tech table throws
        /// KeyNotFoundException.
        /// </summary>
        public Tech getTech(TechType techType, byte level)
        {
            return techTree[(byte)techType][level];
        }

        public Tech getNextTech(TechType techType, byte level)
        {
            return techTree[(byte)techType][level];
        }

        /// <summary>
        /// Moves one level up while Level is below MaxLevel: Level 2 with MaxLevel 3 returns the
        /// level 3 entry, and Level 3 returns null. Because Level is then below a byte value, Level
        /// + 1 still fits in a byte.
        /// </summary>
        public Tech getNextTech(Tech tech)
        {
            if (tech.Level < tech.MaxLevel)
            {
                return getNextTech(tech.TechType, (byte)(tech.Level + 1));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Subscribing and unsubscribing both lock on this instance.
        /// </summary>
        public event System.Action OnReloaded
        {
            add { lock (this) { gc += value; } }
            remove { lock (this) { gc -= value; } }
        }

        /// <summary>
        /// The order matters. The name maps and unlocalizedTechs must exist before reload, because
        /// loadTechtree reads them. techTree must be allocated first because reload clears each
        /// list.
        /// </summary>
        internal TechData()
        {
            // The cast from i to Modifier assumes the values are contiguous from 0, as declared.
            for (int i = 0; i < Enum.GetValues(typeof (Modifier)).Length; i++)
            {
                stringToModifier.Add(((Modifier) (byte) i).ToString(), (Modifier) (byte) i);
            }
            for (int i = 0; i < Enum.GetValues(typeof (TechType)).Length; i++)
            {
                stringToTechType.Add(((TechType) (byte) i).ToString(), (TechType) (byte) i);
            }
            //init hashset of techtypes which don't need a localizable name and description
            foreach (var techString in this.stringToTechType.Keys)
            {
                // The suffix test catches every research_..._enabled member.
                if (techString.EndsWith("_enabled"))
                {
                    this.unlocalizedTechs.Add(this.stringToTechType[techString]);
                }
            }
            // Techs without the suffix that also skip localization are listed one by one.
            this.unlocalizedTechs.Add(TechType.archive);
            this.unlocalizedTechs.Add(TechType.cubefarm);
            this.unlocalizedTechs.Add(TechType.hire_workers);
            this.unlocalizedTechs.Add(TechType.kitchen);
            this.unlocalizedTechs.Add(TechType.real_estate_investment);
            this.unlocalizedTechs.Add(TechType.research);
            this.unlocalizedTechs.Add(TechType.studio);
            this.unlocalizedTechs.Add(TechType.wellness);
            this.unlocalizedTechs.Add(TechType.workers_stay_whole_day);
            this.unlocalizedTechs.Add(TechType.writersroom);
            techTree = new SortedList<byte, Tech>[Enum.GetValues(typeof (TechType)).Length];
            for (int i = 0; i < techTree.Length; i++)
            {
                techTree[i] = new SortedList<byte, Tech>();
            }
            // No handler can be attached yet, so this first reload raises no OnReloaded event.
            reload();
            //load initially visible techs
            Table initTechsTable = GameSettings.Instance.LoadDataTable(FILENAME_OF_INIT_TECHS_TABLE);
            // Row 0 is skipped. Column 0 holds the tech name and column 1 the string stored for
            // it.
            for (int row = 1; row < initTechsTable.Rows; row++)
            {
                TechType techType = stringToTechType[initTechsTable.GetString(0, row)];
                string value = initTechsTable.GetString(1, row);
                VisibleTechs.Add(techType, value);
            }
        }

        public void Dispose()
        {
            
        }

        /// <summary>
        /// Clearing comes first because loadTechtree uses SortedList.Add, which throws on a level
        /// key that is already present.
        /// </summary>
        private void reload()
        {
            //clear techTree
            for (int i = 0; i < techTree.Length; i++)
            {
                techTree[i].Clear();
            }
            loadModifiers();
            loadTechtree();
            if (gc != null) gc();
        }

        #region load and get Modifiers

        /// <summary>
        /// New arrays are assigned to the fields before they are filled, so readers during a load
        /// see the new arrays.
        /// </summary>
        private void loadModifiers()
        {
            modifierConcatenation = new ModifierConcatenation[Enum.GetValues(typeof (Modifier)).Length];
            modifierDefaultValue = new float[modifierConcatenation.Length];
            modifierDescription = new string[modifierConcatenation.Length];
            //load TECHTREE_MODIFIERS_TABLE
            IEnumerable<Table> modifiersTable = GameSettings.Instance.LoadDataTables(FILENAME_OF_TECHTREE_MODIFIERS_TABLE);
            //parse modifiersTable
            for (int i = 0; i < Enum.GetValues(typeof (Modifier)).Length; i++)
            {
                Modifier modifier = (Modifier) (byte) i;
                string concatenation = GameSettings.TableGetString(modifiersTable, MODIFIER_CONCATENATION, modifier.ToString());
                switch (concatenation)
                {
                    case "=":
                        modifierConcatenation[i] = ModifierConcatenation.set;
                        break;
                    case "+=":
                        modifierConcatenation[i] = ModifierConcatenation.add;
                        break;
                    case "*=":
                        modifierConcatenation[i] = ModifierConcatenation.mul;
                        break;
                    case "const":
                        modifierConcatenation[i] = ModifierConcatenation.constant;
                        break;
                    default:
                        Logging.Error(
                            "Couldn't get ModifierConcatenation of Modifier: {0} - cell string was: {1} - setting ModifierConcatenation to ignore.",
                            modifier.ToString(), concatenation);
                        modifierConcatenation[i] = ModifierConcatenation.ignore;
                        break;
                }
                // If the default cell cannot be read as a float, the code falls back to a neutral
                // value chosen by the concatenation and logs an error naming it.
                try
                {
                    modifierDefaultValue[i] = GameSettings.TableGetFloat(modifiersTable, MODIFIER_DEFAULT_VALUE, modifier.ToString());
                }
                catch (Exception)
                {
                    //modifierConcatenation now determines what default value is expected for each modifier.
                    switch (modifierConcatenation[i])
                    {
                        case ModifierConcatenation.set:
                            modifierDefaultValue[i] = 0f;
                            break;
                        // 1 leaves a value unchanged under multiplication; every other
                        // concatenation falls back to 0.
                        case ModifierConcatenation.mul:
                            modifierDefaultValue[i] = 1f;
                            break;
                        case ModifierConcatenation.add:
                            modifierDefaultValue[i] = 0f;
                            break;
                        case ModifierConcatenation.constant:
                            modifierDefaultValue[i] = 0f;
                            break;
                        case ModifierConcatenation.ignore:
                            modifierDefaultValue[i] = 0f;
                            break;
                        default:
                            break;
                    }
                    Logging.Error(
                        "Couldn't get modifierDefaultValue of Modifier {0} - Setting it to {1} because modifierConcatenation is {2}.",
                        modifier.ToString(), modifierDefaultValue[i], modifierConcatenation[i].ToString());
                }
                // The description is read and stored with no check, unlike the concatenation and
                // default value.
                string description = GameSettings.TableGetString(modifiersTable, MODIFIER_DESCRIPTION, modifier.ToString());
                modifierDescription[i] = description;
            }
        }

        #endregion

        #region load and get techtree

        /// <summary>
        /// Each row from FIRST_ROW becomes one Tech. Its title and description come from
        /// localization unless the tech is in unlocalizedTechs, and its modifiers come from the
        /// cells from FIRST_PARAM_COLUMN on.
        /// </summary>
        private void loadTechtree()
        {
            string techString;
            string desc;
            string title;
            Table techTable = GameSettings.Instance.LoadDataTable(FILENAME_OF_TECHTREE_TABLE);
            for (int row = FIRST_ROW; row < techTable.Rows; row++)
            {
                techString = techTable.GetString(NAME, row);
                // Rows with an empty name cell are skipped, so blank rows may separate entries.
                if(techString == "")
                    continue;
                title = String.Empty;
                desc = String.Empty;
                // Indexing stringToTechType here throws KeyNotFoundException for a name that is
                // not a TechType member, which stops the whole load.
                if (this.unlocalizedTechs.Contains(this.stringToTechType[techString]))
                {
                    title = "This text is marked as UNLOCALIZED. Fix asap";
                    desc = "This text is marked as UNLOCALIZED. Fix asap";
                }
                else
                {
                    title = this.GetTitle(techString);
                    desc = this.GetDescription(techTable, row, techString);
                }
                // Level and max level are read as ints and cast to byte, and the sorted list is
                // later keyed by that Level.
                Tech tech = new Tech(
                    techString,
                    stringToTechType[techString],
                    title,
                    desc, 
                    techTable.GetString(REQUIREMENTS_DESCRIPTION, row),
                    (byte) techTable.GetInt(LEVEL, row), 
                    techTable.GetInt(PRICE, row),
                    techTable.GetInt(BUILD_TIME, row), 
                    techTable.GetString(ICON_MATERIAL, row),
                    (byte) techTable.GetInt(MAX_LEVEL, row));
                string cell;
                int column = FIRST_PARAM_COLUMN;
                // Each cell is "name=value", e.g. "workers_velocity = 1.5" splits and trims to the
                // modifier workers_velocity and the value 1.5. InvariantCulture makes "." the
                // decimal separator whatever the machine locale.
                while ((cell = techTable.GetString(column, row)) != "")
                {
                    string[] splittedCell = cell.Split('=');
                    Modifier modifier;
                    //load modifier
                    if (!stringToModifier.TryGetValue(splittedCell[0].Trim(), out modifier))
                    {
                        // Bad cells are logged and skipped; the column++ before continue is what
                        // moves the loop past the bad cell.
                        Logging.Error("Couldn't resolv parameter: {0} of Tech {4} in column/row {1}/{2} of table: {3} - ignoring cell",
                                               cell, column, row, FILENAME_OF_TECHTREE_TABLE, techString);
                        column++;
                        continue;
                    }
                    //set modifiers initial value
                    float value;
                    try
                    {
                        // A cell without '=' splits into a single element, so index 1 throws; that
                        // is caught here and the cell is skipped like an unparsable number.
                        value = float.Parse(splittedCell[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        Logging.Error("Couldn't parse value of parameter: {0} of Tech {4} in column/row {1}/{2} of table: {3} - ignoring cell",
                                               cell, column, row, FILENAME_OF_TECHTREE_TABLE, techString);
                        column++;
                        continue;
                    }
                    tech.addModifier(modifier, value);
                    column++;
                }
                // Added under its own level. Two rows with the same tech and level throw
                // ArgumentException from SortedList.Add.
                techTree[(byte) stringToTechType[techString]].Add(tech.Level, tech);
            }
        }

        /// <summary>
        /// Builds the key as prefix, tech name and "_name", e.g. "overlay_research_newsroom_name".
        /// </summary>
        private string GetTitle(string baseName)
        {
            string key = KEY_PREFFIX + baseName + "_name";
            return ClientMain.AppData.Loc[key];
        }

        /// <summary>
        /// VALUE1 chooses the key variant. Empty gives "..._description_base" with no arguments,
        /// "-1" gives "..._description" with no arguments, and "-3" gives "..._description_end"
        /// formatted with VALUE2 and VALUE3. Any other value formats "..._description" with VALUE1,
        /// plus VALUE2 when it is not empty. For example, VALUE1 "20" and an empty VALUE2 give
        /// Format(key, "20").
        /// </summary>
        private string GetDescription(Table table, int row, string baseName)
        {
            string key = KEY_PREFFIX + baseName + "_description";
            string value1 = table.GetString(VALUE1, row);
            if (string.IsNullOrEmpty(value1))
                return ClientMain.AppData.Loc[key + "_base"];
            if (value1 == "-1")
                return ClientMain.AppData.Loc[key];
            if (value1 == "-3")
            {
                string value2 = table.GetString(VALUE2, row);
                string value3 = table.GetString(VALUE3, row);
                key += "_end";
                return ClientMain.AppData.Loc.Format(key, value2, value3);
            }
            string value2n = table.GetString(VALUE2, row);
            if (string.IsNullOrEmpty(value2n))
                return ClientMain.AppData.Loc.Format(key, value1);
            return ClientMain.AppData.Loc.Format(key, value1, value2n);
        }

        /// <summary>
        /// Makes up to three attempts, sleeping 100 ms after each NullReferenceException, then
        /// throws InvalidOperationException. A caller can block for about 300 ms. Other exceptions,
        /// such as an index out of range, are not caught.
        /// </summary>
        public float getModifierDefaultValue(Modifier modifier)
        {
            int count = 3;
            while (count > 0)
            {
                count--;
                try
                {
                    float result = this.modifierDefaultValue[(byte) modifier];
                    return result;
                }
                catch (NullReferenceException) //attention: modifierDefaultValue may be null while reloading DataTables
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Math.Round without a MidpointRounding argument rounds halves to even: 2.5 gives 2 and
        /// 3.5 gives 4.
        /// </summary>
        public int getModifierDefaultValueRoundToInt(Modifier modifier)
        {
            return (int)Math.Round(this.getModifierDefaultValue(modifier));
        }

        /// <summary>
        /// Indexed by byte value; holds the modifier table's description cell as read.
        /// </summary>
        public string getModifierDescription(Modifier modifier)
        {
            return modifierDescription[(byte) modifier];
        }

        /// <summary>
        /// Returns the concatenation parsed in loadModifiers, ignore for an unrecognized cell.
        /// </summary>
        public ModifierConcatenation getModifierConcatenation(Modifier modifier)
        {
            return modifierConcatenation[(byte) modifier];
        }

        /// <summary>
        /// Overwrites the default in the current array and notifies OnReloaded handlers. The next
        /// loadModifiers replaces the array with table values, so the override lasts only until
        /// then.
        /// </summary>
        public void SetModifier(Modifier modifier, float value)
        {
            modifierDefaultValue[(byte)modifier] = value;
            if (this.gc != null) gc();
        }

        #endregion

        /// <summary>
        /// The getters below each read one property of the Tech stored at that level. A level
        /// missing from the tech table throws KeyNotFoundException.
        /// </summary>
        public string getTechTypeDescription(TechType techType, byte level)
        {
            return techTree[(byte) techType][level].Description;
        }

        public string getTechTypeName(TechType techType, byte level)
        {
            return techTree[(byte) techType][level].Name;
        }

        /// <summary>
        /// Returns the stored Tech's Level, which equals the level passed in because loadTechtree
        /// used tech.Level as the key.
        /// </summary>
        public byte getTechLevel(TechType techType, byte level)
        {
            return techTree[(byte) techType][level].Level;
        }

        public int getTechPrice(TechType techType, byte level)
        {
            return techTree[(byte) techType][level].Price;
        }

        /// <summary>
        /// Returns the build time cell that loadTechtree read from the BUILD_TIME column.
        /// </summary>
        public int getTechBuildTime(TechType techType, byte level)
        {
            return techTree[(byte) techType][level].BuildTimeInMinutes;
        }
    }
}
