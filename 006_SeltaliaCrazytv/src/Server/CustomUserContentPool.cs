/*
 * Loads user-made persons and produced films from files under the application's content folder
 * into an in-memory pool, and hands them out at random. Each item is handed out at most once,
 * since every successful TryGet removes what it returns. Create builds the single instance, or
 * empties the existing one, and then reloads from disk. Films are filed by top-level category into
 * per-genre lists that exist for every value of GenreMovie, GenreSeries and GenreShow.
 */
using System.Collections.Generic;
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.MudTV.AseParser;
using PersonInfo = Seltalia.MudTV.AseParser.Person.PersonInfo;
using Seltalia.Util;
using FilmInfo = Seltalia.MudTV.AseParser.Film.FilmInfo;
namespace Seltalia.Crazytv.Server {
    public class CustomUserContentPool {

        public const string SUB_FOLDER = "content";
        private const string PERSON_FILE_PATTERN = "*.person";
        private const string FILM_FILE_PATTERN = "*.producedfilm";

        private static CustomUserContentPool instance;

        private List<PersonInfo> persons;
        private Dictionary<GenreMovie, List<FilmInfo>> movies;
        private Dictionary<GenreSeries, List<FilmInfo>> series;
        private Dictionary<GenreShow, List<FilmInfo>> shows;

        public static CustomUserContentPool Instance {
            get {
                return instance;
            }
        }

        /// <summary>
        /// Must run before Instance is used, since Instance is null until then. Calling it again
        /// discards everything still in the pool and rereads the files.
        /// </summary>
        public static void Create() {
            if(instance == null) {
                instance = new CustomUserContentPool();
            } else {
                instance.persons.Clear();
                instance.movies.Clear();
                instance.series.Clear();
                instance.shows.Clear();
            }

            instance.Prepare();
        }

        private CustomUserContentPool() {

        }

        /// <summary>
        /// Creates a list for every genre value up front, so the lookups in ReadFiles and the
        /// TryGet methods find a key for any defined genre.
        /// </summary>
        private void Prepare() {
            persons = new List<PersonInfo>();
            movies = new Dictionary<GenreMovie, List<FilmInfo>>();

            foreach(GenreMovie genre in Enum<GenreMovie>.GetValues()) {
                movies.Add(genre, new List<FilmInfo>());
            }


            series = new Dictionary<GenreSeries, List<FilmInfo>>();

            foreach(GenreSeries genre in Enum<GenreSeries>.GetValues()) {
                series.Add(genre, new List<FilmInfo>());
            }

            shows = new Dictionary<GenreShow, List<FilmInfo>>();

            foreach(GenreShow genre in Enum<GenreShow>.GetValues()) {
                shows.Add(genre, new List<FilmInfo>());
            }

            ReadFiles();
        }

