/*
 * Fills a pool of news snippets with every entry of the shared static list, then tops it up with
 * randomly rated snippets until the count set by the news_snippets_count tech modifier is reached.
 */
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using System;
using System.Collections.Generic;
using Random = Seltalia.Util.Random;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class NewsSnippetPool : GameObject
    {
        /// <summary>
        /// Star ratings are one plus Random.Next of this value, so a draw of 0 gives one star and a
        /// draw of 4 gives five.
        /// </summary>
        private const int MAX_STARS = 5;
        /// <summary>
        /// Upper bound for the audience draw, whose result is cast straight to AudienceCategory.
        /// </summary>
        private const int AUDIENCE_CATEGORY_COUNT = 8;

        public static readonly List<NewsSnippet> StaticSnippets = new List<NewsSnippet>();
        protected readonly GameObjectList<NewsSnippet> snippets;

        public GameObjectList<NewsSnippet> Snippets
        {
            get
            {
                return snippets;
            }
        }

        public NewsSnippetPool(int objectId)
            : base(objectId)
        {

        }

        public NewsSnippetPool()
        {

        }

        /// <summary>
        /// Rebuilds the list on each call. With 3 static snippets and a modifier of 10, the loop
        /// starts at i = 3 and adds 7 random ones; when the modifier is not above the static count,
        /// nothing random is added.
        /// </summary>
        public void GenerateRandomSnippets()
        {
            Snippets.Clear();
            Snippets.AddRange(StaticSnippets);
            for (int i = StaticSnippets.Count; i < Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.news_snippets_count); i++)
            {
                int stars = 1 + Random.Next(MAX_STARS);
                AudienceCategory ac = (AudienceCategory)Random.Next(AUDIENCE_CATEGORY_COUNT);

                NewsSnippet snippet = new NewsSnippet(ac, stars);

                Snippets.Add(snippet);
            }
        }
    }
}
