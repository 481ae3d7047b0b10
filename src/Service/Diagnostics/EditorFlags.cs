namespace Service.Diagnostics
{
    /// <summary>
    /// Switches for development runs, read by the services when they set up. Every switch is off
    /// until a developer turns it on.
    /// </summary>
    public static class EditorFlags
    {
        public static readonly FlagSet Flags = new FlagSet();

        public class FlagSet
        {
            /// <summary>
            /// Resets every achievement and stat in the backend when the achievements are set up.
            /// </summary>
            public bool ResetAchievementsAndStats;
        }
    }
}