        /// <summary>
        /// Searches the folder and all its subfolders; a missing folder is created, which leaves
        /// the pool empty. A film whose TopLevelCategory is not Movie, Series or Show throws
        /// NotImplementedException, and the remaining files are not loaded.
        /// </summary>
        public void ReadFiles() {
            string folder = Path.Combine(ClientMain.AppData.FullApplicationPath, SUB_FOLDER);
            if(!Directory.Exists(folder)) {
                Directory.CreateDirectory(folder);
            }

            string[] personFiles = Directory.GetFiles(folder, PERSON_FILE_PATTERN, SearchOption.AllDirectories);
            foreach(string humanFile in personFiles) {
                persons.Add(Person.loadPersonInfo(humanFile));
            }
            string[] filmFiles = Directory.GetFiles(Path.Combine(ClientMain.AppData.FullApplicationPath, SUB_FOLDER), FILM_FILE_PATTERN, SearchOption.AllDirectories);
            foreach(string filmFile in filmFiles) {
                var filmInfo = Film.loadProducedFilmInfo(filmFile, true, false);
                // Genre is cast to the enum of the matching category, so its meaning depends on
                // TopLevelCategory.
                switch((TelecastType)filmInfo.TopLevelCategory) {
                    case TelecastType.Movie:
                        movies[(GenreMovie)filmInfo.Genre].Add(filmInfo);
                        break;
                    case TelecastType.Series:
                        series[(GenreSeries)filmInfo.Genre].Add(filmInfo);
                        break;
                    case TelecastType.Show:
                        shows[(GenreShow)filmInfo.Genre].Add(filmInfo);
                        break;
                    default:
                        throw new System.NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Only films with exactly the requested quality qualify; if none match, the pool is left
        /// unchanged and false is returned. Otherwise one match is picked with Random.Next(count)
        /// and removed from its genre list. Example: with three films of quality 2 and one of
        /// quality 3, asking for 3 returns that one film, and a second request for 3 then returns
        /// false.
        /// </summary>
        public bool TryGetMovie(GenreMovie genre, int quality, out FilmInfo movie) {
            if(movies[genre].Count == 0) {
                movie = default(FilmInfo);
                return false;
            }

            List<FilmInfo> preSelected = new List<FilmInfo>();

            foreach(FilmInfo info in movies[genre]) {
                if(info.Quality == quality) {
                    preSelected.Add(info);
                }
            }

            if(preSelected.Count == 0) {
                movie = default(FilmInfo);
                return false;
            }

            movie = preSelected[Random.Next(preSelected.Count)];
            movies[genre].Remove(movie);
            return true;
        }

        /// <summary>
        /// Same selection as TryGetMovie, over the series lists.
        /// </summary>
        public bool TryGetSeries(GenreSeries genre, int quality, out FilmInfo episode) {
            if(series[genre].Count == 0) {
                episode = default(FilmInfo);
                return false;
            }

            List<FilmInfo> preSelected = new List<FilmInfo>();

            foreach(FilmInfo info in series[genre]) {
                if(info.Quality == quality) {
                    preSelected.Add(info);
                }
            }

            if(preSelected.Count == 0) {
                episode = default(FilmInfo);
                return false;
            }

            episode = preSelected[Random.Next(preSelected.Count)];
            series[genre].Remove(episode);
            return true;
        }

        /// <summary>
        /// Same selection as TryGetMovie, over the show lists.
        /// </summary>
        public bool TryGetShow(GenreShow genre, int quality, out FilmInfo show) {
            if(shows[genre].Count == 0) {
                show = default(FilmInfo);
                return false;
            }

            List<FilmInfo> preSelected = new List<FilmInfo>();

            foreach(FilmInfo info in shows[genre]) {
                if(info.Quality == quality) {
                    preSelected.Add(info);
                }
            }

            if(preSelected.Count == 0) {
                show = default(FilmInfo);
                return false;
            }

            show = preSelected[Random.Next(preSelected.Count)];
            shows[genre].Remove(show);
            return true;
        }

        /// <summary>
        /// Returns the first person in load order that meets two tests: whether bit value 16 in
        /// clothes.first is set must equal female, and the six attributes must sum exactly to
        /// attributePointAmount (for example 3+2+1+0+4+0 matches 10). On failure person is left
        /// untouched. The method returns right after removing the match, so the loop never runs on
        /// the shortened list.
        /// </summary>
        public bool TryGetWorker(int attributePointAmount, bool female, ref PersonInfo person) {
            for(int i = 0; i < persons.Count; i++) {
                PersonInfo info = persons[i];
                if((((long)info.clothes.first & 16L) == 16L) == female && info.attrCharisma + info.attrCreativity + info.attrEgo + info.attrHumor + info.attrIntellect + info.attrRespectability == attributePointAmount) {
                    persons.Remove(info);
                    person = info;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Picks any person at random, regardless of sex or attributes; an empty pool sets person
        /// to default.
        /// </summary>
        public bool TryGetWorker(ref PersonInfo person) {
            if(persons.Count == 0) {
                person = default(PersonInfo);
                return false;
            }

            person = persons[Random.Next(persons.Count)];
            persons.Remove(person);
            return true;
        }
    }
}
