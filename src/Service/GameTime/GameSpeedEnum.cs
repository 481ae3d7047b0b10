/*
 * Enumerates game speed settings with explicit values; EDITOR_VERYFAST sits at 15, apart from 0 to
 * 3.
 */
namespace Service.GameTime
{
    public enum GameSpeedEnum
    {
        Default = 0,
        Paused = 1,
        Fast = 2,
        VeryFast = 3,
        EDITOR_VERYFAST = 15
    }
}
