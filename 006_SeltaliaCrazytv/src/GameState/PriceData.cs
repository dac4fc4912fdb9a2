using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.IO;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Base prices of telecasts and concepts by top level category (one row each) and rating
    /// (0 to Rating.MAX_RATING): a telecast costs its rating's price plus its novelty's price.
    /// </summary>
    [Network(isNetworked = false)]
    public class PriceData
    {
        const string FILE_NAME = "prices.csv";
        const string RATING = "rating_";
        const string NOVELTY = "novelty_";
        const string CONCEPT = "concept_";

        private Table table;

        public PriceData()
        {
            table = GameSettings.Instance.LoadDataTable(FILE_NAME);
        }

        public int GetTelecastPrice(Rating rating, TelecastType type)
        {
            return GetTelecastPrice(rating.Value, rating.Novelty, type);
        }

        public int GetTelecastPrice(int rating, int novelty, TelecastType type)
        {
            return table.GetInt(RATING + rating, type.ToString()) + table.GetInt(NOVELTY + novelty, type.ToString());
        }

        public int GetConceptPrice(int rating, TelecastType type)
        {
            return table.GetInt(CONCEPT + rating, type.ToString());
        }
    }
}
