/*
 * Loads per-genre tables for movies, series and shows through GameSettings. It turns them into
 * lookups of how strongly each audience category likes each genre, along with role counts,
 * production scale factors, filmlet names and material names. The constructor fills genreTable in
 * TelecastType enum order, builds audienceInterests from those tables, and only then derives the
 * three per-genre lists of audiences whose interest reaches 0.75, because that step reads
 * audienceInterests. Mass-market interest is one constant for every genre, and news gets one of
 * two constants chosen by the news item rather than a table value. All table data is read once in
 * the constructor, and the other methods only look it up.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.IO;

namespace Seltalia.Crazytv.GameState {
    [Network(isNetworked = false)]
    public class GenreData {
        /// <summary>
        /// Returned by every interest lookup for AudienceCategory.MassMarket, whatever the telecast
        /// type or genre; mass market has no column read from the genre tables.
        /// </summary>
        private readonly float massMarketInterest;
        /// <summary>
        /// Returned by GetNewsInterest when the news item reports it is interesting for the
        /// audience; minNewsInterest is returned otherwise.
        /// </summary>
        private readonly float maxNewsInterest;
        private readonly float minNewsInterest;


        /// <summary>
        /// One table per loaded file, appended in the order TelecastType values are enumerated with
        /// News skipped; every lookup below indexes this list either by (int)tlc or by a fixed
        /// position, so the append order decides which file each index reaches.
        /// </summary>
        private readonly List<Table> genreTable = new List<Table>(4);

        private const string FILENAME_OF_MOVIE_GENRES = "movie_genres.csv";
        private const string FILENAME_OF_SERIES_GENRES = "series_genres.csv";
        private const string FILENAME_OF_SHOW_GENRES = "show_genres.csv";

        private const string COLUMN_GENRE = "Movie Genre";
        private const string DIRECTORS = "Directors";
        private const string MALE_ACTORS = "Male Actors";
        private const string FEMALE_ACTORS = "Female Actors";
        private const string EXTRA_ACTORS = "Extra Actors";

        private const string SHOWMASTERS = "Show Masters";
        private const string PRODUCTION_SCALE = "Production Scale Factor";


        /// <summary>
        /// Audience category → telecast type → genre integer → interest value read from the tables;
        /// MassMarket and News get no entries, so they are answered by the constants instead.
        /// </summary>
        private IDictionary<AudienceCategory, IDictionary<TelecastType, IDictionary<int, float>>> audienceInterests;
        /// <summary>
        /// Backing fields for the three public properties below; each maps a genre integer to the
        /// audiences whose interest is at least 0.75.
        /// </summary>
        private IDictionary<int, List<AudienceCategory>> seriesInterest;
        private IDictionary<int, List<AudienceCategory>> showInterest;
        private IDictionary<int, List<AudienceCategory>> movieInterest;

        public GenreData(float massMarketInterest, float maxNewsInterest, float minNewsInterest) {

            this.massMarketInterest = massMarketInterest;
            this.maxNewsInterest = maxNewsInterest;
            this.minNewsInterest = minNewsInterest;

            // Loads one file per handled telecast type; News has no genre file and adds nothing to
            // the list.
            foreach (TelecastType tlc in Enum.GetValues(typeof(TelecastType))) {
                switch (tlc) {
                    case TelecastType.Movie:
                        genreTable.Add(GameSettings.Instance.LoadDataTable(FILENAME_OF_MOVIE_GENRES));
                        break;
                    case TelecastType.Series:
                        genreTable.Add(GameSettings.Instance.LoadDataTable(FILENAME_OF_SERIES_GENRES));
                        break;
                    case TelecastType.Show:
                        genreTable.Add(GameSettings.Instance.LoadDataTable(FILENAME_OF_SHOW_GENRES));
                        break;
                    case TelecastType.News:
                        break;
                }
            }

            // The capacity counts every audience category, although MassMarket is skipped below
            // and never gets an entry.
            audienceInterests = new SortedList<AudienceCategory, IDictionary<TelecastType, IDictionary<int, float>>>(Enum.GetValues(typeof(AudienceCategory)).Length);

            foreach (AudienceCategory ac in Enum.GetValues(typeof(AudienceCategory))) {
                if (ac != AudienceCategory.MassMarket) {
                    IDictionary<TelecastType, IDictionary<int, float>> audienceInterest = new SortedList<TelecastType, IDictionary<int, float>>();

                    foreach (TelecastType tlc in Enum.GetValues(typeof(TelecastType))) {
                        switch (tlc) {
                            case TelecastType.Movie:
                                IDictionary<int, float> movieInterest = new SortedList<int, float>();
                                foreach (GenreMovie genre in Enum.GetValues(typeof(GenreMovie))) {
                                    // The column is the audience category's name and the row is
                                    // the genre's name, so CSV headers must match the enum member
                                    // names exactly; the key is the genre's integer value, which
                                    // GetInterest(audience, tlc, genre) uses later.
                                    movieInterest.Add((int)genre, genreTable[(int)tlc].GetFloat(ac.ToString(), genre.ToString()));
                                }
                                audienceInterest.Add(tlc, movieInterest);
                                break;
                            case TelecastType.Series:
                                IDictionary<int, float> seriesInterest = new SortedList<int, float>();
                                foreach (GenreSeries genre in Enum.GetValues(typeof(GenreSeries))) {
                                    seriesInterest.Add((int)genre, genreTable[(int)tlc].GetFloat(ac.ToString(), genre.ToString()));
                                }
                                audienceInterest.Add(tlc, seriesInterest);
                                break;
                            case TelecastType.Show:
                                IDictionary<int, float> showInterest = new SortedList<int, float>();
                                foreach (GenreShow genre in Enum.GetValues(typeof(GenreShow))) {
                                    showInterest.Add((int)genre, genreTable[(int)tlc].GetFloat(ac.ToString(), genre.ToString()));
                                }
                                audienceInterest.Add(tlc, showInterest);
                                break;
                            case TelecastType.News:
                                break;
                        }
                    }
                    audienceInterests.Add(ac, audienceInterest);
                }
            }

            // Runs after audienceInterests is complete because GetInterest reads from it. Each
            // series genre gets a list, possibly empty, of audiences whose interest is at least
            // 0.75; for example, interest 0.8 puts an audience in the list and 0.74 leaves it out.
            SeriesInterest = new SortedList<int, List<AudienceCategory>>();
            foreach (GenreSeries genre in Enum.GetValues(typeof (GenreSeries))) {
                SeriesInterest.Add((int) genre, new List<AudienceCategory>());
                foreach (AudienceCategory audience in Enum.GetValues(typeof (AudienceCategory))) {
                    // MassMarket is excluded here since GetInterest would return the
                    // massMarketInterest constant for it, not a table value.
                    if (audience != AudienceCategory.MassMarket &&
                        GetInterest(audience, TelecastType.Series, (int) genre) >= 0.75f) {
                            SeriesInterest[(int) genre].Add(audience);
                    }
                }
            }

            // Same 0.75 threshold rule as for series, applied to show genres.
            ShowInterest = new SortedList<int, List<AudienceCategory>>();
            foreach (GenreShow genre in Enum.GetValues(typeof(GenreShow))) {
                ShowInterest.Add((int)genre, new List<AudienceCategory>());
                foreach (AudienceCategory audience in Enum.GetValues(typeof(AudienceCategory))) {
                    if (audience != AudienceCategory.MassMarket &&
                        GetInterest(audience, TelecastType.Show, (int)genre) >= 0.75f) {
                        ShowInterest[(int)genre].Add(audience);
                    }
                }
            }

            // Same 0.75 threshold rule again, applied to movie genres.
            MovieInterest = new SortedList<int, List<AudienceCategory>>();
            foreach (GenreMovie genre in Enum.GetValues(typeof(GenreMovie))) {
                MovieInterest.Add((int)genre, new List<AudienceCategory>());
                foreach (AudienceCategory audience in Enum.GetValues(typeof(AudienceCategory))) {
                    if (audience != AudienceCategory.MassMarket &&
                        GetInterest(audience, TelecastType.Movie, (int)genre) >= 0.75f) {
                        MovieInterest[(int)genre].Add(audience);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the Filmlet column of the row named genreName from the table at list index
        /// (int)category.
        /// </summary>
        public string GetFilmletName(TelecastType category, string genreName) {
            return genreTable[(int)category].GetString("Filmlet", genreName);
        }

        /// <summary>
        /// Assigned only by the constructor; callers receive the same dictionary object each time,
        /// so a change made by one caller is seen by all.
        /// </summary>
        public IDictionary<int, List<AudienceCategory>> SeriesInterest {
            get { return seriesInterest; }
            private set { seriesInterest = value; }
        }

        public IDictionary<int, List<AudienceCategory>> ShowInterest {
            get { return showInterest; }
            private set { showInterest = value; }
        }

        public IDictionary<int, List<AudienceCategory>> MovieInterest {
            get { return movieInterest; }
            private set { movieInterest = value; }
        }



        /// <summary>
        /// Picks one of the three audience lists by telecast type; any other type, such as News,
        /// returns null, so callers must check the result.
        /// </summary>
        public IDictionary<int, List<AudienceCategory>> GetInterestsList(TelecastType tlc) {
            IDictionary<int, List<AudienceCategory>> interests = null;

            switch (tlc) {
                case TelecastType.Series:
                    interests = SeriesInterest;
                    break;

                case TelecastType.Show:
                    interests = ShowInterest;
                    break;

                case TelecastType.Movie:
                    interests = MovieInterest;
                    break;
            }

            return interests;
        }

        /// <summary>
        /// Reads the four role counts from the table at list position 2, using the genre name as
        /// the row and one column per role.
        /// </summary>
        public void GetMovieRoleCount(GenreMovie genre, out int directorCount, out int maleActorCount,
            out int femaleActorCount, out int extraActorCount) {

            directorCount = genreTable[2].GetInt(DIRECTORS, genre.ToString());
            maleActorCount = genreTable[2].GetInt(MALE_ACTORS, genre.ToString());
            femaleActorCount = genreTable[2].GetInt(FEMALE_ACTORS, genre.ToString());
            extraActorCount = genreTable[2].GetInt(EXTRA_ACTORS, genre.ToString());
        }

        /// <summary>
        /// Same as the movie version but reads from the table at list position 1.
        /// </summary>
        public void GetSeriesRoleCount(GenreSeries genre, out int directorCount, out int maleActorCount,
            out int femaleActorCount, out int extraActorCount) {

            directorCount = genreTable[1].GetInt(DIRECTORS, genre.ToString());
            maleActorCount = genreTable[1].GetInt(MALE_ACTORS, genre.ToString());
            femaleActorCount = genreTable[1].GetInt(FEMALE_ACTORS, genre.ToString());
            extraActorCount = genreTable[1].GetInt(EXTRA_ACTORS, genre.ToString());
        }

        /// <summary>
        /// Shows only carry director and show master counts; both are read from the table at list
        /// position 0.
        /// </summary>
        public void GetShowRoleCount(GenreShow genre, out int directorCount, out int showmasterCount) {

            directorCount = genreTable[0].GetInt(DIRECTORS, genre.ToString());
            showmasterCount = genreTable[0].GetInt(SHOWMASTERS, genre.ToString());
        }

        /// <summary>
        /// Takes the raw genre integer so callers need not know the genre enum type; the nested
        /// lookup throws KeyNotFoundException for News or for a genre value that was never added.
        /// </summary>
        public float GetInterest(AudienceCategory audience, TelecastType tlc, int genre) {
            if (audience == AudienceCategory.MassMarket) return massMarketInterest;

            return audienceInterests[audience][tlc][genre];
        }

        /// <summary>
        /// MassMarket short-circuits before dispatch, so even a news telecast yields
        /// massMarketInterest for it. Otherwise the telecast is cast to the subclass matching its
        /// top-level category to read its genre, and a mismatched runtime class throws
        /// InvalidCastException.
        /// </summary>
        public float GetInterest(AudienceCategory audience, Telecast telecast) {
            if (audience == AudienceCategory.MassMarket) return massMarketInterest;
            switch (telecast.TopLevelCategory) {
                case TelecastType.News:
                    return GetNewsInterest((News)telecast, audience);
                case TelecastType.Movie:
                    return GetMovieInterest(((Movie)telecast).Genre, audience);
                case TelecastType.Series:
                    return GetSeriesInterest(((Series)telecast).Genre, audience);
                case TelecastType.Show:
                    return GetShowInterest(((Show)telecast).Genre, audience);
                default:
                    throw new ArgumentException("telecast", "The telecast has a unsupported category");
            }
        }

        /// <summary>
        /// The three genre-specific lookups repeat the MassMarket check so they also give the
        /// constant when called directly; GetSeriesInterest is the only public one.
        /// </summary>
        private float GetMovieInterest(GenreMovie genre, AudienceCategory targetAudience) {
            if (targetAudience == AudienceCategory.MassMarket) return massMarketInterest;
            return audienceInterests[targetAudience][TelecastType.Movie][(int)genre];
        }

        public float GetSeriesInterest(GenreSeries genre, AudienceCategory targetAudience) {
            if (targetAudience == AudienceCategory.MassMarket) return massMarketInterest;
            return audienceInterests[targetAudience][TelecastType.Series][(int)genre];
        }

        private float GetShowInterest(GenreShow genre, AudienceCategory targetAudience) {
            if (targetAudience == AudienceCategory.MassMarket) return massMarketInterest;
            return audienceInterests[targetAudience][TelecastType.Show][(int)genre];
        }

        /// <summary>
        /// News interest uses no table: it is one of two constants, chosen by the news item's own
        /// IsInterestingFor check.
        /// </summary>
        private float GetNewsInterest(News news, AudienceCategory targetAudience) {
            if (news.IsInterestingFor(targetAudience)) {
                return maxNewsInterest;
            }
            return minNewsInterest;
        }

        /// <summary>
        /// Reads the Production Scale Factor column for the telecast's genre row from the table at
        /// index (int)TopLevelCategory; News and any other category throw.
        /// </summary>
        public float GetProductionScaleFactor(Telecast telecast) {
            switch (telecast.TopLevelCategory) {
                case TelecastType.Movie: GenreMovie mgenre = ((Movie)telecast).Genre; return genreTable[(int)telecast.TopLevelCategory].GetFloat(PRODUCTION_SCALE, mgenre.ToString());
                case TelecastType.Series: GenreSeries sgenre = ((Series)telecast).Genre; return genreTable[(int)telecast.TopLevelCategory].GetFloat(PRODUCTION_SCALE, sgenre.ToString());
                case TelecastType.Show: GenreShow genre = ((Show)telecast).Genre; return genreTable[(int)telecast.TopLevelCategory].GetFloat(PRODUCTION_SCALE, genre.ToString());
                default:
                    throw new Exception("Type of telecast is not supported");
            }
        }

        /// <summary>
        /// Works like GetProductionScaleFactor but reads the Filmlet column; News returns one
        /// shared value from GameData instead of a per-genre value.
        /// </summary>
        public string GetFilmletMeta(Telecast telecast) {
            switch (telecast.TopLevelCategory) {
                case TelecastType.Movie: GenreMovie mgenre = ((Movie)telecast).Genre; return genreTable[(int)telecast.TopLevelCategory].GetString("Filmlet", mgenre.ToString());
                case TelecastType.Series: GenreSeries sgenre = ((Series)telecast).Genre; return genreTable[(int)telecast.TopLevelCategory].GetString("Filmlet", sgenre.ToString());
                case TelecastType.Show: GenreShow genre = ((Show)telecast).Genre; return genreTable[(int)telecast.TopLevelCategory].GetString("Filmlet", genre.ToString());
                case TelecastType.News: return GameData.Instance.NewsFilmletMeta;
                default:
                    throw new Exception("Type of telecast is not supported");
            }
        }

        /// <summary>
        /// A material name is the type prefix plus the enum member name, so a movie genre named X
        /// gives Movie_X; renaming an enum member changes the returned name.
        /// </summary>
        public string GetMaterialName(GenreMovie genre) {
            return "Movie_" + genre.ToString();
        }

        public string GetMaterialName(GenreSeries genre) {
            return "Series_" + genre.ToString();
        }

        public string GetMaterialName(GenreShow genre) {
            return "Show_" + genre.ToString();
        }

    }

}
