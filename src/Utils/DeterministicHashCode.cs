namespace Utils
{
    /// <summary>
    /// Hash codes that are the same in every run, unlike System.HashCode, so they can seed choices
    /// that must repeat for the same map.
    /// </summary>
    public static class DeterministicHashCode
    {
        public static int Combine(int value1, int value2, int value3)
        {
            unchecked
            {
                uint hash = 2166136261u;
                hash = (hash ^ (uint)value1) * 16777619u;
                hash = (hash ^ (uint)value2) * 16777619u;
                hash = (hash ^ (uint)value3) * 16777619u;
                return (int)hash;
            }
        }
    }
}
