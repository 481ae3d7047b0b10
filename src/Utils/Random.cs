namespace Utils
{
    /// <summary>
    /// A seeded random number generator, so map generation gives the same result for the same seed.
    /// </summary>
    public class Random
    {
        private readonly System.Random random;

        public Random(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>
        /// A whole number from min up to but not including max.
        /// </summary>
        public int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        /// <summary>
        /// A number from min to max.
        /// </summary>
        public float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }
}
