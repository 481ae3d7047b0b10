using System.Collections.Generic;

namespace Utils
{
    public static class ShuffleList
    {
        /// <summary>
        /// Puts the entries into a random order (Fisher-Yates). Without a generator the engine's
        /// random numbers are used.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list, Random random)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = random != null ? random.Range(0, i + 1) : UnityEngine.Random.Range(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }
    }
}
