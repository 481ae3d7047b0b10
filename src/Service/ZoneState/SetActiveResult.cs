/*
 * Returned by the zone state activation shortcuts: the delay, fade-in, keep and fade-out times
 * applied, all zero after deactivation.
 */
namespace Service.ZoneState;

public struct SetActiveResult
{
    public float delay;
    public float fadeIn;
    public float keep;
    public float fadeOut;

    public SetActiveResult(float delay, float fadeIn, float keep, float fadeOut)
    {
        this.delay = delay;
        this.fadeIn = fadeIn;
        this.keep = keep;
        this.fadeOut = fadeOut;
    }
}
