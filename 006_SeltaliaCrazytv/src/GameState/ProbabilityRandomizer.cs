using System;
using System.Collections.Generic;

namespace Seltalia.Util.Calculation
{
    /// <summary>
    /// Draws items at random, each with a chance proportional to its weight. Items with a weight of
    /// 0 or less are never drawn.
    /// </summary>
    [Serializable]
    public class ProbabilityRandomizer<T>
    {
        private readonly List<KeyValuePair<int, T>> items = new List<KeyValuePair<int, T>>();
        private int totalWeight;

        public void Add(int weight, T item)
        {
            if (weight <= 0)
                return;
            items.Add(new KeyValuePair<int, T>(weight, item));
            totalWeight += weight;
        }

        /// <summary>
        /// Removes every entry of the item.
        /// </summary>
        public void Remove(T item)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (EqualityComparer<T>.Default.Equals(items[i].Value, item))
                {
                    totalWeight -= items[i].Key;
                    items.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Draws an item; leaves the argument unchanged and returns false when there is none.
        /// </summary>
        public bool TryNext(ref T item)
        {
            if (totalWeight <= 0)
                return false;
            int pick = Seltalia.Util.Random.Next(totalWeight);
            foreach (KeyValuePair<int, T> entry in items)
            {
                pick -= entry.Key;
                if (pick < 0)
                {
                    item = entry.Value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws an item, or the default value when there is none.
        /// </summary>
        public T Next()
        {
            T item = default(T);
            TryNext(ref item);
            return item;
        }
    }
}
