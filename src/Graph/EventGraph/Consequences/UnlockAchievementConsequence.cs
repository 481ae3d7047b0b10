namespace Graph.EventGraph.Consequences
{
    /// <summary>
    /// Unlocks an achievement, or adds progress to it.
    /// </summary>
    [System.Serializable]
    public class UnlockAchievementConsequence : Consequence
    {
        public string achievementId;
        public AchievementUnlockMethod unlockMethod;

        /// <summary>
        /// The progress added with AchievementUnlockMethod.Progress.
        /// </summary>
        public int progress = 1;
    }
}
