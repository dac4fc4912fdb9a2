/*
 * Models a movie telecast whose genre lives in a network variable. Each constructor that takes a
 * genre ends in CommonInit, which sets the genre, the Movie category, a logo looked up from the
 * genre, and the minimum movie length in minutes.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState
{
  [Serializable]
  public class Movie : Telecast
  {

    #region fields

    #region network fields
    protected readonly NetworkVar<GenreMovie> genre;
    #endregion

    //inherits additional fields
    #endregion

    #region properties
    public GenreMovie Genre
    {
      get { return genre; }
      set { genre.Set(value); }
    }
    #endregion

    #region constructors
    public Movie(int objectId)
        : base(objectId)
    {
    }
    
    public Movie(GenreMovie genre)
      : this(genre, new TelecastName(genre, false))
    {
    }

    public Movie(GenreMovie genre, TelecastName telecastName)
    {
      this.telecastName.Set(telecastName);
      CommonInit(genre);
    }

    /// <summary>
    /// Passes the register flag to the base class and marks the movie as temporary;
    /// CreateNonNetworkedMovie calls this with false.
    /// </summary>
    protected Movie(bool register, GenreMovie genre)
      : base(register)
    {
      CommonInit(genre);
      IsTemp = true;
    }

    public static Movie CreateNonNetworkedMovie(GenreMovie genre)
    {
      return new Movie(false, genre);
    }

    protected void CommonInit(GenreMovie genre)
    {
      // The genre is set before TopLevelCategory, so it is already in place when that setter runs
      // the audience-interest lookup on this telecast.
      Genre = genre;
      TopLevelCategory = TelecastType.Movie;
      LogoMaterial = GameData.Instance.GenreData.GetMaterialName(genre);
      // Slots are converted to minutes; for example, a 2-slot minimum with 30 minutes per slot
      // gives 60.
      Duration = GameData.Instance.TelecastTypeData.GetMinimumDuration(TelecastType.Movie) * GameData.Instance.MinutesPerSlot;
    }

    #endregion

    internal override int GetGenreAsInt()
    {
      return (int)Genre;
    }
  }
}
