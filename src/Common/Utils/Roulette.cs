using System.Collections.Generic;

namespace Common.Utils
{
    /// <summary>
    /// Picks one item at random, each with a chance proportional to its weight.
    /// </summary>
    public class Roulette<T>
    {
        private readonly List<T> items = new List<T>();
        private readonly List<float> weights = new List<float>();
        private float totalWeight;

        /// <summary>
        /// Adds an item with its weight.
        /// </summary>
        public void Add(T item, float weight)
        {
            items.Add(item);
            weights.Add(weight);
            totalWeight += weight;
        }

        /// <summary>
        /// Removes every item.
        /// </summary>
        public void Clear()
        {
            items.Clear();
            weights.Clear();
            totalWeight = 0;
        }

        /// <summary>
        /// A random item by weight; the last item when rounding leaves the roll past the end.
        /// </summary>
        public T SelectRandom()
        {
            float roll = UnityEngine.Random.value * totalWeight;
            for (int i = 0; i < items.Count; ++i)
            {
                roll -= weights[i];
                if (roll < 0)
                {
                    return items[i];
                }
            }

            return items[items.Count - 1];
        }
    }
}
