namespace Service.Audio
{
    /// <summary>
    /// Options of a played sound, to be combined into the options of IAudioService.PlaySound3D.
    /// </summary>
    [System.Flags]
    public enum PlayerFlags
    {
        IsLooping = IAudioService.SO_LOOP,

        /// <summary>
        /// The sound may give way to other sounds.
        /// </summary>
        LowPriority = 1 << 12,
    }
}
