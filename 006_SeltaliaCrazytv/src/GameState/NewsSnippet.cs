/*
 * Represents a single news item aimed at one audience category. Its ticker text and name are
 * looked up in localization by the audience name, and its rating has value and novelty both equal
 * to the given quality. CalculatePrice computes the stored base value once during construction,
 * and Value returns it rounded to the game's significant digits. News telecasts combine these
 * snippets and compare their audiences and novelty.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.MadGui;
using Seltalia.Util.Calculation;

namespace Seltalia.Crazytv.GameState
{
  [Serializable]
  public class NewsSnippet : GameObject
  {
    #region fields

    #region network fields
    protected readonly NetworkVar<AudienceCategory> audience;

    /// <summary>
    /// Base amount the actual amount of money is calculated from
    /// </summary>
    protected readonly NetworkVar<int> value;

    /// <summary>
    /// Somehow a short description what the news snippet is about
    /// </summary>
    protected readonly NetworkVar<string> nameId;

    /// <summary>
    /// What the reporter is saying at the moment
    /// </summary>
    protected readonly NetworkVar<string> newsticker;

    /// <summary>
    /// The picture that will appear on the top right corner during the news
    /// </summary>
    protected readonly NetworkVar<string> logoMaterial;

    /// <summary>
    /// Determines how popular the snippet is
    /// </summary> 
    protected readonly NetworkVar<Rating> rating;
    #endregion
    #endregion

    #region properties

    public AudienceCategory Audience
    {
      get { return audience; }
    }

    public int Value
    {
      // Rounding happens on every read; the stored value itself stays unrounded.
      get { return MathHelper.Round((int)value, GameData.Instance.SignificantDigits); }
    }

    public string NameId
    {
      get { return nameId; }
      set { nameId.Set(value); }
    }

    public string Newsticker
    {
      get { return newsticker; }
      set { newsticker.Set(value); }
    }
    
    public string LogoMaterial
    {
      get { return logoMaterial; }
      set { logoMaterial.Set(value); }
    }

    public Rating Rating
    {
      get { return rating; }
    }
    #endregion

    #region constructors

    public NewsSnippet(int objectId)
      : base(objectId)
    {
    }

    public NewsSnippet(AudienceCategory audience, int quality)
    {
      this.audience.Set(audience);

      // Picks a random localized ticker line whose key matches the audience name plus the
      // numeric-suffix pattern. A null or empty result is replaced with a placeholder at the end
      // of the constructor.
      Newsticker = ClientMain.AppData.Loc.GetRandom("newsline_" + audience.ToString() + "_\\d+");
      NameId = ClientMain.AppData.Loc.Get("overlay_news_" + audience.ToString());
      // The material is indexed by the enum's integer value, so NEWSFEED_MATERIALS needs an entry
      // for each AudienceCategory value.
      LogoMaterial = Constants.NEWSFEED_MATERIALS[(int)audience];

      // Quality must lie between 0 and 6, or the Rating constructor throws. Value and novelty are
      // equal here, so the snippet starts at full novelty.
      rating.Set(new Rating(quality, quality));
      // Runs after the rating is set, because the price is derived from it.
      CalculatePrice();

      if (Newsticker == null || Newsticker == "")
        Newsticker = "TODO: get a real text for this newssnippet (audience: " + audience + ")";
    }
    #endregion

    protected override void Dispose(bool isDisposing)
    {
      if (isDisposing)
      {
        // The snippet owns its Rating and disposes it only on explicit disposal.
        Rating.Dispose();
      }

      base.Dispose(isDisposing);
    }

    internal void CalculatePrice()
    {
      // The news price for this rating is scaled by a factor interpolated between the minimum and
      // maximum auction price factors, with the weight taken from ObjectId, and then truncated to
      // int. For example, with factors 0.8 and 1.2, a weight of 0.5 and a base price of 1000, the
      // result is 1000.
      value.Set((int)(GameData.Instance.PriceData.GetTelecastPrice(Rating, TelecastType.News) * MathHelper.Lerp(
                                                                           Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.auction_price_factor_min),
                                                                           Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.auction_price_factor_max),
                                                                           MathHelper.GetByteAsMultiplier(Seltalia.Util.Random.Project(ObjectId)))));
    }
  }
}
