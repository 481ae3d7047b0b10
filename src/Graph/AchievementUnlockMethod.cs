namespace Graph
{
    /// <summary>
    /// How a graph node hands an achievement to the achievement service: unlock it, unlock it
    /// through its global stat, or add progress to it. UnlockWithoutSettingGlobalStat is the
    /// second value under the name the POI events use.
    /// </summary>
    public enum AchievementUnlockMethod
    {
        Unlock = 0,
        UnlockWithGlobalStat = 1,
        Progress = 2,

        UnlockWithoutSettingGlobalStat = UnlockWithGlobalStat
    }
}
