using Assets;

namespace Service.Audio
{
    /// <summary>
    /// Sounds by name, as the asset service keys its sound effects (the file name through
    /// StringToID); None is no sound. Loop is the kind of an interactable sound that plays its loop
    /// (PlaySoundEvent.soundType); any other kind plays the one-shot.
    /// </summary>
    public static class SoundType
    {
        public const int None = 0;

        public const int Loop = 1;

        public static readonly int West_Expediton_ch_SFX_Loot_Gain = nameof(West_Expediton_ch_SFX_Loot_Gain).ToID();
    }
}
