using System;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState
{
  /// <summary>
  /// Rating
  /// </summary>
  [Serializable]
  public class Rating : GameObject
  {
    #region fields

    public const int MAX_RATING = 6;
    public const int MIN_RATING = 0;

    #region rpc

    protected readonly NetworkVar<ClientToServerDelegate_Int32_Int32> setRatingDelegation;

    #endregion

    #region serialize fields

    protected readonly NetworkVar<int> ratingValue;

    protected readonly NetworkVar<int> novelty;

    #endregion
    #endregion

    #region private properties

    private ClientToServerDelegate_Int32_Int32 setRating
    {
      get { return setRatingDelegation; }
    }

    #endregion

    #region constructors

    public Rating(int objectId)
      : base(objectId)
    {
    }

    public Rating(int rating, int novelty)
      : this(rating, novelty, true)
    {
    }

    public Rating(int rating, int novelty, bool register)
      : base(register)
    {
      // All changes go through this delegate, so callers of SetRating reach DoSetRating through
      // the network handler, while the constructor calls it directly.
      setRatingDelegation.Set(new ClientToServerDelegate_Int32_Int32(DoSetRating, register));
      DoSetRating(rating, novelty);
    }

    #endregion

    #region properties

    public int Value
    {
      get { return ratingValue; }
      set
      {
        // Value is set together with the current novelty, so lowering the rating below the novelty
        // throws.
        SetRating(value, Novelty);
      }
    }

    public int Novelty
    {
      get { return novelty; }
      set
      {
        SetRating(Value, value);
      }
    }
    #endregion

    protected override void Dispose(bool isDisposing)
    {
      if (setRating != null)
      {
        setRating.Dispose();
      }

      base.Dispose(isDisposing);
    }

    #region methods

    ///<exception cref="ArgumentOutOfRangeException"><paramref name="rating"/> is less than 0 or greater than 6.  
    ///- or - <paramref name="novelty"/> is less than 0 or greater than <paramref name="rating"/>.</exception>
    public void SetRating(int value)
    {
      SetRating(value, value);
    }

    ///<exception cref="ArgumentOutOfRangeException"><paramref name="rating"/> is less than 0 or greater than 6.  
    ///- or - <paramref name="novelty"/> is less than 0 or greater than <paramref name="rating"/>.</exception>
    public void SetRating(int rating, int novelty)
    {
      setRating.Handle(rating, novelty);
    }

    ///<exception cref="ArgumentOutOfRangeException"><paramref name="rating"/> is less than 0 or greater than 6.  
    ///- or - <paramref name="novelty"/> is less than 0 or greater than <paramref name="rating"/>.</exception>
    private void DoSetRating(int rating, int novelty)
    {
      // Rating must lie in 0 to 6 and novelty in 0 to the rating; the rating is checked first.
      if (rating < 0 || rating > MAX_RATING)
        throw new ArgumentOutOfRangeException("rating", "The rating must be between 0 and MAX_RATING");

      if (novelty < 0 || novelty > rating)
        throw new ArgumentOutOfRangeException("novelty", "The novelty must be between 0 and the rating");

      ratingValue.Set(rating);
      this.novelty.Set(novelty);
    }

    public void RegisterChangeEventMethod(Action method)
    {
      novelty.ValueHasChanged += method;
      ratingValue.ValueHasChanged += method;
    }

    public void UnregisterChangeEventMethod(Action method)
    {
      novelty.ValueHasChanged -= method;
      ratingValue.ValueHasChanged -= method;
    }
    #endregion

    public static void StarsFromRating(Rating rating, out int yellowStars, out int whiteStars)
    {
      // Yellow stars show the fresh part and white stars the rest, e.g. rating 5 with novelty 3
      // gives 3 yellow and 2 white.
      yellowStars = rating.Novelty;
      whiteStars = rating.Value - rating.Novelty;
    }
  }
}
