/*
 * Loads four CSV data tables through GameSettings once, in the constructor, and answers two
 * lookups on them. GetCategorys reports which show, series and movie genres an audience favours,
 * using the genre name lists below as keys. GetCorrespondingColor turns RGB entries of the target
 * audience table into a display colour for an audience category.
 */
namespace Seltalia.Crazytv.GameState
{
  using Seltalia.Crazytv.GameSystem.Network;
  using Seltalia.Util.IO;

  [Network(isNetworked = false)]
  public class AudienceData
  {
    public const int DISPLAYABLE_AUDIENCES = 8;
    public const int TOTAL_AUDIENCES = 9;

    Table MovieData;
    Table ShowData;
    Table SeriesData;
    Table TargetAudienceData;

    private const string FILENAME_OF_MOVIE_GENRES = "movie_genres.csv";
    private const string FILENAME_OF_SERIES_GENRES = "series_genres.csv";
    private const string FILENAME_OF_SHOW_GENRES = "show_genres.csv";
    private const string FILENAME_OF_TARGET_AUDIENCE = "target_audiences.csv";

    private const string AUDIENCE_ID = "audience_id";
    private const string CATEGORYBASE = "category";

    private const string NERD = "Nerd";
    private const string PENSIONIST = "Pensionist";
    private const string INTELLECTUAL = "Intellectual";
    private const string HOUSEWIFE = "Housewife";
    private const string MACHO = "Macho";
    private const string EMO = "Emo";
    private const string HIPPIE = "Hippie";
    private const string YUPPIE = "Yuppie";

    private const string ACTION = "Action";
    private const string SCIFI = "Scifi";
    private const string COMEDY = "Comedy";
    private const string CRIME = "Crime";
    private const string EROTICA = "Erotica";
    private const string DRAMA = "Drama";
    private const string DOCUSOAP = "Docusoap";
    private const string DOCUMENTARY = "Documentary";
    private const string QUIZ = "Quiz";
    private const string CASTING = "Casting";
    private const string CULTURE = "Culture";
    private const string TALK = "Talk";
    private const string COOKING = "Cooking";
    private const string ENTERTAINMENT = "Entertainment";
    private const string MUSIC = "Music";
    private const string COUNTRY = "Country";

    public AudienceData()
    {
      MovieData = GameSettings.Instance.LoadDataTable(FILENAME_OF_MOVIE_GENRES);
      ShowData = GameSettings.Instance.LoadDataTable(FILENAME_OF_SHOW_GENRES);
      SeriesData = GameSettings.Instance.LoadDataTable(FILENAME_OF_SERIES_GENRES);
      TargetAudienceData = GameSettings.Instance.LoadDataTable(FILENAME_OF_TARGET_AUDIENCE);
    }


    /// <summary>
    /// These genre names are passed as keys into the matching genre table, and their order here
    /// sets the order of the labels that GetCategorys returns.
    /// </summary>
    string[] ShowList =
    {
      "Comedy",  "Quiz", "Casting", "Culture", "Talk", "Cooking", "Entertainment", "Music"
    };

    string[] MovieList =
    {
      "Action", "Scifi", "Comedy", "Crime", "Erotica", "Country", "Drama", "Documentary"
    };

    string[] SeriesList =
    {
      "Action", "Scifi", "Comedy", "Crime", "Erotica", "Drama", "Docusoap", "Documentary"
    };

    /// <summary>
    /// Returns a label for each genre whose value for this audience is strictly above 0.5, prefixed
    /// with Show_, Series_ or Movie_ and ordered shows, then series, then movies. For example, a
    /// show value of 0.7 for Quiz adds Show_Quiz, while exactly 0.5 adds nothing. An audience with
    /// no value above the threshold yields an empty list.
    /// </summary>
    public System.Collections.Generic.List<string> GetCategorys(string audience_id)
    {
      System.Collections.Generic.List<string> cat = new System.Collections.Generic.List<string>();
      for (int i = 0; i < ShowList.Length; i++)
      {
        float fl = ShowData.GetFloat(audience_id, ShowList[i]);
        if (fl > 0.5)
        {
          cat.Add("Show_" + ShowList[i]);
        }
      }
      for (int i = 0; i < SeriesList.Length; i++)
      {
        float fl = SeriesData.GetFloat(audience_id, SeriesList[i]);
        if (fl > 0.5)
        {
          cat.Add("Series_" + SeriesList[i]);
        }
      }
      for (int i = 0; i < MovieList.Length; i++)
      {
        float fl = MovieData.GetFloat(audience_id, MovieList[i]);
        if (fl > 0.5)
        {
          cat.Add("Movie_" + MovieList[i]);
        }
      }

      return cat;
    }

    /// <summary>
    /// MassMarket reads no table entry and is white. Other categories use their enum name to read
    /// red, green and blue entries in the 0 to 255 range, each scaled by 1/255, so 255 becomes 1.0
    /// and 128 about 0.502.
    /// </summary>
    public Mogre.ColourValue GetCorrespondingColor(AudienceCategory category)
    {
      if (category == AudienceCategory.MassMarket)
      {
        return Mogre.ColourValue.White;
      }
      string s = category.ToString();
      float div = 1.0f / 255;
      Mogre.ColourValue ret = new Mogre.ColourValue(div * TargetAudienceData.GetFloat("Color Red", s),
                                                    div * TargetAudienceData.GetFloat("Color Green", s),
                                                    div * TargetAudienceData.GetFloat("Color Blue", s));
      return ret;
    }

    /// <summary>
    /// Takes the colour from the other overload and replaces only its alpha, so MassMarket also
    /// gets the given alpha on white.
    /// </summary>
    public Mogre.ColourValue GetCorrespondingColor(AudienceCategory category, float alpha)
    {
      Mogre.ColourValue color = GetCorrespondingColor(category);

      color.a = alpha;
      return color;
    }
  }
}
