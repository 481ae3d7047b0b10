using Assets;

namespace Service.Audio
{
    /// <summary>
    /// Barks the game itself plays, by name, as the asset service keys its barks (the file name
    /// through StringToID).
    /// </summary>
    public static class CoreAudioIds
    {
        public static readonly int QuestStuck = nameof(QuestStuck).ToID();
    }
}
