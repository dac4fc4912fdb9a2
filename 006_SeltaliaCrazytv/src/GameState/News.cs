/*
 * Models a one-slot news telecast built from up to MAX_SNIPPETS_PER_NEWS NewsSnippet objects kept
 * in a network list, where empty slots are null. CommonInit wraps Add and Remove as
 * client-to-server delegates. Every change to a slot rebuilds the rating and target audiences from
 * the snippets present and then raises NewsSnippetsChanged. Callers can test a snippet with
 * CheckSnippet before adding it. When a broadcast ends, the news is deleted from the channel's
 * station and the base novelty handling is not run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Util.Calculation;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState
{

  public enum NewsCheckResult { Success, RepeteadTarget, RepeteadSnippet, Fail }
  
  [Serializable]
  public class News : Telecast
  {
    #region static stuff

    public const int MAX_SNIPPETS_PER_NEWS = 3;
    public const int DURATION_IN_SLOTS = 1;

    public static NewsSnippetPool SnippetPool
    {
      get { return Game.Instance.NewsSnippetPool; }
    }
    #endregion

    #region fields

    #region network fields
    protected readonly NetworkList<NewsSnippet> snippets;

    #region rpcs
    protected readonly NetworkVar<ClientToServerDelegate_Int32_Int32> addSnippet;

    protected readonly NetworkVar<ClientToServerDelegate_Int32> removeSnippet;
    #endregion

    #region serialize fields
    protected readonly NetworkVar<int> value;
    #endregion
    #endregion

    private Action snippetsChanged;
    #endregion

    #region constructors

    public News(int objectId)
      : base(objectId)
    {
    }

    public News(int day, int hour, int minute)
    {
      telecastName.Set(new TelecastName(day, hour, minute));
      CommonInit();
    }

    /// <summary>
    /// Creates a temporary News whose rating registration follows the flag; CreateNonNetworkedNews
    /// passes false.
    /// </summary>
    protected News(bool register) : base(register)
    {
      CommonInit();
      IsTemp = true;
    }

    public static News CreateNonNetworkedNews()
    {
      return new News(false);
    }

    protected void CommonInit()
    {
      TopLevelCategory = TelecastType.News;
      Duration = GameData.Instance.MinutesPerSlot; //1 slot long
      LogoMaterial = "News";

      // Both handlers are exposed through the delegation properties, and Dispose releases and
      // clears them.
      addSnippet.Set(new ClientToServerDelegate_Int32_Int32(Add));
      removeSnippet.Set(new ClientToServerDelegate_Int32(Remove));
    }
    #endregion

    #region public methods

    public void Add(int snippetId, int index)
    {
      // An index outside 0..MAX_SNIPPETS_PER_NEWS-1 is ignored with no error.
      if (index < 0 || index >= MAX_SNIPPETS_PER_NEWS)
        return;

      var snippetObject = Game.Instance.GetObject(snippetId);
      NewsSnippet snippet = snippetObject as NewsSnippet;
      // An id that resolves to an object other than a NewsSnippet is rejected. An id with no
      // object leaves snippet null, so the slot is cleared.
      if (snippetObject != null && snippet == null)
        return;

      // Pads the list with nulls up to the index so the slot exists. For example, with Count 1 and
      // index 2, nulls are added at 1 and 2, and then slot 2 is overwritten.
      if (index >= snippets.Count - 1)
      {
        for (int i = snippets.Count; i <= index; i++)
          snippets.Add(null);
      }
      snippets[index] = snippet;
      EvaluateRatingAndAudience();
      OnNewsSnippetsChanged();
    }

    /// <summary>
    /// Checks the snippet for repeating audiences and novelty
    /// </summary>
    /// <param name="snippet">The snippet to be checked</param>
    /// <param name="index">The index of the snippet to be checked. need for checking if there is potentialy a existing snippet already</param>
    public NewsCheckResult CheckSnippet(NewsSnippet snippet, int index)
    {
      // Zero novelty fails at once. After that, any other occupied slot with the same audience
      // gives RepeteadTarget. The slot at index is skipped, so a snippet that replaces another is
      // not compared with the one it replaces.
      if (snippet.Rating.Novelty == 0)
        return NewsCheckResult.Fail;

      for (int i = 0; i < snippets.Count; i++)
      {
        if (snippets[i] != null && i != index && snippet.Audience == snippets[i].Audience)
          return NewsCheckResult.RepeteadTarget;

      }

      return NewsCheckResult.Success;
    }

    public int IndexOf(NewsSnippet snippet)
    {
      return snippets.IndexOf(snippet);
    }

    public event Action NewsSnippetsChanged
    {
      add { snippetsChanged += value; }
      remove { snippetsChanged -= value; }
    }

    public NetworkList<NewsSnippet> Snippets
    {
      get { return snippets; }
    }

    public ClientToServerDelegate_Int32_Int32 AddSnippetDelegation
    {
      get { return addSnippet; }
    }

    public ClientToServerDelegate_Int32 RemoveSnippetDelegation
    {
      get { return removeSnippet; }
    }

    public int Value
    {
      get { return value; }
      set
      {
        // Negative values throw; zero is accepted.
        if (value < 0)
          throw new ArgumentOutOfRangeException("Value", "This argument can't be negative");

        this.value.Set(value);
      }
    }
    #endregion

    private void Remove(int index)
    {
      if (index < 0 || index >= snippets.Count)
        return;

      // Only the slot is cleared, so the list keeps its length.
      snippets[index] = null;
      EvaluateRatingAndAudience();
      OnNewsSnippetsChanged();
    }

    private void EvaluateRatingAndAudience()
    {
      // Starts at 6, the maximum rating, and keeps the lowest snippet novelty. SetRating(int) sets
      // both rating and novelty to that number, so snippets with novelty 4 and 2 give rating 2
      // with novelty 2. With no snippets the rating becomes 6.
      int novelty = 6;
      TargetAudiences.Clear();

      foreach (NewsSnippet snippet in snippets)
      {
        if (snippet != null)
        {
          if (snippet.Rating.Novelty < novelty)
            novelty = snippet.Rating.Novelty;

          // One audience entry is added per occupied slot, after the list has been cleared above.
          TargetAudiences.Add(snippet.Audience);
        }
      }
      Rating.SetRating(novelty);
    }

    public bool IsInterestingFor(AudienceCategory audience)
    {
      foreach (NewsSnippet snippet in snippets)
      {
        if (snippet != null)
          if (snippet.Audience == audience)
          {
            return true;
          }
      }
      return false;
    }

    private void OnNewsSnippetsChanged()
    {
      if (snippetsChanged != null) snippetsChanged();
    }

    #region overridden from "production"
    public override void StartTelecast(Station station)
    {
      base.StartTelecast(station);
    }


    public override void BroadcastEnds(Channel chan)
    {
      // The news removes itself from its station and does not call the base method, so no novelty
      // loss is queued.
      chan.Station.DeleteNews(this);
    }
    #endregion


    /// <summary>
    /// Yields every slot in order, including null ones.
    /// </summary>
    public IEnumerable<NewsSnippet> GetEnumerator()
    {
      foreach (NewsSnippet snippet in snippets)
        yield return snippet;
    }

    protected override void Dispose(bool isDisposing)
    {
      if (AddSnippetDelegation != null)
      {
        AddSnippetDelegation.Dispose();
        addSnippet.Set(null);
      }

      if (RemoveSnippetDelegation != null)
      {
        RemoveSnippetDelegation.Dispose();
        removeSnippet.Set(null);
      }

      base.Dispose(isDisposing);
    }
  }
}
