/*
 * Builds the opening state of a new server-side game from the lobby settings and a set of CSV data
 * tables. The constructor runs a fixed chain. It creates stations and players, then loads rooms,
 * advertising companies, advertisements, products and schedules, then workers. It then gives every
 * station a distinct random floor, notifies all clients and refreshes tech trees. The table
 * loaders share one layout: they start at row 1, use column 0 as the row key for named-column
 * lookups, and treat an empty column 1 as a skipped row (products read such rows as news
 * snippets). A floor of 0 puts an entry into a shared offer pool and stops random generation of
 * that kind; any other floor attaches it to that station. PostCheck is a separate static pass that
 * trims archives to the default capacity and applies avatars.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using Mogre;
using Seltalia.Crazytv;
using Seltalia.Util;
using Seltalia.Util.IO;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.MudTV;
using Seltalia.MudTV.AseParser;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameSystem.Network;

#endregion

namespace Seltalia.Crazytv.GameState.Campaign
{
    #region GameLoader

    /// <summary>
    /// All work happens in the constructor and static helpers; the only instance state is the game
    /// handed in, which LoadGameSettings uses to create stations.
    /// </summary>
    [Network(isNetworked = false)]
    public class GameLoader
    {
		#region Constants
		/// <summary>
		/// Column name holding the floor level; 0 means the shared offer pool, any other value
		/// selects the station on that floor.
		/// </summary>
		private const string FLOOR = "floor";
		/// <summary>
		/// MIN_FLOOR and MAX_FLOOR bound the floors drawn in the constructor; the range holds 23
		/// values, so the draw loop can give distinct floors to at most 23 stations.
		/// </summary>
		private const byte MIN_FLOOR = 10;
		private const byte MAX_FLOOR = 32;
		/// <summary>
		/// Folder that LoadWorkers joins with each row's person_file_name to load a person
		/// description.
		/// </summary>
		public const string PERSON_FILE_PATH = "shared/persons";
		private const string NAME_ID = "name_id";
		/// <summary>
		/// Suffixed with 1, 2 or 3 to read up to three audience columns for news rows and news
		/// snippets.
		/// </summary>
		private const string AUDIENCE_PREFIX = "news_audience_";
		private const string RATING = "rating";
        #endregion

        #region Fields
        /// <summary>
        /// Used only by LoadGameSettings to create stations; the other loaders reach the game
        /// through Game.Instance.
        /// </summary>
        private Game game;
        #endregion

        #region Properties
        #endregion

        #region (De)Constructors

        /// <summary>
        /// The call order matters. Stations and players must exist first, because every loader
        /// resolves stations by floor through the elevator. Advertisement contracts must be
        /// archived before LoadSchedules looks them up, and the products table and group choices
        /// from LoadProducts feed LoadSchedules.
        /// </summary>
        public GameLoader(Game game,GameSettings settings)
        {
            this.game = game;

            LoadGameSettings(settings);

            // Must exist before LoadRooms, which raises a build event on ServerInstance for every
            // room it places.
            GameEventManager.CreateServerInstance();

            LoadRooms(settings.LoadDataTable("init_rooms.csv"));
            LoadCompanies(settings.LoadDataTable("init_advertising_companies.csv"));
            LoadAds(settings.LoadDataTable("init_advertisements.csv"));

            // LoadProducts adds news snippets to this static pool, so clearing it first keeps a
            // new game from adding to the snippets of an earlier one.
            NewsSnippetPool.StaticSnippets.Clear();
            Dictionary<Mogre.Pair<int, string>, string> productGroupChoice;

            // The products table is loaded once and shared, because LoadSchedules reads telecast
            // rows from it again by name. Custom games (single and multiplayer) fill the archives
            // as the lobby's start formats say, from init_products_0.csv (few) to _2 (lots).
            Table productsTable = settings.LoadDataTable(settings.IsCustomAI ? "init_products_" + settings.StartArchiveFilled + ".csv" : "init_products.csv");
            // Receives one chosen row key per floor and product group; grouped telecasts are
            // created only later, when LoadSchedules meets them.
            LoadProducts(productsTable,out productGroupChoice);
            LoadSchedules(settings.LoadDataTable("init_schedule.csv"),productsTable,productGroupChoice);

            // A fresh pool for this game, created before LoadWorkers fills stations and the
            // employee offers.
            game.WorkerPool = new WorkerPool();
            LoadWorkers(settings.LoadDataTable("init_workers.csv"));

            // Floors already handed out, so that no two stations share a floor.
            List<byte> floors = new List<byte>();
            byte floor;
            foreach (Station station in game.Stations)
            {
                do
                {
                    // Draws again until the floor is unused; the offset moves the draw into the
                    // MIN_FLOOR to MAX_FLOOR range.
                    floor = (byte)(MIN_FLOOR + Seltalia.Util.Random.Next(MAX_FLOOR - MIN_FLOOR + 1));
                } while (floors.Contains(floor));
                // This runs after all loaders, which found stations by the floor levels given in
                // the settings and tables.
                station.SetFloor(floor);
                floors.Add(floor);

                // Rebuilds corridor meshes once the station knows its new floor.
                station.Floor.UpdateAllCorridorMeshes();
            }

            Game.Instance.SendMessageToAllClients(new InitializeMissionMessage());

            foreach (Station station in Game.Instance.Stations)
            {
                // Refreshed last, after rooms, workers and archives are in place.
                station.TechTree.Refresh();
            }
        }
		/// <summary>
		/// Creates one station per station entry, then fills them with players. Each name is split
		/// on whitespace: the last part becomes the last name and the rest, joined by single
		/// spaces, the first name. For example, "Anna Maria Weber" gives LastName "Weber" and
		/// FirstName "Anna Maria", while a one-word name leaves FirstName empty.
		/// </summary>
		private void LoadGameSettings(GameSettings settings)
        {
            // create stations
            foreach (GameSettings.StationSettings stationSettings in settings.Stations)
            {
                Station station = Station.Create(game, stationSettings.FloorLevel, stationSettings.Material, 1);
                station.IsPublic = stationSettings.IsPublicStation;
                station.NameId = stationSettings.NameId;
                station.StationIndex = stationSettings.StationIndex;
            }
            for (int i = 0; i < settings.Players.Count; i++)
            {
                // Each player entry picks its station by the floor stored in the settings.
                Station st = (Station)(((Elevator)Game.Instance.Elevator).GetStation(
                    settings.Players[i].Floor));

                // In multiplayer every entry becomes a human; in single player only the first
                // entry does.
                if (settings.IsMultiplayer || i == 0)
                {
                    settings.Players[i].Player = new HumanPlayer(st);
                    string[] parts = settings.Players[i].Name.Split();
                    settings.Players[i].Player.LastName = parts[parts.Length - 1].Trim();
                    settings.Players[i].Player.FirstName = "";
                    for (int j = 0; j < parts.Length - 1; j++)
                        settings.Players[i].Player.FirstName += parts[j].Trim() + " ";
                    settings.Players[i].Player.FirstName = settings.Players[i].Player.FirstName.Trim();
                    st.AddPlayer(settings.Players[i].Player);
                }

                // When campaign AI is on, every entry that did not become a human above becomes a
                // campaign AI.
                else if (settings.IsCampaignAI)
                {
                    settings.Players[i].Player = new
                        AiPlayerCampaign(st);
                    string[] parts = settings.Players[i].Name.Split();
                    settings.Players[i].Player.LastName = parts[parts.Length - 1].Trim();
                    settings.Players[i].Player.FirstName = "";
                    for (int j = 0; j < parts.Length - 1; j++)
                        settings.Players[i].Player.FirstName += parts[j].Trim() + " ";
                    settings.Players[i].Player.FirstName = settings.Players[i].Player.FirstName.Trim();

                    st.AddPlayer(settings.Players[i].Player);
                }
            }

            // Entries in KiPlayers get custom AI players at their own difficulty, but only outside
            // multiplayer; in multiplayer the list is ignored.
            for (int i = 0; i < settings.KiPlayers.Count; i++)
            {
                Station st = (Station)(((Elevator)Game.Instance.Elevator).GetStation(
                    settings.KiPlayers[i].Floor));

                if (!settings.IsMultiplayer)
                {
                    settings.KiPlayers[i].Player = new AiPlayerCustom(st, settings.KiPlayers[i].Difficulty);
                    string[] parts = settings.KiPlayers[i].Name.Split();
                    settings.KiPlayers[i].Player.LastName = parts[parts.Length - 1].Trim();
                    settings.KiPlayers[i].Player.FirstName = "";
                    for (int j = 0; j < parts.Length - 1; j++)
                        settings.KiPlayers[i].Player.FirstName += parts[j].Trim() + " ";
                    settings.KiPlayers[i].Player.FirstName = settings.KiPlayers[i].Player.FirstName.Trim();

                    st.AddPlayer(settings.KiPlayers[i].Player);
                }
            }

            // Any station still without a player gets a filler AI. Custom AI is checked before
            // campaign AI, and a campaign AI filler also makes the station public. If neither mode
            // is set, the station stays empty.
            foreach (Station station in Game.Instance.Stations)
            {
                if (station.Players.Count == 0)
                {
                    if (settings.IsCustomAI)
                    {
                        station.AddPlayer(new AiPlayerCustom(station, settings.Difficulty));
                    }
                    else
                        if (settings.IsCampaignAI)
                        {
                            station.AddPlayer(new
                                AiPlayerCampaign(station));
                            station.IsPublic = true;
                        }
                }
                // Every station gets the start money, whether or not it has a player.
                station.SetMoney(settings.StartMoney);
            }
        }

        /// <summary>
        /// Places one room per filled row on the station of the row's floor. Positions in the table
        /// are offsets added to the center of the first station's default rooms, so all stations
        /// share one reference point.
        /// </summary>
        private static void LoadRooms(Table table)
        {
            Point centerPosition = Game.Instance.Stations[0].Floor.DefaultRooms.CenterPosition;

            for (int row = 1; row < table.Rows; row++)
            {
                if (table.GetString(1, row) != string.Empty)
                {
                    string name = table.GetString(0, row);
                    // GetInt(column, key) reads the named column from the row whose column 0
                    // equals the key.
                    int floor = table.GetInt(FLOOR, name);
                    Station station = Game.Instance.Elevator.GetStation((byte)floor) as Station;

                    int centerX = table.GetInt("center_position_x", name);
                    int centerY = table.GetInt("center_position_y", name);
                    Orientation orientation = OrientationExtension.GetOrientation( table.GetInt("orientation", name));
                    string roomType = table.GetString("room_type", name);

                    Room room;
                    // Known room types get their own classes; any other type string becomes a
                    // plain Room that carries the string as its type.
                    switch (roomType)
                    {
                        case "cubefarm":
                            room = new CubefarmRoom(station, centerPosition.Add(centerX, centerY), orientation);
                            break;
                        case "kitchen":
                            room = new KitchenRoom(station, centerPosition.Add(centerX, centerY), orientation);
                            break;
                        case "newsroom":
                            room = new NewsRoom(station, centerPosition.Add(centerX, centerY), orientation);
                            break;
                        case "postproduction":
                            room = new PostProductionRoom(station, centerPosition.Add(centerX, centerY), orientation);
                            break;
                        case "research":
                            room = new ResearchRoom(station, centerPosition.Add(centerX, centerY), orientation);
                            break;
                        case "studio":
                            room = new StudioRoom(station, centerPosition.Add(centerX, centerY), orientation);
                            break;
                        case "writersroom":
                            room = new WritersRoom(station, centerPosition.Add(centerX, centerY), orientation);
                            break;
                        default:
                            room = new Room(station, roomType, centerPosition.Add(centerX, centerY), orientation);
                            break;
                    }

                    station.Floor.AddRoom(room);
                    // Raises a build condition for each placed room, as if the station had built
                    // it.
                    GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(station, new Condition_Build(room)));
                }
            }
        }

        /// <summary>
        /// Registers each company that has a name id, together with the base name of its logo
        /// material.
        /// </summary>
        private static void LoadCompanies(Table table)
        {
            for (int row = 1; row < table.Rows; row++)
            {
                if (table.GetString(1, row) != string.Empty)
                {
                    string name = table.GetString(0, row);
                    string nameId = table.GetString(NAME_ID, name);
                    if (nameId != string.Empty)
                    {
                        AdvertisingCompany.Add(nameId, table.GetString("logo_material_base", name));
                    }
                }
            }
        }
        
        /// <summary>
        /// Reads one advertisement per row that has both an ad name id and a filled column 1. Each
        /// advertisement goes either into the shared offer list (floor 0) or, as a contract for the
        /// first player, into that station's archive.
        /// </summary>
        private static void LoadAds(Table table)
        {
            for (int row = 1; row < table.Rows; row++)
            {
                string name = table.GetString(0, row);
                string nameId = table.GetString("ad_name_id", name);
                if (nameId != string.Empty && table.GetString(1, row) != string.Empty)
                {
                    
                    string companyNameId = table.GetString("company_name_id", name);
                    AdvertisingCompany ad;
                    // Companies not registered by LoadCompanies are created here from the row's
                    // own logo material, so an ad never points at a missing company.
                    if (!AdvertisingCompany.TryGetInstance(companyNameId, out ad))
                    {
                        AdvertisingCompany.Add(companyNameId, table.GetString("company_logo_material", name));
                    }

                    Advertisement advertisement = new Advertisement
                                                      {
                                                          NameId = nameId,
                                                          AdvertisingCompany = AdvertisingCompany.GetInstance(companyNameId),
                                                          Value = table.GetInt("value", name),
                                                          TimeLimit = table.GetInt("time_limit", name),
                                                          Penalty = table.GetInt("penalty", name),
                                                          TechLevel = table.GetInt("techlevel", name)
                                                      };
                    // Only one viewer target is used. total_viewers wins; otherwise
                    // viewers_per_break is used with broadcasts; otherwise only broadcasts is set.
                    if (table.GetString("total_viewers", name) != string.Empty)
                    {
                        advertisement.TotalViewers = table.GetInt("total_viewers", name);
                    }
                    else if (table.GetString("viewers_per_break", name) != string.Empty)
                    {
                        advertisement.ViewersPerBreak = table.GetInt("viewers_per_break", name);
                        advertisement.Broadcasts = table.GetInt("broadcasts", name);
                    }
                    else
                    {
                        advertisement.Broadcasts = table.GetInt("broadcasts", name);
                    }

                    // Up to three audiences; names are parsed case-insensitively, and an unknown
                    // name makes Enum.Parse throw.
                    for (int i = 1; i <= 3; i++)
                    {
                        string targetAudienceString = table.GetString("target_audience_" + i, name);
                        if (targetAudienceString != string.Empty)
                        {
                            AudienceCategory targetAudience =
                                (AudienceCategory)Enum.Parse(typeof(AudienceCategory), targetAudienceString, true);
                            advertisement.TargetAudiences.Add(targetAudience);
                        }
                    }
                    // An ad with no audience column targets every category except MassMarket.
                    if (advertisement.TargetAudiences.Count == 0)
                    {
                        foreach (AudienceCategory targetAudience in Enum.GetValues(typeof(AudienceCategory)))
                        {
                            if (targetAudience != AudienceCategory.MassMarket)
                            {
                                advertisement.TargetAudiences.Add(targetAudience);
                            }
                        }
                    }
                    AdvertisingOffer offer = new AdvertisingOffer
                                                 {
                                                     Advertisement = advertisement
                                                 };
                    int floor = table.GetInt(FLOOR, name);
                    if (floor == 0)
                    {
                        Game.Instance.AdvertisementManager.OfferedAdvertisements.Add(offer);
                        // Any one preset offer turns off random ads for the whole game.
                        Game.Instance.AdvertisementManager.CreateRandomAds = false; // No new advertisements after initialization
                    }
                    else
                    {
                        Station station = Game.Instance.Elevator.GetStation((byte) floor) as Station;
                        // The contract belongs to the station's first player, so the station must
                        // have a player by now; LoadGameSettings ensures that only when an AI mode
                        // fills empty stations.
                        station.Players[0].FloorLevel = 0;
                        AdvertisingContract advertisingContract =
                            new AdvertisingContract(station.Players[0], offer);
                
                        // The contract goes into the archive; creating it already put it on the active list.
                        // LoadSchedules finds contracts through the archive.
                        station.ArchiveAdvertisingContracts.Add(advertisingContract);
                    }
                }
            }
        }
        
        /// <summary>
        /// Rows with an empty column 1 become news snippets when news_audience_1 is set, using its
        /// audience and the rating column. Other rows are used only if their floor resolves to a
        /// station. Ungrouped rows become telecasts at once. Grouped rows are collected per floor
        /// and group_name, and one row key per group is picked at random.
        /// </summary>
        private static void LoadProducts(Table table,out Dictionary<Mogre.Pair<int, string>, string> productGroupChoice)
        {
            GetPreScheduleEndTime();

            Dictionary<Mogre.Pair<int, string>, List<string>> productGroups =
                new Dictionary<Mogre.Pair<int, string>, List<string>>();

            for (int row = 1; row < table.Rows; row++)
            {
                string name = table.GetString(0, row);
                string nameId = table.GetString(NAME_ID, name);

                if (table.GetString(1, row) == string.Empty)
                {
                    // Rows without column 1 and without an audience are ignored.
                    if (!string.IsNullOrEmpty(table.GetString(AUDIENCE_PREFIX + "1", name)))
                    {
                        NewsSnippet snippet = new NewsSnippet(
                            Seltalia.Util.Enum<AudienceCategory>.Parse(table.GetString(AUDIENCE_PREFIX + "1", name), true),
                            table.GetInt(RATING, name));
                        NewsSnippetPool.StaticSnippets.Add(snippet);
                    }
                }
                else if (Game.Instance.Elevator.GetStation((byte)table.GetInt(FLOOR, name)) != null)
                {
                    if (string.IsNullOrEmpty(table.GetString("group_name", name)))
                    {
                        AddTelecast(table, nameId, name);
                    }
                    else
                    {
                        // Groups are keyed by floor as well as name, so the same group name on two
                        // floors gives two separate picks.
                        Mogre.Pair<int, string> groupDef =
                            new Mogre.Pair<int, string>(
                                table.GetInt(FLOOR, name), table.GetString("group_name", name));
                        if (productGroups.ContainsKey(groupDef))
                        {
                            productGroups[groupDef].Add(name);
                        }
                        else
                        {
                            productGroups.Add(groupDef, new List<string> { name });
                        }
                    }
                }
            }
            // Only list contents change here, never the keys, so iterating over the keys stays
            // valid. For example, if floor 12 has the group "quiz" with rows A, B and C, one of
            // them, say B, is kept.
            foreach (Mogre.Pair<int, string> group in productGroups.Keys)
            {
                string choice = Seltalia.Util.Random.NextItem(productGroups[group]);
                productGroups[group].Clear();
                productGroups[group].Add(choice);
            }
            // The result maps each group to its chosen row key (not its name id); LoadSchedules
            // reads the name id from that row.
            productGroupChoice = new Dictionary<Mogre.Pair<int, string>, string>();
            foreach(Mogre.Pair<int,string> group in productGroups.Keys)
            {
                string choice = productGroups[group][0];
                productGroupChoice.Add(group,choice);
            }
        }

        /// <summary>
        /// Builds the telecast described by the row with key row and stores it by floor. name is
        /// the name id; when it is empty, GetTelecast generates a name. The result is the
        /// telecast's ToString, the string LoadSchedules matches against archive entries.
        /// </summary>
        private static string AddTelecast(Table table, string name, string row)
        {
            int floor = table.GetInt(FLOOR, row);

            Telecast telecast = GetTelecast(table.GetString("top_level_category", row),
                table.GetString("genre", row), name);

            telecast.Rating.SetRating(table.GetInt(RATING, row), table.GetInt("novelty", row));

            // Only news telecasts read audience columns; the cast holds because GetTelecast
            // returns a News for the news type.
            if (telecast.TopLevelCategory == TelecastType.News)
            {
                News news = (News)telecast;
                for (int i = 1; i <= 3; i++)
                {
                    string targetAudienceString = table.GetString(AUDIENCE_PREFIX + i, row);
                    if (targetAudienceString != string.Empty)
                    {
                        AudienceCategory targetAudience =
                            (AudienceCategory)Enum.Parse(typeof(AudienceCategory), targetAudienceString, true);
                        news.TargetAudiences.Add(targetAudience);
                    }
                }
            }

            string producedFilmFileName = table.GetString("produced_film_file", row);

            // Without a produced film file, film info is generated from the genre's filmlet data;
            // otherwise it is loaded from the named file.
            if (producedFilmFileName == string.Empty)
            {
                telecast.FilmInfo = new Film(GameData.Instance.GenreData.GetFilmletMeta(telecast), true, false).getFilmInfo();
            }
            else
            {
                telecast.FilmInfo = Film.loadProducedFilmInfo(producedFilmFileName, true, true);
            }
            // A concept row yields only a Concept wrapping the telecast; the telecast itself is
            // not archived or offered, and the post-produced flag is not read.
            if (table.GetBool("is_concept", row))
            {
                Concept concept = new Concept(telecast);
                if (floor == 0)
                {
                    Game.Instance.AuctionManager.OfferedConcepts.Add(concept);
                    Game.Instance.AuctionManager.IsConceptsPreset = true; // no new concepts after initialization
                }
                else
                {
                    ((Station)Game.Instance.Elevator.GetStation((byte)floor)).ArchiveConcepts.Add(concept);
                }
                return telecast.ToString();
            }
            // is_post_produced only sets the flag; it changes nothing else here.
            if (table.GetBool("is_post_produced", row))
            {
                telecast.IsPostProduced = true;
            }
            if (floor == 0)
            {
                Game.Instance.AuctionManager.OfferedTelecasts.Add(telecast);
                Game.Instance.AuctionManager.IsTelecastsPreset = true; // no new telecasts after initialization
            }
            else
            {
                ((Station)Game.Instance.Elevator.GetStation((byte)floor)).ArchiveTelecasts.Add(telecast);
            }
            return telecast.ToString();
        }

        /// <summary>
        /// Type and genre names are matched case-insensitively. For movies, shows and series an
        /// empty name gives a generated title; otherwise the title comes from the name id. News
        /// ignores genre and name and is stamped with the current game day and time. Any other type
        /// throws.
        /// </summary>
        private static Telecast GetTelecast(string typeName, string genreName, string name)
        {
            switch (typeName.ToLower())
            {
                case "movie":
                    GenreMovie genreMovie = (GenreMovie)Enum.Parse(typeof(GenreMovie), genreName, true);
                    TelecastName nameMovie = string.IsNullOrEmpty(name) ?
                        new TelecastName(genreMovie, false) : TelecastName.CreateByNameId(name);
                    return new Movie(genreMovie, nameMovie);
                case "show":
                    GenreShow genreShow = (GenreShow)Enum.Parse(typeof(GenreShow), genreName, true);
                    TelecastName nameShow = string.IsNullOrEmpty(name) ?
                        new TelecastName(genreShow, false) : TelecastName.CreateByNameId(name);
                    return new Show(genreShow, nameShow);
                case "series":
                    GenreSeries genreSeries = (GenreSeries)Enum.Parse(typeof(GenreSeries), genreName, true);
                    TelecastName nameSeries = string.IsNullOrEmpty(name) ?
                        new TelecastName(genreSeries, false) : TelecastName.CreateByNameId(name);
                    return new Series(genreSeries, nameSeries, true);
                case "news":
                    return new News(Game.Instance.Time.WorkDay, Game.Instance.Time.Hour, Game.Instance.Time.Minute);
                default:
                    throw new Exception("Wrong typeName");
            }
        }
        
        /// <summary>
        /// Walks the schedule rows, resolving each row's telecast and placing listed advertisements
        /// into the channel schedule. Rows are used only on existing floors, with a telecast group
        /// id, and at a time of day between the on-air hour and the pre-schedule end. Telecasts are
        /// not put into the schedule here; a matched telecast only sets the end time that decides
        /// which later rows on the same floor are used.
        /// </summary>
        private static void LoadSchedules(Table table, Table productsTable, Dictionary<Mogre.Pair<int, string>,
            string> productGroupChoice)
        {
            TimeData onAirTime = new TimeData(GameSettings.Instance.OnAirHour, 0);
            TimeData preEndTime = GetPreScheduleEndTime();
            // For each floor, the name ids of the grouped telecasts created so far.
            Dictionary<int, List<string>> addedTelecastNameIds = new Dictionary<int, List<string>>();

            Telecast previousTelecast = null;
            DayTimeData previousTelecastEndTime = new DayTimeData();
            int lastFloor = -1;

            for (int row = 1; row < table.Rows; row++)
            {
                string name = table.GetString(0, row);
                if (Game.Instance.Elevator.GetStation((byte)table.GetInt(FLOOR, name)) != null 
                    && table.GetString("telecast_group_name_id", name) != string.Empty)
                {
                    int floor = table.GetInt(FLOOR, name);
                    int channel = table.GetInt("channel", name);
                    DayTimeData time = DayTimeData.CreateFromString(table.GetString("time", name));
                    
                    if (time.Time < onAirTime)
                    {
                        continue;
                    }
                    if (time.Time > preEndTime)
                    {
                        continue;
                    }
                    // After a telecast is matched, further rows on the same floor are skipped
                    // until one starts exactly at its end time. For example, a 90-minute telecast
                    // at 18:00 gives an end of 19:30, so rows at 18:30 and 19:00 are skipped and
                    // the 19:30 row is used. A row past the end time moves the tracked end forward
                    // by 30 minutes and is still skipped.
                    if (previousTelecast != null && previousTelecastEndTime != time && floor == lastFloor)
                    {
                        if (time > previousTelecastEndTime)
                        {
                            previousTelecastEndTime = GameData.Instance.OnAirDayCalculator.Add(previousTelecastEndTime, 
                                new TimeData(0, 30));
                        }
                        continue;
                    }
                    // A row on a different floor bypasses the check above and becomes the new
                    // reference floor.
                    lastFloor = floor;
                    Station station = Game.Instance.Elevator.GetStation((byte)floor) as Station;
                
                    Mogre.Pair<int, string> groupDef = new Mogre.Pair<int, string>(
                        floor, table.GetString("telecast_group_name_id", name));
                    // A grouped entry resolves to the name id of the row chosen in LoadProducts;
                    // otherwise the group id itself is taken as the name id of a telecast that
                    // LoadProducts already made.
                    string nameId = productGroupChoice.ContainsKey(groupDef) ? 
                        productsTable.GetString(NAME_ID, productGroupChoice[groupDef]) : groupDef.second;
                    if (!addedTelecastNameIds.ContainsKey(groupDef.first))
                    {
                        addedTelecastNameIds.Add(groupDef.first, new List<string>());
                    }
                    // Telecasts are created once per floor. Ungrouped entries were already created
                    // in LoadProducts.
                    if (productGroupChoice.ContainsKey(groupDef) &&
                        (string.IsNullOrEmpty(nameId) || !addedTelecastNameIds[groupDef.first].Contains(nameId)))
                    {
                        // An empty name id always creates a new telecast with a generated name,
                        // and its ToString then becomes the name id used for matching.
                        nameId = AddTelecast(productsTable, nameId, productGroupChoice[groupDef]);
                        addedTelecastNameIds[groupDef.first].Add(nameId);
                    }
                    string advertisementNameId = table.GetString("advertisement_name_id", name);

                    // Matching compares against ToString, so a match depends on the telecast's
                    // string form equaling the name id used in the tables.
                    foreach (Telecast telecast in station.ArchiveTelecasts)
                    {
                        if (nameId == telecast.ToString())
                        {
                            previousTelecast = telecast;
                            previousTelecastEndTime = GameData.Instance.OnAirDayCalculator.Add(time, new TimeData(0, telecast.Duration));
                            break;
                        }
                    }
                    // Every archived contract whose advertisement name id matches the row is
                    // placed on that channel's schedule for the row's day at the row's time.
                    foreach (AdvertisingContract advertisingContract in station.ArchiveAdvertisingContracts)
                    {
                        if (advertisementNameId == advertisingContract.Advertisement.NameId)
                        {
                            station.Channels[channel].ScheduleOf(time.Day).AddAdvertisement(time.Time, advertisingContract.Advertisement);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scales the on-air day length by PreSchedulePercentage and keeps only the time-of-day
        /// part; schedule rows later than this are not loaded.
        /// </summary>
        private static TimeData GetPreScheduleEndTime()
        {
            return GameData.Instance.OnAirDayCalculator.Multiply(GameSettings.Instance.PreSchedulePercentage, 
                GameData.Instance.OnAirDayCalculator.DayLength, false).Time;
        }
        
        /// <summary>
        /// Creates a hidden worker for each filled row from a person file under PERSON_FILE_PATH.
        /// Floor 0 workers go to the employee offers with an empty position. Workers on other
        /// floors start in a random corridor cell of their station and are hired by it.
        /// </summary>
        private static void LoadWorkers(Seltalia.Util.IO.Table table)
        {
            for (int row = 1; row < table.Rows; row++)
            {
                if (table.GetString(1, row) != string.Empty)
                {
                    string name = table.GetString(0, row);
                    Person.PersonInfo pInfo = Person.loadPersonInfo(Path.Combine(PERSON_FILE_PATH, table.GetString("person_file_name", name)));
                    int floor = table.GetInt(FLOOR, name);
                    ElevatorStation station = Game.Instance.Elevator.GetStation((byte) floor);
                    Point position = floor == 0 ? Point.Empty : station.Floor.GetRandomRoom("corridor").CellPosition;
                    // The row number makes each worker's identifier distinct within the table.
                    Worker worker = new Worker("guy" + row, pInfo, station, position, PointF.Empty, 0);
                    worker.Visible = false;
                    if (floor == 0)
                    {
                        Game.Instance.AuctionManager.OfferedEmployees.Add(worker);
                        Game.Instance.AuctionManager.IsEmployeesPreset = true;  // no new employees after initialization
                    }
                    else
                    {
                        (station as Station).AddEmployee(worker);
                    }
                }
            }
        }

        /// <summary>
        /// Two passes per station. First it moves archive items into the first player's inventory
        /// until the archive fits the default capacity. Then it applies avatars from the settings,
        /// counting players across all stations in order as the index into GameSettings.Players.
        /// </summary>
        public static void PostCheck()
        {
            // postcheck archive
            int playerCount = 0;
            foreach (Station station in Game.Instance.Stations)
            {
                // The counter starts at the total archive size and drops by one for each item
                // moved. Concepts go first, then contracts, then telecasts, always from index 0.
                // For example, a capacity of 10 with 4 concepts, 5 contracts and 3 telecasts (12
                // in all) moves two concepts.
                for (int totalarchivelevel = station.ArchiveConcepts.Count + station.ArchiveTelecasts.Count +
                    station.ArchiveAdvertisingContracts.Count;
                    totalarchivelevel > Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.archive_capacity);
                    totalarchivelevel--)
                {
                    // move to inventory
                    if (station.ArchiveConcepts.Count > 0)
                    {
                        station.Players[0].Avatar.Inventory.Add(station.ArchiveConcepts[0]);
                        station.ArchiveConcepts.RemoveAt(0);
                    }
                    else
                        if (station.ArchiveAdvertisingContracts.Count > 0)
                        {
                            station.Players[0].Avatar.Inventory.Add(station.ArchiveAdvertisingContracts[0]);
                            station.ArchiveAdvertisingContracts.RemoveAt(0);
                        }
                        else
                            if (station.ArchiveTelecasts.Count > 0)
                            {
                                station.Players[0].Avatar.Inventory.Add(station.ArchiveTelecasts[0]);
                                station.ArchiveTelecasts.RemoveAt(0);
                            }
                }

                foreach (Player player in station.Players)
                {
                    // Humans always take the avatar at the running index; AI players take it only
                    // when the index is in range and the entry names a body mesh.
                    if (player is HumanPlayer)
                    {
                        player.Avatar.SetPersonInfo(GameSettings.Instance.Players[playerCount].Avatar);
                    }
                    else
                    {
                        if ((player is AiPlayer) && (playerCount < GameSettings.Instance.Players.Count) &&
                           (!string.IsNullOrEmpty(GameSettings.Instance.Players[playerCount].Avatar.bodyMesh)))
                        {
                            player.Avatar.SetPersonInfo(GameSettings.Instance.Players[playerCount].Avatar);
                        }
                    }
                    // The index grows for every player, human or AI, so each settings entry lines
                    // up with players in station order.
                    playerCount++;
                }

            }
            // In missions the first station's name id is replaced with a fixed one.
            if (GameSettings.Instance.IsMission)
            {
                Game.Instance.Stations[0].NameId = "station_name_matt_tv";
            }

        }
        #endregion
    }

    #endregion
}
